/*
 * Messenger message carrying a signed-in user's Xbox Live id, app token and gamer tag.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    public class UserAuthenticatedMessage : MessageBase
    {
        public long XboxLiveId { get; set; }

        public string AppToken { get; set; }

        public string GamerTag { get; set; }
    }
}
