/*
 * Inverts a bool in both directions, so ConvertBack undoes Convert. A null or non-bool value makes
 * the cast throw.
 */
using System;
using Xamarin.Forms;

namespace ClickSnap.Shared.Converters
{
    public class NegateBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value == false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value == false;
        }
    }
}
