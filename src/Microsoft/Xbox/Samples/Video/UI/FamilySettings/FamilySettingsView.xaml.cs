/*
 * Code-behind for the family settings page. It watches the page's visual state group and moves
 * focus to the suspend button when the content-unavailable state is entered. Page caching is
 * turned off.
 */
using System.Windows;
using System.Windows.Navigation;

namespace Microsoft.Xbox.Samples.Video.UI.FamilySettings
{
    public partial class FamilySettingsView : CoreView
    {
        public FamilySettingsView()
        {
            InitializeComponent();

            // The subscription is made once per instance. Because caching is disabled, each
            // navigation builds a new view with its own handler.
            FamilySettingsStates.CurrentStateChanged += FamilySettingsStatesCurrentStateChanged;

            // Disabled caching means the page is not kept for back navigation; returning to it
            // builds a fresh view.
            this.NavigationCacheMode = NavigationCacheMode.Disabled;
        }

        void FamilySettingsStatesCurrentStateChanged(object sender, VisualStateChangedEventArgs e)
        {
            // Matches by state name, so the constant on the view model must equal the state name
            // declared in the page markup.
            if (e.NewState.Name == FamilySettingsViewModel.ContentUnavailableState)
            {
                // Focusing the button on entry lets the user act on the unavailable-content state
                // without first moving focus there.
                this.SuspendButton.Focus();
            }
        }
    }
}
