/*
 * Binding converter that turns a bound item into a bool. An item implementing
 * IShouldBeAVisibleElement reports its own ShouldBeVisible flag. Any other non-null item gives
 * true, and null gives false. Converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace TalvaNor.UI
{
    /// <summary>
    /// Converter which tells whether the bound item exists and should be visible.
    /// </summary>
    public sealed class BoundItemExistsBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool exists = value != null;
            var visibleElement = value as Pivots.IShouldBeAVisibleElement;
            if (visibleElement != null)
            {
                return visibleElement.ShouldBeVisible;
            }

            return exists;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion IValueConverter Members
    }
}
