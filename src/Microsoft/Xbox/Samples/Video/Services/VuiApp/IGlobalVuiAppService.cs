namespace Microsoft.Xbox.Samples.Video.Services.VuiApp
{
    /// <summary>
    /// System-level indicator for sending/refreshing the list of available commands and
    /// listening for these commands as a dependent component.
    /// </summary>
    public interface IGlobalVuiAppService
    {
        /// <summary>
        /// Forces the one global VUI listener on its application
        /// to begin processing all that it can, assuming a root frame.
        /// </summary>
        void ReRegisterCommands();
    }
}
