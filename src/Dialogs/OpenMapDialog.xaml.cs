/*
 * Collects the settings needed to open a volume map from one of three file types: an image
 * sequence, a multiframe TIFF or a raw file. The type combo box picks which option panel is shown
 * and which filter the file picker uses. Choosing a file fills the path box, whose change handler
 * shows the file size or an error. For raw files, the width, height and image-count boxes and the
 * byte-depth box keep a live product of the requested bytes next to the file size. OK checks the
 * inputs, copies the text fields into the public properties and closes with DialogResult true.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CoreLibrary;
using Microsoft.Win32;

namespace GroundhogApp.Dialogs
{
    /// <summary>
    /// Interaction logic for OpenMapDialog.xaml
    /// </summary>
    public partial class OpenMapDialog : Window
    {
        public OpenMapDialog()
        {
            InitializeComponent();

            // Starts at 1, the same value the byte-depth box's first entry gives, so the size
            // product is right before that box is touched.
            ByteDepth = 1;
        }

        public string? FilePath { get; set; }
        public int MapHeight { get; set; }
        public int MapWidth { get; set; }
        public int MapDepth { get; set; }
        public int ByteDepth { get; set; }
        public bool? LittleEndian { get; set; }
        public string? FileTemplate { get; set; }
        public FileType MapType { get; set; }


        public enum FileType
        {
            ImageSequence, Tiff3D, Raw
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new();

            int index = FileTypeComboBox.SelectedIndex;

            // The combo box indexes map to FileType in order: 0 image sequence, 1 multiframe TIFF,
            // 2 raw. The same order is used in every switch below.
            switch (index)
            {
                case 0:
                    dialog.Filter = "Tiff files (*.tif;*.tiff)|*.tif;*.tiff|Png files (*.png;*.PNG)|*.png;*.PNG";
                    dialog.Title = "Opening Image Sequence";
                    if (dialog.ShowDialog() == true)
                    {
                        // Setting the path text here runs FilePathBox_TextChanged, which checks
                        // the file and shows its size.
                        PrepImgSeq(dialog.FileName);
                    }
                    break;
                case 1:
                    dialog.Filter = "Tiff files (*.tif;*.tiff)|*.tif;*.tiff";
                    dialog.Title = "Opening Multiframe tiff";
                    if (dialog.ShowDialog() == true)
                    {
                        PrepTiff3D(dialog.FileName);
                    }
                    break;
                case 2:
                    dialog.Filter = "Raw files (*.raw)|*.raw";
                    dialog.Title = "Opening Raw";
                    if (dialog.ShowDialog() == true)
                    {
                        PrepRaw(dialog.FileName);
                    }
                    break;
                default:
                    break;
            }

            FilePathBox.Focus();
            // Puts the caret at the end of the path with no text selected.
            FilePathBox.Select(FilePathBox.Text.Length, 0);
        }

        private void PrepTiff3D(string path)
        {
            FilePathBox.Text = path;

            MapType = FileType.Tiff3D;
        }
        private void PrepRaw(string path)
        {
            FilePathBox.Text = path;
            MapType = FileType.Raw;
        }
        private void PrepImgSeq(string path)
        {
            FilePathBox.Text = path;
            string template = "";
            //we try to autofill in filename here.
            try
            {
                // Tries to fill in the sequence template from the chosen file. On an IOException
                // or ArgumentException a message is shown and the template box is left empty.
                template = MapReader.MakeImgSeqTemplateGuess(path);
            }
            catch (IOException)
            {
                MessageBox.Show("Something went wrong with trying to make template guess.", "Error");
            }
            catch (ArgumentException)
            {
                MessageBox.Show("Something went wrong with trying to make template guess.", "Error");
            }
            SeqTemplateBox.Text = template;

            MapType = FileType.ImageSequence;
        }

        private void FileTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events can fire while the window is still being initialized, before the
            // panels this handler touches are set. Returning early avoids touching them.
            if (!IsInitialized)
            {
                return;
            }

            switch (FileTypeComboBox.SelectedIndex)
            {
                case 0:
                    ImgSeqPanel.Visibility = Visibility.Visible;
                    Tiff3DPanel.Visibility = Visibility.Collapsed;
                    RawPanel.Visibility = Visibility.Collapsed;
                    MapType = FileType.ImageSequence;
                    break;
                case 1:
                    ImgSeqPanel.Visibility = Visibility.Collapsed;
                    Tiff3DPanel.Visibility = Visibility.Visible;
                    RawPanel.Visibility = Visibility.Collapsed;
                    MapType = FileType.Tiff3D;
                    break;
                case 2:
                    ImgSeqPanel.Visibility = Visibility.Collapsed;
                    Tiff3DPanel.Visibility = Visibility.Collapsed;
                    RawPanel.Visibility = Visibility.Visible;
                    MapType = FileType.Raw;
                    break;
            }

            // Clearing the path forces a new pick for the new file type; FilePathBox_TextChanged
            // ignores the empty text, so the old error message and border are cleared here.
            FilePathBox.Text = "";
            FilePathBox.Style = (Style)FindResource("DefaultTextBox");
            FilePathErrorMsg.Text = "";
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            //Handle Errors
            if(FilePathBox.Text.Trim().Length == 0)
            {
                MessageBox.Show("Empty filepath.", "Error");

                return;
            }
            FileInfo info = new(FilePathBox.Text);
            if (!info.Exists)
            {
                MessageBox.Show("File does not exist in specified location.", "Error");
                return;
            }
            int index = FileTypeComboBox.SelectedIndex;
            // Only raw files need dimensions. A visible error text is checked because an invalid
            // entry leaves the old value in place. For example, width 10 then "abc" keeps MapWidth
            // at 10, but the error text stops OK.
            if (index == 2 && (WidthErrorText.IsVisible || MapWidth <= 0))
            {
                MessageBox.Show("Invalid value: Width.", "Error");
                return;
            }
            if (index == 2 && (HeightErrorText.IsVisible || MapHeight <= 0))
            {
                MessageBox.Show("Invalid value: Height.", "Error");
                return;
            }
            if (index == 2 && (ImagesErrorText.IsVisible || MapDepth <= 0))
            {
                MessageBox.Show("Invalid value: Images.", "Error");
                return;
            }

            // The template and endian flag are copied for every file type; the dimensions and
            // ByteDepth were already set as the user typed.
            FilePath = FilePathBox.Text;
            FileTemplate = SeqTemplateBox.Text;
            LittleEndian = LittleEndianCheck.IsChecked;
            DialogResult = true;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BitBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsInitialized)
            {
                return;
            }
            // Maps the list position to bytes per sample: 1, 2, 4 or 8.
            switch (BitBox.SelectedIndex)
            {
                case 0:
                    ByteDepth = 1;
                    break;
                case 1:
                    ByteDepth = 2;
                    break;
                case 2:
                    ByteDepth = 4;
                    break;
                case 3:
                    ByteDepth = 8;
                    break;
                default:
                    break;
            }
            CalculateRawRequestedSize();
        }

        private void WidthBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ChangeDimension(WidthBox, WidthErrorText, (x) => MapWidth = x);
        }
        private void HeightBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ChangeDimension(HeightBox, HeightErrorText, (x) => MapHeight = x);
        }
        private void DepthBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ChangeDimension(DepthBox, ImagesErrorText, (x) => MapDepth = x);
        }

        private void ChangeDimension(TextBox box, TextBlock txt, Action<int> setDimension)
        {
            // Only a positive integer updates the property, through the passed setter. Anything
            // else marks the box as an error and keeps the previous value. The size is
            // recalculated in both cases.
            if (int.TryParse(box.Text.Trim(), out int val) && val > 0)
            {
                box.Style = (Style)FindResource("DefaultTextBox");
                setDimension.Invoke(val);
                txt.Visibility = Visibility.Collapsed;
            }
            else
            {
                box.Style = (Style)FindResource("ErrorTextBox");
                txt.Visibility = Visibility.Visible;
            }
            CalculateRawRequestedSize();
        }

        private void FilePathBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (FilePathBox.Text.Trim().Length == 0)
            {
                return;
            }
            FileInfo info = new(FilePathBox.Text);
            if (info.Exists)
            {
                // FileInfo.Length is in bytes, the same unit as the requested raw size, so the two
                // numbers can be compared directly.
                RawFileSize.Text = info.Length.ToString();

                FilePathBox.Style = (Style)FindResource("DefaultTextBox");
                FilePathErrorMsg.Text = "";
            }
            else
            {
                RawFileSize.Text = "Unknown File";


                FilePathBox.Style = (Style)FindResource("ErrorTextBox");
                FilePathErrorMsg.Text = "File does not exist in specified location.";
            }

        }

        private void CalculateRawRequestedSize()
        {
            try
            {
                // Each factor is cast to ulong before multiplying, and checked arithmetic throws
                // on overflow instead of wrapping. Example: 512 × 512 × 100 images × 2 bytes =
                // 52,428,800.
                ulong val = checked((ulong)MapWidth * (ulong)MapHeight * (ulong)MapDepth * (ulong)ByteDepth);
                RawReqText.Text = val.ToString();
            }catch (OverflowException)
            {
                RawReqText.Text = "Entered dimensions too large! Check again.";
            }
        }
    }
}
