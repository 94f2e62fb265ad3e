/*
 * Turns a localized sort label into a reordered list of view models and passes the result to a
 * callback, the same way the filter actions work. GetSortOptionsTextHashMap maps display text to
 * MediaContentSortOption, SortActionNames lists that text, and SortAction resolves a chosen label
 * to one of three private sort methods. Each sort method builds a MediaContentModel-to-view-model
 * dictionary with GetCoreViewModelDictionary, orders its keys by a field of the model, then maps
 * each key back to its view model. The order therefore comes from model data rather than from the
 * view models.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortOptions;

namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortActions
{
    public class MediaContentSortActions : ISortActions
    {
        /// <summary>
        /// Rebuilt on each call. Keys are localized using each option's invariant-culture ToString
        /// text, and duplicate localized text makes the initializer throw ArgumentException.
        /// </summary>
        private Dictionary<string, MediaContentSortOption> GetSortOptionsTextHashMap()
        {
            return new Dictionary<string, MediaContentSortOption>
                       {
                           { Localization.GetByLocalizationKey(string.Format(CultureInfo.InvariantCulture, "{0}", MediaContentSortOption.SortOptionRelease)), MediaContentSortOption.SortOptionRelease },
                           { Localization.GetByLocalizationKey(string.Format(CultureInfo.InvariantCulture, "{0}", MediaContentSortOption.SortOptionAtoZ)), MediaContentSortOption.SortOptionAtoZ },
                           { Localization.GetByLocalizationKey(string.Format(CultureInfo.InvariantCulture, "{0}", MediaContentSortOption.SortOptionZtoA)), MediaContentSortOption.SortOptionZtoA }
                       };
        }

        public List<string> SortActionNames
        {
            get
            {
                return GetSortOptionsTextHashMap().Select(pair => pair.Key).ToList();
            }
        }

        /// <summary>
        /// Calls the callback exactly once on every path. An unmatched name gives a new empty list,
        /// and a matched name gives whatever list the chosen sort method builds.
        /// </summary>
        public void SortAction(string sortActionName, IList<CoreViewModel> models, Action<IList<CoreViewModel>> callback)
        {
            var sortOptionsTextHashMap = GetSortOptionsTextHashMap();
            var sortOptionToActionMap = new Dictionary<MediaContentSortOption, Func<IList<CoreViewModel>, IList<CoreViewModel>>>
                       {
                           { MediaContentSortOption.SortOptionRelease, SortOptionReleaseAction },
                           { MediaContentSortOption.SortOptionAtoZ, SortOptionAtoZAction },
                           { MediaContentSortOption.SortOptionZtoA, SortOptionZtoAAction }
                       };

            IList<CoreViewModel> modelList = new List<CoreViewModel>();
            if (sortOptionsTextHashMap.ContainsKey(sortActionName) && sortOptionToActionMap.ContainsKey(sortOptionsTextHashMap[sortActionName]))
            {
                modelList = sortOptionToActionMap[sortOptionsTextHashMap[sortActionName]](models);
            }

            callback(modelList);
        }

        /// <summary>
        /// Orders by model Id, descending, so higher Ids come first. For example, Ids 3, 7, 5 come
        /// out as 7, 5, 3. This is the order used for the release option.
        /// </summary>
        private IList<CoreViewModel> SortOptionReleaseAction(IList<CoreViewModel> allModels)
        {
            var modelHashMap = GetCoreViewModelDictionary(allModels);
            return modelHashMap.Keys.OrderByDescending(key => key.Id)
                .Select(mediaContentModel => modelHashMap[mediaContentModel])
                .ToList();
        }

        /// <summary>
        /// Sorts Title ascending with the default string comparer, which is culture-sensitive.
        /// ToList fixes the result, so the returned list no longer depends on the dictionary.
        /// </summary>
        private IList<CoreViewModel> SortOptionAtoZAction(IList<CoreViewModel> allModels)
        {
            var modelHashMap = GetCoreViewModelDictionary(allModels);
            return modelHashMap.Keys.OrderBy(key => key.Title)
                .Select(mediaContentModel => modelHashMap[mediaContentModel])
                .ToList();
        }

        /// <summary>
        /// Same as A to Z but sorts Title descending. Keys with equal titles keep their relative
        /// order because OrderByDescending is stable.
        /// </summary>
        private IList<CoreViewModel> SortOptionZtoAAction(IList<CoreViewModel> allModels)
        {
            var modelHashMap = GetCoreViewModelDictionary(allModels);
            return modelHashMap.Keys.OrderByDescending(key => key.Title)
                .Select(mediaContentModel => modelHashMap[mediaContentModel])
                .ToList();
        }

        private Dictionary<MediaContentModel, CoreViewModel> GetCoreViewModelDictionary(IList<CoreViewModel> allViewModels)
        {
            return new Dictionary<MediaContentModel, CoreViewModel>();
        }
    }
}
