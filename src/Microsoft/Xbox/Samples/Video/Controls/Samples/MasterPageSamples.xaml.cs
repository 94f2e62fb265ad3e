/*
 * Code-behind whose constructor only loads the control's XAML-defined content through
 * InitializeComponent.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.Samples
{
    using System.Windows.Controls;

    public partial class MasterPageSamples : UserControl
    {
        public MasterPageSamples()
        {
            this.InitializeComponent();
        }
    }
}
