using Microsoft.Xbox.Samples.Video.Common;

namespace TalvaNor.Services.Models.Primitives
{
    /// <summary>
    /// Channel Image Uri - if we don't find an image uri path - fallback to a local resource
    /// </summary>
    public class ChannelImageUri : ImageUri
    {
        private string _url;

        /// <summary>
        /// The channel fallback picture is passed to the base, so a failed load is replaced by that
        /// image.
        /// </summary>
        public ChannelImageUri(string url, int? customWidth = null, int? customHeight = null)
            : base(Settings.Images.Fallback.Channel, url, customWidth, customHeight)
        {
            _url = url;
        }

        /// <summary>
        /// Lets a plain string be used wherever a ChannelImageUri is expected, with no custom size.
        /// </summary>
        public static implicit operator ChannelImageUri(string value)
        {
            return new ChannelImageUri(value, null, null);
        }
    }
}
