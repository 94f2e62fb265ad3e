namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

    /// <summary>
    /// Broadcasts the signed-in gamers' rich presence: browsing, or watching a video.
    /// </summary>
    public class PresenceService : IPresenceService
    {
        /// <summary>
        /// The presence mode whose status property carries the text.
        /// </summary>
        public const string PresenceModeString = "Custom";

        /// <summary>
        /// The presence property that holds the status text.
        /// </summary>
        public const string PresenceStatus = "Status";

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        public void BroadcastBrowsingPresence()
        {
            foreach (var gamer in this.SignedInGamersProvider.SignedInGamers)
            {
                gamer.PresenceMode = PresenceModeString;
                gamer.SetPresenceProperty(PresenceStatus, Localize.PresenceBrowseCatalogueStatus);
            }
        }

        public void BroadcastVideoPresence(MediaContentModel mediaContentModel)
        {
            new BroadcastPlaybackPresenceAction(mediaContentModel).Broadcast();
        }
    }
}
