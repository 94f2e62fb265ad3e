/*
 * Keeps the application owner's recent search queries in per-user storage as one serialized list
 * of strings. AddSearchHistory trims the query, reads the stored list through GetSearchHistory
 * and, in that callback, moves the query to the front, caps the list at seven entries and writes
 * it back. Without an application owner user, reads yield an empty list and nothing is saved.
 */
namespace TalvaNor.Services.SearchHistory
{
    using Microsoft.Xbox.Samples.Video.Common;
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.Logging;
    using Microsoft.Xbox.Samples.Video.Common.Serialization;
    using Microsoft.Xbox.Samples.Video.Services;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
    using Microsoft.Xbox.Samples.Video.Services.UserStorage;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    public class LocalStorageSearchDataProvider : ISearchHistoryDataRepository
    {
        private const string SearchHistoryFileName = "SearchHistoryFile";
        [Inject]
        public IUserStorageService UserStorageService
        {
            get;
            set;
        }

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider
        {
            get;
            set;
        }

        [Inject]
        public ISerialization Serialization
        {
            get;
            set;
        }

        public void AddSearchHistory(string query)
        {
            // A null query becomes empty, and a query of only whitespace is dropped without
            // touching storage.
            query = (query ?? string.Empty).Trim();
            if (!string.IsNullOrEmpty(query))
            {
                Action<List<string>> savetoFile = delegate(List<string> items)
                {
                    // Exact, case-sensitive match; example: ["b","a","c"] plus "a" becomes
                    // ["a","b","c"] with no duplicate.
                    if (items.Contains(query))
                    {
                        items.Remove(query);
                    }

                    items.Insert(0, query);

                    // Example: eight entries after the insert leave seven, dropping the oldest one
                    // at index 7.
                    if (items.Count > 7)
                    {
                        items.RemoveRange(7, items.Count - 7);
                    }

                    string dataToSave = Serialization.Serialize(items);
                    // The owner is checked again because the save runs inside the read's callback;
                    // the save result is ignored.
                    if (SignedInGamersProvider.ApplicationOwnerUser != null)
                    {
                        UserStorageService.SetFileData(SearchHistoryFileName, (SmoothPlayerIndex)SignedInGamersProvider.ApplicationOwnerUser.PlayerIndex, dataToSave, delegate(bool isSaved)
                        {

                        });
                    }
                };
                GetSearchHistory(savetoFile);
            }
        }

        public void GetSearchHistory(Action<List<string>> searchHistory)
        {
            if (SignedInGamersProvider.ApplicationOwnerUser == null)
            {
                searchHistory(new List<string>());
                return;
            }
            UserStorageService.GetFileData(SearchHistoryFileName, (SmoothPlayerIndex)SignedInGamersProvider.ApplicationOwnerUser.PlayerIndex, delegate(string data)
            {
                List<string> itemsInSearchHistory;

                try
                {
                    // Null or empty stored data gives an empty list, and null or empty entries are
                    // dropped from a deserialized list.
                    itemsInSearchHistory = (string.IsNullOrEmpty(data) ? new List<string>() : Serialization.Deserialize<List<string>>(data)).Where(delegate(string w)
                    {
                        return !string.IsNullOrEmpty((w ?? string.Empty));
                    }).ToList();
                }
                catch (Exception exception)
                {
                    Logger.Log(exception, "Could not deserialize:\n" + data);
                    itemsInSearchHistory = new List<string>();
                }

                searchHistory(itemsInSearchHistory);
            });
        }
    }
}
