/*
 * Code-behind for the authentication page; it loads its markup and does nothing when navigated to.
 */
using System.Windows.Navigation;

namespace Microsoft.Xbox.Samples.Video.UI.Authentication
{
    public partial class AuthenticationView : CoreView
    {
        public AuthenticationView()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }
}
