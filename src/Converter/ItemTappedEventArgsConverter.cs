/*
 * Turns the ItemTappedEventArgs of a list tap into the tapped item, so a binding can pass the item
 * itself on; conversion runs one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace GarbeRo.Converter
{
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var tappedEventArgs = value as ItemTappedEventArgs;
            // Any other value, null included, is rejected here, so the null result of the cast
            // above is never dereferenced.
            if (!(value is Xamarin.Forms.ItemTappedEventArgs))
            {
                throw new ArgumentException("Expected TappedEventArgs as value", "value");
            }

            return tappedEventArgs.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
