namespace SharpBrake.Serialization
{
    using System;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// The error.
    /// </summary>
    [XmlInclude(typeof(AirbrakeTraceLine))]
    public class AirbrakeError
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the AirbrakeError class. 
        /// This constructor is for internal use only.
        /// </summary>
        [Obsolete("Don't use, only for serialization.", true)]
        public AirbrakeError()
        {
            // Not for use, required for serialization
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the backtrace lines, if any.
        /// </summary>
        [XmlArray("backtrace")]
        [XmlArrayItem("line")]
        public AirbrakeTraceLine[] Backtrace
        {
            // Serialized as a backtrace element holding one line element per entry; null gives no
            // element.
            get; set;
        }

        /// <summary>
        /// Gets or sets the error class name.
        /// </summary>
        [XmlElement("class")]
        public string Class
        {
            get; set;
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        [XmlElement("message")]
        public string Message
        {
            get; set;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the method that created the notice.
        /// </summary>
        [XmlIgnore]
        internal MethodBase CatchingMethod
        {
            // Excluded from XML; it is kept only in memory while the notice is built.
            get; set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Shows the runtime type and message, for example
            // "SharpBrake.Serialization.AirbrakeError : Timeout".
            return string.Format("{0} : {1}", this.GetType(), this.Message);
        }

        #endregion
    }
}
