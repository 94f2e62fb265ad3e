/*
 * Drives the sign-in form that links the active user to an account. It validates that both fields
 * are filled, calls IAuthenticationService.AssociateActiveUser, and turns the returned status into
 * a navigation or a localized validation message plus a visual state. Cancelling shuts the app
 * down without a prompt, and back navigation is also set to exit the app. The view model registers
 * itself as a modal dialog for the navigation legend.
 */
using System;
using System.Windows.Input;

using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

namespace Microsoft.Xbox.Samples.Video.UI.SignInAssociate
{
    using GalaSoft.MvvmLight.Command;

    public class AssociateUserViewModel : CoreViewModel, IRefAppNavigationItem
    {
        /// <summary>
        /// These are the visual state names for sign-in in progress and a failed attempt. BaseState
        /// is written as a literal elsewhere.
        /// </summary>
        public const string LogginginState = "LoggingInState";
        public const string InvalidLoginState = "InvalidLoginState";

        private string validationMessage;

        private string userName = string.Empty;
        private string password = string.Empty;

        #region Properties

        [Inject]
        public IAuthenticationService AuthenticationService { get; set; }
        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                this.RaisePropertyChanged("UserName");
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                this.RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Credentials are cleared and the base state restored every time data is set, so a
        /// reopened dialog never shows the previous entries.
        /// </summary>
        public override void OnDataSet()
        {
            UserName = String.Empty;
            Password = String.Empty;
            CurrentVisualStateName = "BaseState";

            base.OnDataSet();
        }

        public string ValidationMessage
        {
            get { return validationMessage; }
            set
            {
                validationMessage = value;
                this.RaisePropertyChanged("ValidationMessage");
            }
        }

        public ICommand LiveSignInCommand
        {
            get
            {
                // LiveSignIn is private, so this command is its only public entry point.
                return new RelayCommand(LiveSignIn);
            }
        }

        public ICommand CancelSignInCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // promptUserOnExit is false, so cancelling closes the app at once with no
                        // confirmation.
                        this.MessengerInstance.Send(new ApplicationShutdownMessage(promptUserOnExit: false));
                    });
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// The logging-in state is set before validation, so failed validation moves from
        /// logging-in to invalid in the same call.
        /// </summary>
        private void LiveSignIn()
        {
            CurrentVisualStateName = LogginginState;

            // IsNullOrEmpty only rejects null or empty strings. A whitespace-only user name or
            // password passes through to the service.
            if (String.IsNullOrEmpty(UserName) || String.IsNullOrEmpty(Password))
            {
                ValidationMessage = Localize.LiveSignInValidationNotEmtpy;
                CurrentVisualStateName = InvalidLoginState;
                return;
            }

            // The result arrives through LiveSignInCompleted instead of a return value.
            this.AuthenticationService.AssociateActiveUser(UserName, Password, LiveSignInCompleted);
        }

        private void LiveSignInCompleted(AssociationResultsStatus associationResultsStatus)
        {
            // All state and message changes in the callback go through
            // DispatcherHelper.BeginInvoke, so they run on the dispatcher thread.
            DispatcherHelper.BeginInvoke(() =>
            {
                if (associationResultsStatus == AssociationResultsStatus.Success)
                {
                    // On success the app navigates first and then resets to the base state.
                    this.MessengerInstance.Send<NavigateToMessage>(new NavigateToMessage(Pages.AssociateSucceededPage));
                    CurrentVisualStateName = "BaseState";
                }

                else if (associationResultsStatus == AssociationResultsStatus.InvalidUserName)
                {
                    ValidationMessage = Localize.LiveSignInValidationBadUsername;
                    CurrentVisualStateName = InvalidLoginState;
                }

                else if (associationResultsStatus == AssociationResultsStatus.InvalidUserNamePassword)
                {
                    ValidationMessage = Localize.LiveSignInValidationBadCombo;
                    CurrentVisualStateName = InvalidLoginState;
                }

                else if (associationResultsStatus == AssociationResultsStatus.UnableToRetrieveApplicationToken)
                {
                    ValidationMessage = Localize.ErrorPromptUnableToRetrieveApplicationToken;
                    CurrentVisualStateName = InvalidLoginState;
                }

                else
                {
                    ValidationMessage = Localize.ErrorPromptServerErrorMessage;
                    CurrentVisualStateName = InvalidLoginState;
                }
            });
        }

        #endregion
        #region Interface Properties

        public override NavigationItemType LegendType
        {
            get { return NavigationItemType.ModalDialog; }
        }

        public override BackAction BackActionValue
        {
            // Pressing back on this dialog exits the application instead of returning to a
            // previous page.
            get { return BackAction.ExitApp; }
        }

        #endregion
    }
}
