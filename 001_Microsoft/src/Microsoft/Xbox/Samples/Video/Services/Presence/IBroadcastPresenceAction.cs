namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

    /// <summary>
    /// Defines an action that broadcasts a presence to a game's title.
    /// </summary>
    public interface IBroadcastPresenceAction
    {
        /// <summary>
        /// Broadcast the presence to the game.
        /// </summary>
        void Broadcast();
    }
}
