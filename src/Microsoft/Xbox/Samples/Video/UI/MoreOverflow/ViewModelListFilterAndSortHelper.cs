namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class ViewModelListFilterAndSortHelper
    {
        /// <summary>
        /// Uses the actions matching the provided list of media models to sort the content, sorts, then calls back with the results
        /// </summary>
        /// <param name="filterActionName">The action to narrow down the visible items</param>
        /// <param name="sortActionName">The action to sort the items by</param>
        /// <param name="models">A list of view models to sort</param>
        /// <param name="callback">Sorted items are returned via the callback</param>
        public static void FilterAndSortContent(string filterActionName, string sortActionName, List<CoreViewModel> models, Action<List<CoreViewModel>> callback)
        {
            ViewModelListFilterAndSortActions.IFilterActions filterActionObj = null;

            if (IsMediaItemViewModelList(models))
            {
                filterActionObj = new ViewModelListFilterAndSortActions.MediaContentFilterActions();
            }
            else if (IsGenreItemViewModelList(models))
            {
                // genre can't be filtered.
                SortContent(sortActionName, models, callback);
            }
            else
            {
                // Neither media nor genre: the callback receives the unchanged input list.
                callback(models);
            }

            if (filterActionObj != null)
            {
                // Sorting runs only after the filter has reported its results, and the filtered
                // sequence is copied into a new list.
                filterActionObj.FilterAction(filterActionName, models, filteredModels => SortContent(sortActionName, filteredModels.ToList(), callback));
            }
        }

        /// <summary>
        /// Given a list of same-type content view models, use the sort action to rearrange the order.
        /// </summary>
        /// <param name="sortActionName">The action to use to sort the list</param>
        /// <param name="models">A list of media item view models or genre item view models to sort</param>
        /// <param name="callback">Called when the content is sorted and returned</param>
        public static void SortContent(string sortActionName, List<CoreViewModel> models, Action<List<CoreViewModel>> callback)
        {
            ViewModelListFilterAndSortActions.ISortActions sortActionObj = null;

            if (IsMediaItemViewModelList(models))
            {
                sortActionObj = new ViewModelListFilterAndSortActions.MediaContentSortActions();
            }
            else if (IsGenreItemViewModelList(models))
            {
                sortActionObj = new ViewModelListFilterAndSortActions.GenreContentSortActions();
            }

            // When no sorter matches, the callback receives the unchanged input list.
            if (sortActionObj != null)
            {
                sortActionObj.SortAction(sortActionName, models, sortedModels => callback(sortedModels.ToList()));
            }
            else
            {
                callback(models);
            }
        }

        /// <summary>
        /// This returns false for every input, so no list is treated as media.
        /// </summary>
        public static bool IsMediaItemViewModelList(List<CoreViewModel> models)
        {
            return false;
        }

        /// <summary>
        /// This returns false for every input, so no list is treated as genre.
        /// </summary>
        public static bool IsGenreItemViewModelList(List<CoreViewModel> models)
        {
            return false; 
        }

        /// <summary>
        /// Returns the list of names that are eligable for filtering for media items, based on the passed-in list of same-type models.
        /// </summary>
        /// <param name="models">A list of media view models</param>
        /// <returns>The list of media filtering actions</returns>
        public static List<string> FilterActionNamesForList(List<CoreViewModel> models)
        {
            ViewModelListFilterAndSortActions.IFilterActions filterActionObj = null;
            // The list starts empty, so callers get an empty list rather than null when nothing
            // matches.
            List<string> filterActionList = new List<string>();

            if (IsMediaItemViewModelList(models))
            {
                filterActionObj = new ViewModelListFilterAndSortActions.MediaContentFilterActions();
            }

            if (filterActionObj != null)
            {
                filterActionList = filterActionObj.FilterActionNames;
            }

            // genre can't be filtered, so the only default is unfiltered
            return filterActionList;
        }

       /// <summary>
        /// Returns the list of names that are eligable for sorting, based on the passed-in list of same-type models.
        /// </summary>
        /// <param name="models">A list of media item view models or genre item view models</param>
        /// <returns>The list of media or genre actions</returns>
        public static List<string> SortActionNamesForList(List<CoreViewModel> models)
        {
            ViewModelListFilterAndSortActions.ISortActions sortActionObj = null;
            // The list starts empty, so callers get an empty list rather than null when no sorter
            // matches.
            List<string> sortActionList = new List<string>();

            if (IsMediaItemViewModelList(models))
            {
                sortActionObj = new ViewModelListFilterAndSortActions.MediaContentSortActions();
            }
            else if (IsGenreItemViewModelList(models))
            {
                sortActionObj = new ViewModelListFilterAndSortActions.GenreContentSortActions();
            }

            if (sortActionObj != null)
            {
                sortActionList = sortActionObj.SortActionNames;
            }

            return sortActionList;
        }
    }
}
