namespace Microsoft.Xbox.Samples.Video.Models
{
    /// <summary>
    /// Content Rating types.
    /// </summary>
    public enum ContentRatingType
    {
        /// <summary>
        /// MPAA movie rating.
        /// </summary>
        Movie,

        /// <summary>
        /// TV rating.
        /// </summary>
        TV,

        /// <summary>
        /// A rating type that is neither.
        /// </summary>
        Unknown
    }
}
