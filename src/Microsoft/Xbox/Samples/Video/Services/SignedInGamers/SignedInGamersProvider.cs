namespace Microsoft.Xbox.Samples.Video.Services.SignedInGamers
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.Authentication;
    using Common.Helpers;
    using Common.InversionOfControl;
    using Common.Resources;

    using GalaSoft.MvvmLight.Messaging;

    using Microsoft.Xbox.Input;
    using Microsoft.Xna.Framework.GamerServices;

    using Messages;

    /// <summary>
    /// Service for tracking and controlling signed-in gamers.
    /// </summary>
    public class SignedInGamersProvider : ISignedInGamersProvider, IAppService
    {
        #region Properties

        /// <summary>
        /// Gets or sets the authenticated user repository.
        /// </summary>
        /// <value>
        /// The authenticated user repository.
        /// </value>
        public IAuthenticatedUserRepository AuthenticatedUserRepository { get; set; }

        /// <summary>
        /// Gets a reference to the gamer that the application considers the "owner" based on the last account that signed in via the
        /// started of the sample application.
        /// Will return null if an account was not signed in on startup
        /// </summary>
        public ISignedInGamer ApplicationOwnerUser
        {
            // The owner is the gamer matching the stored authenticated gamertag; if none is found,
            // it is the first gamer signed in to Live. The result is null when neither exists.
            get
            {
                SignedInGamerWrapper authenticatedGamer = null;

                // check the stored authenticated user repository from the start up of the panorama shell
                if (AuthenticatedUserRepository != null && AuthenticatedUserRepository.AuthenticatedUser != null)
                {
                    authenticatedGamer = GetSignedInGamer(AuthenticatedUserRepository.AuthenticatedUser.GamerTag) as SignedInGamerWrapper;
                }
                // check by getting the first signed in xbox live gamer 
                if (authenticatedGamer == null)
                {
                    foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
                    {
                        if (signedInGamer.IsSignedInToLive)
                        {
                            authenticatedGamer = new SignedInGamerWrapper(signedInGamer);
                            break;
                        }
                    }
                }
                return authenticatedGamer;
            }
        }

        /// <summary>
        /// Gets the list of signed in gamers.
        /// </summary>
        public List<ISignedInGamer> SignedInGamers
        {
            get
            {
                var results = new List<ISignedInGamer>();
                // A new wrapper list is built on every read, so repeated reads in a loop re-query
                // the console and return separate instances.
                Gamer.SignedInGamers.Cast<SignedInGamer>().ToList().ForEach(record => results.Add(new SignedInGamerWrapper(record)));

                return results;
            }
        }

        /// <summary>
        /// Return a list of signed in gamers but prioritize the Application Owner first
        /// </summary>
        public List<ISignedInGamer> SignedInGamersAppOwnerFirst
        {
            get
            {
                // The owner comes first, then every other signed-in gamer. The owner is excluded
                // by gamertag, not by reference, because the wrappers are new objects each time.
                var results = new List<ISignedInGamer>();
                var appOwner = ApplicationOwnerUser;
                // Empty string as the sentinel means no real gamertag is excluded when there is no
                // owner.
                var appOwnerGamerTag = string.Empty;
                if (appOwner != null)
                {
                    results.Add(appOwner);
                    appOwnerGamerTag = appOwner.Gamertag;
                }

                SignedInGamerCollection signedInGamerCollection = Gamer.SignedInGamers;
                if (signedInGamerCollection != null)
                {
                    foreach (SignedInGamer record in signedInGamerCollection)
                    {
                        if (appOwnerGamerTag != record.Gamertag)
                        {
                            results.Add(new SignedInGamerWrapper(record));
                        }
                    }
                }
                return results;
            }
        }

        #endregion

        /// <summary>
        /// Shows the display for gamers to sign into the game.
        /// </summary>
        public void ShowSignIn()
        {
            // With Kinect active, sign-in is shown for the engaged tracked user; otherwise it is
            // shown for a single pad user.
            if (Kinect.CurrentInputModality == InputModality.Kinect)
            {
                SignedInGamer.ShowSignInForTrackedUser(Kinect.EngagedUserInformation.TrackingId, true);
            }
            else
            {
                SignedInGamer.ShowSignIn(1, true);
            }
        }

        /// <summary>
        /// Check a list of plyers and determine if any one of them has the rights to Xbox Live 
        /// services (such as Marketplace)
        /// </summary>
        public bool SignedInGamersHaveXboxLiveAccess()
        {
            // By LINQ
            bool canAccessLive = this.SignedInGamers.Any(g => g.IsSignedInToLive);
            return canAccessLive;
        }

        /// <summary>
        /// Check a list of plyers and determine if any one of them has the rights to consume premium content
        /// </summary>
        public bool SignedInGamersHavePremiumVideoAccess()
        {
            // By LINQ
            bool canAccessPremium = this.SignedInGamers.Any(g => g.AllowPremiumVideo);
            return canAccessPremium;
        }

        /// <summary>
        /// Shows the subscribe upsell.
        /// </summary>
        public void ShowUpsell()
        {
            if (this.ApplicationOwnerUser != null)
            {
                this.ApplicationOwnerUser.ShowUpSell();
            }
        }

        /// <summary>
        /// Gets the signed in gamer.
        /// </summary>
        /// <param name="gamerTag">The gamer tag.</param>
        /// <returns>An ISignedInGamer of the optionally cached gamer specified by the supplied game tag.</returns>
        public ISignedInGamer GetSignedInGamer(string gamerTag)
        {
            // Equals is called on each gamer's tag, so matching is case-sensitive and a gamer with
            // a null tag would throw.
            return
                this.SignedInGamers.Where(g => g.Gamertag.Equals(gamerTag)).FirstOrDefault();
        }

        #region IAppService

        public void StartService()
        {
            // Console sign-in events are turned into messenger messages so other services, such as
            // the adult-only monitor, can react.
            SignedInGamer.SignedIn += this.SignedInGamer_SignedIn;
            SignedInGamer.SignedOut += this.SignedInGamer_SignedOut;

            // Falls back to the container when the repository was not assigned beforehand.
            if (AuthenticatedUserRepository == null)
            {
                AuthenticatedUserRepository = IoC.Get<IAuthenticatedUserRepository>();
            }

            // The true argument also delivers derived message types to this handler.
            Messenger.Default.Register<XboxLiveUserSignedInMessage>(this, true, this.GamerSignInSignOutHandler);
            Messenger.Default.Register<XboxLiveUserSignedOutMessage>(this, true, this.GamerSignInSignOutHandler);
            Messenger.Default.Register<UserAuthenticatedMessage>(this, true, this.UserAuthenticatedHandler);
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            Messenger.Default.Send(new XboxLiveUserSignedOutMessage(e.Gamer.Gamertag, e.Gamer.PlayerIndex));
        }

        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            Messenger.Default.Send(new XboxLiveUserSignedInMessage(e.Gamer.Gamertag, e.Gamer.PlayerIndex));
        }

        public void StopService()
        {
            SignedInGamer.SignedIn -= this.SignedInGamer_SignedIn;
            SignedInGamer.SignedOut -= this.SignedInGamer_SignedOut;
            Messenger.Default.Unregister<XboxLiveUserSignedInMessage>(this, this.GamerSignInSignOutHandler);
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this, this.GamerSignInSignOutHandler);
            Messenger.Default.Unregister<UserAuthenticatedMessage>(this, this.UserAuthenticatedHandler);
        }

        #endregion

        /// <summary>
        /// Allows the unsafe programming.
        /// </summary>
        /// <returns>Whether all of the signed in gamers are allowed to view the unsafe programming</returns>
        public bool AllowUnsafeProgramming()
        {
            // Every signed-in gamer must allow it; with no gamers this is true.
            return this.SignedInGamers.All(gamer => gamer.AllowUnsafeProgramming);
        }

        /// <summary>
        /// Checks to see if any of the signed in users has social network access perms
        /// </summary>
        /// <returns>true if any user allows social network access</returns>
        public bool SignedInGamersHaveSocialNetworkAccess()
        {
            return this.SignedInGamers.Any(gamer => gamer.AllowSocialNetworkAccess);
        }

        /// <summary>
        /// Check to see if the signed in user has the right to buy microtransactions.
        /// </summary>
        /// <returns>true if the application owner can buy microtransactions</returns>
        public bool SignedInGamersHavePurchasingEnabled()
        {
            var applicationOwner = this.ApplicationOwnerUser;
            // Only the application owner's permission counts, not that of any signed-in gamer.
            return applicationOwner != null && applicationOwner.AllowPurchaseContent;
        }

        /// <summary>
        /// GamerSignInSignOutHandler handles XboxLiveUserSignedInMessage and XboxLiveUserSignedOutMessage
        /// </summary>
        /// <param name="msg"> The message that triggers the handler </param>
        private void GamerSignInSignOutHandler(GalaSoft.MvvmLight.Messaging.MessageBase msg)
        {
            var signedInGamers = this.SignedInGamersAppOwnerFirst;
            string preferredLocaleFromGamerAccount = string.Empty;
            if (signedInGamers.Count > 0)
            {
                // The locale comes from the owner first, since the list is ordered owner first. It
                // is lowercased for comparison with the active culture.
                preferredLocaleFromGamerAccount = signedInGamers[0].RealSubject.GetLiveLocale().ToLowerInvariant();
            }

            // default to console locale based on region if the current signed in user isn't set up with a language
            if (string.IsNullOrEmpty(preferredLocaleFromGamerAccount))
            {
                // When no one is signed in, or the account has no locale, the console region's
                // locale is used.
                preferredLocaleFromGamerAccount = Localization.ConsoleCultureLocale;
            }

            // Culture is only re-initialized on an actual change, which avoids redundant rebuilds
            // on every sign-in.
            if (Localization.CultureDiffersFromActiveCulture(preferredLocaleFromGamerAccount))
            {
                // re-initialize the culture info index on sign in 
                Localization.InitializeCultureInfo(preferredLocaleFromGamerAccount);
            }
        }

        private void UserAuthenticatedHandler(GalaSoft.MvvmLight.Messaging.MessageBase msg)
        {
            // Authentication messages may arrive off the UI thread, so locale handling is
            // marshalled through the dispatcher.
            DispatcherHelper.BeginInvoke(() => this.GamerSignInSignOutHandler(msg));
        }
    }
}
