/*
 * Sets up playback of one advertisement once data arrives: OnDataSet calls Play, which calls Bind.
 * Bind casts Data to an AdvertisementModel, builds three quartile timeline markers from the ad's
 * duration and publishes a one-item playlist through PlaylistItems for the bound player.
 * ClosedCaptionManifestLanguage separately maps the user's stored caption language to a manifest
 * language value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

namespace Microsoft.Xbox.Samples.Video.UI.AdvertisementPlayer
{
    public class AdvertisementPlayerViewModel : CoreViewModel
    {
        [Inject]
        public IUserSettingsDataRepository UserSettingsDataRepository { get; set; }

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        private ObservableCollection<PlaylistItem> playlistItems;
        public ObservableCollection<PlaylistItem> PlaylistItems
        {
            get { return playlistItems; }
            set
            {
                playlistItems = value;
                // The setter raises change notification because Bind swaps in a whole new
                // collection rather than editing the existing one.
                RaisePropertyChanged("PlaylistItems");
            }
        }

        public AdvertisementModel Advertisement { get; set; }

        override public void OnDataSet()
        {
            // With no data there is nothing to cast or play, so the playlist is left as it was.
            if (Data == null)
            {
                return;
            }

            Play();
        }

        private void NavigateBack()
        {
            MessengerInstance.Send(new NavigateBackMessage());
        }

        private void Play()
        {
            Bind();
        }

        private void CheckGoldAccess()
        {
            if (SignedInGamersProvider.SignedInGamersHaveXboxLiveAccess()
                && !SignedInGamersProvider.SignedInGamersHavePremiumVideoAccess())
            {
                MessengerInstance.Send(new NavigateBackMessage());
            }
            else
            {
                Bind();
            }
        }

        private void Bind()
        {
            // A direct cast, so Data of any other type throws InvalidCastException here.
            Advertisement = (AdvertisementModel)this.Data;

            var markers = new List<TimelineMediaMarker>();

            // A quarter of the ad's length. For a 30 second ad this is 7500 ms, so the loop places
            // markers at 7500, 15000 and 22500 ms, each lasting 500 ms and not seekable.
            double markerLength = Advertisement.Advertisement.VideoAd.Duration.TotalMilliseconds / 4;
            for (int index = 0; index < 3; index++)
            {
                var marker = new TimelineMediaMarker
                {
                    AllowSeek = false,
                    Begin = new TimeSpan(0, 0, 0, 0, (int)(markerLength * (index + 1))),
                    End = new TimeSpan(0, 0, 0, 0, (int)(markerLength * (index + 1)) + 500)
                };
                markers.Add(marker);
            }

            // Ids are assigned by list position, which matches the ascending times built above.
            markers[0].Id = "FirstQuartile";
            markers[1].Id = "Midpoint";
            markers[2].Id = "ThirdQuartile";

            PlaylistItems = new ObservableCollection<PlaylistItem>
            {
                new PlaylistItem
                {
                    DeliveryMethod = DeliveryMethods.AdaptiveStreaming,
                    MediaSource = Advertisement.Video,
                    MediaAssetId = Advertisement.MediaAssetId,
                    StartPosition = null,
                    TimelineMarkers = markers
                }
            };
        }

        public string ClosedCaptionManifestLanguage
        {
            get
            {
                // Returns an empty string when no caption language is stored or the stored one is
                // not a key of ClosedCaptionLanguages; otherwise returns the mapped value.
                if (string.IsNullOrEmpty(UserSettingsDataRepository.ClosedCaptionLanguage)
                    || !Common.Settings.ClosedCaptionLanguages.ContainsKey(UserSettingsDataRepository.ClosedCaptionLanguage))
                {
                    return string.Empty;
                }
                return Common.Settings.ClosedCaptionLanguages[UserSettingsDataRepository.ClosedCaptionLanguage];
            }
        }

        public override NavigationItemType LegendType
        {
            get { return NavigationItemType.Endpoint; }
        }
    }
}
