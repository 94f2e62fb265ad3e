// Stands in for the console SDK's controls library (Microsoft.Xbox.Controls): its culture, the
// pivot and the rune (the voice bar is in Vui.cs). Nothing is drawn.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Controls
{
    public class CultureChangedEventArgs : EventArgs
    {
        public CultureChangedEventArgs(CultureInfo culture)
        {
            this.Culture = culture;
        }

        public CultureInfo Culture { get; private set; }
    }

    /// <summary>
    /// The culture the console's controls show their own texts in.
    /// </summary>
    public static class Localization
    {
        private static CultureInfo culture = CultureInfo.InvariantCulture;

        public static event EventHandler<CultureChangedEventArgs> CultureChanged;

        public static CultureInfo Culture
        {
            get
            {
                return culture;
            }

            set
            {
                var changed = !Equals(culture, value);
                culture = value;
                if (changed && CultureChanged != null)
                {
                    CultureChanged(null, new CultureChangedEventArgs(value));
                }
            }
        }
    }

    public class PivotItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(PivotItem), new PropertyMetadata(null));

        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }
    }

    /// <summary>
    /// A text field for short entries with a text shown while empty.
    /// </summary>
    public class Rune : Control
    {
        public static readonly DependencyProperty EmptyTextStringProperty =
            DependencyProperty.Register("EmptyTextString", typeof(string), typeof(Rune), new PropertyMetadata(string.Empty));

        public string EmptyTextString
        {
            get { return (string)this.GetValue(EmptyTextStringProperty); }
            set { this.SetValue(EmptyTextStringProperty, value); }
        }
    }
}
