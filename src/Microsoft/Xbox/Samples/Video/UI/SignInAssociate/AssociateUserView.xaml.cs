namespace Microsoft.Xbox.Samples.Video.UI.SignInAssociate
{
    public partial class AssociateUserView : CoreView
    {
        public AssociateUserView()
        {
            this.InitializeComponent();
            // Focus goes to the email box once the view is loaded, so the user can type without
            // moving focus first.
            this.Loaded += (sender, e) => this.EmailTextBox.Focus();
        }
    }
}
