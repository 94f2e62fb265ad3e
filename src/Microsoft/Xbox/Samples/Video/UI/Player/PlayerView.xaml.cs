/*
 * Hosts a video playback page around a media player control. The constructor wires player, gamepad
 * and ad settings; Loaded trims the transport bar and subscribes to messenger messages; navigating
 * away saves progress, stops timers and disposes the player. Player events update shared state
 * (videoStarted, videoCompleted, lastPosition), and that state decides whether resume progress is
 * stored or cleared. Playback failures, and buffering that lasts past a configured timeout, both
 * lead to an error page whose retry action reloads the playlist URL. A streaming-quality overlay,
 * rebuilt on every media open, lets the user pick a bitrate, and a timer hides it after a
 * configured interval.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.Exceptions;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using System.Windows;
using System.Windows.Navigation;

#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Microsoft.Xbox.Media;
using Microsoft.SilverlightMediaFramework.Core;
using Microsoft.SilverlightMediaFramework.Plugins.HLS;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives.Advertising;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Legend;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Presence;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using TalvaNor.UI.Player;
#endregion

namespace Microsoft.Xbox.Samples.Video.UI.Player
{
    public partial class PlayerView : CoreView
    {
        /// <summary>
        /// Set true only by MediaEnded outside a retry; with videoStarted it decides in
        /// OnNavigating whether progress is saved.
        /// </summary>
        private bool videoCompleted = false;
        private bool videoStarted = false;
        /// <summary>
        /// Last nonzero position recorded by Player_TimelineChanged. A fresh (non-retry) media open
        /// resets it to zero.
        /// </summary>
        private TimeSpan lastPosition = TimeSpan.Zero;
        /// <summary>
        /// Holds the latest buffering check timer so that OnNavigating can stop it and clear it.
        /// </summary>
        private DispatcherTimer playerStateChangeDispatchTimer = null;
        private IPlayerMinuteTickEventPublisher playerMinuteTickEventPublisher = null;
        /// <summary>
        /// Stays null until the quality overlay is first opened; the gamepad handler ignores
        /// buttons while it is null.
        /// </summary>
        private DispatcherTimer streamingQualityDialogVisiblityTimer = null;

        /// <summary>
        /// Resolved from IoC on first access and then cached in the field.
        /// </summary>
        protected IPlayerMinuteTickEventPublisher PlayerMinuteTickEventPublisher
        {
            get { return playerMinuteTickEventPublisher ?? (playerMinuteTickEventPublisher = IoC.Get<IPlayerMinuteTickEventPublisher>()); }
        }

        /// <summary>
        /// Null when the view's ViewModel is not a PlayerViewModel.
        /// </summary>
        private PlayerViewModel PlayerViewModel { get { return ViewModel as PlayerViewModel; } }

        public PlayerView()
        {
            InitializeComponent();

            this.Loaded += PlayerView_Loaded;
            this.Unloaded += PlayerViewUnloaded;

            // Player events drive the progress flags, the error page and the bitrate label.
            this.Player.MediaOpened += Player_MediaOpened;
            this.Player.MediaEnded += Player_MediaEnded;
            this.Player.MediaFailed += Player_MediaFailed;
            this.Player.PlayStateChanged += Player_PlayStateChanged;

            this.Player.Back += Player_Back;
            this.Player.TimelineChanged += Player_TimelineChanged;
            this.Player.PlaybackBitrateChanged += Player_PlaybackBitrateChanged;

            this.Player.AdInitTimeout = Settings.AdInitTimeout;
            this.Player.AdStartTimeout = Settings.AdStartTimeout;
            this.Player.AdStopTimeout = Settings.AdStopTimeout;
            // The boolean setting picks between aborting content play and continuing it when an ad
            // fails.
            this.Player.AdFailurePolicy = Settings.AdFailurePolicyIsAbort ? FailurePolicyEnum.AbortContentPlay : FailurePolicyEnum.ContinueContentPlay;

            this.GamePadButtonDown += PlayerView_GamePadButtonDown;

            // Ad metadata is only added when ads are on; both Smooth flags follow the
            // Smooth setting.
            if (Settings.AdType != AdType.Off)
            {
                this.Player.GlobalConfigMetadata.Add("Microsoft.Advertising.ApplicationID", "YOUR_ADVERTISING_APPLICATION_ID");
                this.Player.GlobalConfigMetadata.Add("Microsoft.Advertising.IsSmoothEnabled", Settings.AdType == AdType.Smooth ? "True" : "False");
                this.Player.GlobalConfigMetadata.Add("Microsoft.Advertising.Vpaid.IsScheduleClipEnabled", Settings.AdType == AdType.Smooth ? "True" : "False");
            }
            // Disabled caching means each navigation to the page builds a new view, so the
            // constructor wiring runs once per visit.
            NavigationCacheMode = NavigationCacheMode.Disabled;
        }

        /// <summary>
        /// Acts only after the quality overlay has been opened once. A or X closes a visible
        /// overlay and marks the press handled. B, Y, Left and Right start the hide timer. Other
        /// buttons are ignored.
        /// </summary>
        private void PlayerView_GamePadButtonDown(object sender, GamePadButtonEventArgs e)
        {
            if (streamingQualityDialogVisiblityTimer != null)
            {
                switch (e.Button)
                {
                    case GamePadButton.A:
                    case GamePadButton.X:
                        if (StreamingQualitySelectionOverlay.Visibility == Visibility.Visible)
                        {
                            CloseStreamingQualityAndResetFocus();
                            e.Handled = true;
                        }
                        break;
                    case GamePadButton.B:
                    case GamePadButton.Y:
                    case GamePadButton.Left:
                    case GamePadButton.Right:
                        streamingQualityDialogVisiblityTimer.Start();
                        break;
                }
            }
        }

        /// <summary>
        /// Relabels the transport bar's BitrateButton from CurrentBitrate. If the button has not
        /// been added yet, which happens before the first media open, the label step is skipped.
        /// </summary>
        private void Player_PlaybackBitrateChanged(object sender, CustomEventArgs<long> e)
        {
            TransportBarButton bitrateButton = this.Player.MediaTransport.TransportBarButtons.Where(o => o.Name == "BitrateButton").FirstOrDefault();
            if (bitrateButton != null)
            {
                bitrateButton.Content = StreamingQualityItemModel.UserFriendlyName(CurrentBitrate);
            }

            UpdateBitrateDisplay();
        }

        /// <summary>
        /// Logs the exception when one is supplied, then shows the error page in every case.
        /// </summary>
        private void Player_MediaFailed(object sender, CustomEventArgs<Exception> e)
        {
            if (e != null && e.Value != null)
            {
                Logger.Log(e.Value, "MediaFailed");
            }

            OnIssueWithMediaPlayback();
        }

        /// <summary>
        /// Time of the last play-state change; the buffering watchdog measures from it.
        /// </summary>
        private DateTime lastPlayerStateChange = DateTime.Now;

        /// <summary>
        /// Each entry into Buffering records the time and schedules a check after
        /// PlayerSecondsForBufferingTimeout seconds. The check reports a problem only if the player
        /// is still buffering and no newer state change has happened since. Example with a timeout
        /// of 10: buffering at t=0, playing at t=3, buffering again at t=8. The first check runs at
        /// t=10, sees 2 seconds since the last change, and does nothing. The check at t=18 fires if
        /// the player is still buffering.
        /// </summary>
        private void Player_PlayStateChanged(object sender, CustomEventArgs<MediaPluginState> e)
        {
            if (e.Value == MediaPluginState.Buffering)
            {
                lastPlayerStateChange = DateTime.Now;

                playerStateChangeDispatchTimer = DispatcherTimerHelper.On(
                    TimeSpan.FromSeconds(Settings.PlayerSecondsForBufferingTimeout),
                    () =>
                    {
                        TimeSpan timeSinceLastStateChange = DateTime.Now - lastPlayerStateChange;

                        if (this.Player.PlayState == MediaPluginState.Buffering && 
                            timeSinceLastStateChange.TotalSeconds >= Settings.PlayerSecondsForBufferingTimeout)
                        {
                            OnIssueWithMediaPlayback();
                        }
                    });
            }
            else
            {
                lastPlayerStateChange = DateTime.Now;
            }
        }

        /// <summary>
        /// Sends the app to an error page offering retry, home or exit. The retry pre-action clears
        /// the first playlist item's source and then sets it to a freshly reloaded playlist URL.
        /// </summary>
        private void OnIssueWithMediaPlayback()
        {
            Action OnRetryPreAction = () =>
            {
                // Assumes at least one playlist item; First throws on an empty sequence.
                var playlistItem = this.PlayerViewModel.PlaylistItems.First();

                // We perform this assignment on the dispatcher because we don't want the value to change
                // during the async playlist read
                DispatcherHelper.BeginInvoke(() => playlistItem.MediaSource = null);

                this.PlayerViewModel.Program.Stream.ReloadPlaylistUrl(playlistUrl =>
                {
                    // This is back on an async thread, pop back to the dispatcher and update the URL
                    DispatcherHelper.BeginInvoke(() => playlistItem.MediaSource = playlistUrl);
                });
            };

            if (!MediaCapabilities.IsOptionalMediaUpdateInstalled())
                {
                    Messenger.Default.Send<NavigateToErrorMessage>(new NavigateToErrorMessage(
                        new ErrorData
                        {
                            Title = Localize.ErrorPromptServerErrorTitle,
                            Message = Localize.ErrorPromptServerErrorMessage,
                            ErrorOptionsProvided = ErrorOptions.RetryHomeOrExitButton,
                            OnRetryPreAction = OnRetryPreAction
                        }));
                }
                else
                {
                    Messenger.Default.Send<NavigateToErrorMessage>(new NavigateToErrorMessage(
                        new ErrorData
                        {
                            Title = Localize.ErrorPromptServerErrorTitle,
                            Message = Localize.ErrorPromptServerErrorMessage,
                            ErrorOptionsProvided = ErrorOptions.RetryHomeOrExitButton,
                            OnRetryPreAction = OnRetryPreAction
                        }));
                }
        }

        /// <summary>
        /// Reverses the messenger and overlay subscriptions made in PlayerView_Loaded.
        /// </summary>
        protected void PlayerViewUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NavigatingMessage>(this, OnNavigating);
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this, OnUserSignedOut);

            if (this.Player.MediaTransport != null)
            {
                this.Player.MediaTransport.IsOverlayVisibleChanged -= MediaTransport_IsOverlayVisibleChanged;
            }
        }

        /// <summary>
        /// Registers VUI bar commands and pauses background music, which OnNavigating resumes. Then
        /// it subscribes to navigation and sign-out messages and strips the transport bar down.
        /// </summary>
        void PlayerView_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterVuiCommands();

            MusicPlayer.Pause();
            Messenger.Default.Register<NavigatingMessage>(this, OnNavigating);
            Messenger.Default.Register<XboxLiveUserSignedOutMessage>(this, OnUserSignedOut);

            if (this.Player.MediaTransport != null)
            {
                // Play-count usage follows the user's SendUsageData setting.
                this.Player.MediaTransport.IsPlayCountUsageEnabled = IoC.Get<IUserSettingsDataRepository>().SendUsageData;
                this.Player.MediaTransport.IsInfoEnabled = false;
                this.Player.MediaTransport.IsInfoVisible = false;
                this.Player.MediaTransport.IsFastForwardEnabled = false;
                this.Player.MediaTransport.IsFastForwardVisible = false;
                this.Player.MediaTransport.IsRewindEnabled = false;
                this.Player.MediaTransport.IsRewindVisible = false;
                this.Player.MediaTransport.IsSkipBackEnabled = false;
                this.Player.MediaTransport.IsSkipBackVisible = false;
                this.Player.MediaTransport.IsSkipForwardEnabled = false;
                this.Player.MediaTransport.IsSkipForwardVisible = false;
                this.Player.MediaTransport.IsDisplayModeEnabled = false;
                this.Player.MediaTransport.IsDisplayModeVisible = false;
                // Info, fast-forward, rewind, skip and display-mode buttons are hidden and
                // disabled, and scrubbing is turned off.
                this.Player.MediaTransport.IsScrubbingEnabled = false;

                this.Player.MediaTransport.IsOverlayVisibleChanged += MediaTransport_IsOverlayVisibleChanged;
                // The converter blanks out the displayed end position.
                this.Player.MediaTransport.EndPositionConverter = new BlankOutTheValueConverter();
            }
        }

        /// <summary>
        /// Hides the overlay and moves focus back to the bar. When the bar is visible, focus goes
        /// to the BitrateButton, which SetupStreamingQualityOptions must already have added.
        /// Otherwise focus goes to the first transport button.
        /// </summary>
        private void CloseStreamingQualityAndResetFocus()
        {
            StreamingQualitySelectionOverlay.Visibility = Visibility.Collapsed;
            if (this.Player.MediaTransport.IsTransportBarVisible)
            {
                this.Player.MediaTransport.TransportBarButtons.Where(o => o.Name == "BitrateButton").FirstOrDefault().Focus();
            }
            else
            {
                this.Player.MediaTransport.TransportBarButtons.ElementAt(0).Focus();
            }
        }

        private void SetupStreamingQualityOptions()
        {
            //Since the streaming quality overlay needs to be built at runtime, it needs to be built and integrated with
            // the SMFPlayer here.
            TransportBarButton bitrateButton;

            bitrateButton = new TransportBarButton
            {
                Name = "BitrateButton",
                StatusText = Localize.PlayerStreamingTransportBarButtonStatusText,
                Content = StreamingQualityItemModel.UserFriendlyName(CurrentBitrate),
                Command = StreamingQualityCommand
            };

            // Removing any existing BitrateButton by name before adding the new one keeps a single
            // bitrate button across repeated media opens.
            this.Player.MediaTransport.TransportBarButtons.Remove(this.Player.MediaTransport.TransportBarButtons.Where(o => o.Name == "BitrateButton").FirstOrDefault());
            this.Player.MediaTransport.TransportBarButtons.Add(bitrateButton);

            // The grid's custom entry closes the overlay. Each available bitrate becomes an item
            // whose selection sets SelectedBitrate and closes the overlay.
            _streamingQualityCustomAndSevenGrid.CustomItemSource = new PlayerStreamingQualityCancelViewModel(CloseStreamingQualityAndResetFocus);
            // ToList takes a snapshot of the plugin's bitrates as they are at this media open.
            _streamingQualityCustomAndSevenGrid.ItemsSource = AvailableBitrates
                .Select(s => new StreamingQualityItemModel(s))
                .Select(s => new PlayerStreamingQualityItemViewModel(s, (item) =>
                {
                    SelectedBitrate = item.Bitrate;
                    CloseStreamingQualityAndResetFocus();
                }))
                .ToList();
        }

        /// <summary>
        /// Each read returns a new command. Running it shows the overlay and puts gamepad focus on
        /// the grid. The first run creates the hide timer; later runs call Start on the existing
        /// timer.
        /// </summary>
        private RelayCommand StreamingQualityCommand
        {
            get
            {
                return new RelayCommand(()
                          =>
                    {
                        StreamingQualitySelectionOverlay.Visibility = Visibility.Visible;
                        GamePadFocusManager.FocusOn(_streamingQualityCustomAndSevenGrid);
                        if (streamingQualityDialogVisiblityTimer == null)
                        {
                            // When the timer fires, it collapses the overlay and re-enables back
                            // navigation in the legend service.
                            streamingQualityDialogVisiblityTimer = DispatcherTimerHelper.On(Settings.PlayerViewStreamingQualityDialogVisibilityTimer,
                                () =>
                                {
                                    StreamingQualitySelectionOverlay.Visibility = Visibility.Collapsed;
                                    IoC.Get<ILegendService>().IsNavigateBackEnabled = true;
                                });
                        }
                        else
                        {
                            streamingQualityDialogVisiblityTimer.Start();
                        }
                    });
            }
        }

        /// <summary>
        /// Mirrors the transport overlay's visibility onto the page's own overlay element, and
        /// ignores senders that are not a MediaTransport.
        /// </summary>
        private void MediaTransport_IsOverlayVisibleChanged(object sender, EventArgs e)
        {
            MediaTransport mediaTransport = sender as MediaTransport;
            if (mediaTransport == null)
            {
                return;
            }

            TwitchPlayerOverlay.Visibility = mediaTransport.IsOverlayVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Runs when leaving the page and unregisters both messages.
        /// </summary>
        private void OnNavigating(NavigatingMessage message)
        {
            Messenger.Default.Unregister<NavigatingMessage>(this);
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this);

            // Progress is saved only for a non-retry session that started and did not complete,
            // and the completed mark is removed.
            if (this.Player.RetryState == SMFPlayer.RetryStateEnum.NoRetry && videoStarted && !videoCompleted)
            {
                this.PlayerViewModel.SetProgress(lastPosition);
                this.PlayerViewModel.RemoveCompleted();
            }

            this.UnregisterVuiCommands();

            // Timers are stopped and nulled. With its timer null, the gamepad handler ignores
            // further overlay buttons.
            if (playerStateChangeDispatchTimer != null)
            {
                playerStateChangeDispatchTimer.Stop();
                playerStateChangeDispatchTimer = null;
            }
            if (streamingQualityDialogVisiblityTimer != null)
            {
                streamingQualityDialogVisiblityTimer.Stop();
                streamingQualityDialogVisiblityTimer = null;
            }

            // The player is stopped before minute ticks end and presence switches to browsing; it
            // is disposed last, and then background music resumes.
            this.Player.Stop();
            PlayerMinuteTickEventPublisher.Stop();
            IoC.Get<IPresenceService>().BroadcastBrowsingPresence();
            this.Player.Dispose();

            MusicPlayer.Resume();
        }

        /// <summary>
        /// Navigates back only when a provider exists and the signed-in gamers have Xbox Live
        /// access but lack premium video access.
        /// </summary>
        private void OnUserSignedOut(XboxLiveUserSignedOutMessage message)
        {
            ISignedInGamersProvider signedInGamersProvider = IoC.Get<ISignedInGamersProvider>();
            if (signedInGamersProvider != null && 
                signedInGamersProvider.SignedInGamersHaveXboxLiveAccess() && 
                !signedInGamersProvider.SignedInGamersHavePremiumVideoAccess())
            {
                Messenger.Default.Send(new NavigateBackMessage());
            }
        }

        /// <summary>
        /// Captions are selected first. Only a fresh open, not a retry, resets the completion flag
        /// and position and marks the video as started.
        /// </summary>
        void Player_MediaOpened(object sender, EventArgs e)
        {
            SelectClosedCaption();

            if (this.Player.RetryState == SMFPlayer.RetryStateEnum.NoRetry)
            {
                this.videoCompleted = false;
                this.lastPosition = TimeSpan.Zero;
                this.videoStarted = true;
            }
            // MediaOpened also fires after a retry; each call replaces the BitrateButton on the
            // transport bar.
            this.SetupStreamingQualityOptions();

            var stream = this.PlayerViewModel.Program.Stream;
            // Sends a play event and starts the minute-tick publisher using the channel name, game
            // and promotional flag.
            MixpanelEventFactory.SendVideoPlay(stream.Channel.Name, stream.Game, this.PlayerViewModel.Program.PlayerOverlayMetadata.IsPromotional);
            PlayerMinuteTickEventPublisher.Start(stream.Channel.Name, stream.Game, this.PlayerViewModel.Program.PlayerOverlayMetadata.IsPromotional);
        }

        /// <summary>
        /// Outside a retry, marks the video completed and clears saved progress. While an ad
        /// (post-roll) is playing, navigation back waits for the ad to succeed or fail; otherwise
        /// it happens immediately. Minute ticks stop in both cases.
        /// </summary>
        void Player_MediaEnded(object sender, EventArgs e)
        {
            if (this.Player.RetryState == SMFPlayer.RetryStateEnum.NoRetry)
            {
                this.videoCompleted = true;
                this.PlayerViewModel.RemoveProgress();
                this.PlayerViewModel.SetCompleted();

                if (this.Player.IsAdvertising)
                {
                    this.Player.AdSucceeded += Player_PostRollFinished;
                    this.Player.AdFailed += Player_PostRollFinished;
                }
                else
                {
                    Messenger.Default.Send(new NavigateBackMessage());
                }

                PlayerMinuteTickEventPublisher.Stop();
            }
        }

        /// <summary>
        /// Handles both ad success and ad failure. Once no ad is playing, it unsubscribes from both
        /// events and navigates back. While another ad is still playing, it stays subscribed for
        /// that ad.
        /// </summary>
        void Player_PostRollFinished(object sender, CustomEventArgs<IAdSource> e)
        {
            if (!this.Player.IsAdvertising)
            {
                this.Player.AdSucceeded -= Player_PostRollFinished;
                this.Player.AdFailed -= Player_PostRollFinished;
                Messenger.Default.Send(new NavigateBackMessage());
                return;
            }
        }

        /// <summary>
        /// Positions are recorded only while not scrubbing and in the playing, paused or ended
        /// state. A zero position is never stored, so a player reporting 0:00 after 12:30 leaves
        /// lastPosition at 12:30.
        /// </summary>
        void Player_TimelineChanged(object sender, EventArgs e)
        {
            //Record playback position for later use.
            bool isValidState = this.Player.PlayState == MediaPluginState.Playing 
                             || this.Player.PlayState == MediaPluginState.Paused 
                             || this.Player.PlayState == MediaPluginState.Ended;
            if (!this.Player.IsScrubbing)
            {
                if(isValidState && this.Player.PlaybackPosition != TimeSpan.Zero)
                {
                    this.lastPosition = this.Player.PlaybackPosition;
                }
            }
        }

        void UpdateBitrateDisplay()
        {
        }

        /// <summary>
        /// Entry in the plugin's bitrate list whose Bitrate equals the current playback bitrate, or
        /// null when no entry matches.
        /// </summary>
        HLSBitrate CurrentBitrate
        {
            get
            {
                return this.Player.MediaPlugin.AvailableBitrates.Where(o => o.Bitrate == this.Player.PlaybackBitrate).FirstOrDefault();
            }
        }

        /// <summary>
        /// Writing this property changes the bitrate the plugin uses and refreshes the display.
        /// </summary>
        uint SelectedBitrate
        {
            get
            {
                return this.Player.MediaPlugin.SelectedBitrate;
            }
            set
            {
                this.Player.MediaPlugin.SelectedBitrate = value;
                UpdateBitrateDisplay();
            }
        }

        List<HLSBitrate> AvailableBitrates
        {
            get
            {
                return this.Player.MediaPlugin.AvailableBitrates;
            }
        }

        /// <summary>
        /// Called from Loaded and paired with UnregisterVuiCommands in OnNavigating.
        /// </summary>
        void RegisterVuiCommands()
        {
            this.Player.AddDefaultVuiBarCommands();
        }

        void UnregisterVuiCommands()
        {
            this.Player.RemoveDefaultVuiBarCommands();
        }

        /// <summary>
        /// The player's Back event leads to the same back navigation as the end of playback.
        /// </summary>
        void Player_Back(object sender, EventArgs e)
        {
            Messenger.Default.Send(new NavigateBackMessage());
        }

        /// <summary>
        /// Picks the caption stream whose language matches the view model's manifest language. It
        /// leaves the selection unchanged when the language is empty or no stream matches.
        /// </summary>
        void SelectClosedCaption()
        {
            string language = this.PlayerViewModel.ClosedCaptionManifestLanguage;
            if (!String.IsNullOrEmpty(language))
            {
                var item = this.Player.AvailableCaptionStreams.Where(i => i.Language == language).FirstOrDefault();
                if (item != null)
                {
                    this.Player.SelectedCaptionStream = item;
                }
            }
        }
    }
}
