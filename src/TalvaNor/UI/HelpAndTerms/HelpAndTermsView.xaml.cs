/*
 * Code-behind for the help and terms page; it only loads its markup.
 */
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.HelpAndTerms
{
    public partial class HelpAndTermsView : CoreView
    {
        public HelpAndTermsView()
        {
            InitializeComponent();
        }
    }
}
