/*
 * Code-behind for the curtain user control; it only loads its markup.
 */
using System.Windows.Controls;

namespace Microsoft.Xbox.Samples.Video.UI.UserControls
{
    public partial class CurtainControl : UserControl
    {
        public CurtainControl()
        {
            InitializeComponent();
        }
    }
}
