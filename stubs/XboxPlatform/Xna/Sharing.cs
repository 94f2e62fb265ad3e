// Stands in for XNA gamer services: consent to share what a profile watches (a private profile
// refuses) and links posted to a social network (kept by XboxPlatform.ConsoleShell).
using System;
using System.Windows;
using XboxPlatform;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class VideoSharingConfirmationCompletedEventArgs : EventArgs
    {
        internal VideoSharingConfirmationCompletedEventArgs(bool isEnabled, object userState)
        {
            this.IsEnabled = isEnabled;
            this.UserState = userState;
        }

        public bool IsEnabled { get; private set; }

        public object UserState { get; private set; }
    }

    public static class VideoSharing
    {
        public static event EventHandler<VideoSharingConfirmationCompletedEventArgs> ConfirmationCompleted;

        /// <summary>
        /// Answers on the dispatcher with the profile's consent.
        /// </summary>
        public static void ConfirmAsync(SignedInGamer gamer, object userState)
        {
            var isEnabled = !gamer.Profile.IsPrivate;
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ConfirmationCompleted != null)
                {
                    ConfirmationCompleted(null, new VideoSharingConfirmationCompletedEventArgs(isEnabled, userState));
                }
            }));
        }

        public static void ConfirmAsync(SignedInGamer gamer, int trackingId, object userState)
        {
            ConfirmAsync(gamer, userState);
        }
    }

    public class SocialNetworkLinkPost
    {
        public string Title { get; set; }

        public Uri TitleUri { get; set; }

        public string PictureCaption { get; set; }

        public string PictureDescription { get; set; }

        public Uri PictureUri { get; set; }

        public void SetPreviewImageData(int width, int height, int[] pixels)
        {
        }

        public void PostAsync(SignedInGamer gamer)
        {
            ConsoleShell.Post(new ShellSocialPost(gamer.Gamertag, this.Title, this.TitleUri));
        }

        public void PostAsync(SignedInGamer gamer, int trackingId)
        {
            this.PostAsync(gamer);
        }
    }
}
