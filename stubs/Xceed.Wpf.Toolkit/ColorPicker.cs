// Stand-in for the ColorPicker of the Extended.Wpf.Toolkit package, which the registry does not
// serve. It holds only what ConfigurationDialog uses: SelectedColor, and a drop-down of the named
// colours to pick one from.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedColorChanged));

        public Color? SelectedColor { get { return (Color?)GetValue(SelectedColorProperty); } set { SetValue(SelectedColorProperty, value); } }

        public ColorPicker()
        {
            foreach (var property in typeof(Colors).GetProperties())
            {
                Items.Add(MakeItem((Color)property.GetValue(null)!, property.Name));
            }
        }

        private static ComboBoxItem MakeItem(Color color, string name)
        {
            var swatch = new Rectangle { Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), Fill = new SolidColorBrush(color), Stroke = Brushes.Gray };
            var content = new StackPanel { Orientation = Orientation.Horizontal };
            content.Children.Add(swatch);
            content.Children.Add(new TextBlock { Text = name });
            return new ComboBoxItem { Content = content, Tag = color };
        }

        /// <summary>
        /// A colour set from code selects its item; one that has no name gets an item of its own.
        /// </summary>
        private static void SelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            var color = (Color?)e.NewValue;
            if (color == null)
            {
                picker.SelectedIndex = -1;
                return;
            }
            var item = picker.Items.OfType<ComboBoxItem>().FirstOrDefault(i => color.Equals(i.Tag));
            if (item == null)
            {
                item = MakeItem(color.Value, color.Value.ToString());
                picker.Items.Add(item);
            }
            picker.SelectedItem = item;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedColor = (SelectedItem as ComboBoxItem)?.Tag as Color?;
        }
    }
}
