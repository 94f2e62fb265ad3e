namespace TalvaNor.Services
{
    using GalaSoft.MvvmLight.Messaging;
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services.Messages;
    using System;
    using TalvaNor.Services.API;
    using TalvaNor.Services.Models.Primitives;

    /// <summary>
    /// Model for one live stream as the service reports it, built by Deserializer.DeserializeStream
    /// from the JSON reply.
    /// </summary>
    public class Stream : CoreModel
    {
        public string Id { get; set; }

        public string Game { get; set; }

        public string Name { get; set; }

        public long Viewers { get; set; }

        public Channel Channel { get; set; }
        public ChannelImageUri Preview { get; set; }

        /// <summary>
        /// Initializes a new instance of the Stream class.
        /// </summary>
        public Stream()
        {
            // This constructor will only be invoked by the deserializer, so this manual buildup
            // call works in that context. Any other construction path should use the IoC/DI system.
            IoC.Buildup(this);
        }

        /// <summary>
        /// Gets or sets service container dependency.
        /// </summary>
        [Inject]
        public ITwitchVideoService TwitchVideoService { get; set; }

        /// <summary>
        /// Converts the stream to a program model
        /// </summary>
        /// <returns>Program model</returns>
        public ProgramModel ToProgramModel(bool isPromotional)
        {
            // Populate metadata to display in player overlay
            PlayerOverlayMetadata metadata = new PlayerOverlayMetadata
            {
                Thumbnail = Preview.Custom(125, 125),
                Message1 = Channel.Status,
                Message2 = Localize.PlayerOverlayViewersCountDisplay.Format(Viewers),
                Message3 = Localize.PlayerOverlayPlayerGameDisplay.Format(Channel.DisplayName, Game),
                IsPromotional = isPromotional
            };

            // The overlay metadata goes to the constructor while the listing fields below are set
            // through the initializer, so both views of the stream share one model.
            return new StreamProgramModel(metadata, this)
            {
                // Populate program model with basic properties
                Title = Game,
                Description = Localize.ChannelItemDescriptionMessage.Format(Viewers, Channel.DisplayName),
                MediaAssetId = Id,
                Thumbnail = Preview.ToUri(),
            };
        }

        /// <summary>
        /// The program model is built before the playlist request, so the overlay reflects the
        /// stream as it was when playback was asked for.
        /// </summary>
        public void Play(bool isPromotional = false)
        {
            var programModel = ToProgramModel(isPromotional);
            // Navigation waits for the playlist address, so the player page always opens with
            // Video already set.
            this.ReloadPlaylistUrl(playlistUrl =>
            {
                programModel.Video = playlistUrl;
                Messenger.Default.Send(new NavigateToMessage(Pages.PlayerPage, programModel));
            });
        }

        /// <summary>
        /// Takes Channel.Name, not Id or DisplayName, as the key for the playlist lookup; Channel
        /// must be set first.
        /// </summary>
        public void ReloadPlaylistUrl(Action<Uri> onComplete)
        {
            this.TwitchVideoService.GetPlayListUrl(this.Channel.Name, (playlistUrl) =>
            {
                // new Uri throws if the service hands back a string that is not an absolute
                // address.
                onComplete(new Uri(playlistUrl));
            });
        }

        /// <summary>
        /// Returns the channel logo, not box art from a Game object.
        /// </summary>
        public ImageUri GetGameArt()
        {
            return this.Channel.LogoImage;
        }

        public ChannelImageUri GetUserArtThumbnail()
        {
            return this.Channel.LogoImage;
        }
    }
}
