namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortOptions
{
    /// <summary>
    /// The set of available filters for movie and TV content
    /// </summary>
    public enum MediaContentFilterOption
    {
        /// <summary>
        /// Let all pass through the filter
        /// </summary>
        FilterOptionAll,

        /// <summary>
        /// Filter to only movie content
        /// </summary>
        FilterOptionMovieOnly,

        /// <summary>
        /// Filter to only series content
        /// </summary>
        FilterOptionSeriesOnly,

        /// <summary>
        /// Filter to only episode content
        /// </summary>
        FilterOptionEpisodeOnly,
    }
}
