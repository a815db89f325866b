/*
 * Boolean inverter that negates in both directions, so it also works two-way. The unboxing cast
 * needs a non-null bool, and any other value throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Customer.Converters
{
    public class NegateBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
