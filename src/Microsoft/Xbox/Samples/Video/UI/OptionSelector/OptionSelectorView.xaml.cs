using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.UI;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Samples.Video.UI.OptionSelector
{
    public partial class OptionSelectorView : CoreView
    {
        public OptionSelectorView()
        {
            this.InitializeComponent();
            // The helper is attached to the option grid to handle focus movement. No reference to
            // it is kept here.
            GridFocusHelper focusHelper = new GridFocusHelper(this.OptionGrid);
        }
    }
}
