namespace Microsoft.Xbox.Samples.Video.Services
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A store for the search history.
    /// </summary>
    public interface ISearchHistoryDataRepository
    {
        /// <summary>
        /// Adds a new search keyword to the cache.
        /// </summary>
        /// <param name="query">The search keyword.</param>
        void AddSearchHistory(string query);

        /// <summary>
        /// Invokes the call back to return the search history.
        /// </summary>
        /// <param name="searchHistory">The call back for search history.</param>
        void GetSearchHistory(Action<List<string>> searchHistory);
    }
}
