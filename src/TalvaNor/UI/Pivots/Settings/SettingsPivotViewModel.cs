/*
 * Backs the settings pivot with a Kinect tuner command, enabled only while KinectService reports
 * the Kinect ready, plus a help-page navigation command and a localized version string. OnDataSet
 * subscribes to navigation and Kinect status messages, sets the tuner button's visual state and
 * raises the loaded event. Status changes then refresh that state, and the first navigation drops
 * both subscriptions. Starting the tuner shows the controller-required guide and, unless it is
 * cancelled, queues troubleshooting.
 */
using System;
using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.UI;
using Microsoft.Xna.Framework.GamerServices;

namespace TalvaNor.UI.Pivots.Settings
{
    public class SettingsPivotViewModel : CoreViewModel
    {
        /// <summary>
        /// These visual state names must match states the view defines.
        /// </summary>
        private const string TunerButtonDisabledStateName = "TunerButtonDisabled";
        private const string TunerButtonEnabledStateName = "TunerButtonEnabled";

        [Inject]
        public IKinectService KinectService { get; set; }

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        public System.Windows.Input.ICommand StartNuiTunerCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    int id = Kinect.EngagedUserInformation.TrackingId;
                    // The handler is attached just before each async call and detached in the
                    // handler itself, so each launch receives its completion once.
                    NuiGuide.ShowControllerRequiredCompleted += this.NuiGuideShowControllerRequiredCompleted;
                    NuiGuide.ShowControllerRequiredAsync(id, null);
                },
                CanExecuteStartNuiTunerCommand);
            }
        }

        public System.Windows.Input.ICommand NavigateToHelpAndTermsCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.MessengerInstance.Send(new NavigateToMessage(Pages.HelpAndTermsPage));
                });
            }
        }

        public string VersionString
        {
            get
            {
                return Localize.SettingsPivotVersionFormat.Format(VersionHelper.VersionNumber);
            }
        }

        public override void OnDataSet()
        {
            // Unregistering before registering keeps repeated OnDataSet calls from adding
            // duplicate handlers.
            this.MessengerInstance.Unregister<NavigatingMessage>(this, this.OnNavigating);
            this.MessengerInstance.Register<NavigatingMessage>(this, this.OnNavigating);
            this.MessengerInstance.Unregister<KinectDeviceStatusChangedMessage>(this, this.KinectStatusChanged);
            this.MessengerInstance.Register<KinectDeviceStatusChangedMessage>(this, this.KinectStatusChanged);
            this.UpdateKinectTunerButtonState();
            base.OnDataSet();
            this.RaiseOnDataLoadedEvent();
        }

        private void KinectStatusChanged(KinectDeviceStatusChangedMessage kinectDeviceStatusChangedMessage)
        {
            this.UpdateKinectTunerButtonState();
        }

        private void OnNavigating(NavigatingMessage message)
        {
            // Removes every handler this instance has for each message type, not only the ones
            // added in OnDataSet.
            this.MessengerInstance.Unregister<NavigatingMessage>(this);
            this.MessengerInstance.Unregister<KinectDeviceStatusChangedMessage>(this);
        }

        private void NuiGuideShowControllerRequiredCompleted(object sender, NuiControllerRequiredCompletedEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Troubleshooting is handed off only when the user did not cancel the guide.
                if (!e.Cancelled)
                {
                    Action showTroubleshooting = NuiGuideHelper.ShowTroubleshooting;
                    NuiGuideHelper.BeginInvokeWhenGuideNotVisible(showTroubleshooting);
                }
            });
            NuiGuide.ShowControllerRequiredCompleted -= this.NuiGuideShowControllerRequiredCompleted;
        }

        private bool CanExecuteStartNuiTunerCommand()
        {
            return this.KinectService.IsKinectReady;
        }

        private void UpdateKinectTunerButtonState()
        {
            // Uses the command's own CanExecute check, so the button state and command
            // availability agree when evaluated.
            this.CurrentVisualStateName = this.CanExecuteStartNuiTunerCommand() ? TunerButtonEnabledStateName : TunerButtonDisabledStateName;
        }
    }
}
