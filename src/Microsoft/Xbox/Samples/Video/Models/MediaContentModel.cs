/*
 * Declares the descriptive data every media item exposes, such as title, star rating, artwork
 * links, publisher and release year, as abstract read-write properties that subclasses implement.
 * Each one is marked XmlIgnore, so XmlSerializer leaves these declarations out.
 */
using System;
using System.Xml.Serialization;

namespace Microsoft.Xbox.Samples.Video.Models
{
    public abstract class MediaContentModel : CoreModel
    {
        #region public Properties

        [XmlIgnore]
        public abstract int Id { get; set; }

        [XmlIgnore]
        public abstract double StarRating { get; set; }

        [XmlIgnore]
        public abstract string Description { get; set; }

        [XmlIgnore]
        public abstract bool HasSubtitles { get; set; }  // closed captioning

        [XmlIgnore]
        public abstract bool HighDef { get; set; }

        [XmlIgnore]
        public abstract string Language { get; set; }

        [XmlIgnore]
        public abstract Uri Thumbnail { get; set; }

        [XmlIgnore]
        public abstract Uri PosterArt { get; set; }

        [XmlIgnore]
        public abstract Uri PublisherLogo { get; set; }

        [XmlIgnore]
        public abstract string PublisherName { get; set; }

        [XmlIgnore]
        public abstract int ReleaseYear { get; set; }

        [XmlIgnore]
        public abstract string Title { get; set; }

        /// <summary>
        /// An identifier held as a string, separate from the integer Id.
        /// </summary>
        [XmlIgnore]
        public abstract string MediaAssetId { get; set; }
        #endregion public Properties
    }
}
