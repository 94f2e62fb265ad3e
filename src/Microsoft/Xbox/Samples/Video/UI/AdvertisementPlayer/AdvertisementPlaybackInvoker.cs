/*
 * Starts advertisement playback by sending a navigation request to the advertisement player page
 * on the default messenger, with the advertisement model as the page data.
 */
using GalaSoft.MvvmLight.Messaging;

using Microsoft.Xbox.Samples.Video.Services.Messages;


namespace Microsoft.Xbox.Samples.Video.UI.AdvertisementPlayer
{
    public class AdvertisementPlaybackInvoker : IAdvertisementPlaybackInvoker
    {
        public void PlayAdvertisement(Models.AdvertisementModel advertisementModel)
        {
            Messenger.Default.Send(new NavigateToMessage(Pages.AdvertisementPlayerPage, advertisementModel));
        }
    }
}
