/*
 * Defines callback-based queries for streams, streams by game, top games, featured streams, search
 * results, and single lookups by channel or game name; limit and offset page the lists, results go
 * to onSuccess and failures to onError.
 */
namespace TalvaNor.Services.API
{
    using System;
    using System.Collections.Generic;

    public interface ITwitchService
    {
        void GetStreams(int limit, int offset, Action<IList<Stream>> onSuccess, Action<Exception> onError);

        void GetStreamsByGame(int limit, int offset, string gameName, Action<IList<Stream>> onSuccess, Action<Exception> onError);

        void GetTopGames(int limit, int offset, Action<IList<TopGame>> onSuccess, Action<Exception> onError);

        /// <summary>
        /// This member has no error callback, unlike the others.
        /// </summary>
        void GetSearchResults(string query, Action<IList<Stream>> onSuccess);

        void GetFeatured(int limit, int offset, Action<IList<Stream>> onSuccess, Action<Exception> onError);

        void GetStreamByChannelName(string channelName, Action<Stream> onSuccess, Action<Exception> onError);

        void GetGameByName(string gameName, Action<TopGame> onSuccess, Action<Exception> onError);
    }
}
