/*
 * Checks the parental-control service against the simulated console. It covers which programs a
 * child may see, the result when the console's check throws, the passcode prompt before blocked
 * playback, and shutdown when a child signs in without the passcode. The checker and service are
 * built per test around one shared gamer provider, so a sign-in through ConsoleShell is seen by
 * both. These tests treat a rating of -1 as unrated and 0 as rated.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using TalvaNor.Services;
using TalvaNor.Services.ParentalControl;
using XboxPlatform;
using Xunit;

namespace XboxApplication.Tests.Services
{
    public class ParentalControlTests
    {
        private readonly SignedInGamersProvider gamers = new SignedInGamersProvider { AuthenticatedUserRepository = new AuthenticatedUserRepository() };
        private readonly ParentalControlsAccessChecker checker;
        private readonly ParentalControlService service;

        public ParentalControlTests()
        {
            ServiceTestSetup.Reset();
            this.checker = new ParentalControlsAccessChecker { SignedInGamersProvider = this.gamers };
            this.service = new ParentalControlService { SignedInGamersProvider = this.gamers, ContentRatingProvider = this.checker };
        }

        [Fact]
        public void ChildLimitsFilterOutUnratedProgramsOnly()
        {
            ConsoleShell.SignIn("Kid", isChild: true);
            var unrated = Program(-1);
            var rated = Program(0);

            Assert.Equal(ContentRatingFilterType.Filtered, this.service.CheckContentAccessibility(unrated));
            Assert.Equal(ContentRatingFilterType.None, this.service.CheckContentAccessibility(rated));
            // FilterRestricted is expected to drop the filtered program and return only the rated
            // one.
            Assert.Equal(new[] { rated }, this.service.FilterRestricted(new List<StreamProgramModel> { unrated, rated }));

            // With parental controls disabled, even the unrated program is expected to pass.
            this.service.ParentalControlsDisabled = true;
            Assert.Equal(ContentRatingFilterType.None, this.service.CheckContentAccessibility(unrated));
        }

        [Fact]
        public void AdultsAreNotRestrictedButACheckThatFailsIsNoPass()
        {
            // With no one signed in the console's check throws.
            Assert.Equal(ContentRatingFilterType.Obfuscated, this.service.CheckContentAccessibility(Program(-1)));

            ConsoleShell.SignIn("Dad");
            Assert.Equal(ContentRatingFilterType.None, this.service.CheckContentAccessibility(Program(-1)));
        }

        [Fact]
        public void BlockedPlaybackWaitsForTheParentsPasscode()
        {
            ConsoleShell.SignIn("Kid", isChild: true);
            var answers = new List<bool>();

            // The first request is cancelled at the dialog with a null answer and reports false.
            // The second is answered with button 0 and reports true. Each step needs a Pump
            // because the dialog and its answer both run through the dispatcher.
            this.service.CheckPlaybackContentAccessibility(Program(-1), answers.Add);
            ServiceTestSetup.Pump();
            Assert.Equal("Parental controls", ConsoleShell.OpenDialog.Title);
            ConsoleShell.Answer(null);
            ServiceTestSetup.Pump();

            this.service.CheckPlaybackContentAccessibility(Program(-1), answers.Add);
            ServiceTestSetup.Pump();
            ConsoleShell.Answer(0);
            ServiceTestSetup.Pump();

            Assert.Equal(new[] { false, true }, answers);
        }

        [Fact]
        public void ChildSigningInWithoutThePasscodeShutsTheAppDown()
        {
            var shutdowns = new List<ApplicationShutdownMessage>();
            Messenger.Default.Register<ApplicationShutdownMessage>(this, shutdowns.Add);
            // Starts the provider so that console sign-ins are raised, then starts the monitor
            // that reacts to them with the shared checker.
            this.gamers.StartService();
            new AdultOnlyParentalControlMonitorService { SignedInGamersProvider = this.gamers, Messenger = Messenger.Default, ParentalControlsAccessChecker = this.checker }.StartService();

            ConsoleShell.SignIn("Kid", isChild: true);
            ServiceTestSetup.Pump();
            // Cancelling the passcode dialog should send exactly one shutdown message, and that
            // message must not prompt the user.
            ConsoleShell.Answer(null);
            ServiceTestSetup.Pump();

            Assert.False(Assert.Single(shutdowns).PromptUserOnExit);
            // Stops the provider so that it no longer reacts to the console once this test ends.
            this.gamers.StopService();
        }

        /// <summary>
        /// Builds a program with empty metadata and stream, differing only in its parental rating.
        /// </summary>
        private static StreamProgramModel Program(int parentalRating)
        {
            return new StreamProgramModel(new PlayerOverlayMetadata(), new Stream()) { ParentalRating = parentalRating };
        }
    }
}
