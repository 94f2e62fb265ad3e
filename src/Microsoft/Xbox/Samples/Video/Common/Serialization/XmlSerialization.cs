/*
 * Converts objects to and from XML text with XmlSerializer, building a new serializer for the type
 * on every call.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Microsoft.Xbox.Samples.Video.Common.Serialization
{
    public class XmlSerialization : ISerialization
    {
        #region ISerialization Members

        public T Deserialize<T>(string xmlString) where T : class
        {
            var serializer = new XmlSerializer(typeof(T));
            // With DTD processing prohibited, XmlReader throws on any document type declaration
            // instead of processing it.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit };
            using (var reader = XmlReader.Create(new StringReader(xmlString), settings))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public string Serialize<T>(T item) where T : class
        {
            var serializer = new XmlSerializer(typeof(T));
            // StringWriter reports UTF-16 as its encoding, so the XML declaration in the output
            // says utf-16.
            var sw = new StringWriter();
            serializer.Serialize(sw, item);
            return sw.ToString();
        }
        #endregion
    }
}
