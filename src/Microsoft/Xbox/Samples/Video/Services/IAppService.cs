namespace Microsoft.Xbox.Samples.Video.Services
{
    /// <summary>
    /// A service that is started and stopped with the application.
    /// </summary>
    public interface IAppService
    {
        /// <summary>
        /// Starts the service.
        /// </summary>
        void StartService();

        /// <summary>
        /// Stops the service.
        /// </summary>
        void StopService();
    }
}
