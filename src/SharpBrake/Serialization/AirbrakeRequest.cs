/*
 * Describes the request part of an Airbrake error notice for XmlSerializer: url, component, action
 * and the cgi-data, params and session lists of var entries. The three array getters return null
 * when their array is null or empty, and XmlSerializer omits a null array, so an empty list writes
 * no element at all. The two public constructors set only Url and Component; the parameterless one
 * exists for the serializer and is obsolete as an error, so code calling it does not compile.
 */
namespace SharpBrake.Serialization
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    [XmlInclude(typeof(AirbrakeVar))]
    public class AirbrakeRequest
    {
        private AirbrakeVar[] cgiData;

        private AirbrakeVar[] parameters;

        private AirbrakeVar[] session;

        /// <summary>
        /// Initializes a new instance of the <see cref="AirbrakeRequest"/> class. 
        /// Required empty constructor for XML serialization
        /// DO NOT USE.  ONLY FOR SERIALIZATION!
        /// </summary>
        [Obsolete("Don't use. Only for serialization.", true)]
        public AirbrakeRequest()
        {
        }

        public AirbrakeRequest(string url, string component)
        {
            this.Url = url;
            this.Component = component;
        }

        public AirbrakeRequest(Uri url, string component)
        {
            // A null Uri gives a null Url, which XmlSerializer leaves out of the output.
            this.Url = url == null ? null : url.ToString();
            this.Component = component;
        }

        [XmlElement("action")]
        public string Action { get; set; }

        [XmlArrayItem("var")]
        [XmlArray("cgi-data")]
        public AirbrakeVar[] CgiData
        {
            get
            {
                // Example: an assigned empty array reads back as null, so callers must handle null
                // even after setting a value.
                if (this.cgiData == null || cgiData.Any() == false)
                {
                    return null;
                }

                return this.cgiData;
            }

            set
            {
                this.cgiData = value;
            }
        }

        [XmlElement("component")]
        public string Component { get; set; }

        [XmlArray("params")]
        [XmlArrayItem("var")]
        public AirbrakeVar[] Params
        {
            get
            {
                if (this.parameters == null || this.parameters.Any() == false)
                {
                    return null;
                }

                return this.parameters;
            }

            set
            {
                this.parameters = value;
            }
        }

        [XmlArray("session")]
        [XmlArrayItem("var")]
        public AirbrakeVar[] Session
        {
            get
            {
                if (this.session == null || this.session.Any() == false)
                {
                    return null;
                }

                return this.session;
            }

            set
            {
                this.session = value;
            }
        }

        [XmlElement("url")]
        public string Url { get; set; }
    }
}
