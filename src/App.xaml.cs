/*
 * Shows a warning box for a fixed set of I/O, argument and load, save, image and stack exceptions
 * reaching the WPF dispatcher, then marks them handled; any other exception stays unhandled.
 */
using System;
using System.Windows;
using CoreLibrary;


namespace GroundhogApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The is checks also match subclasses of each listed type.
            if (e.Exception is System.IO.IOException
                || e.Exception is ArgumentException
                || e.Exception is LoadException
                || e.Exception is SaveException
                || e.Exception is ImageReadException
                || e.Exception is StackWriteException 
                || e.Exception is StackDeleteException)
            {
                MessageBox.Show($"An exception just occurred: {e.Exception.Message}",
                    "Exception!", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Marking it handled lets the application keep running.
                e.Handled = true;
            }
            else
            {
                // Unhandled dispatcher exceptions end the application.
                e.Handled = false;
            }
        }
    }
}
