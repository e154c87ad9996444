using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
namespace GroundhogApp {
    /// <summary>
    /// Conversion of color to solid color brush
    /// </summary>
    public class ColorToSolidColorBrushValueConverter : IValueConverter {
        /// <summary>
        /// Only Color values are accepted. Null gives null, and other types throw. A new brush is
        /// made on every call.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) { return null; }
            Color c;
            if (value is Color) {
                c = (Color)value;
                return new SolidColorBrush(c);
            }
            var t = value.GetType();
            throw new InvalidOperationException("Type not supported: [" + t.Name + "]");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    }
}
