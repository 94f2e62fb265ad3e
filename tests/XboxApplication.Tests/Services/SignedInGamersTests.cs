/*
 * Checks the signed-in gamers provider and the services built on it, driven through the simulated
 * console. It covers who owns the application, two video-sharing prompts in a row, sign-in when no
 * token arrives, and the per-profile search history on disk. The authenticated-user repository is
 * shared with the provider, so authenticating a gamer there changes the owner the provider
 * reports. Each test starts from ServiceTestSetup.Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.DeepLinking;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Presence;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.UserStorage;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using Microsoft.Xna.Framework;
using TalvaNor.Services;
using TalvaNor.Services.SearchHistory;
using XboxPlatform;
using Xunit;

namespace XboxApplication.Tests.Services
{
    public class SignedInGamersTests
    {
        private readonly AuthenticatedUserRepository authenticated = new AuthenticatedUserRepository();
        private readonly SignedInGamersProvider gamers;

        public SignedInGamersTests()
        {
            ServiceTestSetup.Reset();
            this.gamers = new SignedInGamersProvider { AuthenticatedUserRepository = this.authenticated };
        }

        [Fact]
        public void OwnerIsTheAuthenticatedGamerElseTheFirstOnLive()
        {
            // A gamer who is not on Live is not made owner, so with only Guest signed in there is
            // no owner.
            ConsoleShell.SignIn("Guest", isLive: false);
            Assert.Null(this.gamers.ApplicationOwnerUser);

            // With nobody authenticated, the owner is the first Live gamer signed in, which is
            // Alpha.
            ConsoleShell.SignIn("Alpha");
            ConsoleShell.SignIn("Beta");
            Assert.Equal("Alpha", this.gamers.ApplicationOwnerUser.Gamertag);

            // Authenticating Beta makes Beta the owner. The owner-first list puts Beta first and
            // keeps the others in sign-in order: Beta, Guest, Alpha.
            this.authenticated.AddAuthenticatedUser("Beta", new AuthenticatedUser { GamerTag = "Beta" });
            Assert.Equal("Beta", this.gamers.ApplicationOwnerUser.Gamertag);
            Assert.Equal(new[] { "Beta", "Guest", "Alpha" }, this.gamers.SignedInGamersAppOwnerFirst.Select(g => g.Gamertag));

            // Once the authenticated owner signs out, the owner falls back to the first Live gamer
            // again.
            ConsoleShell.SignOut("Beta");
            Assert.Equal("Alpha", this.gamers.ApplicationOwnerUser.Gamertag);
        }

        [Fact]
        public void TwoPendingVideoSharingConfirmationsAnswerOnceEach()
        {
            ConsoleShell.SignIn("Alpha");
            var provider = new BroadcastPresenceDialogProvider();
            var answered = new List<int>();

            // Both confirmations are queued before any pumping. Each callback must fire exactly
            // once, in request order, with its own state.
            provider.ConfirmVideoSharing(this.gamers.ApplicationOwnerUser, new VideoSharingConfirmUserState { CurrentGamerIndex = 1 }, (enabled, state) => answered.Add(state.CurrentGamerIndex));
            provider.ConfirmVideoSharing(this.gamers.ApplicationOwnerUser, new VideoSharingConfirmUserState { CurrentGamerIndex = 2 }, (enabled, state) => answered.Add(state.CurrentGamerIndex));
            ServiceTestSetup.Pump();

            Assert.Equal(new[] { 1, 2 }, answered);
        }

        [Fact]
        public void SignInWhoseTokenDoesNotComeStillLeadsToTheLandingPage()
        {
            // Registers the further services this sign-in path uses on top of the container that
            // Reset prepared.
            IoC.Register<IUserStorageService>(new UserStorageService());
            IoC.Register<ISerialization>(new XmlSerialization());
            IoC.Register<ISignedInGamersProvider>(this.gamers);
            IoC.Register<IUserSettingsDataRepository>(new LocalStorageUserSettingsDataRepository());
            IoC.Register<IDeepLinkLaunchService>(new NoDeepLink());
            var pages = new List<Uri>();
            Messenger.Default.Register<NavigateToMessage>(this, m => pages.Add(m.PageSourceUri));
            ConsoleShell.SignIn("Alpha");

            // NoTokens answers with null. The gamer must still be stored as authenticated, and
            // exactly one navigation, to the landing page, must follow.
            new AuthenticationService { SignedInGamerProvider = this.gamers, AuthenticatedUserRepository = this.authenticated, XboxAuthorizationRequest = new NoTokens() }
                .OnGamerSignedIn(new XboxLiveUserSignedInMessage("Alpha", PlayerIndex.One));

            Assert.Equal("Alpha", this.authenticated.AuthenticatedUser.GamerTag);
            Assert.Equal(new[] { Pages.LandingPage }, pages);
        }

        [Fact]
        public void SearchHistoryIsTrimmedNewestFirstSevenLongAndPerProfile()
        {
            ConsoleShell.SignIn("Alpha");
            ConsoleShell.SignIn("Beta");
            var history = new LocalStorageSearchDataProvider { UserStorageService = new UserStorageService(), SignedInGamersProvider = this.gamers, Serialization = new XmlSerialization() };
            List<string> read = null;

            // Queries are trimmed and blank ones are dropped. A repeated query moves to the front,
            // and only the newest seven are kept. Tracing it: chess, go and a to f give f, e, d,
            // c, b, a, go, with chess pushed out as the eighth. The last "go" moves to the front,
            // giving go, f, e, d, c, b, a.
            foreach (var query in new[] { " chess ", "   ", "go", "a", "b", "c", "d", "e", "f", "go" })
            {
                history.AddSearchHistory(query);
                ServiceTestSetup.Pump();
            }

            history.GetSearchHistory(items => read = items);
            ServiceTestSetup.Pump();
            Assert.Equal(new[] { "go", "f", "e", "d", "c", "b", "a" }, read);
            // Nobody is authenticated yet, so the history is written under the current owner's
            // folder, Alpha.
            Assert.True(File.Exists(Path.Combine(ConsoleShell.DataFolder, "Alpha", "ContainerKeyFile", "SearchHistoryFile")));

            // Making Beta the owner switches the reads to Beta's own history, which starts empty.
            this.authenticated.AddAuthenticatedUser("Beta", new AuthenticatedUser { GamerTag = "Beta" });
            history.GetSearchHistory(items => read = items);
            ServiceTestSetup.Pump();
            Assert.Empty(read);
            // The added query is trimmed to "chess" and stored in Beta's history only.
            history.AddSearchHistory("  chess ");
            history.GetSearchHistory(items => read = items);
            ServiceTestSetup.Pump();
            Assert.Equal(new[] { "chess" }, read);
        }

        /// <summary>
        /// Reports the application as not deep linked and ignores every call.
        /// </summary>
        private sealed class NoDeepLink : IDeepLinkLaunchService
        {
            public bool IsApplicationLaunchedDeepLinked => false;

            public void LaunchDeepLink()
            {
            }

            public void SetDeepLinkTargetParameters(string inputParameters)
            {
            }

            public void CancelDeepLink()
            {
            }
        }

        /// <summary>
        /// Answers every token request at once with null, as if no token arrived.
        /// </summary>
        private sealed class NoTokens : IXboxAuthTokenRequestMaker
        {
            public void GetTokenAsync(int playerIndex, Uri urn, Action<XboxAuthorizationToken> callback)
            {
                callback(null);
            }
        }
    }
}
