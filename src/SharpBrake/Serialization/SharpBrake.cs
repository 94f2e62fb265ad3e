/*
 * XML-serializable pieces of an Airbrake notice: a key/value pair written as a var element with a
 * key attribute, and the notifier's name, URL and version elements.
 */
using System;
using System.Xml.Serialization;

namespace SharpBrake.Serialization
{
	/// <summary>
	/// A key/value pair sent to Airbrake.
	/// </summary>
	[XmlRoot("var")]
    public class AirbrakeVar
    {
        /// <summary>
        /// Marked obsolete as an error so code cannot call it, while XmlSerializer still gets the
        /// parameterless constructor it needs.
        /// </summary>
        [Obsolete("Don't use. Only for serialization.", true)]
        public AirbrakeVar()
        {
        }

        public AirbrakeVar(string key, object value)
        {
            Key = key;
            // A null value stays null; anything else is stored as its ToString text.
            Value = value == null ? null : value.ToString();
        }

        [XmlAttribute("key")]
        public string Key { get; set; }

        [XmlText]
        public string Value { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as AirbrakeVar;
            if (other == null)
            {
                return false;
            }
            // Equal hash codes are not enough: the key and the value must match too.
            return GetHashCode() == other.GetHashCode() && Key == other.Key && Value == other.Value;
        }

        /// <summary>
        /// Sums the key and value hashes; when both are null, or the sum is zero, it falls back to
        /// the object's own hash, so two such instances compare unequal in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            if (Key != null)
            {
                hashCode += Key.GetHashCode();
            }
            if (Value != null)
            {
                hashCode += Value.GetHashCode();
            }
            if (hashCode == 0)
            {
                hashCode = base.GetHashCode();
            }
            return hashCode;
        }

        public override string ToString()
        {
            return string.Format("[{0} : {1}]", Key, Value);
        }
    }

	/// <summary>
	/// Information about SharpBrake.
	/// </summary>
    public class AirbrakeNotifier
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("url")]
        public string Url { get; set; }

        [XmlElement("version")]
        public string Version { get; set; }
    }
}
