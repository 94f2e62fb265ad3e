using Microsoft.Xbox.Samples.Video.Common;

namespace TalvaNor.Services.Models.Primitives
{
    /// <summary>
    /// Box Art Game Image Uri - if we don't find an image uri path - fallback to a local resource
    /// </summary>
    public class BoxArtGameImageUri : ImageUri
    {
        /// <summary>
        /// The box art fallback picture is used when the image at baseUrl cannot be loaded.
        /// </summary>
        public BoxArtGameImageUri(string baseUrl, int? customWidth = null, int? customHeight = null)
            : base(Settings.Images.Fallback.Boxart, baseUrl, customWidth, customHeight)
        {
        }

        /// <summary>
        /// A plain string converts to a BoxArtGameImageUri with no custom width or height.
        /// </summary>
        public static implicit operator BoxArtGameImageUri(string value)
        {
            return new BoxArtGameImageUri(value, null, null);
        }
    }
}
