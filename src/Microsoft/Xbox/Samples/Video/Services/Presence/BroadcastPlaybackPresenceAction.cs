namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
    using System.Collections.Generic;
    using System.Globalization;
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

    /// <summary>
    /// Update Presence for video playback. This makes heavy assumptions that the game implements presence so these methods will
    /// need to be overriden if the games presence is implemented by a gamer property instead.
    /// You should use this class if you used the MediaElementManager class for video playback.
    /// If you are using a different MediaElement derived class you can create a custom object that derives from this class
    /// to accomplish the same thing.
    /// </summary>
    public class BroadcastPlaybackPresenceAction : IBroadcastPresenceAction
    {
        /// <summary>
        /// Stays null when built with the parameterless constructor, in which case the presence
        /// title falls back to an empty string.
        /// </summary>
        private readonly MediaContentModel mediaContentModel;

        /// <summary>
        /// Initializes a new instance of the BroadcastPlaybackPresenceAction class.
        /// </summary>
        public BroadcastPlaybackPresenceAction()
        {
            // Only the injected properties are filled here; every other member relies on them
            // being set before Broadcast runs.
            IoC.Buildup(this);
        }

        /// <summary>
        /// Initializes a new instance of the BroadcastPlaybackPresenceAction class.
        /// </summary>
        /// <param name="mediaContentModel">Media that was played.</param>
        public BroadcastPlaybackPresenceAction(MediaContentModel mediaContentModel)
        {
            this.mediaContentModel = mediaContentModel;

            // Resolve properties that are dependency injected.
            IoC.Buildup(this);
        }

        /// <summary>
        /// Gets or sets a ISignedInGamersProvider for accessing signed in gamer information.
        /// </summary>
        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        /// <summary>
        /// Used both to ask the application owner for consent and to show the one-time sharing
        /// notice.
        /// </summary>
        [Inject]
        public IBroadcastPresenceDialogProvider BroadcastPresenceDialogProvider { get; set; }

        /// <summary>
        /// Holds the per-gamertag flag recording whether the sharing notice has already been shown.
        /// </summary>
        [Inject]
        public IUserSettingsDataRepository UserSettingsDataRepository { get; set; }

        /// <summary>
        /// Broadcast the video streaming presence with the parameters passed in the constructor.
        /// </summary>
        public void Broadcast()
        {
            // With no application owner nothing is broadcast and no prompt is shown.
            ISignedInGamer currentUser = this.SignedInGamersProvider.ApplicationOwnerUser;
            if (currentUser != null)
            {
                int currentGamerIndex = currentUser.PlayerIndex;

                // The array is indexed by PlayerIndex, so slots for absent players stay null, and
                // an index outside 0 to 3 throws. For example, gamers at indexes 0 and 2 give a
                // list of four with nulls at 1 and 3.
                ISignedInGamer[] signedInGamers = new ISignedInGamer[4];
                // A later gamer with the same PlayerIndex overwrites an earlier one.
                this.SignedInGamersProvider.SignedInGamers.ForEach((gamer) =>  { signedInGamers[gamer.PlayerIndex] = gamer; });

                VideoSharingConfirmUserState userState = new VideoSharingConfirmUserState()
                {
                    MediaContentModel = this.mediaContentModel,
                    CurrentGamerIndex = currentGamerIndex,
                    Gamers = new List<ISignedInGamer>(signedInGamers)
                };

                // The owner's index is carried in the state so the callback can find the owner's
                // slot in Gamers.
                ConfirmGamerVideoSharing(userState);
            }
        }

        /// <summary>
        /// This prompts the application owner to approve whether they want to allow the playback of this media
        /// as their presence.  When the user has made their choice, the choice may be extended to the other gamers
        /// signed into the application.
        /// </summary>
        /// <param name="userStateInput">The object with data required for sharing a video using VSP.</param>
        private void ConfirmGamerVideoSharing(VideoSharingConfirmUserState userStateInput)
        {
            // ApplicationOwnerUser is read again here, so it must still be non-null when this
            // runs; if the owner changed since Broadcast, no prompt is shown.
            if (userStateInput.CurrentGamerIndex == this.SignedInGamersProvider.ApplicationOwnerUser.PlayerIndex)
            {
                ISignedInGamer applicationOwnerUser = this.SignedInGamersProvider.ApplicationOwnerUser;

                // Prompt the application owner user (user that signed-in to the application itself and was not signed-in to Xbox LIVE)
                // to be the proxy for sharing this video.  When that user has made a decision to approve or deny sharing, then a signal
                // is sent to all the other signed-in gamers.  Only when the application owner user has approved of extending their proxy
                // sharing will the other signed-in gamers be asked to consent for their own presence to be shown as watching videos.
                this.BroadcastPresenceDialogProvider.ConfirmVideoSharing(
                    applicationOwnerUser,
                    userStateInput,
                    (isEnabled, userState) =>
                    {
                        // Now choose the rich presence string to send for the application owner user based on whether sharing was approved or denied.
                        string notifiedValue = string.Format(
                            CultureInfo.CurrentCulture,
                            Localize.PresenceVideoWatchingStatus,
                            this.GetMediaContentPresenceTitle(userState.MediaContentModel));
                        // Both strings share one format; the private suffix stands in for the
                        // title when sharing is denied.
                        string deniedValue = string.Format(
                            CultureInfo.CurrentCulture,
                            Localize.PresenceVideoWatchingStatus,
                            Localize.PresenceVideoPrivateSuffix);
                        string status = isEnabled ? notifiedValue : deniedValue;

                        bool notifyUser = false;
                        // The notice is shown only on approval and only once per gamertag, because
                        // NotifyPresenceSharing records the flag after showing it.
                        if (isEnabled && !this.UserSettingsDataRepository.GetNotifiedPresenceSharingForGamer(userStateInput.Gamers[userState.CurrentGamerIndex].Gamertag))
                        {
                            notifyUser = true;
                        }

                        // Send the choice made by the application owner user to the current user and optionally show a notification to the user.
                        this.NotifyPresenceSharing(status, userStateInput.Gamers[userState.CurrentGamerIndex], notifyUser);

                        // Finally, propagate the choice made for the application owner user to all the other signed-in gamers
                        // (so all the signed-in gamers presences are consistent).
                        for (int gamerIndex = 0; gamerIndex < userStateInput.Gamers.Count; gamerIndex++)
                        {
                            // Skip over the application owner user (see above).
                            if (gamerIndex != userState.CurrentGamerIndex)
                            {
                                // Skips the empty slots left for player indexes with no signed-in
                                // gamer.
                                if (userStateInput.Gamers[gamerIndex] != null)
                                {
                                    // If the user denied sharing on this same instance, make sure that the presence
                                    // doesn't get updated again.
                                    userStateInput.Gamers[gamerIndex].PresenceMode = PresenceService.PresenceModeString;
                                    // Every other gamer always gets the denied status, whether the
                                    // owner approved or denied.
                                    userStateInput.Gamers[gamerIndex].SetPresenceProperty(PresenceService.PresenceStatus, deniedValue);
                                }
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// This displays an in-game dialog informing the user that their presence is being shared while they are busy watching
        /// media.  A rich presence also gets broadcast to update their presence.
        /// </summary>
        /// <param name="status">The status to notify the user.</param>
        /// <param name="gamer">The gamer to send the presence information to.</param>
        /// <param name="notifyUser">A value indicating whether the user shoudl be notified or not.</param>
        private void NotifyPresenceSharing(string status, ISignedInGamer gamer, bool notifyUser)
        {
            if (notifyUser)
            {
                // The gamertag is formatted with the invariant culture, while the status strings
                // above use the current culture.
                string message = string.Format(CultureInfo.InvariantCulture, Localize.PresenceSharingNotificationMessage, gamer.Gamertag);

                // Show message
                this.BroadcastPresenceDialogProvider.NotifyRichPresenceSharing(
                    Localize.PresenceSharingNotificationTitle,
                    message,
                    new List<ISignedInGamer>() { gamer },
                    (result) =>
                        {
                            // Now update presence.
                            gamer.PresenceMode = PresenceService.PresenceModeString;
                            // When the notice is shown, presence is set only inside this callback,
                            // so it changes only after the dialog completes, whatever its result.
                            gamer.SetPresenceProperty(PresenceService.PresenceStatus, status);

                            // After the prompt is displayed and we presence, then it is ok to notify the user that we no long need to notify them
                            // since we just told them that we are sharing their sharing status with all of their applications.
                            if (!this.UserSettingsDataRepository.GetNotifiedPresenceSharingForGamer(gamer.Gamertag))
                            {
                                // Once this is set, later approvals skip the dialog and update
                                // presence straight away.
                                this.UserSettingsDataRepository.SetNotifiedPresenceSharingForGamer(gamer.Gamertag);
                            }
                        });
            }
            else
            {
                // Now update presence.
                gamer.PresenceMode = PresenceService.PresenceModeString;
                gamer.SetPresenceProperty(PresenceService.PresenceStatus, status);
            }
        }

        /// <summary>
        /// Provides a properly localized string describing the playing media.
        /// </summary>
        /// <param name="contentModel">The media.</param>
        /// <returns>A properly localized string describing the media.</returns>
        public string GetMediaContentPresenceTitle(MediaContentModel contentModel)
        {
            // Covers the parameterless constructor, where no media was supplied.
            if (contentModel == null)
            {
                return string.Empty;
            }

            return contentModel.Title;
        }
    }
}
