/*
 * Adapts a Stream to a featured image tile. The tile image is the stream preview, the title is the
 * game name, and selecting the tile plays the stream with true passed to Play.
 */
using System;
using TalvaNor.Services;
using TalvaNor.Services.Models.Primitives;
using Microsoft.Xbox.Samples.Video.Common.Resources;

namespace TalvaNor.UI.Pivots.Featured
{
    [TestShouldIgnorePropertyChanged]
    public class FeaturedPivotItemViewModel : ImageActionTileViewModelBase
    {
        private readonly Stream stream;

        public FeaturedPivotItemViewModel()
        {
        }

        /// <summary>
        /// A null stream is rejected here, because every overridden property reads from it.
        /// </summary>
        public FeaturedPivotItemViewModel(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            this.stream = stream;
        }

        public override Action ItemSelectedAction
        {
            get 
            {
                // A new delegate is returned on each read; it touches the stream only when
                // invoked.
                return () => stream.Play(true);
            }
        }

        public override ImageUri Image
        {
            get { return stream.Preview; } 
        }

        public override string Title
        {
            get { return stream.Game; }
        }

        public override string Subtitle
        {
            get
            {
                // Fallback to empty message when stream's channel display_name is null or empty.
                return !string.IsNullOrEmpty(stream.Channel.DisplayName) ?
                    Localize.FeaturedPivotChannelOnLabel.Format(stream.Channel.DisplayName) :
                    string.Empty;
            }
        }
    }
}
