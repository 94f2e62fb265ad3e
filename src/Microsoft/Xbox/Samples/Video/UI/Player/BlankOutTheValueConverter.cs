/*
 * Binding converter that returns null for any input, which blanks whatever target it is bound to.
 * Converting back is not supported and throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Microsoft.Xbox.Samples.Video.UI.Player
{
    /// <summary>
    /// Constant binding value converter
    /// </summary>
    internal class BlankOutTheValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
