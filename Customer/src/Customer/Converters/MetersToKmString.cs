/*
 * Converter that shows an int meter count as kilometres with two decimals, for example 1234 gives
 * "1.23", and shows "0" for any other input.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Customer.Converters
{
    public class MetersToKmString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is Int32)
            {
                var meters = (Int32)value;

                // Decimal division keeps the fraction exact. The format uses the current culture
                // for the decimal separator, not the culture argument.
                return string.Format("{0:0.00}", (decimal)meters / 1000);
            }

            return "0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
