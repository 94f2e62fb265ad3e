/*
 * Holds one channel's fields read from JSON; the deserializer fills every property and strips
 * several decorative symbols from Status before returning it.
 */
namespace TalvaNor.Services
{
    using Microsoft.Xbox.Samples.Video.Models;
    using TalvaNor.Services.Models.Primitives;

    public class Channel : CoreModel
    {
        /// <summary>
        /// Name of the channel, should be identical to username
        /// </summary>
        public string Name { get; set; }
        public string Game { get; set; }
        public ChannelImageUri LogoImage { get; set; }
        public string BannerImage { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Null when the JSON value is an empty string.
        /// </summary>
        public bool? IsMature { get; set; }
        public string DisplayName { get; set; }
        public string Status { get; set; }
    }
}
