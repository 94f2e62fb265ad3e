namespace Microsoft.Xbox.Samples.Video.UI
{
    /// <summary>
    /// A medium tile: its large image, and the title it shows when drawn small.
    /// </summary>
    public abstract class MediumTileWithTwoLabelsViewModel : CoreViewModel
    {
        public abstract string LargeImageUri { get; }

        public abstract string SmallTileTitle { get; }
    }
}
