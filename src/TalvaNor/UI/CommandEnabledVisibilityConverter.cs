/*
 * Turns a bound command into a Visibility: Visible when the value is an ICommand whose CanExecute
 * returns true for the converter parameter. Null, any non-command value, or a command that cannot
 * run gives Collapsed. Conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalvaNor.UI
{
    public sealed class CommandEnabledVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            var command = value as System.Windows.Input.ICommand;
            if (command == null)
            {
                return Visibility.Collapsed;
            }

            return command.CanExecute(parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
