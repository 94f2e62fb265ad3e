namespace Microsoft.Xbox.Samples.Video.Services
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// The data contract for Search.
    /// </summary>
    public interface ISearchDataProvider
    {
        /// <summary>
        /// Invokes the callback to return the search result.
        /// </summary>
        /// <param name="query">The search keyword.</param>
        /// <param name="callback">The search result call back.</param>
        void GetSearchResult(string query, Action<List<CoreModel>> callback);
    }
}
