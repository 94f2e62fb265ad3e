/*
 * Checks how the user storage service answers queued get and set requests, and how the settings
 * repository reads and rewrites a stored file through it. Requests are only queued by the calls
 * and complete when ServiceTestSetup.Pump runs, so each test pumps before it asserts. The
 * constructor resets the shared service setup before every test, and each test gets its own
 * storage instance.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.UserStorage;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using TalvaNor.Services;
using XboxPlatform;
using Xunit;

namespace XboxApplication.Tests.Services
{
    public class UserStorageTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so no queued request carries
        /// over from one test to the next.
        /// </summary>
        private readonly UserStorageService storage = new UserStorageService();

        public UserStorageTests()
        {
            ServiceTestSetup.Reset();
        }

        [Fact]
        public void RequestsWhoseContainerCannotOpenAnswerAndLetTheNextOnesRun()
        {
            // Collects both kinds of answer in completion order: strings from GetFileData and
            // booleans from SetFileData.
            var answers = new List<object>();

            // Nobody is signed in at the second player index: the open fails when it completes.
            this.storage.GetFileData("File", PlayerIndex.Two, answers.Add);
            // Both requests go to the same unsigned index, so the second one runs only if the
            // first failure still lets the queue move on.
            this.storage.SetFileData("File", PlayerIndex.Two, "data", saved => answers.Add(saved));
            ServiceTestSetup.Pump();
            // A failed get answers the empty string and a failed set answers false, in the order
            // the requests were made.
            Assert.Equal(new object[] { string.Empty, false }, answers);

            // A file where Alice's container belongs: opening it throws, and so does the retry.
            ConsoleShell.SignIn("Alice");
            // The directory must exist before the empty file can be written at the container's
            // path.
            Directory.CreateDirectory(Path.Combine(ConsoleShell.DataFolder, "Alice"));
            File.WriteAllText(Path.Combine(ConsoleShell.DataFolder, "Alice", "ContainerKeyFile"), string.Empty);
            this.storage.SetFileData("File", PlayerIndex.One, "data", saved => answers.Add(saved));
            this.storage.GetFileData("File", PlayerIndex.One, answers.Add);
            ServiceTestSetup.Pump();
            // The two new answers come after the earlier two, with the set first: false, then the
            // empty string.
            Assert.Equal(new object[] { string.Empty, false, false, string.Empty }, answers);
        }

        [Fact]
        public void SettingsStoredUnderAnEarlierGamertagAreKeptForTheGamerSignedIn()
        {
            ConsoleShell.SignIn("Alice");
            var serialization = new XmlSerialization();
            // Stores a model made for the gamertag "OldAlice" while Alice is signed in, so the
            // repository loads settings whose gamertag differs from the current one.
            this.storage.SetFileData("UserStorageFileName", PlayerIndex.One, serialization.Serialize(TwitchUserModel.NewEmpty("OldAlice")), saved => { });
            // The repository shares this storage and serializer, so it reads the very file written
            // above.
            var settings = new LocalStorageUserSettingsDataRepository { UserStorageService = this.storage, Serialization = serialization, SignedInGamersProvider = new SignedInGamersProvider { AuthenticatedUserRepository = new AuthenticatedUserRepository() } };
            settings.StartService();
            // Lets the load that StartService queued finish before any setting is changed.
            ServiceTestSetup.Pump();

            settings.SetNotifiedPresenceSharingForGamer("Alice");
            ServiceTestSetup.Pump();
            Assert.True(settings.GetNotifiedPresenceSharingForGamer("Alice"));
            string stored = null;
            // Reads the raw file back, so the check covers what was written and not only what the
            // repository holds in memory.
            this.storage.GetFileData("UserStorageFileName", PlayerIndex.One, data => stored = data);
            ServiceTestSetup.Pump();
            Assert.Contains("<NotifiedPresenceSharing>true</NotifiedPresenceSharing>", stored);
            settings.StopService();
        }
    }
}
