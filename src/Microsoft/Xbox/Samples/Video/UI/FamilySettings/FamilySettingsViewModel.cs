/*
 * Gates playback of a program behind parental-control checks and then navigates back by a number
 * of pages that depends on the outcome. OnDataSet reads the navigation data, which is either a
 * FamilySettingsData or a bare ProgramModel. From it, it sets the program, the failure step count
 * and the cancel behaviour, fills the subtitle and button text, picks a visual state and registers
 * for NavigateBackMessage. Both commands check access through ParentalControlService, or show the
 * owner's passcode prompt when there is no program. On success they go back one page and on
 * failure StepsBackOnFail pages. clickedButton and backIfCancel link the commands to
 * OnNavigateBackMessage, so a back without a button press can trigger one extra back.
 */
namespace Microsoft.Xbox.Samples.Video.UI.FamilySettings
{
    using System.Globalization;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.Command;

    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.Helpers;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services.Messages;
    using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

    public class FamilySettingsViewModel : CoreViewModel
    {
        #region States

        /// <summary>
        /// Visual state names assigned to CurrentVisualStateName: available when Data is set,
        /// unavailable when it is null.
        /// </summary>
        public const string ContentAvailableState = "ContentAvailableState";
        public const string ContentUnavailableState = "ContentUnavailableState";

        #endregion

        #region Fields

        private string allowButtonText;
        private string subtitleText;
        /// <summary>
        /// Set by either command and reset in OnDataSet, so OnNavigateBackMessage can tell a
        /// button-driven back from a cancel.
        /// </summary>
        private bool clickedButton = false;
        /// <summary>
        /// Only assigned when Data is a FamilySettingsData; with a bare ProgramModel it keeps its
        /// earlier value, which starts as false.
        /// </summary>
        private bool backIfCancel = false;

        #endregion

        #region Injected members

        [Inject]
        public IParentalControlService ParentalControlService { get; set; }

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        #endregion

        #region Properties

        public ProgramModel ProgramModel { get; set; }

        public string SubtitleText 
        {
            get
            {
                return this.subtitleText;
            }

            set
            {
                this.subtitleText = value;
                this.RaisePropertyChanged("SubtitleText");
            }
        }

        public string AllowButtonText
        {
            get
            {
                return this.allowButtonText;
            }
            
            set
            {
                this.allowButtonText = value;
                this.RaisePropertyChanged("AllowButtonText");
            }
        }

        /// <summary>
        /// Pages popped when access is refused: 2 when coming from the player, 1 for other
        /// FamilySettingsData, and 2 for a bare ProgramModel.
        /// </summary>
        private int StepsBackOnFail { get; set; }

        #endregion

        #region CoreViewModel implementation

        public override void OnDataSet()
        {
            base.OnDataSet();

            // This can be either parental control settings page or player page
            if (this.Data != null)
            {
                // Data can be either a program model, or a FamilySettingsData when coming from Player Page.
                FamilySettingsData familyData = this.Data as FamilySettingsData;

                if (familyData != null)
                {
                    this.ProgramModel = familyData.ProgramModel;
                    // Example: IsNavigatingFromPlayer true gives 2, so a refused check goes back
                    // past both this page and the player.
                    this.StepsBackOnFail = familyData.IsNavigatingFromPlayer ? 2 : 1;
                    this.backIfCancel = familyData.IsCancelSameAsFailed;
                }
                else
                {
                    this.ProgramModel = this.Data as ProgramModel;
                    this.StepsBackOnFail = 2;                    
                }

                // ProgramModel is dereferenced here, so Data must be a FamilySettingsData carrying
                // a program or a ProgramModel itself.
                this.SubtitleText = string.Format(CultureInfo.InvariantCulture, Localize.FamilySettingsViewSubTitle, ContentRatingHelper.GetSematicRatingValue(SemanticFamilySettingsOption.PlaybackSettings, this.ProgramModel.ParentalRatingSystem, this.ProgramModel.ParentalRating));
                this.AllowButtonText = string.Format(CultureInfo.InvariantCulture, Localize.FamilySettingsViewAllowButtonText, "program");
                this.CurrentVisualStateName = ContentAvailableState;
            }
            else
            {
                this.CurrentVisualStateName = ContentUnavailableState;
            }

            // Resetting here makes a reused instance treat the next back as a cancel until a
            // button is pressed.
            this.clickedButton = false;

            // The true argument also delivers messages derived from NavigateBackMessage; the
            // handler unregisters on the first one it gets.
            this.MessengerInstance.Register<NavigateBackMessage>(this, true, this.OnNavigateBackMessage);
        }

        #endregion

        #region Commands

        public ICommand AllowContentTypeCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        this.clickedButton = true;

                        if (this.ProgramModel != null)
                        {                            
                            // The callback backs one page when access is granted and
                            // StepsBackOnFail pages when it is refused.
                            this.ParentalControlService.CheckPlaybackContentAccessibility(this.ProgramModel, canAccess =>
                                {
                                    if (canAccess)
                                    {
                                        this.NavigateBack();
                                    }
                                    else
                                    {
                                        this.NavigateBack(this.StepsBackOnFail);
                                    }
                                });
                        }
                    });
            }
        }

        public ICommand SuspendFamilySettingsCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.clickedButton = true;

                    if (this.ProgramModel != null)
                    {                        
                        this.ParentalControlService.CheckPlaybackContentAccessibility(
                            this.ProgramModel,
                            canAccess =>
                            {
                                if (canAccess)
                                {
                                    // Parental controls are switched off only after the access
                                    // check has succeeded.
                                    this.ParentalControlService.ParentalControlsDisabled = true;
                                    this.NavigateBack();
                                }
                                else
                                {
                                    this.NavigateBack(this.StepsBackOnFail);
                                }
                            });
                    }
                    else
                    {
                        // Suspend requested by global parental control, in which case we always show the XUI-level LIVE Passcode
                        ISignedInGamer user = this.SignedInGamersProvider.ApplicationOwnerUser;
                        // With no program, the application owner's passcode prompt decides access,
                        // and the outcome follows the same success and failure rules.
                        user.ShowParentalControlPasscodeAsync(
                            canAccess =>
                            {
                                if (canAccess)
                                {
                                    this.ParentalControlService.ParentalControlsDisabled = true;
                                    this.NavigateBack();
                                }
                                else
                                {
                                    this.NavigateBack(this.StepsBackOnFail);
                                }
                            });
                    }
                });
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// The send is queued at the end of the UI queue, so the back message goes out after the
        /// current callback has returned.
        /// </summary>
        private void NavigateBack(int steps = 1)
        {
            DispatcherHelper.BeginInvokeAtEndOfUiQueue(
        () =>
        {
            this.MessengerInstance.Send<NavigateBackMessage>(new NavigateBackMessage(steps));
        });

        }

        private void OnNavigateBackMessage(NavigateBackMessage msg)
        {
            // Unregistering first means the extra message sent below does not come back into this
            // handler.
            this.MessengerInstance.Unregister<NavigateBackMessage>(this);

            // Example: opened from the player with IsCancelSameAsFailed true, the user backs out
            // without pressing a button, so one more NavigateBackMessage(1) is sent.
            if (!this.clickedButton && this.backIfCancel)
            {
                //Dismiss until game has started playing again. 
                this.MessengerInstance.Send(new NavigateBackMessage(1));
            }
        }

        #endregion
    }
}
