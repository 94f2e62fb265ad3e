using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;

namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
    /// <summary>
    /// Dialog Provider that shows dialogs to confirm rich presence broadcasting and to confirm sharing of recordings
    /// </summary>
    public class BroadcastPresenceDialogProvider : IBroadcastPresenceDialogProvider
    {
        /// <summary>
        /// Notify user about rich presence being broadcast
        /// </summary>
        /// <param name="title">string representing title of dialog</param>
        /// <param name="message">string representing the body of dialog</param>
        /// <param name="gamers">A list that represents all signed in gamers</param>
        /// <param name="callback">callback to get if the cancel occured in dialog</param>
        public void NotifyRichPresenceSharing(string title, string message, List<ISignedInGamer> gamers, Action<bool> callback)
        {
            // There is a single OK button, so the callback learns only whether the box was
            // cancelled.
            var messageBox = new MessageBox
            {
                Title = title,
                Text = message,
                Buttons = new List<string> { "OK" }
            };
            // The handler is detached in MessageBoxCompleted, so each box reports once.
            messageBox.Completed += MessageBoxCompleted;

            // Under gesture input the box is opened for the engaged Kinect user's tracking id. In
            // both branches the callback is passed as the async user state and comes back as
            // e.UserState.
            if (Microsoft.Xbox.Input.Kinect.CurrentInputModality == Microsoft.Xbox.Input.InputModality.Gesture)
            {
                NuiGuideHelper.BeginInvokeWhenGuideNotVisible(new Action<int, object>(messageBox.OpenAsync), new object[] { Microsoft.Xbox.Input.Kinect.EngagedUserInformation.TrackingId, callback });
            }
            else
            {
                NuiGuideHelper.BeginInvokeWhenGuideNotVisible(new Action<object>(messageBox.OpenAsync), new object[] { callback });
            }
        }

        private void MessageBoxCompleted(object sender, MessageBoxCompletedEventArgs e)
        {
            var messageBox = (MessageBox)sender;
            messageBox.Completed -= MessageBoxCompleted;

            // The UserState is cast back to the Action<bool> passed to OpenAsync. The callback is
            // queued at the end of the UI queue so it runs on the UI thread after pending UI work.
            DispatcherHelper.BeginInvokeAtEndOfUiQueue(() => ((Action<bool>)e.UserState).Invoke(e.Cancelled));
        }

        /// <summary>
        /// Shows the Xbox Live dialog to confirm sharing video for the gamer
        /// </summary>
        /// <param name="gamer">gamer we need to confirm that we are sharing video for</param>
        /// <param name="userState">userState to provide completion event notification so that the performed action occurs</param>
        /// <param name="callback">Callback to notify UI of outcome of dialog shown.</param>
        public void ConfirmVideoSharing(ISignedInGamer gamer, VideoSharingConfirmUserState userState, Action<bool, VideoSharingConfirmUserState> callback)
        {
            // The handler is attached on every call. Each completion that carries a
            // VideoSharingAsyncStruct detaches one copy and runs its callback once.
            VideoSharing.ConfirmationCompleted += VideoSharing_ConfirmationCompleted;
            if (Microsoft.Xbox.Input.Kinect.CurrentInputModality == Microsoft.Xbox.Input.InputModality.Gesture)
            {
                // The array order must match the cast delegate: gamer, tracking id, then user
                // state.
                object[] args = new object[] { gamer.RealSubject, Microsoft.Xbox.Input.Kinect.EngagedUserInformation.TrackingId, new VideoSharingAsyncStruct{ Callback = callback, UserState = userState} };
                NuiGuideHelper.BeginInvokeWhenGuideNotVisible((Action<SignedInGamer, int, VideoSharingAsyncStruct>)Microsoft.Xna.Framework.GamerServices.VideoSharing.ConfirmAsync, args);
            }
            else
            {
                object[] args = new object[] { gamer.RealSubject, new VideoSharingAsyncStruct { Callback = callback, UserState = userState } };
                NuiGuideHelper.BeginInvokeWhenGuideNotVisible((Action<SignedInGamer, VideoSharingAsyncStruct>)Microsoft.Xna.Framework.GamerServices.VideoSharing.ConfirmAsync, args);
            }
        }

        private void VideoSharing_ConfirmationCompleted(object sender, VideoSharingConfirmationCompletedEventArgs e)
        {
            // Completions whose user state is not a VideoSharingAsyncStruct are ignored, and the
            // handler stays attached. A copy attached for another pending confirmation sees this
            // completion too; it finds it done and stays attached for its own.
            var userStateStruct = e.UserState as VideoSharingAsyncStruct;
            if (userStateStruct != null && !userStateStruct.IsCompleted)
            {
                userStateStruct.IsCompleted = true;
                VideoSharing.ConfirmationCompleted -= VideoSharing_ConfirmationCompleted;
                DispatcherHelper.BeginInvokeAtEndOfUiQueue(() =>
                {
                    userStateStruct.Callback(e.IsEnabled, userStateStruct.UserState);
                });
            }
        }

        /// <summary>
        /// This bundles the caller's state and callback into the single user-state object the async
        /// call carries through to completion.
        /// </summary>
        private class VideoSharingAsyncStruct
        {
            public VideoSharingConfirmUserState UserState { get; set; }
            public Action<bool, VideoSharingConfirmUserState> Callback { get; set; }
            public bool IsCompleted { get; set; }
        }
    }
}
