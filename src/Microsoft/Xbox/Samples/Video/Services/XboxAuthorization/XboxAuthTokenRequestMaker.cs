using Microsoft.Xbox.Security.XAuth;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using GalaSoft.MvvmLight.Messaging;

namespace Microsoft.Xbox.Samples.Video.Services.XboxAuthorization
{
    /// <summary>
    /// Gets console sign-in tokens and keeps the sign-in service started once per run, either on
    /// the first request or on the first sign-in message.
    /// </summary>
    public class XboxAuthTokenRequestMaker : IXboxAuthTokenRequestMaker, IAppService
    {
        public void GetTokenAsync(int playerIndex, System.Uri urn, System.Action<XboxAuthorizationToken> callback)
        {
            // Start the XASD service.
            XAuthStartup();

            var request = new XAuthTokenRequest();

            // The handler is attached before the request starts so a quick completion is not
            // missed.
            request.Completed += (obj, args) => OnXAuthTokenRequestCompleted(callback, args);
            try
            {
                request.GetTokenAsync(playerIndex, urn);
            }
            catch ( System.Exception e )
            {
                Logger.Log( e, null );
                // A request that throws when started reports null through the same callback, so
                // callers handle failure in one place.
                callback( null );
            }
        }

        /// <summary>
        /// The callback is called exactly once with either a token or null; a null callback is
        /// ignored.
        /// </summary>
        private static void OnXAuthTokenRequestCompleted(System.Action<XboxAuthorizationToken> callback, XAuthCompletedEventArgs args)
        {
            if (callback == null)
            {
                return;
            }

            if (args.Token != null)
            {
                var authToken = new XboxAuthorizationToken
                {
                    Xuid = args.Token.UserId,
                    SamlToken = args.Token.GetBytes()
                };

                callback(authToken);
            }
            else
            {
                // The XSAD service has a bug where it doesn't send the network disconnected notification. Periods 
                // of inactivity can cause a disconnect. One way to handle this case is to send releaseTokens after 
                // each XAuthRequest. This will cause the XSAD service to verify network connectivity when getting 
                // the next token request.
                XAuthService.ReleaseTokens();

                callback(null);
            }
        }

        public void StartService()
        {
            Messenger.Default.Register<XboxLiveUserSignedInMessage>(this, OnGamerSignedIn);
        }

        public void StopService()
        {
            Messenger.Default.Unregister<XboxLiveUserSignedInMessage>(this, OnGamerSignedIn);
        }

        void OnGamerSignedIn(XboxLiveUserSignedInMessage msg)
        {
            XAuthStartup();
        }

        void XAuthStartup()
        {
            // The flag is not locked, so this is expected to run on one thread.
            if (isXAuthServiceStarted == false)
            {
                // The XSAD service starts up the first time that XAuthRequest is used. The 
                // XSAD service is designed as an always on service. By calling startup it will remain 
                // active after each XAuthRequest. This will keep the deviceid and device token in memory.
                // For purpose of this demo, startup if just called one time.

                // For games that want the service to be always on call XAuthService.Start(true)
                XAuthService.Start(false);

                // Don't startup service when the user is newly signed in again
                isXAuthServiceStarted = true;
            }
        }
        private bool isXAuthServiceStarted = false; // For demo purpose just startup/shutdown once.
    }
}
