namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// A service for storing and retrieving gamer presence.
    /// </summary>
    public interface IPresenceService
    {
        /// <summary>
        /// Broadcasts the presence for application browsing to all signed-in gamers that the user openly allows it.
        /// </summary>
        void BroadcastBrowsingPresence();

        /// <summary>
        /// Broadcasts the presence for video to all signed-in gamers that the user openly allows it.
        /// </summary>
        /// <param name="mediaContentModel">The media content object.</param>
        void BroadcastVideoPresence(MediaContentModel mediaContentModel);
    }
}
