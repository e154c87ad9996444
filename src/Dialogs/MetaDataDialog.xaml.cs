/*
 * Lets the user add, remove and edit metadata rows in a DataGrid. Edits go to the object returned
 * by Metas.Clone, not to the stored original, and reset rebuilds that copy from the original.
 * Saving only sets DialogResult to true, so the caller reads metasEditable after the dialog
 * closes.
 */
using System.Windows;
using System.Windows.Controls;
using CoreLibrary;

namespace GroundhogApp.Dialogs
{
    /// <summary>
    /// Interaction logic for MetaDataDialog.xaml
    /// </summary>
    public partial class MetaDataDialog : Window
    {

        private readonly Metas metas;
        /// <summary>
        /// Working copy bound to the grid; reset replaces it with a new object instead of editing
        /// it.
        /// </summary>
        public Metas metasEditable;

        public MetaDataDialog(Metas metas)
        {
            InitializeComponent();
            this.metas = metas;

            metasEditable = Metas.Clone(metas);
            DataGrid.ItemsSource = metasEditable.MetaList;
        }

        private void RemoveRow(object sender, RoutedEventArgs e)
        {
            if (metasEditable.MetaList.Count == 0)
            {
                return;
            }
            var index = DataGrid.SelectedIndex;
            if (index >= metasEditable.MetaList.Count)
            {
                return;
            }
            else if (index < 0)
            {
                // With no row selected the index is -1 and the last row goes, so three rows and no
                // selection leave the first two.
                metasEditable.MetaList.RemoveAt(metasEditable.MetaList.Count-1);
                DataGrid.Items.Refresh();

            }
            Meta? meta = (Meta?)DataGrid.SelectedItem;
            if (meta != null)
            {
                metasEditable.MetaList.Remove(meta);
                DataGrid.Items.Refresh();
            }
        }
        private void ResetChanges(object sender, RoutedEventArgs e)
        {
            metasEditable = Metas.Clone(metas);
            // The grid must be rebound because metasEditable now points to a new list, and the
            // grid would otherwise keep showing the old one.
            DataGrid.ItemsSource = metasEditable.MetaList;
        }

        private void SaveChanges(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CreateRow(object sender, RoutedEventArgs e)
        {
            metasEditable.MetaList.Add(new Meta("",""));
            DataGrid.Items.Refresh();
        }
    }
}
