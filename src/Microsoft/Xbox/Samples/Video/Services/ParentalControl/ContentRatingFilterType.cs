namespace Microsoft.Xbox.Samples.Video.Services.ParentalControl
{
    /// <summary>
    /// Defines possible filter types.
    /// </summary>
    public enum ContentRatingFilterType
    {
        /// <summary>
        /// No filter
        /// </summary>
        None,

        /// <summary>
        /// Obfuscated filter
        /// </summary>
        Obfuscated,

        /// <summary>
        /// Filter out.
        /// </summary>
        Filtered
    }
}
