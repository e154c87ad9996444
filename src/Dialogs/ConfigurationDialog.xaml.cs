/*
 * A WPF dialog for editing a user name, three axis colours and two data colours. Each constructor
 * fills the text box and pickers, either with defaults or with values passed in. The public
 * properties are written only when Save copies the controls into them and sets DialogResult to
 * true, which closes the dialog. Cancel sets it to false, so callers should read the properties
 * only after ShowDialog returns true.
 */
using GroundhogApp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GroundhogApp.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfigurationDialog.xaml
    /// </summary>
    public partial class ConfigurationDialog : Window
    {
        public string UserName { get; set; }

        public Color ZColor { get; set; }
        public Color XColor { get; set; }
        public Color YColor { get; set; }

        public Color DataOnMapColor { get; set; }
        public Color DataHighlightColor { get; set; }

        /// <summary>
        /// Starts with the environment user and default axis and data colours.
        /// </summary>
        public ConfigurationDialog()
        {
            // This must run first, because the reset helpers write to controls that it creates.
            InitializeComponent();
            ResetUserName();
            ResetAxisColor();
            ResetDataColor();
        }

        /// <summary>
        /// Only the controls are filled here. The properties keep their default values until Save
        /// runs. The parameters named ZColor and the rest hide the properties, but every assignment
        /// in this constructor targets a picker.
        /// </summary>
        public ConfigurationDialog(string userName, Color ZColor, Color XColor, Color YColor, Color DataOnMap, Color DataHighlight)
        {
            InitializeComponent();
            UserNameTextBox.Text = userName;
            ZColorPicker.SelectedColor = ZColor;
            XColorPicker.SelectedColor = XColor;
            YColorPicker.SelectedColor = YColor;

            DataOnMapColorPicker.SelectedColor = DataOnMap;
            DataHighlightColorPicker.SelectedColor = DataHighlight;
        }

        private void ResetUserName_Click(object sender, RoutedEventArgs e)
        {
            ResetUserName();
        }

        private void ResetUserName()
        {
            UserNameTextBox.Text = Utilities.GetEnvironmentUser();
        }

        private void ResetAxisColor_Click(object sender, RoutedEventArgs e)
        {
            ResetAxisColor();
        }

        private void ResetAxisColor()
        {
            // These are the axis defaults: Z is green, X is red and Y is blue.
            ZColorPicker.SelectedColor = Colors.Green;
            XColorPicker.SelectedColor = Colors.Red;
            YColorPicker.SelectedColor = Colors.Blue;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            UserName = UserNameTextBox.Text;
            // Each cast from the picker's nullable colour throws if that picker holds no colour.
            ZColor = (Color)ZColorPicker.SelectedColor;
            XColor = (Color)XColorPicker.SelectedColor;
            YColor = (Color)YColorPicker.SelectedColor;

            DataOnMapColor = (Color)DataOnMapColorPicker.SelectedColor;
            DataHighlightColor = (Color)DataHighlightColorPicker.SelectedColor;
            DialogResult = true;
        }

        private void ResetDataColor_Click(object sender, RoutedEventArgs e)
        {
            ResetDataColor();
        }

        private void ResetDataColor()
        {
            // The data colour defaults are red on the map and orange for the highlight.
            DataOnMapColorPicker.SelectedColor = Colors.Red;
            DataHighlightColorPicker.SelectedColor = Colors.Orange;
        }
    }
}
