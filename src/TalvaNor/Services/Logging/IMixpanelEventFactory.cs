namespace TalvaNor.Services.Logging
{
    /// <summary>
    /// Builds analytics events and sends them. The isPromotional flag tags playback from promoted
    /// placements.
    /// </summary>
    public interface IMixpanelEventFactory
    {
        /// <summary>
        /// Sends a log event object when the user gets a unique identifier assigned.
        /// </summary>
        void SendBorn();

        /// <summary>
        /// Sends a log event object when video playback starts.
        /// </summary>
        /// <param name="channelName">The channel name.</param>
        /// <param name="gameName">The game name.</param>
        void SendVideoPlay(string channelName, string gameName, bool isPromotional);

        /// <summary>
        /// Sends a log event when time has elapsed in increments of one minute.
        /// </summary>
        /// <param name="channelName">Channel name.</param>
        /// <param name="gameName">Game name</param>
        void SendMinuteWatched(string channelName, string gameName, bool isPromotional);

        /// <summary>
        /// Sends a log event when discovery of a new broadcast occurs.
        /// </summary>
        /// <param name="discoveryLocations">The location where discovery occurs.</param>
        void SendDiscovery(DiscoveryLocations discoveryLocations);
    }
}
