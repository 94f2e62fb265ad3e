using System.Windows;
using System.Net.NetworkInformation;
using System.Windows.Navigation;
using System.Windows.Controls;

using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.UI.FamilySettings
{
    public partial class FamilySettingsView : CoreView
    {
        /// <summary>
        /// Navigation caching is disabled, so a new view is created on each visit. The handler
        /// moves focus whenever the state changes.
        /// </summary>
        public FamilySettingsView()
        {
            InitializeComponent();

            FamilySettingsStates.CurrentStateChanged += FamilySettingsStatesCurrentStateChanged;

            this.NavigationCacheMode = NavigationCacheMode.Disabled;
        }

        void FamilySettingsStatesCurrentStateChanged(object sender, VisualStateChangedEventArgs e)
        {
            // Focus goes to SuspendButton when content is unavailable, so the controller lands on
            // a usable button.
            if (e.NewState.Name == "ContentUnavailableState")
            {
                this.SuspendButton.Focus();
            }
        }
    }
}
