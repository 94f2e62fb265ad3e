/*
 * Links signed-in Xbox Live gamers to a content provider account and picks the page the app shows
 * as gamers sign in and out. The handlers that StartService registers pass sign-in, sign-out,
 * startup and user-initialized messages into OnGamerSignedIn, RemoveAuthenticatedUsers and
 * HandleSignedInGamerStatusChange. When authentication is enabled, a gamer's Xbox token is
 * exchanged for an app token, which is stored in AuthenticatedUserRepository and announced;
 * otherwise a placeholder user is stored. RedirectToView then navigates, and LastRedirectedUser is
 * the shared state that stops it redirecting the same user twice in a row.
 */
using Microsoft.Xbox.Samples.Video.Common;
using System;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.DeepLinking;
using TalvaNor.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.Services.XboxAuthorization
{
    /// <summary>
    /// Provides a way to authenticate a user using Single Sign On (SSO) with an external content provider.
    /// </summary>
    public class AuthenticationService : IAuthenticationService, IAppService
    {
        #region Private Fields
        
        /// <summary>
        /// Stays null until the first sign-in, when OnGamerSignedIn resolves it and subscribes to
        /// its UserSettingsAvailable event.
        /// </summary>
        IUserSettingsDataRepository userSettingsDataRepository;

        /// <summary>
        /// Backing field for LastRedirectedUser; null means no redirect is recorded, so the next
        /// RedirectToView call always navigates.
        /// </summary>
        IAuthenticatedUser lastRedirectedUser;

        #endregion

        #region Constructors

        #endregion

        #region Public Properties

       /// <summary>
       /// Provides an interface to communicate with a content provider
       /// </summary>
        [Inject]
        public IAuthenticationProvider AuthenticationProvider { get; set; }

       /// <summary>
       /// The Xbox Live SignedInGamersProvider for the SignedInGamers
       /// </summary>
        [Inject]
        public ISignedInGamersProvider SignedInGamerProvider { get; set; }

       /// <summary>
       /// Provides a class responsible for maintaining an AuthenticatedUserRepository.
       /// </summary>
        [Inject]
        public IAuthenticatedUserRepository AuthenticatedUserRepository { get; set; }

       /// <summary>
       /// Retrieves an Xbox Live authentication token for the XboxLive user
       /// </summary>
        [Inject]
        public IXboxAuthTokenRequestMaker XboxAuthorizationRequest { get; set; }

        [Inject]
        public IDeepLinkLaunchService LaunchService { get; set; }

        /// <summary>
        /// Setting a non-null user whose gamertag differs from the stored one sends
        /// AppOwnerChangedMessage. For example, A to A sends nothing, and null to A or A to B sends
        /// the message. Setting null never sends it.
        /// </summary>
        IAuthenticatedUser LastRedirectedUser
        {
            get
            {
                return this.lastRedirectedUser;
            }
            set
            {
                if (value != null)
                {
                    var tag = value.GamerTag;
                    if (this.lastRedirectedUser == null || this.lastRedirectedUser.GamerTag != tag)
                    {
                        Messenger.Default.Send(new AppOwnerChangedMessage());
                    }
                }
                this.lastRedirectedUser = value;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Prunes stale repository entries first. Then, only for a gamer signed in to Live, it
        /// exchanges tokens, stores and announces the user, and reevaluates navigation. If the
        /// gamer is offline or unknown, nothing further happens.
        /// </summary>
        private void AuthenticateSignedInGamer(string gamerTag)
        {
            RemoveAuthenticatedUsers();

            var signedInGamer = SignedInGamerProvider.GetSignedInGamer(gamerTag);
            if (signedInGamer != null && signedInGamer.IsSignedInToLive)
            {
                GetAuthenticatedUser(signedInGamer.PlayerIndex, authenticatedUser =>
                    {
                        if (authenticatedUser != null)
                        {
                            // The provider result carries only the Xuid and app token, so the
                            // gamertag and player index are filled in here before the user is
                            // stored.
                            authenticatedUser.GamerTag = signedInGamer.Gamertag;
                            authenticatedUser.PlayerIndex = signedInGamer.PlayerIndex;

                            AuthenticatedUserRepository.AddAuthenticatedUser(signedInGamer.Gamertag, authenticatedUser);

                            Messenger.Default.Send(new UserAuthenticatedMessage
                            {
                                AppToken = authenticatedUser.AppToken,
                                XboxLiveId = authenticatedUser.XboxUserId,
                                GamerTag = signedInGamer.Gamertag,
                            });
                        }

                        // Runs whether or not an app token came back, so a failed exchange still
                        // leads to a redirect. When no Xbox token was obtained,
                        // GetAuthenticatedUser never calls this callback.
                        HandleSignedInGamerStatusChange(gamerTag);
                    });
            }
        }

        /// <summary>
        /// With Live access, removes only the repository entries whose gamertag is no longer signed
        /// in. For example, a repository holding A and B with only A signed in loses B. Without
        /// Live access, it removes the entries of every gamer still signed in.
        /// </summary>
        private void RemoveAuthenticatedUsers()
        {
            if (SignedInGamerProvider.SignedInGamersHaveXboxLiveAccess())
            {
                var signedInGamerTags = SignedInGamerProvider.SignedInGamers.Select(g => g.Gamertag).ToList();

                var removedGamerTags = AuthenticatedUserRepository.AuthenticatedUserGamerTags().Except(signedInGamerTags);

                foreach (var gamerTag in removedGamerTags)
                {
                    AuthenticatedUserRepository.RemoveAuthenticatedUser(gamerTag);
                }
            }
            else
            {
                foreach (var gamer in SignedInGamerProvider.SignedInGamers)
                {
                    AuthenticatedUserRepository.RemoveAuthenticatedUser(gamer.Gamertag);
                }
            }
        }
       
        /// <summary>
        /// Chains two asynchronous steps: Xbox SAML token, then app token. A null Xbox token ends
        /// the chain without invoking the callback. A failed app-token request invokes it with
        /// null.
        /// </summary>
        private void GetAuthenticatedUser(int playerIndex, Action<AuthenticatedUser> callback)
        {
            GetSamlToken(playerIndex, xboxAuthorizationToken =>
                {
                    if (xboxAuthorizationToken == null)
                    {
                        return;
                    }

                    AuthenticationProvider.GetAppToken(xboxAuthorizationToken.SamlToken, (success, token) =>
                    {
                        AuthenticatedUser authenticatedUser = null;
                        if (success)
                        {
                            authenticatedUser = new AuthenticatedUser
                            {
                                XboxUserId = xboxAuthorizationToken.Xuid,
                                AppToken = token
                            };
                        }

                        callback(authenticatedUser);
                    });
                });
        }
        
        #endregion

        #region Public Methods

       /// <summary>
       /// Gets a samltoken from ISignedInGamerXboxAuthTokenProvider
       /// </summary>
       /// <param name="playerIndex">The zero-based index of the player who's authentication token is requested.
       /// </param>
       /// <param name="callback">The callback to be invoked when the token has successfully been acquired.</param>
        public void GetSamlToken(int playerIndex, Action<XboxAuthorizationToken> callback)
        {
            // Requests the token for the content provider URN configured in Settings and passes
            // the callback through unchanged.
            XboxAuthorizationRequest.GetTokenAsync(playerIndex, Settings.ContentProviderAuthenticatedUrn, callback);
        }

       /// <summary>
       /// Authenticates the user with the external content provider, and gets an application token.
       /// </summary>
       /// <param name="userName">The user name provided by the user</param>
       /// <param name="password">The password provided by the user</param>
       /// <param name="callback">The callback invoked when the account association completes.</param>
        public void AssociateActiveUser(string userName, string password, Action<AssociationResultsStatus> callback)
        {
            // Always uses the application owner's player index, not the gamer who raised a
            // message.
            GetSamlToken(SignedInGamerProvider.ApplicationOwnerUser.PlayerIndex, xboxAuthorizationToken =>
                {
                    if (xboxAuthorizationToken != null)
                    {
                        AuthenticationProvider.AssociateUser(xboxAuthorizationToken.SamlToken, userName, password,
                        (success, response) =>
                        {
                            if (success)
                            {
                                    // The owner's gamertag is read again here, when the callback
                                    // runs, not when the association started.
                                    GetApplicationTokenFromContentProvider(SignedInGamerProvider.ApplicationOwnerUser.Gamertag, xboxAuthorizationToken, callback);
                            }
                            else
                            {
                                callback(AssociationResultsStatus.InvalidUserNamePassword);
                            }
                        });
                    }
                    else
                    {
                        callback(AssociationResultsStatus.UnableToRetrieveApplicationToken);
                    }
                });


        }

       /// <summary>
       /// Gets the application token from the content provider.
       /// </summary>
       /// <param name="gamerTag">The xbox live account to authenticate.</param>
       /// <param name="xboxAuthorizationToken">The xbox user auth token associated with the xbox live account.</param>
       /// <param name="callback">Invoked with the association results status.</param>
        public void GetApplicationTokenFromContentProvider(string gamerTag, XboxAuthorizationToken xboxAuthorizationToken, Action<AssociationResultsStatus> callback)
        {
            // The returned token is used only to confirm success. AuthenticateSignedInGamer then
            // requests fresh tokens itself and stores that user. Success is reported as soon as
            // that call returns, regardless of how its own token requests end.
            AuthenticationProvider.GetAppToken(xboxAuthorizationToken.SamlToken, (success, token) =>
                    {
                        if (success)
                        {
                                AuthenticateSignedInGamer(gamerTag);
                                callback(AssociationResultsStatus.Success);
                        }
                        else
                        {
                            callback(AssociationResultsStatus.UnableToRetrieveApplicationToken);
                        }
                    });
        }

        #endregion

        #region IAppService

       /// <summary>
       /// Starts the AuthenticationService
       /// </summary>
        public void StartService()
        {
            // The method groups are matched to handlers by message type, so the public
            // OnGamerSignedIn overload that takes XboxLiveUserSignedInMessage is the one
            // registered. StopService unregisters the same four pairs.
            Messenger.Default.Register<XboxLiveUserSignedOutMessage>(this, OnGamerSignedOut);
            Messenger.Default.Register<XboxLiveUserSignedInMessage>(this, OnGamerSignedIn);
            Messenger.Default.Register<UserInitializedMessage>(this, OnUserInitialized);
            Messenger.Default.Register<ApplicationStartupMessage>(this, OnApplicationStartupMessage);
        }

       /// <summary>
       /// Handler for the UserInitializedMessage
       /// </summary>
       /// <param name="msg"></param>
        public void OnUserInitialized(UserInitializedMessage msg)
        {
            // The user is set up now, so the redirect goes ahead even for the user last redirected.
            LastRedirectedUser = null;
            // Clearing LastRedirectedUser first guarantees RedirectToView navigates, with success
            // forced to true.
            RedirectToView(true);
        }

       /// <summary>
       /// Handler for the XboxLiveUserSignedInMessage
       /// </summary>
       /// <param name="msg"></param>
        public void OnGamerSignedIn(XboxLiveUserSignedInMessage msg)
        {
            // Unwraps the message so that startup can reuse the same path with plain gamertags.
            OnGamerSignedIn(msg.GamerTag);
        }

        void OnGamerSignedIn(string gamerTag)
        {
            // The null check makes the lookup and the event subscription happen once, so later
            // sign-ins do not add duplicate handlers.
            if (userSettingsDataRepository == null)
            {
                userSettingsDataRepository = IoC.Get<IUserSettingsDataRepository>();
                userSettingsDataRepository.UserSettingsAvailable += UserSettingsDataRepository_UserSettingsAvailable;
            }

            if (Settings.IsAuthenticationEnabled)
            {
                AuthenticateSignedInGamer(gamerTag);
            }
            else
            {
                HandleSignedInGamerStatusChange(gamerTag);
            }
        }

        private void HandleSignedInGamerStatusChange(string gamerTag)
        {
            // With no gamers signed in, or without Live access, the app always returns to the
            // sign-in page.
            if (SignedInGamerProvider.SignedInGamers.Any() && SignedInGamerProvider.SignedInGamersHaveXboxLiveAccess())
            {
                if (Settings.IsAuthenticationEnabled)
                {
                    RedirectToView(AuthenticatedUserRepository.AuthenticatedUser != null);
                }
                else
                {
                    // Authentication is off here, so any gamer signed in to Live gets a
                    // placeholder user. A gamer not signed in to Live causes no navigation.
                    var signedInGamer = SignedInGamerProvider.GetSignedInGamer(gamerTag);
                    if (IsGamerAuthenticated(signedInGamer))
                    {
                        if (Settings.IsAuthTokenSetup)
                        {
                            // The gamer's real Xuid is recorded (the fixed 1 below when no token
                            // comes back), but the app token is a placeholder because
                            // authentication is turned off.
                            GetSamlToken(signedInGamer.PlayerIndex, xboxAuthorizationToken => AddAuthenticatedUserAndRedirect(gamerTag, xboxAuthorizationToken != null ? xboxAuthorizationToken.Xuid : 1, "NO TOKEN"));
                        }
                        else
                        {
                            AddAuthenticatedUserAndRedirect(gamerTag, 1, "NO TOKEN");
                        }
                    }
                }
            }
            else
            {
                Messenger.Default.Send(new NavigateToMessage(Pages.SignInPage));
            }
        }

        /// <summary>
        /// Redirect success depends on the repository's current AuthenticatedUser after the add,
        /// not on the object just created.
        /// </summary>
        private void AddAuthenticatedUserAndRedirect(string gamerTag, long xuid, string token)
        {
            AuthenticatedUserRepository.AddAuthenticatedUser(gamerTag, new AuthenticatedUser()
            {
                XboxUserId = xuid,
                AppToken = token,
                GamerTag = gamerTag
            });

            RedirectToView(AuthenticatedUserRepository.AuthenticatedUser != null);
        }

        private static bool IsGamerAuthenticated(ISignedInGamer gamer)
        {
            return gamer != null && gamer.IsSignedInToLive;
        }

       /// <summary>
       /// Handler for the XboxLiveUserSignedOutMessage
       /// </summary>
       /// <param name="msg"></param>
        public void OnGamerSignedOut(XboxLiveUserSignedOutMessage msg)
        {
            // Forgets the redirect only for the gamer who left, so a later sign-in by that gamer
            // redirects again. Setting null sends no owner-change message.
            if (LastRedirectedUser != null && LastRedirectedUser.GamerTag == msg.GamerTag)
            {
                LastRedirectedUser = null;
            }

            RemoveAuthenticatedUsers();

            HandleSignedInGamerStatusChange(msg.GamerTag);
        }

        private void UserSettingsDataRepository_UserSettingsAvailable(object sender, UserSettingsAvailableEventArgs e)
        {
            // Reacts only to settings for the application owner; other gamers' settings are
            // ignored.
            if (e.Gamer != null && e.Gamer.Gamertag == SignedInGamerProvider.ApplicationOwnerUser.Gamertag)
            {
                if (userSettingsDataRepository.PromptedUserForUsageData)
                {
                    // Handled by OnUserInitialized in this same service, which forces a redirect.
                    Messenger.Default.Send(new UserInitializedMessage());
                }
                else
                {
                    // The owner counts as redirected, so the sign-in redirect does not leave the
                    // question before it is answered.
                    LastRedirectedUser = new AuthenticatedUser { GamerTag = e.Gamer.Gamertag };
                    Messenger.Default.Send(new NavigateToMessage(Pages.UsageSettingPage));
                }
            }
        }

        /// <summary>
        /// Navigates only when no redirect is recorded, when no user is authenticated, or when the
        /// authenticated gamertag differs from the last one. For example, with last A and current A
        /// it does nothing. With no authenticated user the condition always holds, so every call
        /// navigates.
        /// </summary>
        public void RedirectToView(bool success)
        {
            var authenticatedUser = AuthenticatedUserRepository.AuthenticatedUser;
            if (LastRedirectedUser == null || authenticatedUser == null || LastRedirectedUser.GamerTag != authenticatedUser.GamerTag)
            {
                // Records the current user, possibly null, before navigating, so a repeat call for
                // the same gamertag is skipped.
                LastRedirectedUser = AuthenticatedUserRepository.AuthenticatedUser;
                if (success)
                {
                    // Resolved from the container on each successful redirect, replacing whatever
                    // the injected property held.
                    LaunchService = IoC.Get<IDeepLinkLaunchService>();
                    
                    if(LaunchService.IsApplicationLaunchedDeepLinked)
                    {
                        LaunchService.LaunchDeepLink();
                    }
                else
                {
                    // Reached only when the app was not launched through a deep link.
                    Messenger.Default.Send(new NavigateToMessage(Pages.LandingPage));
                }
            }
            else
            {
                // On failure, a gamer with Live access is sent to link an account; otherwise to
                // sign in.
                if (SignedInGamerProvider.SignedInGamersHaveXboxLiveAccess())
                {
                    Messenger.Default.Send(new NavigateToMessage(Pages.AssociateUserPage));
                }
                else
                {
                    Messenger.Default.Send(new NavigateToMessage(Pages.SignInPage));
                }
            }
        }
        }

       /// <summary>
       /// Stops the AuthenticationService
       /// </summary>
        public void StopService()
        {
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this, OnGamerSignedOut);
            Messenger.Default.Unregister<XboxLiveUserSignedInMessage>(this, OnGamerSignedIn);
            Messenger.Default.Unregister<UserInitializedMessage>(this, OnUserInitialized);
            Messenger.Default.Unregister<ApplicationStartupMessage>(this, OnApplicationStartupMessage);
        }

        void OnApplicationStartupMessage(ApplicationStartupMessage msg)
        {
            // Stored before the sign-in loop so the repository knows the engaged user before any
            // user is added.
            AuthenticatedUserRepository.EngagedUserIndex = msg.EngagedUserIndex;

            // Gamers already signed in at startup raise no sign-in message, so each one is run
            // through the sign-in path here.
            foreach (var gamer in SignedInGamerProvider.SignedInGamers)
            {
                OnGamerSignedIn(gamer.Gamertag);
            }
        }

        #endregion
    }
}
