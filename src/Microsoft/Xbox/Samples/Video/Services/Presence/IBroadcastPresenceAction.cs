namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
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
