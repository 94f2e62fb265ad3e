/*
 * Builds Mixpanel analytics events and passes them to the injected logging service. Each public
 * Send method starts from GetBaseEvent, which copies the global properties (player, version and
 * token, or an override set through GlobalProperties) and adds a distinct_id. The method then
 * chains its own properties onto the TwitchMixpanelEvent before SendEvent logs it. The distinct_id
 * is a lowercase hex SHA-256 of the authenticated user's Xbox user id, or null when no user is
 * authenticated. Extensions.ToJsonStringValue turns values into JSON literal text and supports
 * only bool.
 */
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace TalvaNor.Services.Logging
{
    public class MixpanelEventFactory : IMixpanelEventFactory
    {
        /// <summary>
        /// Static, so an override set through GlobalProperties applies to every factory instance
        /// until it is set back to null.
        /// </summary>
        private static IDictionary<string, string> OverridenGlobalProperties;

        /// <summary>
        /// One hash object per factory, reused by GetAuthedUserHash for every event.
        /// </summary>
        private SHA256Managed sha256Managed;

        public MixpanelEventFactory()
        {
            sha256Managed = new SHA256Managed();
        }

        [Inject]
        public IAuthenticatedUserRepository AuthenticatedUserRepository { get; set; }

        [Inject]
        public IMixpanelLoggingService MixpanelLoggingService { get; set; }

        internal static IDictionary<string, string> GlobalProperties
        {
            get
            {
                // A non-null override replaces the defaults entirely. Otherwise a new dictionary
                // is built on each read, so changes made to a returned default dictionary are not
                // kept.
                if (OverridenGlobalProperties != null)
                {
                    return OverridenGlobalProperties;
                }

                var globalProperties = new Dictionary<string, string>
                {
                    { "player", "xbox" },
                    { "version", VersionHelper.VersionNumber },
                    { "token", Microsoft.Xbox.Samples.Video.Common.Settings.MixpanelToken },
                    // "distinct_id" is added as a dynamic part of the event and not in global properties. 
                };

                return globalProperties;
            }
            set
            {
                OverridenGlobalProperties = value;
            }
        }

        private TwitchMixpanelEvent GetBaseEvent(string eventName)
        {
            // A copy, so the per-event distinct_id is never added to an override that every
            // event shares.
            IDictionary<string, string> globalProperties = new Dictionary<string, string>(GlobalProperties);
            // Dictionary.Add throws if the copied properties already hold a "distinct_id" key,
            // which an override dictionary could contain.
            globalProperties.Add("distinct_id", GetAuthedUserHash());
            return new TwitchMixpanelEvent(eventName, globalProperties);
        }

        private string GetAuthedUserHash()
        {
            // With no authenticated user the distinct_id is null rather than an exception being
            // thrown.
            if (AuthenticatedUserRepository.AuthenticatedUser == null)
            {
                return null;
            }

            // Invariant culture keeps the hashed text the same on every locale, so one user always
            // maps to the same id.
            string xboxUserIdAsString = AuthenticatedUserRepository.AuthenticatedUser.XboxUserId.ToString(CultureInfo.InvariantCulture);
            if (xboxUserIdAsString == null)
            {
                return null;
            }

            // The UTF-8 bytes of the decimal id are hashed. Each of the 32 hash bytes becomes two
            // lowercase hex digits, giving 64 characters; for example, byte 0x0A gives "0a".
            byte[] hashedValue = sha256Managed.ComputeHash(Encoding.UTF8.GetBytes(xboxUserIdAsString));
            var sb = new StringBuilder();
            foreach (byte hashByte in hashedValue)
            {
                sb.Append(String.Format("{0:x2}", hashByte));
            }

            return sb.ToString();
        }

        private void SendEvent(TwitchMixpanelEvent twitchMixpanelEvent)
        {
            // Throws when injection has not supplied the logging service, instead of dropping the
            // event.
            if (MixpanelLoggingService == null)
            {
                throw new Exception("Could not resolve an IMixpanelLoggingService");
            }

            // Log the event to Mixpanel
            MixpanelLoggingService.LogEvent(twitchMixpanelEvent);
        }

        /// <summary>
        /// Sends "$born" with context "app_open" and the promotional flag false.
        /// </summary>
        public void SendBorn()
        {
            TwitchMixpanelEvent twitchMixpanelEvent = GetBaseEvent("$born")
                                                      .AddProperty("context", "app_open")
                                                      .AddPromotional(false);
            SendEvent(twitchMixpanelEvent);
        }

        /// <summary>
        /// Video-play and minute-watched events carry the same channel, game and promotional
        /// properties and differ only in name.
        /// </summary>
        public void SendVideoPlay(string channelName, string gameName, bool isPromotional)
        {
            TwitchMixpanelEvent twitchMixpanelEvent = GetBaseEvent("video-play")
                                                      .AddChannel(channelName)
                                                      .AddGame(gameName)
                                                      .AddPromotional(isPromotional);
            SendEvent(twitchMixpanelEvent);
        }

        public void SendMinuteWatched(string channelName, string gameName, bool isPromotional)
        {
            TwitchMixpanelEvent twitchMixpanelEvent = GetBaseEvent("minute-watched")
                                                      .AddChannel(channelName)
                                                      .AddGame(gameName)
                                                      .AddPromotional(isPromotional);
            SendEvent(twitchMixpanelEvent);
        }

        private TwitchMixpanelEvent DiscoveryEvent(string action)
        {
            return GetBaseEvent("discovery")
                   .AddProperty("action", action);
        }

        /// <summary>
        /// Maps the location to its action text and sends a "discovery" event carrying that action.
        /// </summary>
        public void SendDiscovery(DiscoveryLocations discoveryLocations)
        {
            TwitchMixpanelEvent twitchMixpanelEvent = DiscoveryEvent(GetDiscoveryAction(discoveryLocations));
            SendEvent(twitchMixpanelEvent);
        }

        private string GetDiscoveryAction(DiscoveryLocations discoveryLocations)
        {
            switch (discoveryLocations)
            {
                case DiscoveryLocations.Search:
                    return "search";
                case DiscoveryLocations.Directory:
                    return "directory";
                case DiscoveryLocations.FrontPage:
                    return "front_page";
                case DiscoveryLocations.DeepLink:
                    return "deep_link";
                default:
                    // Any other value, including an undefined integer cast to the enum, throws
                    // before an event is built or sent.
                    throw new ArgumentOutOfRangeException("discoveryLocations");
            }
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// The lookup uses the compile-time type T, not the runtime type, so a bool passed as
        /// object throws. For a bool, true gives "true" and false gives "false".
        /// </summary>
        public static string ToJsonStringValue<T>(this T value)
        {
            // The table is rebuilt on every call.
            var serializers = new Dictionary<Type, Func<object, string>>
            {
                { typeof(bool), (v) => (bool)v ? "true" : "false" }
            };

            if (serializers.ContainsKey(typeof(T)))
            {
                return serializers[typeof(T)](value);
            }

            throw new NotImplementedException(String.Format("The type [{0}] has not had a serializer func defined.", typeof(T).FullName));
        }
    }
}
