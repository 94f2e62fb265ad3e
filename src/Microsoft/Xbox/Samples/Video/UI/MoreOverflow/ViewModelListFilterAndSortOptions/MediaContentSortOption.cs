namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortOptions
{
    /// <summary>
    /// The options available when sorting Movie and TV content
    /// </summary>
    public enum MediaContentSortOption
    {
        /// <summary>
        /// Sorts movie and TV content by release date
        /// </summary>
        SortOptionRelease,

        /// <summary>
        /// Sorts movie and TV content by A through Z
        /// </summary>
        SortOptionAtoZ,

        /// <summary>
        /// Sorts movie and TV content by Z through A
        /// </summary>
        SortOptionZtoA
    }
}
