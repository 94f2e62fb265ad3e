/*
 * Turns a localized filter label picked in the UI into a filtered list of view models and passes
 * that list to a callback. GetFilterOptionsTextHashMap is rebuilt on each use and is the only link
 * between display text and MediaContentFilterOption. FilterActionNames exposes that map's keys.
 * FilterAction looks the chosen label up in the same map, then runs the matching private filter
 * method from a second map. Matching is by exact localized text, so callers should pass back a
 * name taken from FilterActionNames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortOptions;

namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortActions
{
    public class MediaContentFilterActions : IFilterActions
    {
        /// <summary>
        /// The labels are the dictionary's keys, so they are whatever the localization lookup
        /// returns for each option in the current language.
        /// </summary>
        public List<string> FilterActionNames
        {
            get
            {
                return this.GetFilterOptionsTextHashMap().Select(pair => pair.Key).ToList();
            }
        }

        /// <summary>
        /// Each key is the localized text for an option, looked up by the option's ToString text
        /// formatted with the invariant culture. If two options localize to the same text, the
        /// collection initializer's Add throws ArgumentException.
        /// </summary>
        private Dictionary<string, MediaContentFilterOption> GetFilterOptionsTextHashMap()
        {
            return new Dictionary<string, MediaContentFilterOption>
                       {
                           { Localization.GetByLocalizationKey(string.Format(CultureInfo.InvariantCulture, "{0}", MediaContentFilterOption.FilterOptionAll)), MediaContentFilterOption.FilterOptionAll },
                           { Localization.GetByLocalizationKey(string.Format(CultureInfo.InvariantCulture, "{0}", MediaContentFilterOption.FilterOptionMovieOnly)), MediaContentFilterOption.FilterOptionMovieOnly },
                           { Localization.GetByLocalizationKey(string.Format(CultureInfo.InvariantCulture, "{0}", MediaContentFilterOption.FilterOptionSeriesOnly)), MediaContentFilterOption.FilterOptionSeriesOnly },
                           { Localization.GetByLocalizationKey(string.Format(CultureInfo.InvariantCulture, "{0}", MediaContentFilterOption.FilterOptionEpisodeOnly)), MediaContentFilterOption.FilterOptionEpisodeOnly }
                       };
        }

        /// <summary>
        /// The callback runs exactly once, synchronously, on every path. An unknown name gives a
        /// new empty list rather than an exception.
        /// </summary>
        public void FilterAction(string filterActionName, IList<CoreViewModel> models, Action<IList<CoreViewModel>> callback)
        {
            var filterOptionsTextHashMap = this.GetFilterOptionsTextHashMap();
            var filterOptionToActionMap = new Dictionary<MediaContentFilterOption, Func<IList<CoreViewModel>, IList<CoreViewModel>>>
                       {
                           { MediaContentFilterOption.FilterOptionAll, this.FilterAllAction },
                           { MediaContentFilterOption.FilterOptionEpisodeOnly, this.FilterEpisodesAction },
                           { MediaContentFilterOption.FilterOptionMovieOnly, this.FilterMoviesAction },
                           { MediaContentFilterOption.FilterOptionSeriesOnly, this.FilterSeriesAction }
                       };

            IList<CoreViewModel> modelList = new List<CoreViewModel>();
            // Both lookups are checked first, so an unmatched label, or an option with no filter
            // method, falls through to the empty list.
            if (filterOptionsTextHashMap.ContainsKey(filterActionName) && filterOptionToActionMap.ContainsKey(filterOptionsTextHashMap[filterActionName]))
            {
                modelList = filterOptionToActionMap[filterOptionsTextHashMap[filterActionName]](models);
            }

            callback(modelList);
        }

        /// <summary>
        /// Returns the caller's list instance itself, not a copy.
        /// </summary>
        private IList<CoreViewModel> FilterAllAction(IList<CoreViewModel> allModels)
        {
            return allModels;
        }

        private IList<CoreViewModel> FilterMoviesAction(IList<CoreViewModel> allModels)
        {
            return new List<CoreViewModel>();
        }

        private IList<CoreViewModel> FilterEpisodesAction(IList<CoreViewModel> allModels)
        {
            return new List<CoreViewModel>();
        }

        private IList<CoreViewModel> FilterSeriesAction(IList<CoreViewModel> allModels)
        {
            return new List<CoreViewModel>();
        }
    }
}
