/*
 * Tests DriverHandler against a registry and files that each test rebuilds. The constructor clears
 * HKLM\SYSTEM, writes the card list and copies the ZMCfgAsstt.exe helper into a fresh app folder,
 * then loads the list. Tests add modem and adapter subkeys, build a TreeView, render it to one
 * string and compare. Install and uninstall are checked through the arguments the helper appends
 * to its log. Parallel runs are off because tests share the registry, the current directory and
 * DriverHandler.Instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonInterfaces;
using CyreZo;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test gets its own app folder (supportDriver.xml, plugin map, helper log) and its own devices in
    /// a registry folder of the test run's own.
    /// </summary>
    public class DriverHandlerTests
    {
        /// <summary>
        /// These class keys must match the ones DevicesUtil reads, or the added devices go unseen.
        /// </summary>
        private const string ClassKey = @"SYSTEM\CurrentControlSet\Control\Class\";
        private const string Modems = "{4D36E96D-E325-11CE-BFC1-08002BE10318}";
        private const string Adapters = "{4D36E972-E325-11CE-BFC1-08002BE10318}";
        /// <summary>
        /// GC79, WCM and OFF share this category; LAN1 has another.
        /// </summary>
        private const string Category = "DefDispCategory='GSM/GPRS/EDGE/UMTS Devices'";
        /// <summary>
        /// Each group covers one filter case: GC79 is enabled and not installed, WCM is installed,
        /// OFF is disabled and LAN1 has another category. WCM's Installed='true' is also what the
        /// uninstall test needs.
        /// </summary>
        private const string SupportDriverXml = "<Drivers>"
            + "<DeviceGroup Id='GC79' DispName='Sony Ericsson GC79' " + Category + " Enabled='true' Installed='false'>"
            + "<Device DevIDString='Sony Ericsson GC79 Wireless Modem'/></DeviceGroup>"
            + "<DeviceGroup Id='WCM' DispName='WCM card' " + Category + " Enabled='true' Installed='true'>"
            + "<Device DevIDString='WCM Modem'/></DeviceGroup>"
            + "<DeviceGroup Id='OFF' DispName='Disabled card' " + Category + " Enabled='false' Installed='false'/>"
            + "<DeviceGroup Id='LAN1' DispName='Other category' DefDispCategory='LAN' Enabled='true' Installed='false'/>"
            + "</Drivers>";
        /// <summary>
        /// xUnit makes a new instance per test, so this initializer gives each test a fresh folder.
        /// </summary>
        private readonly string appFolder = NewFolder();
        /// <summary>
        /// Counter for device subkey names, so DevicesUtil's ordinal sort returns devices in the
        /// order they were added.
        /// </summary>
        private int devices;

        static DriverHandlerTests()
        {
            // Runs once before any instance, so every registry call in the run goes to a new
            // folder of its own.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        public DriverHandlerTests()
        {
            // With throwOnMissingSubKey false, the first test doesn't fail on an empty registry;
            // later tests drop the devices added earlier.
            Registry.LocalMachine.DeleteSubKeyTree("SYSTEM", false);
            File.WriteAllText(Path.Combine(appFolder, "supportDriver.xml"), SupportDriverXml);
            // Mono looks the helper's bare name up in the current folder and runs it in the app folder.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(DriverHandlerTests).Assembly.Location), "ZMCfgAsstt.exe"), Path.Combine(appFolder, "ZMCfgAsstt.exe"));
            Environment.CurrentDirectory = appFolder;
            // Each test starts with the four groups loaded, and a failed load fails at setup.
            Assert.True(DriverHandler.Instance.OpenXMLDocument(appFolder));
        }

        [Fact]
        public void OpenXMLDocument_ReturnsFalseForAFolderWithoutTheList()
        {
            // A new folder has no supportDriver.xml.
            Assert.False(DriverHandler.Instance.OpenXMLDocument(NewFolder()));
        }

        [Fact]
        public void GetSupportedGPRSDevice_ListsEnabledCardsNotYetInstalled()
        {
            FlexComboBox combo = new FlexComboBox();
            DriverHandler.Instance.GetSupportedGPRSDevice(combo);

            // Assert.Single fails if OFF, WCM or LAN1 got in; ToString gives the display name and
            // Value gives the group Id.
            FlexListItem item = (FlexListItem)Assert.Single(combo.Items);
            Assert.Equal("Sony Ericsson GC79 / GC79", item + " / " + item.Value);
        }

        [Fact]
        public void InstalledDevices_ShowsEachDeviceUnderItsNetworkTypes()
        {
            // The lower-case pcmcia prefix still makes a PC card because DevicesUtil compares it
            // ignoring case.
            AddDevice(Modems, "Sierra Wireless AirCard 775 EDGE Modem", @"pcmcia\sierra-775");
            AddDevice(Modems, "Standard 56000 bps Modem", @"MDMGEN56");
            AddDevice(Adapters, "Intel PRO/Wireless 2200BG Network Connection", @"PCI\VEN_8086");
            AddDevice(Adapters, "Realtek RTL8139 Family PCI Fast Ethernet NIC", @"PCI\VEN_10EC");
            AddDevice(Adapters, "WAN Miniport (PPTP)", "ms_pptpminiport");

            // The expected text puts the EDGE card under both GPRS and EDGE, the plain modem under
            // DIALUP and the adapters under LAN and WLAN. It has no node for the WAN Miniport, and
            // each device sits first in its type, at priority 0.
            Assert.Equal("LAN: Realtek RTL8139 Family PCI Fast Ethernet NIC=0; "
                + "WLAN: Intel PRO/Wireless 2200BG Network Connection=0; DIALUP: Standard 56000 bps Modem=0; "
                + "GPRS: Sierra Wireless AirCard 775 EDGE Modem=0; EDGE: Sierra Wireless AirCard 775 EDGE Modem=0",
                Render(Show()));
            // Five matches the five device nodes above; entries take the form type\name, as the
            // Contains check shows.
            Assert.Equal(5, DriverHandler.Instance.SystemDevices.Count);
            Assert.Contains(@"EDGE\Sierra Wireless AirCard 775 EDGE Modem", DriverHandler.Instance.SystemDevices.Cast<string>());
        }

        [Fact]
        public void InstalledDevices_SortsCardsByNameAndLeavesOutListedCards()
        {
            AddDevice(Modems, "Acme GPRS PC Card", @"PCMCIA\ACME");
            AddDevice(Modems, "Sierra Wireless AirCard 750 Modem", @"PCMCIA\SIERRA");
            AddDevice(Modems, "Fusion UMTS GPRS WLAN Modem", @"PCMCIA\FUSION");
            AddDevice(Modems, "Sony Ericsson GC79 Wireless Modem", @"PCMCIA\GC79");
            AddDevice(Adapters, "Sierra Wireless GPRS Adapter", @"ROOT\SIERRA");

            // No node is expected for the GC79 card, whose name matches a DevIDString in
            // SupportDriverXml, nor for the adapter. The Fusion card is second under GPRS, so its
            // priority there is 1.
            Assert.Equal("WLAN: Fusion UMTS GPRS WLAN Modem=0; "
                + "GPRS: Sierra Wireless AirCard 750 Modem=0, Fusion UMTS GPRS WLAN Modem=1; "
                + "UMTS: Fusion UMTS GPRS WLAN Modem=0; Mobiles: Acme GPRS PC Card=0",
                Render(Show()));
        }

        [Fact]
        public void SavePluginMapEntries_SavesTheTreeOrderAfterTheHiddenEntries()
        {
            AddDevice(Adapters, "Realtek RTL8139 Family PCI Fast Ethernet NIC", @"PCI\VEN_10EC");
            AddDevice(Adapters, "Broadcom NetXtreme Gigabit Ethernet", @"PCI\VEN_14E4");
            AddDevice(Modems, "Sierra Wireless AirCard 775 EDGE Modem", @"PCMCIA\SIERRA");
            PluginsManager manager = new PluginsManager(appFolder);
            // A row with * ids saved before the tree is built: Render never shows it, yet the
            // saved map keeps it first.
            manager.Mapper.MapEntries.Add(new PersistentPluginsMapEntry(NetworkType.LAN, "*", "*", "CTW008.Dll", "LAN", 0));
            manager.Mapper.SavePluginsMap(appFolder);
            TreeView tree = Show();
            // LAN starts as Realtek, then Broadcom, in add order; moving the second node to the
            // front puts Broadcom first.
            TreeNode lan = tree.Nodes[0];
            TreeNode second = lan.Nodes[1];
            lan.Nodes.Remove(second);
            lan.Nodes.Insert(0, second);

            DriverHandler.Instance.SavePluginMapEntries(tree, new PluginsManager(appFolder));
            // A second save of the same tree writes the same map.
            DriverHandler.Instance.SavePluginMapEntries(tree, new PluginsManager(appFolder));

            PersistentPluginsMapEntries saved = new PluginsManager(appFolder).Mapper.MapEntries;
            // Five rows after two saves: the * row, the LAN nodes in their new order, then the
            // Sierra card once per node (GPRS, EDGE). The second save did not add rows.
            Assert.Equal(new[] { "*", "Broadcom NetXtreme Gigabit Ethernet", "Realtek RTL8139 Family PCI Fast Ethernet NIC",
                "Sierra Wireless AirCard 775 EDGE Modem", "Sierra Wireless AirCard 775 EDGE Modem" }, saved.Select(entry => entry.DeviceID1));
            // The hidden row is expected at priority 2, while the two shown LAN rows hold 0 and 1.
            Assert.Equal(2, saved[0].Priority);
            // A tree rebuilt from the saved map shows the moved order, Broadcom=0 and Realtek=1.
            Assert.Equal("LAN: Broadcom NetXtreme Gigabit Ethernet=0, Realtek RTL8139 Family PCI Fast Ethernet NIC=1; "
                + "GPRS: Sierra Wireless AirCard 775 EDGE Modem=0; EDGE: Sierra Wireless AirCard 775 EDGE Modem=0", Render(Show()));
        }

        [Fact]
        public void InstallDevice_RunsTheHelperWithTheGroupId()
        {
            // 0 is the helper's exit code; a null group Id gives -1 and leaves no line in the log.
            Assert.Equal(0, DriverHandler.Instance.InstallDevice("GC79"));
            Assert.Equal(-1, DriverHandler.Instance.InstallDevice(null));

            Assert.Equal(new[] { "/s /i GC79" }, HelperRuns());
        }

        [Fact]
        public void UninstallDevice_RunsTheHelperOnlyForAnInstalledGroup()
        {
            // GC79 is listed as not installed, so its device name runs nothing. WCM Modem belongs
            // to the installed WCM group, and the helper gets that group's Id, not the device
            // name.
            DriverHandler.Instance.UninstallDevice("Sony Ericsson GC79 Wireless Modem");
            DriverHandler.Instance.UninstallDevice("WCM Modem");

            Assert.Equal(new[] { "/s /u WCM" }, HelperRuns());
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        private void AddDevice(string deviceClass, string name, string matchingDeviceId)
        {
            // D4 pads the counter to four digits, so 7 becomes 0007 and ordinal order equals add
            // order.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ClassKey + deviceClass + @"\" + (devices++).ToString("D4")))
            {
                key.SetValue("DriverDesc", name);
                key.SetValue("MatchingDeviceId", matchingDeviceId);
            }
        }

        private TreeView Show()
        {
            TreeView tree = new TreeView();
            // A new PluginsManager reads PluginsMap.xml afresh, so a tree built after a save
            // reflects that save.
            DriverHandler.Instance.InstalledDevices(tree, new PluginsManager(appFolder));
            return tree;
        }

        private static string Render(TreeView tree)
        {
            // Gives "Type: name=priority, ...; ..."; a node Tag that isn't a
            // PersistentPluginsMapEntry throws InvalidCastException.
            return string.Join("; ", tree.Nodes.Cast<TreeNode>().Select(type => type.Text + ": " + string.Join(", ",
                type.Nodes.Cast<TreeNode>().Select(node => node.Text + "=" + ((PersistentPluginsMapEntry)node.Tag).Priority))));
        }

        private string[] HelperRuns()
        {
            string log = Path.Combine(appFolder, "ZMCfgAsstt.log");
            // With no log the helper never ran, so an empty array is returned rather than
            // throwing.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }
    }
}
