/*
 * Central fixed configuration read across the app: feature switches, timeouts, image fallbacks,
 * API limits and error-reporting values, mostly returned as constants from getters. ToServiceUri
 * is the one member with logic; it can send absolute request URIs to a host named by an
 * environment variable. Nested static classes group related values, and getters that return a Uri
 * build a new object on each read.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Xbox.Samples.Video.Common
{
    public static class Settings
    {
        /// <summary>
        /// Every caller gets this same mutable dictionary, so entries added anywhere are seen
        /// everywhere; nothing here fills it.
        /// </summary>
        private static readonly Dictionary<string, string> closedCaptionLanguages = new Dictionary<string, string>();

        public static DataProviderImplementation DataProviderImplementation
        {
            // A fixed choice; nothing here selects another provider.
            get { return DataProviderImplementation.Cms; }
        }

        /// <summary>
        /// When XBOXAPP_SERVICE_BASE is set (for example http://127.0.0.1:5080), a remote request
        /// goes to that scheme and host instead, with its own path and query.
        /// </summary>
        public static Uri ToServiceUri(Uri url)
        {
            var serviceBase = Environment.GetEnvironmentVariable("XBOXAPP_SERVICE_BASE");
            // A relative URI, or an unset or empty variable, leaves the URI unchanged. A variable
            // that is not an absolute URI makes new Uri throw.
            if (string.IsNullOrEmpty(serviceBase) || !url.IsAbsoluteUri)
            {
                return url;
            }

            var target = new Uri(serviceBase);
            // Only scheme, host and port are replaced, and path, query and fragment are kept. For
            // example, a request to port 443 on one host, with a base on port 5080, goes to port
            // 5080 on the base host over the base scheme, with its own path and query.
            return new UriBuilder(url) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
        }

        public static Uri ContentProviderAuthenticatedUrn
        {
            get
            {
                return new Uri("https://api.twitch.tv/");
            }
        }

        public static bool IsAuthTokenSetup
        {
            get
            {
                return true;
            }
        }

        public static string FullAvatarUrlTemplate
        {
            get
            {
                return "http://avatar.xboxlive.com/avatar/{0}/avatar-body.png";
            }
        }

        public static bool IsAuthenticationEnabled
        {
            get
            {
                return false;
            }
        }

        public static Dictionary<string, string> ClosedCaptionLanguages
        {
            get
            {
                return closedCaptionLanguages;
            }
        }

        public static bool IsPurchasingEnabled
        {
            get
            {
                return false;
            }
        }

        public static double PlayerSecondsForBufferingTimeout
        {
            get
            {
                return 40.0;
            }
        }

        public static AdType AdType
        {
            get { return AdType.Off; }
        }

        public static TimeSpan? AdInitTimeout
        {
            get
            {
                // The type is nullable, but each ad timeout getter here returns five seconds and
                // never null.
                return TimeSpan.FromSeconds(5.0);
            }
        }

        public static TimeSpan? AdStartTimeout
        {
            get
            {
                return TimeSpan.FromSeconds(5.0);
            }
        }

        public static TimeSpan? AdStopTimeout
        {
            get
            {
                return TimeSpan.FromSeconds(5.0);
            }
        }

        public static bool AdFailurePolicyIsAbort
        {
            get
            {
                return true;
            }
        }

        public static DateTime? FakeClockLocalTime
        {
            get { return null; }
        }

        public static bool IsBackgroundThreadEnabled
        {
            // ThreadHelper reads this flag. When it is false, the work given to
            // CreateBackgroundThread runs inline on the calling thread and null is returned in
            // place of a thread.
            get { return true; }
        }

        public static TimeSpan BackNavigationDataExpiration
        {
            // The amount of time data is stored before being refreshed
            get { return TimeSpan.FromSeconds(60); }
        }

        public static TimeSpan ProgressSpinnerTimeout
        {
            get { return TimeSpan.FromSeconds(20); }
        }

        public static string MixpanelToken
        {
            get { return "YOUR_MIXPANEL_TOKEN"; }
        }

        public static TimeSpan PlayerViewStreamingQualityDialogVisibilityTimer
        {
            get
            {
                return TimeSpan.FromSeconds(5.0);
            }
        }

        public static class Images
        {
            public static class Fallback
            {
                public static string Channel
                {
                    get
                    {
                        return "https://screencap.example/404_screencap.jpg";
                    }
                }

                public static string Boxart
                {
                    get
                    {
                        // The {width} and {height} markers are named tokens, not string.Format
                        // indexes. string.Format cannot fill them and throws FormatException on
                        // them.
                        return "https://images.example/boxart/404_boxart.jpg?w={width}&h={height}&fit=crop";
                    }
                }

                public static string Logoart
                {
                    get
                    {
                        return "https://images.example/logoart/404_logoart.jpg?w={width}&h={height}&fit=scale";
                    }
                }
            }

            public static class Background
            {
                public static Uri Blank
                {
                    get
                    {
                        return new Uri("_blank", UriKind.Relative);
                    }
                }

                public static Uri Default
                {
                    get
                    {
                        return new Uri("/XboxApplication;component/Images/Backgrounds/background_1.png", UriKind.Relative);
                    }
                }

                public static Uri LongList
                {
                    get
                    {
                        // Returns the same relative path as Default. The "/Name;component/" form
                        // addresses a resource compiled into the named assembly.
                        return new Uri("/XboxApplication;component/Images/Backgrounds/background_1.png", UriKind.Relative);
                    }
                }
            }
        }

        public static class Api
        {
            public static int MaxChannelsPerGame
            {
                get { return 100; }
            }

            public static int MaxTopChannelsCount
            {
                get { return 100; }
            }

            public static int MaxAllGamesCount
            {
                get { return 100; }
            }
        }

        /// <summary>
        /// Values for the exception-reporting service that Logger's LogExceptionToAirbrake call
        /// forwards to.
        /// </summary>
        public static class Airbrake
        {
            public static string Environment
            {
                get { return "Xbox.Submission"; }
            }

            public static string AppVersion
            {
                get { return "2.2.1"; }
            }

            public static string ProjectApiKey
            {
                get { return "YOUR_AIRBRAKE_PROJECT_API_KEY"; }
            }

            public static Uri LoggingUrl
            {
                get
                {
                    // Goes through the ToUri extension, which returns null only for null or empty
                    // text. This literal is non-empty, so a Uri always comes back.
                    return "https://api.airbrake.io/notifier_api/v2/notices".ToUri();
                }
            }
        }
    }
}
