/*
 * Checks the common library's HMAC-SHA1 against fixed known-answer digests and its XML serializer
 * by a round trip. Hex renders each digest in the lowercase form the expected strings use.
 */
using System.Linq;
using System.Text;
using Microsoft.Xbox.Samples.Video.Common.Cryptography;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using Xunit;

namespace XboxApplication.Tests.Common
{
    public class CryptographyAndSerializationTests
    {
        private static string Hex(byte[] bytes)
        {
            // Each byte becomes two lowercase hex digits, so 10 becomes "0a" and a 20-byte digest
            // becomes a 40-character string.
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        [Fact]
        public void HmacSha1MatchesRfc2202()
        {
            var shortKey = new HMACSHA1(Encoding.ASCII.GetBytes("Jefe"));
            // An 80-byte key is longer than SHA-1's 64-byte block, so HMAC hashes the key first;
            // this covers that path as well as the short key's.
            var longKey = new HMACSHA1(Enumerable.Repeat((byte)0xaa, 80).ToArray());

            Assert.Equal("effcdf6ae5eb2fa2d27416d5f184df9c259a7c79", Hex(shortKey.ComputeHash(Encoding.ASCII.GetBytes("what do ya want for nothing?"))));
            Assert.Equal("aa4ae5e15272d00e95705637ce8a3b55ed402112", Hex(longKey.ComputeHash(Encoding.ASCII.GetBytes("Test Using Larger Than Block-Size Key - Hash Key First"))));
        }

        public class Settings
        {
            public string Name { get; set; }

            public int Count { get; set; }
        }

        [Fact]
        public void XmlSerializationRoundTrips()
        {
            var serialization = new XmlSerialization();

            // The ampersand in Name must be escaped in the XML and come back unchanged.
            var xml = serialization.Serialize(new Settings { Name = "a & b", Count = 3 });
            var back = serialization.Deserialize<Settings>(xml);

            Assert.Equal("a & b", back.Name);
            Assert.Equal(3, back.Count);
        }
    }
}
