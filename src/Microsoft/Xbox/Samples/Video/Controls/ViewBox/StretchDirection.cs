namespace Microsoft.Xbox.Samples.Video.Controls.ViewBox
{
    /// <summary>
    /// The default noted on UpOnly is only descriptive; the enum's default value, 0, is UpOnly as
    /// well.
    /// </summary>
    public enum StretchDirection
    {
        /// <summary>
        /// Only stretches the content up when it is smaller
        /// than the parent (this is the default behavior).
        /// </summary>
        UpOnly,
        /// <summary>
        /// Only stretches the content down when it is larger
        /// than the parent.
        /// </summary>
        DownOnly,
        /// <summary>
        /// Stretches the content either up or down to perfectly
        /// fill the parent.
        /// </summary>
        Both,
    }
}
