namespace Microsoft.Xbox.Samples.Video.Services.Navigation
{
    /// <summary>
    /// Navigation item types.
    /// </summary>
    public enum NavigationItemType
    {
        /// <summary>
        /// The default page.
        /// </summary>
        Default,

        /// <summary>
        /// Endpoint which acts like an app hub.
        /// </summary>
        Endpoint,

        /// <summary>
        /// Modal dialog:  dims the background and indicates an exclusive operation is being done.
        /// </summary>
        ModalDialog,

        /// <summary>
        /// Search page.
        /// </summary>
        Search,

        /// <summary>
        /// Home page
        /// </summary>
        Home
    }
}
