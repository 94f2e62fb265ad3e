/*
 * Backs a modal choice about sending usage data. Both answers store the choice, mark the user as
 * prompted and send UserInitializedMessage, while Cancel and Back exit the app.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.UI.UsageSetting
{
    public class UsageSettingViewModel : CoreViewModel
    {
        [Inject]
        public IUserSettingsDataRepository UserSettingsDataRepository { get; set; }

        public System.Windows.Input.ICommand AllowUsageDataCommand
        {
            get { return new RelayCommand(() => RedirectToPage(true)); }
        }

        public System.Windows.Input.ICommand DontAllowUsageDataCommand
        {
            get { return new RelayCommand(() => RedirectToPage(false)); }
        }

        /// <summary>
        /// This shuts down the app.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                // Passes promptUserOnExit as false, so no exit confirmation is requested.
                return new RelayCommand(() => MessengerInstance.Send(new ApplicationShutdownMessage(promptUserOnExit: false)));
            }
        }

        private void RedirectToPage(bool usageSetting)
        {
            // Both settings are written before the message is sent, so handlers of
            // UserInitializedMessage see the stored answer; PromptedUserForUsageData is set to
            // true for either choice.
            UserSettingsDataRepository.PromptedUserForUsageData = true;
            UserSettingsDataRepository.SendUsageData = usageSetting;

            MessengerInstance.Send(new UserInitializedMessage());
        }

        public override NavigationItemType LegendType
        {
            get { return NavigationItemType.ModalDialog; }
        }

        public override BackAction BackActionValue
        {
            get
            {
                return BackAction.ExitApp;
            }
        }
    }
}
