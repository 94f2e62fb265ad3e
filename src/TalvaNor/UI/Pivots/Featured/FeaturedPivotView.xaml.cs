namespace TalvaNor.UI.Pivots.Featured
{
    using Microsoft.Xbox.Samples.Video.Common;
    using Microsoft.Xbox.Samples.Video.UI;
    using System.Windows;
    using Microsoft.Xbox.Samples.Video.Controls;
    using Microsoft.Xbox.Samples.Video.Common.Helpers;
    using System.Windows.Controls;
    using Microsoft.Xbox.Samples.Video.Controls.GamePad;

    public partial class FeaturedPivotView : CoreView
    {
        public FeaturedPivotView()
        {
            // All content comes from the XAML.
            this.InitializeComponent();
        }
    }
}
