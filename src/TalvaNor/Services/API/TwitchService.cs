/*
 * Calls the Twitch kraken REST API. Each public method formats a request URL, fetches it through
 * the injected NetworkWebRequestMaker, parses the JSON reply with JObject and passes the
 * deserialized streams or top games to the caller's success callback. Everything is asynchronous
 * and callback based, and fetch failures go to the caller's onError where one is taken. The three
 * stream-list queries share the private GetStreams, and GetGameByName walks the top-games list
 * page by page through the recursive FindGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Network;
using Microsoft.Xbox.Samples.Video.Common.Serialization.Json;

namespace TalvaNor.Services.API
{
    public class TwitchService : ITwitchService
    {
        /// <summary>
        /// Set by injection, and every method dereferences it, so it must be set before any call.
        /// </summary>
        [Inject]
        public INetworkWebRequestMaker NetworkWebRequestMaker { get; set; }

        public void GetStreams(int limit, int offset, Action<IList<Stream>> onSuccess, Action<Exception> onError)
        {
            var url = string.Format("https://api.twitch.tv/kraken/streams?limit={0}&offset={1}&hls=true", limit,
                offset);
            GetStreams(onSuccess, onError, url);
        }

        public void GetStreamsByGame(int limit, int offset, string gameName, Action<IList<Stream>> onSuccess,
            Action<Exception> onError)
        {
            // The game name is escaped here; for example, a space becomes %20.
            var url =
                string.Format(
                    "https://api.twitch.tv/kraken/streams?limit={0}&offset={1}&game={2}&hls=true",
                    limit, offset, Uri.EscapeDataString(gameName));

            GetStreams(onSuccess, onError, url);
        }

        public void GetStreamByChannelName(string channelName, Action<Stream> onSuccess, Action<Exception> onError)
        {
            // There is no limit or offset, because the query names a single channel.
            var url = string.Format("https://api.twitch.tv/kraken/streams?channel={0}", Uri.EscapeDataString(channelName));

            GetStreams(value => 
                {
                    // An empty streams list gives onSuccess a null stream, so callers must accept
                    // null.
                    var stream = value.FirstOrDefault();
                    onSuccess(stream);
                },
                onError, url);
        }

        private void GetStreams(Action<IList<Stream>> onSuccess, Action<Exception> onError, string url)
        {
            // The values in the url are escaped already, so the request maker sends it as it is.
            NetworkWebRequestMaker.FetchUrl(
                new System.Uri(url, true),
                result =>
                    {
                        // The reply's streams array is deserialized whole and handed over as a
                        // list.
                        var outerObject = JObject.ParseJson(result);
                        var streams = outerObject["streams"];
                        onSuccess(Deserializer.DeserializeStreams(streams).ToList());
                    },
                onError);
        }

        public void GetGameByName(string gameName, Action<TopGame> onSuccess, Action<Exception> onError)
        {
            // The search starts from the first 100 top games, and FindGame follows later pages if
            // needed.
            var url = string.Format(
                    "https://api.twitch.tv/kraken/games/top?limit={0}&offset={1}&hls=true",
                    100, 0);
            this.FindGame(url, gameName, onSuccess, onError);
        }

        private void FindGame(string fetchUrl, string gameName, Action<TopGame> onSuccess, Action<Exception> onError)
        {
            // Unlike GetStreams, the Uri here is built with default escaping, both for the first
            // URL and for each next link taken from a reply.
            NetworkWebRequestMaker.FetchUrl(
                new System.Uri(fetchUrl),
                result =>
                    {
                        var outerObject = JObject.ParseJson(result);
                        var games = outerObject["top"];
                        var topGames = Deserializer.DeserializeTopGames(games).ToList();
                        // Matches the requested name against each game's name, ignoring case.
                        var topGame = topGames.Where(g => gameName.Equals(g.Game.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if (topGame != null)
                        {
                            onSuccess(topGame);
                            return;
                        }

                        // A non-empty page without a match may not be the last one, so the request
                        // repeats on the reply's _links.next URL. An empty page ends the walk with
                        // onSuccess(null), so a name that appears on no page yields null.
                        if (games.Count > 0)
                        {
                            FindGame((string)outerObject["_links"]["next"], gameName, onSuccess, onError);
                            return;
                        }

                        onSuccess(null);
                    },
                onError);
        }

        public void GetTopGames(int limit, int offset, Action<IList<TopGame>> onSuccess, Action<Exception> onError)
        {
            var url = string.Format(
                "https://api.twitch.tv/kraken/games/top?limit={0}&offset={1}&hls=true",
                limit, offset);

            NetworkWebRequestMaker.FetchUrl(
                new System.Uri(url),
                result =>
                {
                    var outerObject = JObject.ParseJson(result);
                    var games = outerObject["top"];
                    onSuccess(Deserializer.DeserializeTopGames(games).ToList());
                },
                onError);
        }

        /// <summary>
        /// Takes no error callback, so only a successful reply reports back to the caller.
        /// </summary>
        public void GetSearchResults(string query, Action<IList<Stream>> onSuccess)
        {
            var url = string.Format("https://api.twitch.tv/kraken/search/streams?query={0}&hls=true", Uri.EscapeDataString(query));
            NetworkWebRequestMaker.FetchUrl(
                new System.Uri(url, true),
                result =>
                {
                    var outerObject = JObject.ParseJson(result);
                    var streams = outerObject["streams"];
                    onSuccess(Deserializer.DeserializeStreams(streams).ToList());
                }, true);
        }

        public void GetFeatured(int limit, int offset, Action<IList<Stream>> onSuccess, Action<Exception> onError)
        {
            var url = string.Format("https://api.twitch.tv/kraken/streams/featured?limit={0}&offset={1}&hls=true", limit, offset);
            NetworkWebRequestMaker.FetchUrl(
                new System.Uri(url),
                result =>
                {
                    var outerObject = JObject.ParseJson(result);
                    var featured = new List<Stream>();
                    // Each featured entry wraps its stream under a stream property; only that
                    // stream is kept, in reply order.
                    foreach (var item in outerObject["featured"])
                    {
                        featured.Add(Deserializer.DeserializeStream(item.Value["stream"]));
                    }

                    onSuccess(featured);
                },
                onError);
        }
    }
}
