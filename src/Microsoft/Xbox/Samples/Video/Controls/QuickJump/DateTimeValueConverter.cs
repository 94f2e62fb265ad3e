namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    using System;
    using System.Windows.Data;
    using System.Globalization;

    /// <summary>
    /// <see cref="IValueConverter"/> used to convert a <see cref="DateTime"/> into a string.
    /// </summary>
    /// <see cref="System.Windows.Data.IValueConverter"/>
    public class DateTimeValueConverter : IValueConverter
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="DateTimeValueConverter"/> class.
        /// The format string will be g to produce text with the format M/d/YYYY H:m PM
        /// </summary>
        public DateTimeValueConverter()
        {
            Format = "g";
        }

        /// <summary>
        /// Standard or custom DateTime format string; subclasses set it in their constructors.
        /// </summary>
        public String Format { get; set; }

        #region Implementation of IValueConverter

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
            {
                return String.Empty;
            }
            // Non-DateTime input, including null, yields an empty string; otherwise the text is
            // formatted with the invariant culture and upper-cased, so "h:mmtt" gives e.g.
            // "3:05PM" and "ddd" gives "MON".
            return ((DateTime)value).ToString(Format, CultureInfo.InvariantCulture).ToUpperInvariant();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class ShortTimeValueConverter : DateTimeValueConverter
    {
        public ShortTimeValueConverter()
        {
            // 12-hour time without a space, e.g. 15:05 becomes "3:05PM".
            Format = "h:mmtt";
        }
    }

    public class ShortDateValueConverter : DateTimeValueConverter
    {
        public ShortDateValueConverter()
        {
            // Zero-padded month and day, e.g. March 7 becomes "03/07".
            Format = "MM/dd";
        }
    }

    public class AbbreviatedDayOfWeekValueConverter : DateTimeValueConverter
    {
        public AbbreviatedDayOfWeekValueConverter()
        {
            Format = "ddd";
        }
    }
}
