/*
 * Converts reference-type objects to and from XML strings.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Serialization
{
    public interface ISerialization
    {
        T Deserialize<T>(string xmlString) where T : class;

        string Serialize<T>(T item) where T : class;
    }
}
