/*
 * Checks voice commands against the running app: they select pivots, page a list, play a visible
 * item, and go back only once. API lines are queued concurrently so the play event can be checked
 * after the commands run.
 */
using System.Collections.Concurrent;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Xunit;

namespace XboxApplication.Tests.Start
{
    public class VoiceTests
    {
        [Fact]
        public void VoiceSelectsPivotsPagesTheListAndPlaysAnItemInView()
        {
            using (var app = new AppSession("Alice"))
            {
                var received = new ConcurrentQueue<string>();
                app.Api.LineWritten += received.Enqueue;

                // "a" passes the start page, and "say Settings" must select the settings pivot.
                Assert.Contains("text: Open Kinect tuner", app.Run("a", "say Settings"));
                Assert.Contains("text: View top channels", app.Run("say Channels"));

                // The five rights and "a" open the all-channels page, and "say Next" pages the
                // list so that the first channel is no longer shown.
                var list = app.Run("down", "right", "right", "right", "right", "right", "a", "say Next");
                Assert.Contains("page: /TalvaNor/UI/AllChannels/AllChannelsView.xaml", list);
                Assert.DoesNotContain("text: EmberWyrm", list);
                Assert.Contains("text: SaltmarshSam", list);

                // "say Item 2" counts items in the current view, so it plays the second item on
                // the paged list, mirefox, rather than the second item overall.
                Assert.Contains("page: /Microsoft/Xbox/Samples/Video/UI/Player/PlayerView.xaml", app.Run("say Item 2"));
                Assert.Contains(received, line => line.Contains("\"event\":\"video-play\"") && line.Contains("\"channel\":\"mirefox\""));
                app.Run("a"); // answers the sharing notice, so no dialog stays open after the run
            }
        }

        [Fact]
        public void GoBackSaidOnceGoesBackOnceAfterTheFrameLoadedMessageCameAgain()
        {
            using (var app = new AppSession("Alice"))
            {
                // The frame-loaded message is sent once more before the run, and the single "say
                // Go back" must still go back only one page.
                Messenger.Default.Send(new XboxApplicationFrameLoadedMessage());
                Assert.Contains("page: /TalvaNor/UI/AllChannels/AllChannelsView.xaml", app.Run("a", "say Channels", "down", "right", "right", "right", "right", "right", "a"));

                var screen = app.Run("say Go back");
                Assert.Contains("page: /TalvaNor/UI/LandingPage/LandingPageView.xaml", screen);
                Assert.DoesNotContain("dialog:", screen);
            }
        }
    }
}
