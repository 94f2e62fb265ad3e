namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow
{
    using Microsoft.Xbox.Samples.Video.Common.Helpers;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.Controls.GamePad;
    using Microsoft.Xbox.Samples.Video.UI.SharedItemViews;

    public partial class MoreOverflowView : CoreView
    {
        public MoreOverflowView()
        {
            // All content comes from the XAML.
            this.InitializeComponent();
        }
    }
}
