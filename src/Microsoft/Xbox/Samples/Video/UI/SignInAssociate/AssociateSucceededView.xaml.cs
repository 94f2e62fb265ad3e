namespace Microsoft.Xbox.Samples.Video.UI.SignInAssociate
{
    public partial class AssociateSucceededView : CoreView
    {
        public AssociateSucceededView()
        {
            InitializeComponent();
            // Focus is set once the page is loaded, so the home button is already selected when the
            // page first shows.
            this.Loaded += (sender, e) => this.HomeButton.Focus();
        }


    }
}
