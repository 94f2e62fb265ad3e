/*
 * Wraps a stream and its player overlay metadata in the program model shape the video sample
 * services consume. The constructor rejects null for either argument, so both start non-null;
 * every other property is a plain settable value with no validation, and the content rating type
 * is fixed.
 */
namespace TalvaNor.Services
{
    using System;
    using Microsoft.Xbox.Samples.Video.Models;

    public sealed class StreamProgramModel : ProgramModel
    {
        /// <summary>
        /// Backing field for Thumbnail; stays null until assigned.
        /// </summary>
        Uri thumbnail;

        public override PlayerOverlayMetadata PlayerOverlayMetadata { get; set; }

        public override Stream Stream { get; set; }

        public StreamProgramModel(PlayerOverlayMetadata playerOverlayMetadata, Stream stream)
        {
            // Both checks run before any assignment, so a thrown exception leaves no partly built
            // instance in use.
            if (playerOverlayMetadata == null)
            {
                throw new ArgumentNullException("playerOverlayMetadata");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            this.PlayerOverlayMetadata = playerOverlayMetadata;
            this.Stream = stream;
        }

        public override int Id { get; set; }

        public override double StarRating { get; set; }

        public override string Description { get; set; }

        public override bool HasSubtitles { get; set; }

        public override bool HighDef { get; set; }

        public override string Language { get; set; }

        public override Uri Thumbnail 
        { 
            get
            {
                return this.thumbnail;
            }
            set
            {
                this.thumbnail = value;
            }
        }
        public override Uri PosterArt { get; set; }

        public override Uri PublisherLogo { get; set; }

        public override string PublisherName { get; set; }

        public override int ReleaseYear { get; set; }

        public override string Title { get; set; }

        public override string MediaAssetId { get; set; }

        public override TimeSpan Duration { get; set; }

        public override Uri Video { get; set; }

        /// <summary>
        /// Has no setter: every instance reports TV, whatever ParentalRating or
        /// ParentalRatingSystem hold.
        /// </summary>
        public override ContentRatingType ContentRatingType
        {
            get
            {
                return ContentRatingType.TV;
            }
        }

        public override int ParentalRating { get; set; }

        public override int ParentalRatingSystem { get; set; }

        public override string AdvertisingId { get; set; }

        public override PurchasingContentType PurchasingContentType { get; set; }

    }
}
