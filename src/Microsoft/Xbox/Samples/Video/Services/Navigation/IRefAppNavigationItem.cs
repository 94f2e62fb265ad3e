namespace Microsoft.Xbox.Samples.Video.Services.Navigation
{
    /// <summary>
    /// Interface for our controls which need to change some of the main app navigation items
    /// like the legends and back action commands.
    /// </summary>
    public interface IRefAppNavigationItem
    {
        /// <summary>
        /// Gets the legend type.
        /// </summary>
        NavigationItemType LegendType { get; }

        /// <summary>
        /// Gets the back action value.
        /// </summary>
        BackAction BackActionValue { get; }
    }
}
