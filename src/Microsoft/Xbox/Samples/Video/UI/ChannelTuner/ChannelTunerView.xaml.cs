namespace Microsoft.Xbox.Samples.Video.UI.ChannelTuner
{
    /// <summary>
    /// Interaction logic for ChannelTunerView.xaml
    /// </summary>
    public partial class ChannelTunerView : CoreView
    {
        public ChannelTunerView()
        {
            // Creates the named buttons and grids declared in the markup.
            this.InitializeComponent();
        }
    }
}
