using System.Xml.Serialization;

namespace SharpBrake.Serialization
{
    /// <summary>
    /// Airbrake notice response.
    /// </summary>
    [XmlRoot("notice")]
    public class AirbrakeResponseNotice 
    {
        /// <summary>
        /// Service defined error id.
        /// </summary>
        [XmlElement("error-id")]
        public int ErrorId { get; set; }

        /// <summary>
        /// The id of the created notice. If you log into Airbrake.io and go to see the details, the numeric part of your URL will be this value.
        /// </summary>
        [XmlElement("id")]
        public int Id { get; set; }
        
        /// <summary>
        /// The URL to see the full error report.
        /// </summary>
        [XmlElement("url")]
        public string Url { get; set; }    
    }
}
