namespace Microsoft.Xbox.Samples.Video.UI.SignIn
{
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.Controls;
    using Microsoft.Xbox.Samples.Video.Controls.NuiBack;

    public partial class SignInView : CoreView
    {
        public SignInView()
        {
            // All content comes from the XAML.
            this.InitializeComponent();
        }
    }
}
