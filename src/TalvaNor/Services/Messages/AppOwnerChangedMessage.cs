namespace TalvaNor.Services.Messages
{
    /// <summary>
    /// Signals that the application owner has changed.
    /// </summary>
    public class AppOwnerChangedMessage
    {
    }
}
