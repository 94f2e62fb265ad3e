using System.IO;
using Xunit;

namespace XboxApplication.Tests.Start
{
    public class SignInAtStartTests
    {
        private const string UsagePage = "page: /Microsoft/Xbox/Samples/Video/UI/UsageSetting/UsageSettingView.xaml";

        private const string LandingPage = "page: /TalvaNor/UI/LandingPage/LandingPageView.xaml";

        [Fact]
        public void NewOwnerIsAskedAboutUsageDataOnce()
        {
            using (var app = new AppSession("Alice"))
            {
                Assert.Contains(UsagePage, app.Run("say Search"));
                Assert.Contains(LandingPage, app.Run("down", "a"));
                Assert.Contains("<SendUsageData>false</SendUsageData>", File.ReadAllText(Directory.GetFiles(app.Shell.DataFolder, "UserStorageFileName", SearchOption.AllDirectories)[0], System.Text.Encoding.Unicode));

                // Carol is new, but she is not the owner. As the owner she is asked; Alice's settings,
                // loaded at the start and again as she signs in once the app has started, send no
                // error report.
                var reports = 0;
                app.Api.LineWritten += line => reports += line.StartsWith("error-report") ? 1 : 0;
                Assert.Contains(LandingPage, app.Restart("Alice", "Carol"));
                Assert.Contains(UsagePage, app.Restart("Carol", "Alice"));
                Assert.Equal(0, reports);
            }
        }

        [Fact]
        public void ChildProfileNeedsThePasscode()
        {
            using (var app = new AppSession("Kid:child"))
            {
                Assert.Contains("dialog: Parental controls", app.Screen);
                Assert.Equal("exit", app.Run("b"));

                Assert.Contains("dialog: Parental controls", app.Restart("Kid:child"));
                var screen = app.Run("a");
                Assert.Contains(UsagePage, screen);
                Assert.DoesNotContain("dialog:", screen);
            }
        }
    }
}
