namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow.ViewModelListFilterAndSortOptions
{
    /// <summary>
    /// The options available when sorting genre based content
    /// </summary>
    public enum GenreContentSortOption
    {
        /// <summary>
        /// Sorts content by A to Z
        /// </summary>
        SortOptionAtoZ,

        /// <summary>
        /// Sorts content by Z to A
        /// </summary>
        SortOptionZtoA
    }
}
