/*
 * Collects a file path, connector name and description, and returns them through public properties
 * once the dialog is accepted. The constructor copies the given coordinates and enables the
 * copy-to-folder checkbox only when a folder is passed. The open button fills the path, name and
 * size boxes from a chosen file. The add button copies the boxes into the properties and accepts
 * only if that file exists, so callers read them after ShowDialog returns true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO;
using Microsoft.Win32;

namespace GroundhogApp.Dialogs
{
    /// <summary>
    /// Interaction logic for ConnectorDialog.xaml.
    /// </summary>
    public partial class ConnectorDialog : Window
    {
        public List<List<float>> Coordinates { get; set; }
        public string FilePath { get; set; }
        public string ConnectorName { get; set; }
        public string DataDescription { get; set; }
        /// <summary>
        /// Static, so one value is shared by every instance of the dialog.
        /// </summary>
        public static bool CopyToFolder { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="InitialCoordinates"></param>
        /// <param name="CopyFolder"></param>
        public ConnectorDialog(List<List<float>> InitialCoordinates, string CopyFolder)
        {
            InitializeComponent();

            Coordinates = new List<List<float>>();
            FilePath = "";
            ConnectorName = "";
            DataDescription = "";

            if (CopyFolder != null)
            {
                CopyToFolderCheckBox.IsEnabled = true;
            }
            else
            {
                CopyToFolderCheckBox.IsEnabled = false;
            }

            // Copies the first three values of each point into new lists, so edits leave the
            // caller's lists untouched; each inner list needs at least three items or indexing
            // throws.
            foreach (var item in InitialCoordinates)
            {
                Coordinates.Add(new List<float>() { item[0], item[1], item[2] });
            }
            DataContext = this;
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            // Specifying the depedency properties we want to bind to.
            DataContext = this;

            // Instantiating the open file dialog window.
            OpenFileDialog openFileDialog = new OpenFileDialog() { Title = "Opening attachment" };

            // If attachment is selected.
            if (openFileDialog.ShowDialog() is true)
            {
                FilePathBox.Text = openFileDialog.FileName;
                // The name defaults to the file name without extension, e.g. C:\data\scan.las
                // gives scan.
                ConnectorNameBox.Text = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                FileInfo fInfo = new FileInfo(openFileDialog.FileName);
                FileSize.Text = Utilities.FormatBytes(fInfo.Length);
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            FilePath = FilePathBox.Text;
            ConnectorName = ConnectorNameBox.Text;
            DataDescription = DescriptionBox.Text;

            // Only an existing file sets DialogResult, which closes the dialog; otherwise it stays
            // open.
            if( File.Exists(FilePath) == false )
            {
                MessageBox.Show("File does not exists in the specified location "+ FilePath, "Alert", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Code-behind function to validate that X, Y, Z position is always a number and is > 0.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextChangedEventArgs e)
        {
            // Ensures only numeric input in the textbox and that the value is greater than 0.
            TextBox textBox = sender as TextBox;

            // A failed parse leaves enteredValue at 0, so text like abc is caught below.
            int.TryParse(textBox.Text, out int enteredValue);

            if (enteredValue < 1)
            {
                textBox.Text = "1";
                // Moves the caret to the end so typing continues after the reset value.
                textBox.Select(textBox.Text.Length, 0);
                return;
            }
            // Rewrites valid input as a plain integer, e.g. 007 becomes 7.
            textBox.Text = enteredValue.ToString();
        }
    }
}
