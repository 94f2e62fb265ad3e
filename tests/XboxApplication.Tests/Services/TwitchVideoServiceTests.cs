/*
 * Checks the video service's playlist signing and token parsing against the recording request
 * maker, and checks a stream query by game against a local API server. The first two tests answer
 * the captured fetch by calling its callback with hand-written JSON. The third points the service
 * base at the local server through an environment variable. It then waits on a blocking collection
 * for the asynchronous answer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Microsoft.Xbox.Samples.Video.Common.Network;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using TalvaNor.Services.API;
using VideoApi;
using Xunit;

namespace XboxApplication.Tests.Services
{
    public class TwitchVideoServiceTests
    {
        [Fact]
        public void PlaylistUrlIsSignedWithTheTokenFromTheAnswer()
        {
            var requests = ServiceTestSetup.Reset();
            var service = new TwitchVideoService { NetworkWebRequestMaker = requests };
            string playlist = null;

            service.GetPlayListUrl("Alpha", url => playlist = url);
            // There is exactly one fetch, the token request. Invoking its callback plays back the
            // server's answer.
            var tokenRequest = requests.Fetched.Single();
            tokenRequest.Value("[{\"token\":\"{\\\"channel\\\":\\\"alpha\\\"}\"}]");

            Assert.Equal(string.Format(TwitchVideoService.TWITCH_VIDEO_TOKEN_REQUEST_URL, "alpha"), tokenRequest.Key.OriginalString);
            // The expected signature is an HMAC-SHA1 of the token text under the service's key,
            // written as lowercase hex.
            var signature = new HMACSHA1(Encoding.UTF8.GetBytes(TwitchVideoService.TWITCH_HASH_KEY)).ComputeHash(Encoding.UTF8.GetBytes("{\"channel\":\"alpha\"}"));
            var expected = "http://usher.twitch.tv/stream/multi_playlist/alpha.m3u8?token=" + string.Concat(signature.Select(b => b.ToString("x2"))) + ":";
            Assert.StartsWith(expected, playlist);
            // The token parameter starts with 40 hex characters from the 20-byte SHA1 signature
            // and a colon. Skipping 41 characters therefore leaves the token text.
            Assert.Equal("{\"channel\":\"alpha\"}", HttpUtility.ParseQueryString(new Uri(playlist).Query)["token"].Substring(41));
        }

        [Fact]
        public void AnswerWithoutASingleEntryGivesAnEmptyToken()
        {
            var requests = ServiceTestSetup.Reset();
            string token = null;

            new TwitchVideoService { NetworkWebRequestMaker = requests }.GetToken("alpha", t => token = t);
            // An object instead of a one-element array is expected to give an empty token rather
            // than an exception.
            requests.Fetched.Single().Value("{\"token\":\"x\",\"sig\":\"y\"}");

            Assert.Equal(string.Empty, token);
        }

        [Fact]
        public void StreamsOfAGameWhoseNameHasAnAmpersand()
        {
            ServiceTestSetup.Reset();
            var data = Path.GetTempFileName();
            File.WriteAllText(data, "{\"streams\":[{\"_id\":\"1\",\"game\":\"Tom & Jerry\",\"viewers\":9,\"channel\":{\"name\":\"alpha\",\"status\":\"\"}}],\"games\":[],\"featured\":[]}");
            using (var api = VideoApiServer.StartOnFreePort(data))
            {
                // The variable is set only around the call and cleared before the asserts, so a
                // failing assert does not leave it set for other tests.
                Environment.SetEnvironmentVariable("XBOXAPP_SERVICE_BASE", api.BaseAddress.GetLeftPart(UriPartial.Authority));
                var service = new TwitchService { NetworkWebRequestMaker = new NetworkWebRequestMaker { AuthenticatedUserRepository = new AuthenticatedUserRepository() } };
                var found = new BlockingCollection<List<string>>();

                // Either callback adds to the collection, so an error shows up as a null entry and
                // no answer at all as a timeout after 10 seconds.
                service.GetStreamsByGame(10, 0, "Tom & Jerry", streams => found.Add(streams.Select(s => s.Channel.Name).ToList()), error => found.Add(null));

                var answered = found.TryTake(out var channels, TimeSpan.FromSeconds(10));
                Environment.SetEnvironmentVariable("XBOXAPP_SERVICE_BASE", null);
                Assert.True(answered);
                Assert.Equal(new[] { "alpha" }, channels);
            }

            File.Delete(data);
        }
    }
}
