namespace Microsoft.Xbox.Samples.Video.Models
{
    using TalvaNor.Services.Models.Primitives;

    /// <summary>
    /// Metadata for the player overlay
    /// </summary>
    public class PlayerOverlayMetadata
    {
        /// <summary>
        /// Gets or sets the video thumbnail.
        /// </summary>
        public ImageUri Thumbnail { get; set; }

        /// <summary>
        /// Gets or sets the first message displayed next to metadata in the player overlay.
        /// </summary>
        public string Message1 { get; set; }

        /// <summary>
        /// Gets or sets the second message displayed next to metadata in the player overlay.
        /// </summary>
        public string Message2 { get; set; }

        /// <summary>
        /// Gets or sets the third message displayed next to metadata in the player overlay.
        /// </summary>
        public string Message3 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the content is promotional or not.
        /// </summary>
        public bool IsPromotional { get; set; }
    }
}
