/*
 * Serves search results by asking the injected TwitchService for streams matching the query and
 * handing them to the callback as a new List<CoreModel> in the same order.
 */
namespace TalvaNor.Services.API
{
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TwitchSearchDataProvider : ISearchDataProvider
    {
        [Inject]
        public ITwitchService TwitchService
        {
            get;
            set;
        }

        public void GetSearchResult(string query, Action<List<CoreModel>> callback)
        {
            // TwitchService must be injected before the first call; the callback runs inside
            // TwitchService's completion delegate.
            this.TwitchService.GetSearchResults(query, delegate(IList<Stream> results)
            {
                // Implicitly cast to core model
                List<CoreModel> convertedResults = results.Select<Stream, CoreModel>(delegate(Stream item)
                {
                    // Relies on an implicit conversion from Stream to CoreModel.
                    return item;
                }).ToList();

                callback(convertedResults);
            });
        }
    }
}
