namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortActions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortOptions;

    /// <summary>
    /// The actions that are triggered when content is sorted by the available sorting options.
    /// </summary>
    public class GenreContentSortActions : ISortActions
    {        
        /// <summary>
        /// Gets the sort action names.
        /// </summary>
        /// <value>The sort action names.</value>
        public List<string> SortActionNames
        {
            get
            {
                // Keys are the localized menu texts, so the names follow the current localization
                // and stay in the map's enumeration order.
                return new List<string>(from pair in GetOptionsTextHashMap() select pair.Key);
            }
        }

        /// <summary>
        /// Gets a map of option text into a GenreContentSortOption enum value.
        /// </summary>
        private Dictionary<string, GenreContentSortOption> GetOptionsTextHashMap()
        {
            // Put any available sort options into here so the menu can populate the text.
            // On menu actions, the text will determine which sort logic to run
            return new Dictionary<string, GenreContentSortOption>
            {
                { 
                    Localization.GetByLocalizationKey(
                        string.Format(CultureInfo.InvariantCulture, "{0}", GenreContentSortOption.SortOptionAtoZ)), 
                    GenreContentSortOption.SortOptionAtoZ 
                },
                { 
                    Localization.GetByLocalizationKey(
                        string.Format(CultureInfo.InvariantCulture, "{0}", GenreContentSortOption.SortOptionZtoA)), 
                    GenreContentSortOption.SortOptionZtoA 
                }
            };
        }

        /// <summary>
        /// Executes the sort action based on the incoming name
        /// </summary>
        /// <param name="sortActionName">Name of the sort action.</param>
        /// <param name="models">The models.</param>
        /// <param name="callback">The callback to execute against the result (only needed if this action needed to gather content from a network source).</param>
        public void SortAction(string sortActionName, IList<CoreViewModel> models, Action<IList<CoreViewModel>> callback)
        {
            // Each option's sort function is looked up here by enum value; an option without an
            // entry yields an empty result instead of an error.
            var sortActionMap = new Dictionary<GenreContentSortOption, Func<IList<CoreViewModel>, IList<CoreViewModel>>>();
            
            sortActionMap.Add(GenreContentSortOption.SortOptionAtoZ, SortOptionAtoZAction);
            sortActionMap.Add(GenreContentSortOption.SortOptionZtoA, SortOptionZtoAAction);

            // The map is rebuilt on every call, so the incoming name must match the text produced
            // by the current localization.
            var hashMap = GetOptionsTextHashMap();
            // Starts empty, so an unknown or unmapped name hands the callback an empty list rather
            // than the original models.
            IList<CoreViewModel> result = new List<CoreViewModel>();

            // Both lookups must succeed; a stale menu text that no longer maps to an option falls
            // through without throwing.
            if (hashMap.ContainsKey(sortActionName) && sortActionMap.ContainsKey(hashMap[sortActionName]))
            {
                result = sortActionMap[hashMap[sortActionName]](models);
            }

            // The callback always runs once, even when no sort matched.
            callback(result);
        }

        private IList<CoreViewModel> SortOptionAtoZAction(IList<CoreViewModel> allModels)
        {
            return allModels;
        }

        private IList<CoreViewModel> SortOptionZtoAAction(IList<CoreViewModel> allModels)
        {
            return allModels;
        }
    }
}
