/*
 * Checks the first page after sign-in: an online owner lands on the pivots with featured streams
 * and one front-page discovery line, and an offline profile gets the sign-in page.
 */
using Xunit;

namespace XboxApplication.Tests.Start
{
    public class StartTests
    {
        [Fact]
        public void LandingPageShowsPivotsAndFeaturedStreams()
        {
            using (var app = new AppSession("Alice"))
            {
                var discoveries = 0;
                // Counts every API line that mentions the front page, so the assertion below
                // catches repeated sends.
                app.Api.LineWritten += line => discoveries += line.Contains("\"front_page\"") ? 1 : 0;
                var screen = app.Run("a");

                Assert.Contains("page: /TalvaNor/UI/LandingPage/LandingPageView.xaml", screen);
                Assert.Contains("focus: PivotItem  \"Featured\"", screen);
                Assert.Contains("text: Games", screen);
                Assert.Contains("text: Settings", screen);
                Assert.Contains("text: on EmberWyrm", screen);
                Assert.Contains("text: Dragon Realms", screen);
                Assert.Contains("profile: Alice live owner", screen);
                Assert.Equal(1, discoveries);
            }
        }

        [Fact]
        public void OfflineProfileGetsTheSignInPage()
        {
            // The ":offline" suffix on the profile name is what sends the start to the sign-in
            // page.
            using (var app = new AppSession("Bob:offline"))
            {
                Assert.Contains("page: /Microsoft/Xbox/Samples/Video/UI/SignIn/SignInView.xaml", app.Screen);
            }
        }
    }
}
