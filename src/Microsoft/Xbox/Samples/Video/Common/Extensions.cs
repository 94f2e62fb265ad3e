/*
 * Turns a string into a Uri, giving null for null or empty input rather than throwing.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.Common
{
    public static class Extensions
    {
        public static Uri ToUri(this string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            
            return new Uri(url);
        }
    }
}
