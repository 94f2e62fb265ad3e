/*
 * Plays one video advertisement and reports its progress to the ad's VideoAd object: Start when
 * the media opens, Complete when it ends with no retry pending, UserDismiss on Back, and marker
 * IDs as timeline markers are reached. Every exit is requested by sending a NavigateBackMessage.
 * This covers a normal end, Back, a media failure, a long buffering stall and a sign-out that
 * leaves no premium access. Loaded pauses background music and subscribes to navigation and
 * sign-out messages. OnNavigating reverses this and also stops and disposes the player and clears
 * the advertisement provider.
 */
using System;
using System.Linq;
using System.Windows;
using static Microsoft.Advertising.Ad;
using Microsoft.Xbox.Media;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.Xbox.Samples.Video.Common;
using System.Windows.Threading;
using Microsoft.SilverlightMediaFramework.Core;

namespace Microsoft.Xbox.Samples.Video.UI.AdvertisementPlayer
{
    public partial class AdvertisementPlayerView
    {
        /// <summary>
        /// Buffering watchdog, created each time the player enters Buffering; OnNavigating stops
        /// and clears it.
        /// </summary>
        private DispatcherTimer playerStateChangeDispatchTimer;

        private AdvertisementPlayerViewModel AdvertisementPlayerViewModel
        {
            get { return ViewModel as AdvertisementPlayerViewModel; }
        }

        /// <summary>
        /// Time of the latest play state change; the watchdog measures a stall from here, so any
        /// later change restarts the count.
        /// </summary>
        private DateTime lastPlayerStateChange = System.DateTime.Now;

        public AdvertisementPlayerView()
        {
            InitializeComponent();

            Loaded += PlayerView_Loaded;
            Unloaded += PlayerViewUnloaded;

            Player.MediaOpened += Player_MediaOpened;
            Player.MediaEnded += Player_MediaEnded;
            Player.MediaFailed += Player_MediaFailed;
            Player.PlayStateChanged += Player_PlayStateChanged;
            Player.TimelineMarkerReached += Player_TimelineMarkerReached;
            Player.Back += Player_Back;

            // With caching disabled, returning to this page builds a new view and player.
            NavigationCacheMode = System.Windows.Navigation.NavigationCacheMode.Disabled;
        }

        private void Player_MediaFailed(object sender, CustomEventArgs<Exception> e)
        {
            OnIssueWithMediaPlayback();
        }

        /// <summary>
        /// Every state change stamps lastPlayerStateChange, and entering Buffering also schedules a
        /// check with the timeout interval. The check acts only if the player is still buffering
        /// and a full timeout has passed since the last change. Example with a 10 second timeout:
        /// buffering at 0 s, playing at 3 s, buffering again at 5 s. When the first check runs near
        /// 10 s, only 5 s have passed since the last change, so it does nothing and the later check
        /// decides.
        /// </summary>
        private void Player_PlayStateChanged(object sender, CustomEventArgs<MediaPluginState> e)
        {
            if (e.Value == MediaPluginState.Buffering)
            {
                // Set the date of the player state change
                this.lastPlayerStateChange = System.DateTime.Now;

                // Set a timer to check if we have been buffering for too long
                playerStateChangeDispatchTimer = DispatcherTimerHelper.On(System.TimeSpan.FromSeconds(Settings.PlayerSecondsForBufferingTimeout),
                () => 
                {
                    var timeInState = System.DateTime.Now - lastPlayerStateChange;

                    if (Player.PlayState == MediaPluginState.Buffering && timeInState.TotalSeconds >= Settings.PlayerSecondsForBufferingTimeout)
                    {
                        OnIssueWithMediaPlayback();
                    }
                });
            }
            else
            {
                // Set the date of the player state change
                this.lastPlayerStateChange = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Failures and stalls leave the ad the same way a finished ad does, returning the user to
        /// the previous page.
        /// </summary>
        private void OnIssueWithMediaPlayback()
        {
            Messenger.Default.Send(new NavigateBackMessage());
        }

        protected void PlayerViewUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NavigatingMessage>(this, OnNavigating);
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this, OnUserSignedOut);
        }

        private void PlayerView_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterVuiCommands();

            // Stop background music.
            MusicPlayer.Pause();

            // Both subscriptions are removed again by the Unloaded handler and by OnNavigating.
            Messenger.Default.Register<NavigatingMessage>(this, OnNavigating);
            Messenger.Default.Register<XboxLiveUserSignedOutMessage>(this, OnUserSignedOut);

            // Enable UserActivityReceived event for the player control so we can consider user activities as playback activities.
            Player.MediaTransport.IsPlayCountUsageEnabled = IoC.Get<IUserSettingsDataRepository>().SendUsageData;

            // Disable Unnecessary media transport functions.
            Player.MediaTransport.IsFastForwardEnabled = false;
            // Only play and pause remain usable, so the viewer cannot move ahead through the ad.
            Player.MediaTransport.IsSkipForwardEnabled = false;
            Player.MediaTransport.IsScrubbingEnabled = false;
        }

        /// <summary>
        /// Tears down playback when the app navigates away. The watchdog is stopped before the
        /// player is stopped and disposed. Background music resumes to match the pause in Loaded.
        /// </summary>
        private void OnNavigating(NavigatingMessage message)
        {
            Messenger.Default.Unregister<NavigatingMessage>(this);
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this);
            UnregisterVuiCommands();

            if (playerStateChangeDispatchTimer != null)
            {
                playerStateChangeDispatchTimer.Stop();
                playerStateChangeDispatchTimer = null;
            }

            Player.Stop();
            Player.Dispose();

            // Resume background music.
            MusicPlayer.Resume();
            IoC.Get<IAdvertisementProvider>().Clear();
        }

        private void OnUserSignedOut(XboxLiveUserSignedOutMessage message)
        {
            // Leave the player when the signed-in gamers have Xbox Live access but no premium video access.
            var signedInGamersProvider = IoC.Get<ISignedInGamersProvider>();
            // With no provider registered nothing happens. Otherwise the view leaves only when the
            // signed-in gamers have Xbox Live access but lack premium video access.
            if (signedInGamersProvider != null)
            {
                if (signedInGamersProvider.SignedInGamersHaveXboxLiveAccess() &&
                    !signedInGamersProvider.SignedInGamersHavePremiumVideoAccess())
                {
                    Messenger.Default.Send(new NavigateBackMessage());
                }
            }
        }

        private void Player_MediaOpened(object sender, EventArgs e)
        {
            this.AdvertisementPlayerViewModel.Advertisement.Advertisement.VideoAd.ReportActivity(Activity.Start);
            SelectClosedCaption();
        }

        private void Player_MediaEnded(object sender, EventArgs e)
        {
            // While a retry is in progress the end of media is ignored, so Complete is reported
            // only once, when playback really finishes.
            if (Player.RetryState == SMFPlayer.RetryStateEnum.NoRetry)
            {
                this.AdvertisementPlayerViewModel.Advertisement.Advertisement.VideoAd.ReportActivity(Activity.Complete);
                // Ad playback is done
                Messenger.Default.Send(new NavigateBackMessage());
            }
        }

        private void RegisterVuiCommands()
        {
            Player.AddDefaultVuiBarCommands();
        }

        private void UnregisterVuiCommands()
        {
            Player.RemoveDefaultVuiBarCommands();
        }

        /// <summary>
        /// Back counts as a user dismissal, reported before leaving.
        /// </summary>
        private void Player_Back(object sender, EventArgs e)
        {
            this.AdvertisementPlayerViewModel.Advertisement.Advertisement.VideoAd.ReportActivity(Activity.UserDismiss);
            Messenger.Default.Send(new NavigateBackMessage());
        }

        private void Player_TimelineMarkerReached(object sender, TimelineMarkerReachedInfo e)
        {
            // Send the activity from here by marker ID, this time there are no actual events so no technical reason to look at the event itself
            // just the marker ID
            this.AdvertisementPlayerViewModel.Advertisement.Advertisement.VideoAd.ReportActivity(e.Marker.Id);

            // Remove the marker so it can't be hit again
            Player.TimelineMarkers.Remove(e.Marker);
        }

        /// <summary>
        /// Takes the first caption stream whose Language exactly equals the view model's
        /// ClosedCaptionManifestLanguage. A null or empty language, or no match, leaves the current
        /// caption selection unchanged.
        /// </summary>
        private void SelectClosedCaption()
        {
            var language = AdvertisementPlayerViewModel.ClosedCaptionManifestLanguage;

            if (string.IsNullOrEmpty(language))
            {
                return;
            }

            var captionManifest = Player.AvailableCaptionStreams.Where(i => i.Language == language).FirstOrDefault();
            if (captionManifest != null)
            {
                Player.SelectedCaptionStream = captionManifest;
            }
        }
    }
}
