/*
 * Feeds hand-written JSON to the Deserializer and checks the stream and top-game models it
 * produces. The tests cover cleaned channel status text, defaults for missing fields, templated
 * image URLs, and the configured fallback images used when an image value is empty or, as the test
 * expects, a GIF logo.
 */
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.Serialization.Json;
using TalvaNor.Services;
using Xunit;

namespace XboxApplication.Tests.Services
{
    public class DeserializerTests
    {
        public DeserializerTests()
        {
            ServiceTestSetup.Reset();
        }

        [Fact]
        public void StreamsWithCleanedStatusAndImageFallbacks()
        {
            // Alpha has every field. Beta has no name and no mature flag, and its preview is
            // empty, so Beta exercises the defaults.
            var json = JObject.ParseJson(@"{""streams"":[
                {""_id"":""11"",""game"":""Chess"",""name"":""live_alpha"",""viewers"":42,""preview"":""https://img.example/alpha-{width}x{height}.jpg"",
                 ""channel"":{""name"":""alpha"",""display_name"":""Alpha"",""status"":""ᴴᴰ◉ Live►"",""game"":""Chess"",""logo"":""https://img.example/alpha.gif"",""url"":""https://tv.example/alpha"",""mature"":true}},
                {""_id"":""12"",""game"":""Go"",""viewers"":7,""preview"":"""",
                 ""channel"":{""name"":""beta"",""display_name"":""Beta"",""status"":""Plain"",""logo"":""https://img.example/beta.png""}}]}");

            var streams = Deserializer.DeserializeStreams(json["streams"]).ToList();

            var alpha = streams[0];
            // Viewers is compared as 42L, so the model must hold it as a long; a boxed int 42
            // would not be equal.
            Assert.Equal(new object[] { "11", "Chess", "live_alpha", 42L }, new object[] { alpha.Id, alpha.Game, alpha.Name, alpha.Viewers });
            // The status is expected to lose its decoration symbols and come out as "HD Live".
            Assert.Equal(new object[] { "alpha", "Alpha", "HD Live", true }, new object[] { alpha.Channel.Name, alpha.Channel.DisplayName, alpha.Channel.Status, alpha.Channel.IsMature });
            // Custom fills the {width} and {height} placeholders of the preview template, here 125
            // by 125.
            Assert.Equal("https://img.example/alpha-125x125.jpg", (string)alpha.Preview.Custom(125, 125));
            // The test expects the .gif channel logo to be replaced by the channel fallback, while
            // beta's .png logo is kept.
            Assert.Equal(Settings.Images.Fallback.Channel, (string)alpha.Channel.LogoImage);

            var beta = streams[1];
            // For missing fields, the name becomes empty and mature stays null. An empty preview
            // falls back to the channel image.
            Assert.Equal(string.Empty, beta.Name);
            Assert.Null(beta.Channel.IsMature);
            Assert.Equal(Settings.Images.Fallback.Channel, (string)beta.Preview);
            Assert.Equal("https://img.example/beta.png", (string)beta.GetUserArtThumbnail());
        }

        [Fact]
        public void TopGamesWithArtTemplatesAndSizedFallback()
        {
            var json = JObject.ParseJson(@"{""top"":[{""viewers"":100,""channels"":3,""game"":{""name"":""Chess"",
                ""box"":{""large"":""https://img.example/box-272x380.jpg"",""medium"":""m"",""small"":""s"",""template"":""https://img.example/box-{width}x{height}.jpg?fit=scale""},
                ""logo"":{""large"":"""",""medium"":"""",""small"":"""",""template"":""""}}}]}");

            var top = Deserializer.DeserializeTopGames(json["top"]).Single();

            Assert.Equal(new object[] { "Chess", 100, 3 }, new object[] { top.Game.Name, top.Viewers, top.Channels });
            Assert.Equal("https://img.example/box-272x380.jpg", (string)top.Game.BoxImages.Large);
            // Custom uses the box template, and the test expects its fit=scale query to become
            // fit=crop. For example, 50 by 70 gives box-50x70.jpg?fit=crop.
            Assert.Equal("https://img.example/box-50x70.jpg?fit=crop", (string)top.Game.BoxImages.Custom(50, 70));
            // Every logo value is empty, so Large gives the logo-art fallback and Custom builds a
            // sized fallback URL with w, h and fit=crop.
            Assert.Equal(Settings.Images.Fallback.Logoart, (string)top.Game.LogoImages.Large);
            Assert.Equal("https://images.example/logoart/404_logoart.jpg?w=10&h=20&fit=crop", (string)top.Game.LogoImages.Custom(10, 20));
        }
    }
}
