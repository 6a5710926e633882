/*
 * Converts between a 32-bit ARGB integer and a SolidColorBrush for WPF bindings, with the alpha
 * channel in the top byte.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace VeldaTro.Britenix.Portable.Library {

    /// <summary>
    /// Converts ARGB integers to a SolidColorBrush
    /// </summary>
    public sealed class ConverterARGBToBrush : IValueConverter {

        /// <summary>
        /// Implementation of Convert
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) {

            // On a little-endian machine b[0] is the low byte, so 0xFF336699 becomes A FF, R 33, G
            // 66, B 99.
            byte[] b = BitConverter.GetBytes((int)value);
            return new SolidColorBrush(Color.FromArgb(b[3], b[2], b[1], b[0]));
        }

        /// <summary>
        /// Implementation of ConvertBack
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

            Color c = ((SolidColorBrush)value).Color;
            // Reverses Convert by packing blue into the low byte and alpha into the high byte.
            return BitConverter.ToInt32(new byte[] { c.B, c.G, c.R, c.A }, 0);
        }

    }
}
