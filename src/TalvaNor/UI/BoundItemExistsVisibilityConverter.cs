/*
 * Makes the same existence decision as the boolean converter but returns a Visibility.
 * IShouldBeAVisibleElement items follow ShouldBeVisible, other non-null values are Visible, and
 * null is Collapsed. Converting back throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalvaNor.UI
{
    public sealed class BoundItemExistsVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tile = value as Pivots.IShouldBeAVisibleElement;
            if (tile != null)
            {
                return tile.ShouldBeVisible ? Visibility.Visible : Visibility.Collapsed;
            }

            return value != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
