namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortActions
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The functionality needed for anything wishing to provide a list of sort actions
    /// </summary>
    public interface ISortActions
    {
        /// <summary>
        /// Gets the sort action names.
        /// </summary>
        /// <value>The sort action names.</value>
        List<string> SortActionNames { get; }

        /// <summary>
        /// Executes the inpput sort action.
        /// </summary>
        /// <param name="sortActionName">Name of the sort action.</param>
        /// <param name="models">The models.</param>
        /// <param name="callback">The callback to execute once the sort action is complete.</param>
        void SortAction(string sortActionName, IList<CoreViewModel> models, Action<IList<CoreViewModel>> callback);
    }
}
