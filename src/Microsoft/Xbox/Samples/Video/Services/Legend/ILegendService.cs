namespace Microsoft.Xbox.Samples.Video.Services.Legend
{
    using System.Windows;

    /// <summary>
    /// Wrapper service around the Live services application's legend for the entire app.
    /// </summary>
    public interface ILegendService
    {
        /// <summary>
        /// Sets the A button's text in the Legend to the given value.
        /// </summary>
        /// <param name="frameworkElement">The framework element which will own the text. If not found, the element's parents are checked recursively until one is found.</param>
        /// <param name="legendTextLocalizationKey">The new legend text.</param>
        void SetAButtonTextLocalizationKey(FrameworkElement frameworkElement, string legendTextLocalizationKey);

        /// <summary>
        /// Gets or sets a value indicating whether back navigation is enabled.
        /// </summary>
        bool IsNavigateBackEnabled { get; set; }

        /// <summary>
        /// Reregisters the Legend commands for all active elements.
        /// </summary>
        void ReRegisterCommands();
    }
}
