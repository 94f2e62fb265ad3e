/*
 * Turns the application owner's content ratings into display strings and picks a visual state from
 * whether parental controls are disabled. OnDataSet fills the rating strings first and then sets
 * the visual state from the injected parental control service. The commands shut the application
 * down, re-enable controls in place, or navigate to the family settings page to suspend them.
 */
using System;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xna.Framework.GamerServices;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Microsoft.Xbox.Samples.Video.UI.FamilySettings
{
    public class ContentControlSettingsViewModel : CoreViewModel
    {
        /// <summary>
        /// These two names are the only values UpdateVisualStates assigns to
        /// CurrentVisualStateName.
        /// </summary>
        public const string EnableFamilySettingsState = "EnableFamilySettingsState";
        public const string SuspendFamilySettingsState = "SuspendFamilySettingsState";

        /// <summary>
        /// Filled by injection and read in UpdateVisualStates, so it must be set before OnDataSet
        /// runs.
        /// </summary>
        [Inject]
        public IParentalControlService ParentalControlService { get; set; }

        public string TVRating { get; private set; }

        public string MovieRating { get; private set; }

        public string ExplicitContentRating { get; private set; }

        public string UnratedContentRating { get; private set; }

        public override void OnDataSet()
        {
            // The base call runs first, then ratings, then the visual state.
            base.OnDataSet();

            UpdateRatingStrings();
            UpdateVisualStates();
        }

        /// <summary>
        /// Leaves all rating strings unchanged if there is no provider, owner user or underlying
        /// gamer.
        /// </summary>
        public void UpdateRatingStrings()
        {
            // The provider comes from the IoC container, not from injection, and may be null.
            SignedInGamersProvider signedInGamersProvider = IoC.Get<SignedInGamersProvider>();
            if (signedInGamersProvider == null)
            {
                return;
            }

            ISignedInGamer signedGamer = signedInGamersProvider.ApplicationOwnerUser;
            if (signedGamer == null)
            {
                return;
            }

            // RealSubject is the XNA gamer that GetRating is called on.
            SignedInGamer gamer = signedGamer.RealSubject;
            if (gamer == null)
            {
                return;
            }

            ContentRating contentRating;

            string allowedString = Localize.FamilySettingsContentAllowed;
            string blockedString = Localize.FamilySettingsContentBlocked;

            // One failure anywhere in this block overwrites all three strings. For example, if the
            // TV rating succeeds but the film call throws, TV still ends up as the all-allowed
            // text.
            try
            {
                contentRating = gamer.GetRating(ContentType.Tv);
                // The helper turns the rating's type, system and level into the text shown for TV.
                TVRating = ContentRatingHelper.GetSematicRatingValue(contentRating.RatingType, contentRating.RatingSystem, contentRating.RatingLevel);

                contentRating = gamer.GetRating(ContentType.FeatureFilm);
                MovieRating = ContentRatingHelper.GetSematicRatingValue(contentRating.RatingType, contentRating.RatingSystem, contentRating.RatingLevel);

                // Unrated content counts as allowed only at rating level 0xFF; any other level
                // shows as blocked.
                contentRating = gamer.GetRating(ContentType.Unrecognized);
                UnratedContentRating = (contentRating.RatingLevel == 0xFF) ? allowedString : blockedString;
            }
            catch (Exception)
            {            
                string allString = Localize.FamilySettingsAllAllowed;
                TVRating = allString;
                MovieRating = allString;
                UnratedContentRating = allowedString;
            }

            // Explicit content is allowed only if every signed-in gamer allows it; with no gamers
            // signed in it shows as allowed.
            var allowExplictContent = true;
            foreach (var signedGamerWrapper in signedInGamersProvider.SignedInGamers)
            {
                // A single false sticks: gamers allowing true, false, true give false, so the
                // rating shows as blocked.
                allowExplictContent &= signedGamerWrapper.RealSubject.Privileges.AllowExplicitContent;
            }

            ExplicitContentRating = allowExplictContent ? allowedString : blockedString;
        }

        /// <summary>
        /// Called from OnDataSet and again after controls are re-enabled.
        /// </summary>
        private void UpdateVisualStates()
        {
            // When controls are disabled the enable state is shown, otherwise the suspend state.
            this.CurrentVisualStateName = this.ParentalControlService.ParentalControlsDisabled ? EnableFamilySettingsState : SuspendFamilySettingsState;
        }

        public ICommand ExitToFamilyCenterCommand
        {
            get
            {
                // A new command object is built on every read of this property.
                return new RelayCommand(() =>
                    {
                        // Shuts the application down, passing true to the shutdown message.
                        this.MessengerInstance.Send(new ApplicationShutdownMessage(true));
                    });
            }
        }

        public ICommand EnableFamilySettingsCommand
        {
            // Setting the flag to false means controls are enabled, so the refresh picks the
            // suspend state.
            get
            {
                return new RelayCommand(() =>
                    {
                        // Re-enables controls and refreshes the visual state at once; suspending
                        // instead goes through the family settings page.
                        this.ParentalControlService.ParentalControlsDisabled = false;
                        this.UpdateVisualStates();
                    });
            }
        }

        public ICommand SuspendFamilySettingsCommand
        {
            // This command only navigates. The visual state here is recomputed the next time
            // OnDataSet runs.
            get
            {
                return new RelayCommand(() =>
                    {
                        this.MessengerInstance.Send(new NavigateToMessage(Pages.FamilySettingsPage));
                    });
            }
        }
    }
}
