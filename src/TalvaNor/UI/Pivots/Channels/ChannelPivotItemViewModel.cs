/*
 * Turns one Stream into an image tile: the stream's preview is the image, the channel display name
 * is the title and a localized viewer count is the subtitle. Selecting the tile plays the stream.
 */
using System;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using TalvaNor.Services;

namespace TalvaNor.UI.Pivots.Channels
{
    [TestShouldIgnorePropertyChanged]
    public class ChannelPivotItemViewModel : ImageActionTileViewModelBase
    {
        private readonly Stream stream;

        /// <summary>
        /// Leaves stream null, and Image, Title, Subtitle and the selection action all dereference
        /// it.
        /// </summary>
        public ChannelPivotItemViewModel()
        {

        }

        public ChannelPivotItemViewModel(Stream stream)
        {
            this.stream = stream;
        }

        public override Action ItemSelectedAction
        {
            get
            {
                return () =>
                {
                    stream.Play(false);
                };
            }
        }

        public override Services.Models.Primitives.ImageUri Image
        {
            get
            {
                return stream.Preview;
            }
        }

        public override string Title
        {
            get
            {
                return stream.Channel.DisplayName;
            }
        }

        public override string Subtitle
        {
            get
            {
                // The viewer count is formatted through the localized games-pivot viewer-count
                // string.
                return Localize.GamesPivotItemViewersCount.Format(stream.Viewers);
            }
        }

        public bool IsTheBigOne { get; set; }
    }
}
