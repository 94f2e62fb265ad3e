using System;
using System.Xml.Serialization;

namespace SharpBrake.Serialization
{
    /// <summary>
    /// Describes an error that has been submitted to Airbrake for logging.
    /// </summary>
    /// <remarks>
    /// This maps to the top level notice element in the Airbrake API.
    /// http://help.airbrake.io/kb/api-2/notifier-api-version-22
    /// </remarks>
    [XmlRoot("notice", Namespace = "")]
    public class AirbrakeNotice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AirbrakeNotice"/> class.
        /// </summary>
        /// <remarks>Necessary for XML serialization.</remarks>
        [Obsolete("Don't use, only for serialization.", true)]
        public AirbrakeNotice()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AirbrakeNotice"/> class.
        /// </summary>
        /// <param name="apiVersion">The version of the notice API, 2.0 being current.</param>
        public AirbrakeNotice(string apiVersion)
        {
            // Only Version is set here. ApiKey, Error, Notifier, Request and ServerEnvironment
            // stay null until assigned, and XmlSerializer omits null elements. Version becomes an
            // attribute on the notice root, whose empty namespace keeps the child elements
            // unqualified.
            this.Version = apiVersion;
        }

        /// <summary>
        /// Gets or sets the API key.
        /// </summary>
        /// <value>
        /// The API key for a project.
        /// </value>
        [XmlElement("api-key")]
        public string ApiKey { get; set; }

        /// <summary>
        /// Gets or sets the details of the exception to send to Airbrake.
        /// </summary>
        /// <value>
        /// The exception detail.
        /// </value>
        [XmlElement("error")]
        public AirbrakeError Error { get; set; }

        /// <summary>
        /// Gets or sets the notifier.
        /// </summary>
        /// <value>
        /// The notifier.
        /// </value>
        [XmlElement("notifier")]
        public AirbrakeNotifier Notifier { get; set; }

        /// <summary>
        /// Gets or sets the context of the request where the exception occurred.
        /// </summary>
        /// <value>
        /// The web request info.
        /// </value>
        [XmlElement("request")]
        public AirbrakeRequest Request { get; set; }

        /// <summary>
        /// Gets or sets the Context of the machine/process where the exception occurred.
        /// </summary>
        /// <value>
        /// The server environment info.
        /// </value>
        [XmlElement("server-environment")]
        public AirbrakeServerEnvironment ServerEnvironment { get; set; }

        /// <summary>
        /// Gets or sets the version of the notice. 2.0 is current.
        /// </summary>
        /// <value>
        /// The API version.
        /// </value>
        [XmlAttribute("version")]
        public string Version { get; set; }
    }
}
