/*
 * Code-behind that only loads the markup-defined parental rating samples.
 */
using System.Windows.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls.Samples
{
    public partial class ParentalRatingSamples : UserControl
    {
        public ParentalRatingSamples()
        {
            InitializeComponent();
        }
    }
}
