/*
 * Supplies three constant name strings; each getter returns a fixed literal, with no state or
 * configuration.
 */
namespace Microsoft.Xbox.Samples.Video.Common
{
    public static class AdSettings
    {
        public static string PlayerName
        {
            get { return "web"; }
        }

        public static string SubPlayerName
        {
            // Returns the same literal as PlayerName, so the two names are always equal.
            get { return "web"; }
        }

        public static string PublisherName
        {
            get { return "MSN Video"; }
        }
    }
}
