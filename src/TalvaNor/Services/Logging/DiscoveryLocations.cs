namespace TalvaNor.Services.Logging
{
    /// <summary>
    /// Maps available discovery locations in the application.
    /// </summary>
    public enum DiscoveryLocations
    {
        /// <summary>
        /// Values are fixed explicitly, so keep them unchanged when adding members.
        /// </summary>
        Search = 0,

        Directory = 1,

        FrontPage = 2,

        DeepLink = 3
    }
}
