using System.IO;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public static class StreamHelper
    {
        /// <summary>
        /// Reads the whole text of a stream.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <returns>The text.</returns>
        public static string ReadString(this Stream stream)
        {
            // Disposing the reader also closes the given stream, so the caller cannot use it after
            // this call.
            using (var streamReader = new StreamReader(stream))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
