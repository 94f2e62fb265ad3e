namespace TalvaNor.UI.Player
{
    /// <summary>
    /// This is the player minute tick event publisher from which all minute tick publishers must derive.
    /// It defines the interface that all publishers are expected to deliver to whatever consumers are out there.
    /// </summary>
    public interface IPlayerMinuteTickEventPublisher
    {
        /// <summary>
        /// Start (if it hasn't been) the minute tick publisher and initialize it with the channel, game and promotional data.
        /// If it is started it will be stopped and restarted with the new values.
        /// </summary>
        /// <param name="channelName">The name of the channel being viewed.</param>
        /// <param name="gameName">The name of the game being played.</param>
        /// <param name="isPromotional">Whether or not this is a promotional game or just something the broadcaster is playing.</param>
        void Start(string channelName, string gameName, bool isPromotional);

        /// <summary>
        /// Halt the publisher's events.
        /// </summary>
        void Stop();
    }
}
