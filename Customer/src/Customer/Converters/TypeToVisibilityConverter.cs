/*
 * Converter that returns true when the value's text equals the parameter's text, ignoring case;
 * for example, value "Card" with parameter "card" gives true.
 */
using System;
using Xamarin.Forms;

namespace Customer.Converters
{
    public class TypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value and parameter must both be non-null, since ToString is called on each; ToLower
            // uses the current culture.
            var type = value.ToString();
            var expeted = parameter.ToString();
            return type.ToLower() == expeted.ToLower();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
