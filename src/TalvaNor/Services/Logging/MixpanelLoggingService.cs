/*
 * Sends one Mixpanel tracking request per event by placing the event's base64 form in the track
 * URL and fetching it. Failures are logged rather than thrown.
 */
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Network;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using System;
namespace TalvaNor.Services.Logging
{
    public class MixpanelLoggingService : IMixpanelLoggingService
    {
        public const string MixPanelLoggingUrl = "https://api.mixpanel.com/track/?data={0}&ip=1";

        [Inject]
        public INetworkWebRequestMaker NetworkWebRequestMaker { get; set; }

        public void LogEvent(TwitchMixpanelEvent @event)
        {
            try
            {
                var base64Event = @event.ToBase64EncodedString();
                var url = string.Format(MixPanelLoggingUrl, base64Event);
                var uri = new System.Uri(url);
                // The callback discards the response, so the caller gets no result from the
                // request.
                NetworkWebRequestMaker.FetchUrl(uri, (data)=> { }, false);
            }
            catch (Exception e)
            {
                Logger.Log(e, "Error logging to mixpanel.");
            }
        }
    }
}
