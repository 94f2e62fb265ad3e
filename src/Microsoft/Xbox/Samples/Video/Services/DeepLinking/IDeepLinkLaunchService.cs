namespace Microsoft.Xbox.Samples.Video.Services.DeepLinking
{
    /// <summary>
    /// Service dealing with different deep links for the app.
    /// </summary>
    public interface IDeepLinkLaunchService
    {
        /// <summary>
        /// Gets a value indicating whether the application has been launched by deep-linked starting.
        /// </summary>
        bool IsApplicationLaunchedDeepLinked { get; }

        /// <summary>
        /// Launched the deep link.
        /// </summary>
        void LaunchDeepLink();

        /// <summary>
        /// Sets the deep link target paramaters.
        /// </summary>
        /// <param name="inputParameters">The input parameters.</param>
        void SetDeepLinkTargetParameters(string inputParameters);

        /// <summary>
        /// Cancels and clears out the deep link target from launching.
        /// </summary>
        void CancelDeepLink();
    }
}
