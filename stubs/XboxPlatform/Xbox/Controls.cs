// Stands in for the console SDK's controls library (Microsoft.Xbox.Controls): its culture (the
// pivot, list, timeline and rune have files of their own; the voice bar is in Vui.cs).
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
}
