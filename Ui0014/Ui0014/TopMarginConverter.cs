/*
 * Negates the top of a Thickness for bindings, so a margin of (0,10,0,0) becomes (0,-10,0,0); any
 * other value passes through unchanged, and converting back throws NotImplementedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ui0014
{
    public class TopMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is Thickness))
            {
                return value;
            }

            Thickness thickness = (Thickness)value;
            thickness.Top *= -1;
            return thickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
