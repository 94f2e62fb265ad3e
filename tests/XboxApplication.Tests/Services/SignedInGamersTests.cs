using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using Microsoft.Xbox.Samples.Video.Services.Presence;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.UserStorage;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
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
            ConsoleShell.SignIn("Guest", isLive: false);
            Assert.Null(this.gamers.ApplicationOwnerUser);

            ConsoleShell.SignIn("Alpha");
            ConsoleShell.SignIn("Beta");
            Assert.Equal("Alpha", this.gamers.ApplicationOwnerUser.Gamertag);

            this.authenticated.AddAuthenticatedUser("Beta", new AuthenticatedUser { GamerTag = "Beta" });
            Assert.Equal("Beta", this.gamers.ApplicationOwnerUser.Gamertag);
            Assert.Equal(new[] { "Beta", "Guest", "Alpha" }, this.gamers.SignedInGamersAppOwnerFirst.Select(g => g.Gamertag));

            ConsoleShell.SignOut("Beta");
            Assert.Equal("Alpha", this.gamers.ApplicationOwnerUser.Gamertag);
        }

        [Fact]
        public void TwoPendingVideoSharingConfirmationsAnswerOnceEach()
        {
            ConsoleShell.SignIn("Alpha");
            var provider = new BroadcastPresenceDialogProvider();
            var answered = new List<int>();

            provider.ConfirmVideoSharing(this.gamers.ApplicationOwnerUser, new VideoSharingConfirmUserState { CurrentGamerIndex = 1 }, (enabled, state) => answered.Add(state.CurrentGamerIndex));
            provider.ConfirmVideoSharing(this.gamers.ApplicationOwnerUser, new VideoSharingConfirmUserState { CurrentGamerIndex = 2 }, (enabled, state) => answered.Add(state.CurrentGamerIndex));
            ServiceTestSetup.Pump();

            Assert.Equal(new[] { 1, 2 }, answered);
        }

        [Fact]
        public void SearchHistoryIsTrimmedNewestFirstSevenLongAndPerProfile()
        {
            ConsoleShell.SignIn("Alpha");
            ConsoleShell.SignIn("Beta");
            var history = new LocalStorageSearchDataProvider { UserStorageService = new UserStorageService(), SignedInGamersProvider = this.gamers, Serialization = new XmlSerialization() };
            List<string> read = null;

            foreach (var query in new[] { " chess ", "   ", "go", "a", "b", "c", "d", "e", "f", "go" })
            {
                history.AddSearchHistory(query);
                ServiceTestSetup.Pump();
            }

            history.GetSearchHistory(items => read = items);
            ServiceTestSetup.Pump();
            Assert.Equal(new[] { "go", "f", "e", "d", "c", "b", "a" }, read);
            Assert.True(File.Exists(Path.Combine(ConsoleShell.DataFolder, "Alpha", "ContainerKeyFile", "SearchHistoryFile")));

            this.authenticated.AddAuthenticatedUser("Beta", new AuthenticatedUser { GamerTag = "Beta" });
            history.GetSearchHistory(items => read = items);
            ServiceTestSetup.Pump();
            Assert.Empty(read);
            history.AddSearchHistory("  chess ");
            history.GetSearchHistory(items => read = items);
            ServiceTestSetup.Pump();
            Assert.Equal(new[] { "chess" }, read);
        }
    }
}
