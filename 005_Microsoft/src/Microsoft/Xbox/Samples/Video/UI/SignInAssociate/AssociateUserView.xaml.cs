namespace Microsoft.Xbox.Samples.Video.UI.SignInAssociate
{
    using System.Windows.Controls;
    using Microsoft.Xbox.Samples.Video.Common.Helpers;

    public partial class AssociateUserView : CoreView
    {
        public AssociateUserView()
        {
            this.InitializeComponent();
            // Focus goes to the email box once the components exist, so the user can type without
            // moving focus first.
            this.EmailTextBox.Focus();
        }
    }
}
