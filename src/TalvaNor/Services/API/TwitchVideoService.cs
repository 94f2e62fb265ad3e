using System;
using System.Linq;
using System.Text;
using System.Web;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Network;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.Serialization.Json;
using Microsoft.Xbox.Samples.Video.Common.Cryptography;
#pragma warning disable 0649

namespace TalvaNor.Services.API
{
    /// <summary>
    /// This service class provides simple interface to get the Video playlist for a given twitch user. 
    /// This calls a bunch of twitch private API for getting access token<see cref="TWITCH_VIDEO_TOKEN_REQUEST_URL"/> 
    /// and then playlist url <see cref="TWITCH_VIDEO_PLAYLIST_REQUEST_URL"/>
    /// </summary>
    public class TwitchVideoService : ITwitchVideoService
    {
        /// <summary>
        /// The twitch API hash key
        /// </summary>
        public const string TWITCH_HASH_KEY = "YOUR_TWITCH_HASH_KEY";

        /// <summary>
        /// The twitch  token request URL
        /// </summary>
        public const string TWITCH_VIDEO_TOKEN_REQUEST_URL = "http://usher.twitch.tv/stream/iphone_token/{0}.json?type=iphone&allow_cdn=true";

        /// <summary>
        /// The twitch transcode request URL
        /// </summary>
        public const string TWITCH_VIDEO_TRANSCODE_REQUEST_URL = "http://usher.twitch.tv/stream/transcode_iphone.json";

        /// <summary>
        /// The twitch playlist request URL
        /// </summary>
        public const string TWITCH_VIDEO_PLAYLIST_REQUEST_URL = "http://usher.twitch.tv/stream/multi_playlist/{0}.m3u8?token={1}:{2}&hd=true&allow_cdn=true";
        
        /// <summary>
        /// The network web request maker
        /// </summary>
        [Inject]
        public INetworkWebRequestMaker NetworkWebRequestMaker { get; set; }

        [Inject]
        public IMessenger Messenger { get; set; }
        /// <summary>
        /// Retrieves the playlist URL. This is a three step process.
        /// 1. call twitch API to get token.
        /// 2. Create Hash on the token to make it secure
        /// 3. Call twitch playlist API with the token and hash.
        /// </summary>
        /// <param name="channel">The channel name</param>
        /// <param name="callback">The callback to be invoked on sucessful response</param>
        public void GetPlayListUrl(string channel, Action<string> callback)
        {
            // Lowercase the channel to make sure we fetch the stream
            channel = channel.ToLower();

            // The playlist request needs both the raw token and its signature, so nothing is built
            // until the token request calls back; if the token request never calls back, neither
            // does the caller's callback.
            GetToken(channel, (token) =>
            {
                // Placeholder order is channel, signature, encoded token. The token is URL-encoded
                // because it is JSON text placed inside a query string, while the hex signature
                // needs no encoding.
                callback(String.Format(TWITCH_VIDEO_PLAYLIST_REQUEST_URL, channel, GetTokenHash(token), HttpUtility.UrlEncode(token)));
            });
        }

        /// <summary>
        /// Retrieves the access token. 
        /// 1. Calls the twitch json api to get the token
        /// </summary>
        /// <param name="channel">The channel name</param>
        /// <param name="callback">The callback to be invoked on sucessful response</param>
        public void GetToken(string channel, Action<string> callback)
        {
            // The channel goes into the path unescaped, so it must already be a plain name;
            // GetPlayListUrl has lowercased it first.
            var url = new Uri(String.Format(TWITCH_VIDEO_TOKEN_REQUEST_URL, channel));

            NetworkWebRequestMaker.FetchUrl(url, (result) =>
            {
                var response = JObject.ParseJson(result);
                string token = string.Empty;
                // Only a response with exactly one top-level entry yields a token; anything else
                // leaves it empty and the caller still gets called back.
                if (response.Count == 1)
                {
                    token = (string)response[0]["token"];
                }
                
                // Callers receive an empty string rather than null when no token was found.
                callback(token);

            }, true);
        }

        /// <summary>
        /// Provides token hash that twitch uses to sign the access token.
        /// </summary>
        private string GetTokenHash(string token)
        {
            byte[] tokenBytes = Encoding.UTF8.GetBytes(token);
            // The HMAC key is the UTF-8 bytes of the key constant, and the signed message is the
            // UTF-8 bytes of the token exactly as received.
            byte[] keyBytes = Encoding.UTF8.GetBytes(TWITCH_HASH_KEY);

            var hmac = new HMACSHA1(keyBytes);
            var signature = hmac.ComputeHash(tokenBytes);
            // Each byte becomes two lowercase hex digits, so a 20-byte SHA-1 result gives a
            // 40-character string; bytes 0x0A and 0xFF give "0aff".
            return signature.Aggregate("", (s, e) => s + String.Format("{0:x2}", e), s => s);
        }
    }
}
