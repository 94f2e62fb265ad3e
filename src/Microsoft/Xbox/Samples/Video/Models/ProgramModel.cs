/*
 * Extends the media model with playback data: duration, video link, rating and parental rating
 * values, advertising and purchasing details, a stream and overlay metadata, all left for
 * subclasses to implement.
 */
using System;
using System.Xml.Serialization;
using TalvaNor.Services;

namespace Microsoft.Xbox.Samples.Video.Models
{
    public abstract class ProgramModel : MediaContentModel
    {
        #region public Properties
        [XmlIgnore]
        public abstract TimeSpan Duration { get; set; }

        [XmlIgnore]
        public abstract Uri Video { get; set; }

        /// <summary>
        /// Read-only, unlike the other members here.
        /// </summary>
        [XmlIgnore]
        public abstract ContentRatingType ContentRatingType { get; }

        [XmlIgnore]
        public abstract int ParentalRating { get; set; }

        [XmlIgnore]
        public abstract int ParentalRatingSystem { get; set; }

        [XmlIgnore]
        public abstract String AdvertisingId { get; set; }

        [XmlIgnore]
        public abstract PurchasingContentType PurchasingContentType { get; set; }

        /// <summary>
        /// Unlike the members above, Stream and PlayerOverlayMetadata carry no XmlIgnore.
        /// </summary>
        public abstract Stream Stream { get; set; }

        public abstract PlayerOverlayMetadata PlayerOverlayMetadata { get; set; }

        #endregion public Properties
    }
}
