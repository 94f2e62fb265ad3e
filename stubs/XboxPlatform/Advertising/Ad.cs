// Stands in for the ad SDK (Microsoft.Advertising): no ad server is reachable here, so the SDK
// never hands out an ad; the types the app names for an ad and its tracking stay plain.
using System;

namespace Microsoft.Advertising
{
    /// <summary>
    /// Raised by the SDK when an ad cannot do what is asked of it.
    /// </summary>
    public class AdException : Exception
    {
    }

    /// <summary>
    /// An ad as the SDK answers it: its preview and its video.
    /// </summary>
    public class Ad
    {
        public Creative PreviewAd { get; set; }

        public Creative VideoAd { get; set; }

        /// <summary>
        /// The tracking events an ad reports; timeline marker ids name them too.
        /// </summary>
        public static class Activity
        {
            public const string Impression = "Impression";
            public const string ClickThrough = "ClickThrough";
            public const string Start = "Start";
            public const string Complete = "Complete";
            public const string UserDismiss = "UserDismiss";
        }
    }

    /// <summary>
    /// One piece of an ad that is shown: a preview tile or a video.
    /// </summary>
    public class Creative
    {
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Reports a tracking event; with no ad server there is nowhere to send it.
        /// </summary>
        public void ReportActivity(string activity)
        {
        }
    }
}
