namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

    /// <summary>
    /// Defines an interface for sharing presence.
    /// </summary>
    public interface IBroadcastPresenceDialogProvider
    {
        /// <summary>
        /// This displays a notification prompt for notifying users that their presence is being shared.
        /// </summary>
        /// <param name="title">A string used for as the title of the prompt.</param>
        /// <param name="message">A string describing the reason for the prompt.</param>
        /// <param name="gamers">The gamers being notified.</param>
        /// <param name="callback">A callback to complete after the prompt is shown. Typically used to
        /// send a rich presence message back to Xbox LIVE when presence sharing is enabled.</param>
        void NotifyRichPresenceSharing(string title, string message, List<ISignedInGamer> gamers, Action<bool> callback);

        /// <summary>
        /// This displays a prompt to the user asking if their video sharing choice can be applied to
        /// all other signed-in gamers (in case the application allows local multiplayer).
        /// </summary>
        /// <param name="gamer">The gamer being notified.</param>
        /// <param name="userState">The user's choice.</param>
        /// <param name="callback">A callback to complete after the prompt is shown. Typically used to
        /// send a rich presence message back to Xbox LIVE when presence sharing is enabled and
        /// also prompt other users if the presence sharing video choice should be applied to other
        /// signed in users.</param>
        void ConfirmVideoSharing(ISignedInGamer gamer, VideoSharingConfirmUserState userState, Action<bool, VideoSharingConfirmUserState> callback);
    }
}
