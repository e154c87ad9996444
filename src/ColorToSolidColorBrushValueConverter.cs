/*
 * Wraps a Color in a new SolidColorBrush for one-way WPF bindings; null passes through and any
 * other type throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
namespace GroundhogApp {
    /// <summary>
    /// Conversion of color to solid color brush
    /// </summary>
    public class ColorToSolidColorBrushValueConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) { return null; }
            if (value is Color c) {
                // A new brush is built on every call, so each binding update yields a separate
                // brush instance.
                return new SolidColorBrush(c);
            }
            throw new InvalidOperationException("Type not supported: [" + value.GetType().Name + "]");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    }
}
