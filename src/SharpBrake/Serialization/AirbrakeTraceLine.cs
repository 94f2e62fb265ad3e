using System;
using System.Globalization;
using System.Xml.Serialization;

namespace SharpBrake.Serialization
{
    /// <summary>
    /// Describes a single trace line in the exception's logged stack trace.
    /// </summary>
    /// <remarks>
    /// The following stack trace:
    ///   at AirbrakeMsTest.AirbrakeMsTest.MethodA(String message) in C:\src\SharpBrake\AirbrakeMsTest.Silverlight4Net40\AirbrakeMsTest.cs:line 76
    ///   at AirbrakeMsTest.AirbrakeMsTest.MethodA(String message) in C:\src\SharpBrake\AirbrakeMsTest.Silverlight4Net40\AirbrakeMsTest.cs:line 76
    /// results in the following XML upon serialization:
    ///     <line file="C:\src\SharpBrake\AirbrakeMsTest.Silverlight4Net40\AirbrakeMsTest.cs" number="76" method="TestClass.MethodTwo"/>
    ///     <line file="C:\src\SharpBrake\AirbrakeMsTest.Silverlight4Net40\AirbrakeMsTest.cs" number="80" method="TestClass.MethodOne"/>
    /// </remarks>
    [XmlRoot("line")]
    public class AirbrakeTraceLine
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AirbrakeTraceLine"/> class.
        /// </summary>
        /// <remarks>Necessary for XML serialization.</remarks>
        [Obsolete("Don't use, only for serialization.", true)]
        public AirbrakeTraceLine()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AirbrakeTraceLine"/> class.
        /// </summary>
        /// <param name="file">The source file that this stack frame contains.</param>
        /// <param name="lineNumber">The line number.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="file"/> is null.
        /// </exception>
        public AirbrakeTraceLine(string file, int lineNumber)
        {
            // File is required. LineNumber is not range-checked, and Method stays null until it is
            // assigned.
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // The XML serializer writes these as the file and number attributes of the line
            // element.
            this.File = file;
            this.LineNumber = lineNumber;
        }

        /// <summary>
        /// Gets or sets the name of the executing assembly file that contains this stack frame.
        /// </summary>
        /// <value>The name of the source assembly file that this frame is stored in.</value>
        [XmlAttribute("file")]
        public string File { get; set; }

        /// <summary>
        /// Gets or sets the file line number that this stack frame points to.
        /// </summary>
        /// <value>The file line number that the exception occurred on.</value>
        [XmlAttribute("number")]
        public int LineNumber { get; set; }

        /// <summary>
        /// Gets or sets the method signature/name (including type name).
        /// </summary>
        /// <value>The method name.</value>
        [XmlAttribute("method")]
        public string Method { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The output reads "Method [File]: LineNumber", e.g. "TestClass.MethodOne
            // [C:\src\AirbrakeMsTest.cs]: 80". A null Method formats as an empty string, and the
            // current culture governs how the number is written.
            return string.Format(CultureInfo.CurrentCulture, "{0} [{1}]: {2}", this.Method, this.File, this.LineNumber);
        }
    }
}
