/*
 * Message with no members; its type alone carries the notification.
 */
namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    public class KinectDeviceStatusChangedMessage
    {
        
    }
    
}
