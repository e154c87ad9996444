/*
 * Declares the app's named routed UI commands as static fields. Each has a display text, a command
 * name and CustomCommands as owner type, so menus and bindings can share one instance per action.
 */
using System.Windows.Input;

namespace GroundhogApp.Commands
{
    public class CustomCommands
    {
        /// <summary>
        /// A routed command does nothing on its own; it only acts where a CommandBinding handles
        /// its Executed event.
        /// </summary>
        public static RoutedUICommand AddConnector = new("Add connector", "AddConnector", typeof(CustomCommands));
        public static RoutedUICommand AddMap = new("Add map", "AddMap", typeof(CustomCommands));
        public static RoutedUICommand Preferences = new("Preferences", "Preferences", typeof(CustomCommands));
        public static RoutedUICommand AxisColorCoding = new("Axis color coding", "AxisColorCoding", typeof(CustomCommands));
        public static RoutedUICommand AttachedDataPoints = new("Attached data points", "AttachedDataPoints", typeof(CustomCommands));
        public static RoutedUICommand SampleMetadata = new("Sample metadata", "SampleMetadata", typeof(CustomCommands));
        public static RoutedUICommand EditConnectors = new("Edit connectors", "EditConnectors", typeof(CustomCommands));
        public static RoutedUICommand Help = new("Help", "Help", typeof(CustomCommands));
        public static RoutedUICommand About = new("About", "About", typeof(CustomCommands));
    }
}
