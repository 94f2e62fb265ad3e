using Microsoft.Xbox.Samples.Video.Common;

namespace TalvaNor.Services.Models.Primitives
{
    /// <summary>
    /// LogoArt Game Image Uri - if we don't find an image uri path - fallback to a local resource
    /// </summary>
    public class LogoArtGameImageUri : ImageUri
    {
        /// <summary>
        /// The logo art fallback picture is used when the image at baseUrl cannot be loaded.
        /// </summary>
        public LogoArtGameImageUri(string baseUrl, int? customWidth = null, int? customHeight = null)
            : base(Settings.Images.Fallback.Logoart, baseUrl, customWidth, customHeight)
        {
        }

        /// <summary>
        /// A plain string converts to a LogoArtGameImageUri with no custom width or height.
        /// </summary>
        public static implicit operator LogoArtGameImageUri(string value)
        {
            return new LogoArtGameImageUri(value, null, null);
        }
        
    }
}
