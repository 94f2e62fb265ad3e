/*
 * Landing page view model. After the base data setup, it cancels any pending deep link by message
 * and announces browsing presence. It marks itself as the home legend, and back exits the app.
 */
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.Presence;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.LandingPage
{
    public class LandingPageViewModel : CoreViewModel
    {
        [Inject]
        public IPresenceService PresenceService { get; set; }

        public override void OnDataSet()
        {
            base.OnDataSet();
            // This runs on every data set, so returning to the landing page also cancels any deep
            // link still in progress.
            MessengerInstance.Send(new DeepLinkCanceledMessage());
            PresenceService.BroadcastBrowsingPresence();
        }

        public override BackAction BackActionValue
        {
            get { return BackAction.ExitApp; }
        }

        public override NavigationItemType LegendType
        {
            get { return NavigationItemType.Home; }
        }
    }
}
