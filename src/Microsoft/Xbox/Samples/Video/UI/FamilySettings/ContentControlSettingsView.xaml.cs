using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.UI.FamilySettings
{
    public partial class ContentControlSettingsView : CoreView
    {
        public ContentControlSettingsView()
        {
            this.InitializeComponent();

            // Subscriptions are made on load and removed on unload, so a view that is unloaded
            // stops receiving state and sign-in notifications.
            this.Loaded += this.ContentControlSettingsView_Loaded;
            this.Unloaded += this.ContentControlSettingsView_Unloaded;
        }

        /// <summary>
        /// When this control is loaded, hook up events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">EventArgs not used.</param>
        private void ContentControlSettingsView_Loaded(object sender, RoutedEventArgs e)
        {
            // The CurrentStateChanging event is handled, so focus moves while the visual state is
            // still switching.
            this.FamilySettingsStates.CurrentStateChanging += this.FamilySettingsStatesCurrentStateChanging;
            Messenger.Default.Register<XboxLiveUserSignedInMessage>(this, this.OnGamerSignedIn);
            Messenger.Default.Register<XboxLiveUserSignedOutMessage>(this, this.OnGamerSignedOut);
        }

        /// <summary>
        /// This functions unsubscribes from events when the window is closed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">EventArgs</param>
        private void ContentControlSettingsView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Each detach mirrors an attach made on load, so repeated load and unload cycles do
            // not stack handlers.
            this.FamilySettingsStates.CurrentStateChanging -= this.FamilySettingsStatesCurrentStateChanging;
            Messenger.Default.Unregister<XboxLiveUserSignedInMessage>(this, this.OnGamerSignedIn);
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this, this.OnGamerSignedOut);
        }

        /// <summary>
        /// Handles the state change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="VisualStateChangedEventArgs" /> instance containing the event data.</param>
        private void FamilySettingsStatesCurrentStateChanging(object sender, VisualStateChangedEventArgs e)
        {
            // OldState can be null on the first transition, so it is checked before its name.
            // Focus moves only on an enable-to-suspend change.
            if (e.NewState.Name == ContentControlSettingsViewModel.SuspendFamilySettingsState && e.OldState != null && e.OldState.Name == ContentControlSettingsViewModel.EnableFamilySettingsState)
            {
                this.SuspendFamilySettingsButton.Focus();
            }

            // No other cases yet needed.
        }

        /// <summary>
        /// Updates each ratings string to the current gamer's ratings values.
        /// </summary>
        private void OnGamerSignedIn(XboxLiveUserSignedInMessage msg)
        {
            // The view model may not be set yet or may be of another type; in either case the
            // message is ignored.
            var vm = this.ViewModel as ContentControlSettingsViewModel;

            if (vm != null)
            {
                vm.UpdateRatingStrings();
            }
        }

        /// <summary>
        /// Updates each ratings string to empty values.
        /// </summary>
        private void OnGamerSignedOut(XboxLiveUserSignedOutMessage msg)
        {
            var vm = this.ViewModel as ContentControlSettingsViewModel;

            if (vm != null)
            {
                vm.UpdateRatingStrings();
            }
        }
    }
}
