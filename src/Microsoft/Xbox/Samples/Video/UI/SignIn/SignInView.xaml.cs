/*
 * Code-behind for the sign-in view; it only initializes its XAML components.
 */
namespace Microsoft.Xbox.Samples.Video.UI.SignIn
{
    public partial class SignInView : CoreView
    {
        public SignInView()
        {
            this.InitializeComponent();
        }
    }
}
