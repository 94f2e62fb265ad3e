namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// Message to represent that the current user is fully initialized with role checks. 
    /// </summary>
    public class UserInitializedMessage : MessageBase
    {
    }
}
