namespace Microsoft.Xbox.Samples.Video.Controls
{
    using System.Windows.Controls;

    // Example of using the FourByTwoGrid
    public partial class TenGridSamples : UserControl
    {
        /// <summary>
        /// Sample page that shows the grid bound to a sample view model.
        /// </summary>
        public TenGridSamples()
        {
            this.InitializeComponent();

            // Set the sample VM as the data context
            this.DataContext = new SampleVM();
        }
    }
}
