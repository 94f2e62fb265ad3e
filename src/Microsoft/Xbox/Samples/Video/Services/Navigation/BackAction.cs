namespace Microsoft.Xbox.Samples.Video.Services.Navigation
{
    /// <summary>
    /// Back action enumeration.
    /// </summary>
    public enum BackAction
    {
        /// <summary>
        /// Exit the app
        /// </summary>
        ExitApp,

        /// <summary>
        /// Back navigate the app
        /// </summary>
        NavigateBack,

        /// <summary>
        /// Home navigate the app
        /// </summary>
        NavigateHome,

        /// <summary>
        /// No back action of the page's own
        /// </summary>
        None
    }
}
