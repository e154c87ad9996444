/*
 * Turns a bool into Visibility for one-way WPF bindings: true gives Visible and false gives
 * Collapsed, which also frees the element's layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GroundhogApp {
    class BoolToVisibilityValueConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Null passes through unchanged, and any value that is not a bool throws.
            if (value == null) { return null; }
            if (value is bool b) {
                if (b) { return Visibility.Visible; }
                return Visibility.Collapsed;
            }
            throw new InvalidOperationException("Type not supported: [" + value.GetType().Name + "]");
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    }
}
