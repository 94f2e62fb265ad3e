#region

using System.Linq;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xna.Framework.GamerServices;

#endregion

namespace TalvaNor.Services.ParentalControl
{
    /// <summary>
    /// A monitor that checks to see if user has Adults Only parental control access.  If they don't an Application Shutdown message is sent
    /// </summary>
    public class AdultOnlyParentalControlMonitorService : IAppService
    {
        #region Services

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        [Inject]
        public GalaSoft.MvvmLight.Messaging.IMessenger Messenger { get; set; }

        [Inject]
        public IParentalControlsAccessChecker ParentalControlsAccessChecker { get; set; }

        #endregion

        /// <summary>
        /// Adds trigger conditions.
        /// </summary>
        public void StartService()
        {
            Messenger.Register<XboxLiveUserSignedInMessage>(this, OnXboxLiveUserSignedIn);
        }

        /// <summary>
        /// Removes trigger conditions.
        /// </summary>
        public void StopService()
        {
            // The same handler delegate must be passed as in registration, or the subscription
            // stays live after stopping.
            Messenger.Unregister<XboxLiveUserSignedInMessage>(this, OnXboxLiveUserSignedIn);
        }

        /// <summary>
        /// Called when an Xbox Live User signs in.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnXboxLiveUserSignedIn(XboxLiveUserSignedInMessage obj)
        {
            // Bail out when nobody is signed in, nobody is on Xbox Live, or nobody may watch
            // premium video; the access check is only run once someone could actually stream.
            if (SignedInGamersProvider.SignedInGamers.Any() == false
                || !SignedInGamersProvider.SignedInGamersHaveXboxLiveAccess()
                || !SignedInGamersProvider.SignedInGamersHavePremiumVideoAccess())
            {
                return;
            }
            // The check uses an unrated rating under supervised access, so it asks whether the
            // console allows unrated content at all, not whether one program passes.
            ParentalControlsAccessChecker.CanAccessAsync(ContentAccessType.Supervised, ContentRating.Unrated, isAllowed =>
                {
                    // The result arrives asynchronously, so the shutdown may be sent some time
                    // after the sign-in message was handled.
                    if (!isAllowed)
                    {
                        // Any sign-in that fails the check closes the app; the false argument is
                        // passed through unchanged to the shutdown handler.
                        Messenger.Send(new ApplicationShutdownMessage(false));
                    }
                });
        }
    }
}
