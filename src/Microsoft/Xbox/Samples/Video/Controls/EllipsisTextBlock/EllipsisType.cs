namespace Microsoft.Xbox.Samples.Video.Controls.EllipsisTextBlock
{
    /// <summary>
    /// Specifies type of text trimming.
    /// </summary>
    public enum EllipsisType
    {
        /// <summary>
        /// Trim text at character boundary.
        /// </summary>
        Char,

        /// <summary>
        /// Trim text at word boundary.
        /// </summary>
        Word,
    }
}
