namespace Microsoft.Xbox.Samples.Video.Common.Cryptography
{
    /// <summary>
    /// HMAC-SHA1 computed from SHA1Managed: H((K ^ opad) + H((K ^ ipad) + message)), with a 64-byte
    /// block.
    /// </summary>
    public class HMACSHA1
    {
        private const int BLOCKSIZE = 64;

        public byte[] Key { get; set; }


        /// <summary>
        /// Constructer that takes secret key for authentication
        /// </summary>
        public HMACSHA1(byte[] key)
        {
            this.Key = key;
        }

        /// <summary>
        /// This method uses the key and the specified message to create a HMAC-SHA1 hash value.
        /// </summary>
        /// <param name="textToHash">The text to hash.</param>
        /// <returns>The HMAC-SHA1 hash. This hash will be binary; 
        /// convert it to Base64 string using System.Convert.ToBase64String() for use with HttpWebRequest.
        /// </returns>
        public byte[] ComputeHash(byte[] textToHash)
        {
            byte[] oKeyPad = new byte[BLOCKSIZE];
            byte[] iKeyPad = new byte[BLOCKSIZE];
            byte[] blockLengthKey = new byte[BLOCKSIZE];

            for (int i = 0; i < BLOCKSIZE; ++i)
            {
                oKeyPad[i] = 0x5C;
                iKeyPad[i] = 0x36;
            }
            // A key longer than the 64-byte block is replaced by its 20-byte SHA-1 hash, leaving
            // the last 44 bytes zero; a shorter key is copied in and the rest stays zero. A null
            // Key throws here.
            if (Key.Length > BLOCKSIZE)
            {
                GetSha1Hash(Key).CopyTo(blockLengthKey, 0); // the hash has a length of 20
            }
            else
            {
                Key.CopyTo(blockLengthKey, 0);
            }

            if (blockLengthKey.Length < BLOCKSIZE)
            {
                for (int i = 0; i < (BLOCKSIZE - blockLengthKey.Length); ++i)
                {
                    blockLengthKey[i] = 0;
                }
            }
            // XOR the zero-padded key into the 0x5C outer pad and the 0x36 inner pad.
            for (int i = 0; i < blockLengthKey.Length; ++i)
            {
                oKeyPad[i] = (byte)(oKeyPad[i] ^ blockLengthKey[i]);
                iKeyPad[i] = (byte)(iKeyPad[i] ^ blockLengthKey[i]);
            }
            // Inner hash first over the inner pad plus the message, then the outer hash over the
            // outer pad plus that 20-byte inner hash; the result is always 20 bytes.
            byte[] concatInternal = Concat(iKeyPad, textToHash);
            return GetSha1Hash(Concat(oKeyPad, GetSha1Hash(concatInternal)));
        }

        private byte[] GetSha1Hash(byte[] textToHash)
        {
            return new System.Security.Cryptography.SHA1Managed().ComputeHash(textToHash);
        }

        private byte[] Concat(byte[] array1, byte[] array2)
        {
            byte[] concatArray = new byte[array1.Length + array2.Length];
            array1.CopyTo(concatArray, 0);
            array2.CopyTo(concatArray, array1.Length);
            return concatArray;
        }
    }
}
