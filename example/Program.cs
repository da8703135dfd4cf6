/*
 * Loads the supported-cards list from an app folder, given as the first argument or else the
 * program's own folder, then prints three things: the cards that can still be installed, the
 * installed devices grouped by network type with their priorities, and the system devices. The
 * device tree is built with a PluginsManager for the same folder. That one tree and manager are
 * passed to SavePluginMapEntries, so a save writes the tree exactly as it was printed.
 */
using System;
using System.Windows.Forms;
using CommonInterfaces;
using CyreZo;

namespace Example
{
    /// <summary>
    /// Does a device page's part: Example.exe [app folder] [install &lt;group id&gt; | uninstall &lt;device name&gt; | save]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The app folder is where supportDriver.xml and PluginsMap.xml are looked for.
            string appFolder = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory;
            DriverHandler handler = DriverHandler.Instance;
            Console.WriteLine("Supported cards list loaded: " + handler.OpenXMLDocument(appFolder));

            FlexComboBox cards = new FlexComboBox();
            handler.GetSupportedGPRSDevice(cards);
            Console.WriteLine("Cards that can be installed:");
            foreach (FlexListItem card in cards.Items)
                Console.WriteLine("  " + card.Text + " (" + card.Value + ")");

            TreeView tree = new TreeView();
            PluginsManager pluginsManager = new PluginsManager(appFolder);
            handler.InstalledDevices(tree, pluginsManager);
            Console.WriteLine("Installed devices, by network type, with their priorities:");
            foreach (TreeNode type in tree.Nodes)
            {
                Console.WriteLine("  " + type.Text);
                foreach (TreeNode device in type.Nodes)
                    Console.WriteLine("    " + ((PersistentPluginsMapEntry)device.Tag).Priority + " " + device.Text);
            }
            Console.WriteLine("System devices:");
            foreach (string path in handler.SystemDevices)
                Console.WriteLine("  " + path);

            // The command must come after the folder, so a folder has to be given before any
            // command is seen; an unknown word only lists.
            string command = args.Length > 1 ? args[1] : null;
            if (command == "install")
                Console.WriteLine("InstallDevice returned " + handler.InstallDevice(args[2]));
            else if (command == "uninstall")
                handler.UninstallDevice(args[2]);
            else if (command == "save")
                handler.SavePluginMapEntries(tree, pluginsManager);
        }
    }
}
