using System.Xml.Serialization;

namespace SharpBrake.Serialization
{
    /// <summary>
    /// The environment the notice comes from: its name and the application's version.
    /// </summary>
    public class AirbrakeServerEnvironment
    {
        [XmlElement("environment-name")]
        public string EnvironmentName { get; set; }

        [XmlElement("app-version")]
        public string AppVersion { get; set; }
    }
}
