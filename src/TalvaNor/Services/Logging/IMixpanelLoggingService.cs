namespace TalvaNor.Services.Logging
{
    /// <summary>
    /// A single call may reach several tracking tokens.
    /// </summary>
    public interface IMixpanelLoggingService
    {
        /// <summary>
        /// Sends event to multiple mix panel tokens.
        /// </summary>
        /// <param name="event">Target event to track.</param>
        void LogEvent(TwitchMixpanelEvent @event);
    }
}
