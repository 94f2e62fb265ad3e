namespace Microsoft.Xbox.Samples.Video.Services.Navigation
{
    using System.Windows.Navigation;

    /// <summary>
    /// Navigation service
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Gets the post navigation data.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns>The post navigation data.</returns>
        object GetPostNavigationData(NavigationContext navigationContext);
    }
}
