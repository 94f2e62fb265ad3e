namespace Microsoft.Xbox.Samples.Video.UI.AdvertisementPlayer
{
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// An interface for classes that can play advertisements.
    /// </summary>
    public interface IAdvertisementPlaybackInvoker
    {
        /// <summary>
        /// Plays an advertisement on the screen. This is a request, and the host class can indeed reject this request.
        /// </summary>
        /// <param name="advertisementModel">The advertisement to play back.</param>
        void PlayAdvertisement(AdvertisementModel advertisementModel);
    }    
}
