using GalaSoft.MvvmLight.Messaging;

namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    /// <summary>
    /// Service message used to denote that the Xbox Application user control frame has been
    /// loaded. There are logic and view processes that are dependent upon this event.
    /// </summary>
    public class XboxApplicationFrameLoadedMessage : MessageBase
    {
    }
}
