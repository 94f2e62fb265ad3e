/*
 * Loads the option selector XAML, then attaches a GridFocusHelper to OptionGrid without keeping a
 * reference to it.
 */
using Microsoft.Xbox.Input;

namespace Microsoft.Xbox.Samples.Video.UI.OptionSelector
{
    public partial class OptionSelectorView : CoreView
    {
        public OptionSelectorView()
        {
            this.InitializeComponent();
            new GridFocusHelper(this.OptionGrid);
        }
    }
}
