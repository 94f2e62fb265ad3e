/*
 * Empty messenger message type; it carries no data, and its type alone is the signal.
 */
namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class DeepLinkCanceledMessage : MessageBase
    {
    }
}
