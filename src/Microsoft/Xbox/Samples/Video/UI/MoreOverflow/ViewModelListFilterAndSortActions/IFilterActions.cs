namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortActions
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The functionality needed for anything wishing to provide a list of filter actions.
    /// </summary>
    public interface IFilterActions
    {
        /// <summary>
        /// Gets the filter action names.
        /// </summary>
        /// <value>The filter action names.</value>
        List<string> FilterActionNames { get; }

        /// <summary>
        /// Executes the inpput filter action.
        /// </summary>
        /// <param name="filterActionName">Name of the filter action.</param>
        /// <param name="models">The models.</param>
        /// <param name="callback">The callback to execute once the filter action is complete.</param>
        void FilterAction(string filterActionName, IList<CoreViewModel> models, Action<IList<CoreViewModel>> callback);
    }
}
