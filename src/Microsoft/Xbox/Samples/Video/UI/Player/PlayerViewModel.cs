/*
 * Prepares one program for playback on the player page. OnDataSet checks parental controls first,
 * possibly asynchronously. Play then decides whether the signed-in gamers need a premium video
 * upsell. Bind builds a single-item playlist with the license, the resume position and the
 * advertising metadata, then broadcasts video presence. Program must be set before Progress,
 * AdvertisingData or the progress methods are used, because they key the playback progress
 * repository by it or read its fields.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
using Microsoft.Xbox.Samples.Video.Services.Presence;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services;

using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.SilverlightMediaFramework.Utilities.Metadata;


namespace Microsoft.Xbox.Samples.Video.UI.Player
{
    /// <summary>
    /// Player view model.
    /// </summary>
    public class PlayerViewModel : CoreViewModel
    {
        /// <summary>
        /// Backing field for PlaylistItems; Bind replaces the whole collection instead of editing
        /// it.
        /// </summary>
        private ObservableCollection<PlaylistItem> playlistItems;

        /// <summary>
        /// Authenticated user repository.
        /// </summary>
        [Inject]
        public IAuthenticatedUserRepository AuthenticatedUserRepository { get; set; }

        /// <summary>
        /// Playback progress data repository.
        /// </summary>
        [Inject]
        public IPlaybackProgressDataRepository PlaybackProgressDataRepository { get; set; }

        /// <summary>
        /// The service for closed captions retrieval and display
        /// </summary>
        [Inject]
        public IUserSettingsDataRepository UserSettingsDataRepository { get; set; }

        /// <summary>
        /// The service for managing presence.
        /// </summary>
        [Inject]
        public IPresenceService PresenceService { get; set; }

        /// <summary>
        /// Parental control service.
        /// </summary>
        [Inject]
        public IParentalControlService ParentalControlService { get; set; }

        /// <summary>
        /// Signed in gamers provider.
        /// </summary>
        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        public ObservableCollection<PlaylistItem> PlaylistItems
        {
            get { return playlistItems; }
            set
            {
                playlistItems = value;
                RaisePropertyChanged("PlaylistItems");
            }
        }

        /// <summary>
        /// Gets the program.
        /// </summary>
        public ProgramModel Program { get; set; }

        /// <summary>
        /// Gets the advertising data that is sent to the ad manager.
        /// </summary>
        private MetadataCollection AdvertisingData
        {
            get
            {
                // With ads off no metadata is built, and Bind stores null as the item's
                // CustomMetadata.
                if (Settings.AdType == AdType.Off)
                {
                    return null;
                }

                // Reads Program.AdvertisingId and Progress, so Program must already be set; the
                // start position is passed as text, e.g. a progress of 5 minutes 30 seconds gives
                // "00:05:30".
                var advertisingData = new MetadataCollection();
                advertisingData.Add(new MetadataItem { Key = "Microsoft.Advertising.MediaId", Value = Program.AdvertisingId });
                advertisingData.Add(new MetadataItem { Key = "Microsoft.Advertising.PlayerName", Value = AdSettings.PlayerName });
                advertisingData.Add(new MetadataItem { Key = "Microsoft.Advertising.SubPlayerName", Value = AdSettings.SubPlayerName });
                advertisingData.Add(new MetadataItem { Key = "Microsoft.Advertising.PublisherName", Value = AdSettings.PublisherName });
                advertisingData.Add(new MetadataItem { Key = "Microsoft.Advertising.StartPosition", Value = Progress.ToString() });
                return advertisingData;
            }
        }

        public override void OnDataSet()
        {
            // No program was passed to the page, so there is nothing to play.
            if (Data == null)
            {
                return;
            }

            var data = (ProgramModel)Data;

            BackgroundImage = Settings.Images.Background.Blank;

            // Any filter result other than None triggers the asynchronous playback check; None
            // plays at once.
            bool parentalControlFilteringEnabled = this.ParentalControlService.CheckContentAccessibility(data) != ContentRatingFilterType.None;

            // If Parental Control filtering is enabled, check for restrictions on playback, otherwise simply play
            if (parentalControlFilteringEnabled)
            {
                this.ParentalControlService.CheckPlaybackContentAccessibility(
                    data,
                    canPlayContent =>
                    {
                        // The result is acted on through BeginInvokeAtEndOfQueue, so Play or the
                        // back navigation runs later rather than inside the service callback.
                        this.BeginInvokeAtEndOfQueue(() =>
                        {
                            if (canPlayContent)
                            {
                                this.Play();
                            }
                            else
                            {
                                // Improves playback transition by allowing the back events after navigation to get enqueued,
                                // which will prevent the navigation back event to get eaten up
                                DispatcherTimerHelper.On(TimeSpan.FromSeconds(1), new Action(this.NavigateBack), null);
                            }
                        });
                    });
            }
            else
            {
                this.Play();
            }
        }

        /// <summary>
        /// Leaves the player when parental controls block playback.
        /// </summary>
        private void NavigateBack()
        {
            MessengerInstance.Send(new NavigateBackMessage());
        }

        /// <summary>
        /// Gamers with Xbox Live access but without premium video access get an upsell first, and
        /// everyone else binds at once. The upsell is shown only once the guide is hidden, and
        /// access is checked again after the guide is hidden once more.
        /// </summary>
        private void Play()
        {
            this.Program = (ProgramModel)Data;

            if (SignedInGamersProvider.SignedInGamersHaveXboxLiveAccess() && !SignedInGamersProvider.SignedInGamersHavePremiumVideoAccess())
            {
                this.BeginInvoke((Action)(() =>
                {
                    // A gold upsell is needed.  Launch it, but wait until the guide isn't visible to do it.
                    NuiGuideHelper.BeginInvokeWhenGuideNotVisible(
                        new Action(() =>
                        {
                            this.SignedInGamersProvider.ShowUpsell();

                            NuiGuideHelper.BeginInvokeWhenGuideNotVisible(
                                new Action(this.CheckGoldAccess));
                        }));
                }));
            }
            else
            {
                this.Bind();
            }
        }

        /// <summary>
        /// Tests the same access condition as Play, this time after the upsell; if it still holds
        /// the page is left, otherwise playback is bound.
        /// </summary>
        private void CheckGoldAccess()
        {
            if (this.SignedInGamersProvider.SignedInGamersHaveXboxLiveAccess() && !SignedInGamersProvider.SignedInGamersHavePremiumVideoAccess())
            {
                // Supposedly has gold now, but actually doesn't.  Sample design says bail out.
                this.MessengerInstance.Send(new NavigateBackMessage());
            }
            else
            {
                // They must have gold.
                this.Bind();
            }
        }

        /// <summary>
        /// Builds the playlist the player binds to. Program is assigned from Data again before
        /// Progress and AdvertisingData are read, since both depend on it.
        /// </summary>
        private void Bind()
        {
            this.Program = (ProgramModel)Data;

            // The authenticated user's app token is sent as custom data on the license challenge;
            // AuthenticatedUser is dereferenced here, so it must not be null.
            var licenseAcquirer = new LicenseAcquirer
            {
                ChallengeCustomData = this.AuthenticatedUserRepository.AuthenticatedUser.AppToken
            };

            this.PlaylistItems = new ObservableCollection<PlaylistItem>
            {
                new PlaylistItem
                {
                    DeliveryMethod = DeliveryMethods.AdaptiveStreaming,
                    MediaSource = this.Program.Video,
                    MediaType = "application/x-mpegURL",
                    MediaAssetId = Program.MediaAssetId,
                    StartPosition = this.Progress == TimeSpan.Zero ? (TimeSpan?)null : this.Progress,
                    LicenseAcquirer = licenseAcquirer,
                    CustomMetadata = this.AdvertisingData,
                    VideoStretchMode = Stretch.Fill
                }
            };

            // Presence is broadcast at the end of the queue, after the playlist has been assigned.
            this.BeginInvokeAtEndOfQueue(() =>
            {
                this.PresenceService.BroadcastVideoPresence(this.Program);
            });
        }

        /// <summary>
        /// Each progress and completion member keys the repository by Program, so they only make
        /// sense after Play or Bind has assigned it.
        /// </summary>
        public void SetProgress(TimeSpan position)
        {
            this.PlaybackProgressDataRepository.SetProgress(this.Program, position);
        }

        public void RemoveProgress()
        {
            this.PlaybackProgressDataRepository.RemoveProgress(this.Program);
        }

        public TimeSpan Progress
        {
            get { return this.PlaybackProgressDataRepository.GetProgress(this.Program); }
        }

        public void SetCompleted()
        {
            this.PlaybackProgressDataRepository.SetCompleted(this.Program);
        }

        public void RemoveCompleted()
        {
            this.PlaybackProgressDataRepository.RemoveCompleted(this.Program);
        }

        public bool IsCompleted
        {
            get { return this.PlaybackProgressDataRepository.GetCompleted(this.Program); }
        }

        /// <summary>
        /// Maps the stored caption display name to its manifest value through
        /// Settings.ClosedCaptionLanguages. The ContainsKey guard makes any name that is not a key
        /// return string.Empty instead of reaching the indexer, which would throw
        /// KeyNotFoundException.
        /// </summary>
        public string ClosedCaptionManifestLanguage
        {
            get
            {
                // if user setting is null or is set to Off
                if (string.IsNullOrEmpty(UserSettingsDataRepository.ClosedCaptionLanguage) 
                    || !Settings.ClosedCaptionLanguages.ContainsKey(UserSettingsDataRepository.ClosedCaptionLanguage))
                {
                    return string.Empty;
                }
                return Settings.ClosedCaptionLanguages[UserSettingsDataRepository.ClosedCaptionLanguage];
            }            
        }

        public override Services.Navigation.NavigationItemType LegendType
        {
            get
            {
                return Services.Navigation.NavigationItemType.Endpoint;
            }
        }
    }
}
