/*
 * Drives an error dialog from ErrorData: OnDataSet copies the title, message, options and an
 * optional retry pre-action, then sets the focused button and visual state and re-registers voice
 * and legend commands. ErrorOptions gates the commands: Retry is enabled only for
 * RetryHomeOrExitButton, Home for that and HomeOrExitButton, and Exit always. The isExitAppOnBack
 * flag is set by the option choice and cleared by a retry. It decides whether Back exits the app
 * or uses the base back action.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Exceptions;
using Microsoft.Xbox.Samples.Video.Services.Legend;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.VuiApp;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.UI.ErrorPrompt
{
    public class ErrorPromptViewModel : CoreViewModel
    {
        /// <summary>
        /// Starts true, so Back exits the app until an option set or a retry changes it.
        /// </summary>
        private bool isExitAppOnBack = true;

        [Inject]
        public ILegendService LegendService { get; set; }

        [Inject]
        public IGlobalVuiAppService GlobalVuiAppService { get; set; }

        private Action retryAction;
        private ErrorOptions ErrorOptions { get; set; }

        public override BackAction BackActionValue 
        { 
            get 
            {
                if (isExitAppOnBack)
                {
                    return BackAction.ExitApp;
                }
                return base.BackActionValue;
            } 
        }

        public override void OnDataSet()
        {
            var errorData = Data as ErrorData;
            // Cleared first so a pre-action from an earlier error never runs when Data is not
            // ErrorData; title, message and options then keep their old values.
            retryAction = null;

            if (errorData != null)
            {
                ErrorTitle = errorData.Title;
                ErrorMessage = errorData.Message;
                ErrorOptions = errorData.ErrorOptionsProvided;
                retryAction = errorData.OnRetryPreAction;

                // If the options value is unlisted, the throw here stops the visual state, command
                // re-registration and loaded event from happening.
                SetDefaultFocusButton(ErrorOptions);
                SetButtonState(ErrorOptions);
                // Runs after ErrorOptions is assigned, since the CanExecute checks of Retry and
                // Home read it.
                GlobalVuiAppService.ReRegisterCommands();
                LegendService.ReRegisterCommands();
                RaiseOnDataLoadedEvent();
            }
        } 

        private void SetDefaultFocusButton(ErrorOptions errorOptions)
        {
            // Any value other than ExitButton, HomeOrExitButton or RetryHomeOrExitButton throws.
            switch (errorOptions)
            {
                case ErrorOptions.ExitButton:
                    DefaultFocusButton = "ExitButton";
                    isExitAppOnBack = true;
                    break;
                // HomeOrExitButton and RetryHomeOrExitButton both focus Home and let Back use the
                // base action.
                case ErrorOptions.HomeOrExitButton:
                    DefaultFocusButton = "HomeButton";
                    isExitAppOnBack = false;
                    break;
                case ErrorOptions.RetryHomeOrExitButton:
                    DefaultFocusButton = "HomeButton";
                    isExitAppOnBack = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string defaultFocusButton;

        public string DefaultFocusButton
        {
            get
            {
                return defaultFocusButton;
            }

            set
            {
                defaultFocusButton = value;
                this.RaisePropertyChanged("DefaultFocusButton");
            }
        }

        private void SetButtonState(ErrorOptions availableOptions)
        {
            // The visual state name comes from the option name; RetryHomeOrExitButton becomes
            // "RetryHomeOrExitButtonState", and the view must define it.
            this.CurrentVisualStateName = availableOptions.ToString() + "State";
        }

        public string ErrorTitle { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Each read returns a new command whose CanExecute reads the current ErrorOptions.
        /// </summary>
        public ICommand RetryCommand
        {
            get
            {
                return new RelayCommand(
    () => RetryLastView(), 
    () =>
    {
        return
            (ErrorOptions == ErrorOptions.RetryHomeOrExitButton);
    });
            }
        }

        public void RetryLastView()
        {
            // Cleared before navigating back so Back no longer exits the app after a retry.
            isExitAppOnBack = false;
            if (retryAction != null)
            {
                // The pre-action runs before the NavigateBackMessage is sent.
                retryAction();
            }

            MessengerInstance.Send(new NavigateBackMessage());
        }

        public ICommand ExitCommand
        {
           get
            {
                return new RelayCommand(() =>
                    {
                        MessengerInstance.Send(new ApplicationShutdownMessage(promptUserOnExit: false));
                    },() => true);
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // Home stays disabled for ExitButton, which leaves only Exit available in
                        // that case.
                        MessengerInstance.Send(new NavigateToMessage(Pages.LandingPage));
                    }, () =>
                    {
                        return ((ErrorOptions == ErrorOptions.RetryHomeOrExitButton)
                            || (ErrorOptions == ErrorOptions.HomeOrExitButton));
                    });
            }
        }

        public override NavigationItemType LegendType
        {
            get
            {
                return NavigationItemType.ModalDialog;
            }
        }
    }
}
