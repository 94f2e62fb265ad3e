// Stands in for the console SDK's application frame and page: the root frame of a console app
// and the pages it navigates between. They behave as the runtime's Frame and Page.
using System.Windows.Controls;

namespace Microsoft.Xbox.Controls
{
    public class XboxApplicationFrame : Frame
    {
    }

    public class XboxApplicationPage : Page
    {
    }
}
