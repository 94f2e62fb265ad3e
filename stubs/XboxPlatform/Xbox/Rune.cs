// Stands in for the console SDK's rune: a text field for short entries with a text shown while
// empty, open while the user enters text. Nothing is drawn.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Controls
{
    public class Rune : Control
    {
        public static readonly DependencyProperty EmptyTextStringProperty =
            DependencyProperty.Register("EmptyTextString", typeof(string), typeof(Rune), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Rune), new PropertyMetadata(false));

        public string EmptyTextString
        {
            get { return (string)this.GetValue(EmptyTextStringProperty); }
            set { this.SetValue(EmptyTextStringProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }
    }
}
