using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GroundhogApp {
    /// <summary>
    /// Maps false to Collapsed, so no layout space is kept. Null passes through, and any non-bool
    /// value throws.
    /// </summary>
    class BoolToVisibilityValueConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) { return null; }
            bool b;
            if (value is bool) {
                b = (bool)value;
                if (b) { return Visibility.Visible; }
                return Visibility.Collapsed;
            }
            var t = value.GetType();
            throw new InvalidOperationException("Type not supported: [" + t.Name + "]");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    }
}
