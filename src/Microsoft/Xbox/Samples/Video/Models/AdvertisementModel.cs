namespace Microsoft.Xbox.Samples.Video.Models
{
    using System;
    using Microsoft.Advertising;

    /// <summary>
    /// An advertisement that the advertisement provider hands out.
    /// </summary>
    public class AdvertisementModel : CoreModel
    {
        /// <summary>
        /// The ad as the ad SDK answered it; it reports the ad's tracking events.
        /// </summary>
        public Ad Advertisement { get; set; }

        /// <summary>
        /// The ad's video.
        /// </summary>
        public Uri Video { get; set; }

        public string MediaAssetId { get; set; }
    }
}
