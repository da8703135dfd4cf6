/*
 * Builds a tree of the machine's network devices, grouped by network type, and links each shown
 * device to a plugin map entry, using both a device-support XML file and hardware detection. One
 * shared instance holds the loaded XML, the application path and the lists that InstalledDevices
 * fills. OpenXMLDocument has to succeed first, because tree building, installing and uninstalling
 * all query xDoc. SavePluginMapEntries relies on the hidden-entries list that InstalledDevices
 * creates. Saving turns the tree's contents into plugin priorities and writes the map back through
 * the plugins manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using System.IO;
using System.Xml;


using CommonInterfaces;

namespace CyreZo
{
    /// <summary>
    /// Singleton that keeps the device XML and the results of the last InstalledDevices call
    /// between calls, so a later save works on the same entries that the tree shows.
    /// </summary>
    public class DriverHandler
    {
        /// <summary>
        /// Created once in the static constructor. The private constructor stops other code from
        /// making a second instance, so every caller shares xDoc and the lists.
        /// </summary>
        private static readonly DriverHandler instance;
        /// <summary>
        /// Null until OpenXMLDocument loads a file. Every XPath lookup below reads it, and on null
        /// they log the exception and return null or false.
        /// </summary>
        private XmlDocument xDoc;
        /// <summary>
        /// Map entries the tree does not show (a "*" DeviceID1, or no installed or detected match).
        /// They are kept so SavePluginMapEntries writes them back. Recreated on each
        /// InstalledDevices call.
        /// </summary>
        private PersistentPluginsMapEntries lstPersistentPluginsMapEntries;
        /// <summary>
        /// Set only together with a successful XML load. It is the working directory given to the
        /// helper process for install and uninstall.
        /// </summary>
        private string appPath;
        /// <summary>
        /// Tree paths such as "WLAN\name" (default path separator) of devices placed from hardware
        /// detection. Devices placed only because the XML marks them installed are not recorded
        /// here.
        /// </summary>
        private ArrayList systemDevices;
        /// <summary>
        /// The manager's own map entries as of the last InstalledDevices call. Their Priority
        /// values are overwritten there while the tree is filled.
        /// </summary>
        private PersistentPluginsMapEntries objPersistentPluginsMapEntries;
        static DriverHandler()
        {
            instance = new DriverHandler();
        }
        /// <summary>
        /// Side result of DetectedByMelsatia. It is read right after that method returns true and
        /// keeps its previous value when it returns false.
        /// </summary>
        string strCompleteDeviceName = null;
        private DriverHandler()
        {
        }
        public static DriverHandler Instance
        {
            get { return DriverHandler.instance; }
        }
        public ArrayList SystemDevices
        {
            get { return systemDevices; }
        }

        /// <summary>
        /// Returns true only when supportDriver.xml exists in strAppPath and parses. A missing file
        /// returns false, and a load error is logged and also returns false.
        /// </summary>
        public bool OpenXMLDocument(string strAppPath)
        {
            try
            {
                if (File.Exists(Path.Combine(strAppPath, "supportDriver.xml")))
                {
                    XmlDocument xNewDoc = new XmlDocument();
                    xNewDoc.Load(Path.Combine(strAppPath, "supportDriver.xml"));
                    // Assigned only after Load has finished, so a file that fails to parse leaves
                    // the previously loaded document and path in place.
                    xDoc = xNewDoc;
                    appPath = strAppPath;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                return false;
            }
        }

        /// <summary>
        /// Adds one combo item per GSM/GPRS/EDGE/UMTS device group that is enabled but not yet
        /// installed, showing DispName and carrying the group Id. If no document is loaded, the
        /// lookup returns null and nothing is added.
        /// </summary>
        public void GetSupportedGPRSDevice(FlexComboBox cmbGPRSDevice)
        {
            try
            {
                XmlNodeList xNodes = GPRSDevices(xDoc);
                if (xNodes != null)
                {
                    foreach (XmlNode xInnerNode in xNodes)
                    {
                        // The comparisons are exact and case-sensitive, so "True" does not count.
                        // A group missing one of these attributes throws; the exception is logged
                        // and the loop ends, but items added before it stay in the combo.
                        if (xInnerNode.Attributes["Enabled"].InnerText == "true"
                            && xInnerNode.Attributes["Installed"].InnerText == "false")
                        {
                            FlexListItem item = new FlexListItem(xInnerNode.Attributes["DispName"].InnerText,
                                xInnerNode.Attributes["Id"].InnerText, null, null);
                            cmbGPRSDevice.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
            }
        }
        /// <summary>
        /// Fills tvInstallDev in three steps. First, plugin map entries are placed under their
        /// network type. Second, detected devices that are not in the XML GPRS groups are added
        /// under each type they support. Third, empty type nodes are removed. Entries that cannot
        /// be shown go into lstPersistentPluginsMapEntries.
        /// </summary>
        public void InstalledDevices(TreeView tvInstallDev, PluginsManager objPluginsManager)
        {
            ArrayList arrDevice;
            HardwareDevice device;
            TreeNode node;
            XmlNodeList GprsDevlist = null;
            arrDevice = new ArrayList();
            // Reset on every call, so it only reflects the tree built most recently.
            systemDevices = new ArrayList();
            try
            {
                DevicesUtil.DetectModems(arrDevice);
                DevicesUtil.DetectNetworkAdapters(arrDevice);

                // Drops every detected device whose name contains "WAN". After RemoveAt, i is
                // decremented so the element that shifted into slot i is still checked. Example:
                // with [x WAN, y WAN, z], removing index 0 and setting i to -1 means y is tested
                // next at index 0.
                for (int i = 0; i < arrDevice.Count; i++)
                {
                    device = (HardwareDevice)arrDevice[i];

                    if (device.Name.IndexOf("WAN") > -1)
                    {
                        arrDevice.RemoveAt(i);
                        i--;
                    }
                }
                // Network support flags are set from name substrings. Recognised card modems lose
                // Mobiles and gain GPRS, plus EDGE, UMTS or WLAN depending on which substring
                // matched. Modems whose names match none of these keep the flags the detector gave
                // them.
                for (int k = 0; k < arrDevice.Count; k++)
                {
                    device = (HardwareDevice)arrDevice[k];
                    if (device is PCCardModem)
                    {
                        if (device.Name.IndexOf("Novatel Wireless") > -1)
                        {
                            device.SupportedNetworks.setSupport(NetworkType.Mobiles,
                                false);
                            device.SupportedNetworks.setSupport(NetworkType.GPRS,
                                true);
                            device.SupportedNetworks.setSupport(NetworkType.UMTS,
                                true);

                        }
                        else if (device.Name.IndexOf("Sierra Wireless AirCard") > -1)
                        {
                            device.SupportedNetworks.setSupport(NetworkType.Mobiles,
                                false);
                            device.SupportedNetworks.setSupport(NetworkType.GPRS,
                                true);
                            // EDGE is added only when this card's name also contains "EDGE". The
                            // other flags are the same as for the plain variant.
                            if (device.Name.IndexOf("EDGE") > -1)
                                device.SupportedNetworks.setSupport(NetworkType.EDGE,
                                    true);
                        }
                        else if (device.Name.IndexOf("Sony Ericsson GC79 Wireless Modem") > -1)
                        {
                            device.SupportedNetworks.setSupport(NetworkType.Mobiles,
                                false);
                            device.SupportedNetworks.setSupport(NetworkType.GPRS,
                                true);
                        }
                        else if (device.Name.IndexOf("GPRS+Wireless LAN Modem") > -1)
                        {
                            device.SupportedNetworks.setSupport(NetworkType.Mobiles,
                                false);
                            device.SupportedNetworks.setSupport(NetworkType.GPRS,
                                true);
                        }
                        else if (device.Name.IndexOf("WCM Modem") > -1)
                        {
                            device.SupportedNetworks.setSupport(NetworkType.Mobiles,
                                false);
                            device.SupportedNetworks.setSupport(NetworkType.GPRS,
                                true);
                        }
                        else if (device.Name.IndexOf("Fusion UMTS GPRS WLAN") > -1)
                        {
                            device.SupportedNetworks.setSupport(NetworkType.Mobiles,
                                false);
                            device.SupportedNetworks.setSupport(NetworkType.GPRS,
                                true);
                            device.SupportedNetworks.setSupport(NetworkType.WLAN,
                                true);
                            device.SupportedNetworks.setSupport(NetworkType.UMTS,
                                true);

                        }
                    }
                    else if (device is NetworkAdapter)
                    {
                        // Adapters with "Wireless" or "WLAN" in their name count as WLAN only, and
                        // all others as LAN only. Names starting with the GPRS adapter prefix
                        // below get neither flag, so the second pass does not place them under LAN
                        // or WLAN.
                        if (device.Name.IndexOf("Wireless") >= 0 ||
                            device.Name.IndexOf("WLAN") >= 0)
                        {
                            if (device.Name.StartsWith("Sierra Wireless GPRS Adapter"))
                            {
                                device.SupportedNetworks.setSupport(NetworkType.LAN, false);
                                device.SupportedNetworks.setSupport(NetworkType.WLAN, false);
                            }
                            else
                            {
                                device.SupportedNetworks.setSupport(NetworkType.LAN, false);
                                device.SupportedNetworks.setSupport(NetworkType.WLAN, true);
                            }
                        }
                        else
                        {
                            device.SupportedNetworks.setSupport(NetworkType.LAN, true);
                            device.SupportedNetworks.setSupport(NetworkType.WLAN, false);
                        }
                    }
                }

                // GPRS device groups from the XML. The second pass uses them to skip detected
                // devices that already belong to one of these groups.
                GprsDevlist = GPRSDevices(xDoc);

                objPersistentPluginsMapEntries = objPluginsManager.Mapper.MapEntries;
                lstPersistentPluginsMapEntries = new PersistentPluginsMapEntries();

                // One root node per NetworkType value, None included, in enum order. Roots that
                // end up with no children are removed at the end of the method.
                foreach (NetworkType type in Enum.GetValues(typeof(NetworkType)))
                    tvInstallDev.Nodes.Add(type.ToString());

                int index;

                // First pass. The root whose text equals the entry's network type is found, and
                // the entry is shown there or hidden. The checks are made in this order: DeviceID1
                // installed per XML, DeviceID2 installed, a detected name containing DeviceID1,
                // then one containing DeviceID2. After that, a LAN entry is shown by DeviceID1
                // anyway, and any other entry is hidden.
                try
                {
                    foreach (PersistentPluginsMapEntry plugin in objPersistentPluginsMapEntries)
                    {
                        foreach (TreeNode node1 in tvInstallDev.Nodes)
                        {
                            if (node1.Text == plugin.NetworkTypeOfPlugin.ToString())
                            {
                                // An entry whose DeviceID1 is "*" is never shown and goes straight
                                // to the hidden list.
                                if (plugin.DeviceID1 != "*")
                                    if (IsDeviceInstalled(plugin.DeviceID1))
                                    {
                                        // Under WLAN, a device the XML marks installed is shown by
                                        // its detected full name when some detected name contains
                                        // the id. Other types, or no detected match, show the id
                                        // text itself.
                                        index = FullDeviceNameDetectedByMelsatia(arrDevice, plugin.DeviceID1);
                                        if (index > -1 && (node1.Text == "WLAN"))
                                        {
                                            device = (HardwareDevice)arrDevice[index];
                                            if (device != null)
                                            {
                                                node = new TreeNode(device.Name.Replace("- Packet Scheduler Miniport", ""));
                                                // Priority equals the number of children already
                                                // under this root, so entries shown under one type
                                                // are numbered 0, 1, 2… in the order they are added.
                                                plugin.Priority = node1.Nodes.Count;
                                                node.Tag = plugin;
                                                node1.Nodes.Add(node);
                                            }
                                        }
                                        else
                                        {
                                            node = new TreeNode(plugin.DeviceID1.Replace("- Packet Scheduler Miniport", ""));
                                            plugin.Priority = node1.Nodes.Count;
                                            node.Tag = plugin;
                                            node1.Nodes.Add(node);
                                        }
                                    }
                                    else
                                        if (IsDeviceInstalled(plugin.DeviceID2))
                                        {
                                            index = FullDeviceNameDetectedByMelsatia(arrDevice, plugin.DeviceID2);
                                            if (index > -1 && (node1.Text == "WLAN"))
                                            {
                                                device = (HardwareDevice)arrDevice[index];
                                                if (device != null)
                                                {
                                                    node = new TreeNode(device.Name.Replace("- Packet Scheduler Miniport", ""));
                                                    plugin.Priority = node1.Nodes.Count;
                                                    node.Tag = plugin;
                                                    node1.Nodes.Add(node);
                                                }
                                            }
                                            else
                                            {
                                                node = new TreeNode(plugin.DeviceID2.Replace("- Packet Scheduler Miniport", ""));
                                                plugin.Priority = node1.Nodes.Count;
                                                node.Tag = plugin;
                                                node1.Nodes.Add(node);
                                            }
                                        }

                                        else
                                            if (DetectedByMelsatia(arrDevice, plugin.DeviceID1))
                                            {
                                                // strCompleteDeviceName was set by the
                                                // DetectedByMelsatia call just above. The "- Packet
                                                // Scheduler Miniport" suffix is stripped from every
                                                // displayed name.
                                                node = new TreeNode(strCompleteDeviceName.Replace("- Packet Scheduler Miniport", ""));
                                                plugin.Priority = node1.Nodes.Count;
                                                node.Tag = plugin;
                                                node1.Nodes.Add(node);
                                                systemDevices.Add(node.FullPath);
                                            }
                                            else
                                                if (DetectedByMelsatia(arrDevice, plugin.DeviceID2))
                                                {
                                                    node = new TreeNode(strCompleteDeviceName.Replace("- Packet Scheduler Miniport", ""));
                                                    plugin.Priority = node1.Nodes.Count;
                                                    node.Tag = plugin;
                                                    node1.Nodes.Add(node);
                                                    systemDevices.Add(node.FullPath);
                                                }
                                                else
                                                    if (plugin.NetworkTypeOfPlugin == NetworkType.LAN)
                                                    {
                                                        node = new TreeNode(plugin.DeviceID1.Replace("- Packet Scheduler Miniport", ""));
                                                        plugin.Priority = node1.Nodes.Count;
                                                        node.Tag = plugin;
                                                        node1.Nodes.Add(node);
                                                        systemDevices.Add(node.FullPath);
                                                    }
                                                    else
                                                        lstPersistentPluginsMapEntries.Add(plugin);
                                else
                                    lstPersistentPluginsMapEntries.Add(plugin);
                                // Each entry matches at most one root, so the scan over roots
                                // stops once that root has been handled.
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                }

                // Second pass: devices not listed in the XML GPRS groups are added under every
                // network type they support. A device already shown there from the map is found by
                // the node check below and is not added again.
                try
                {
                    // Detected devices are compared with the XML groups by name prefix in either
                    // direction (see IsDeviceExist).
                    if (arrDevice.Count > 0)
                    {
                        for (int i = 0; i < arrDevice.Count; i++)
                        {
                            device = (HardwareDevice)arrDevice[i];
                            if (!IsDeviceExist(device.Name, GprsDevlist))
                            {
                                foreach (NetworkType type in
                                     Enum.GetValues(typeof(NetworkType)))
                                    if (type != NetworkType.None && device.SupportedNetworks.IsSupported(type))
                                    {
                                        foreach (TreeNode tnode in tvInstallDev.Nodes)
                                        {
                                            if (tnode.Text == type.ToString())
                                            {
                                                if (tnode.Nodes.Count > 0)
                                                {
                                                    bool deviceFound = false;
                                                    foreach (TreeNode node1 in tnode.Nodes)
                                                    {
                                                        // Substring test: a detected name that contains an
                                                        // existing child's text counts as already shown.
                                                        // Example: a child "Card A" matches the device "Card
                                                        // A - Packet Scheduler Miniport", so the stripped
                                                        // name is not added a second time.
                                                        if (device.Name.IndexOf(node1.Text) > -1)
                                                        {
                                                            deviceFound = true;
                                                            break;
                                                        }

                                                    }
                                                    if (!deviceFound)
                                                    {
                                                        // The new entry uses the device name for both ids
                                                        // and the plugin DLL for its type, and its priority
                                                        // is the current child count, which puts it after
                                                        // the existing children.
                                                        PersistentPluginsMapEntry
                                                            objPluginsMapEntry = new
                                                            PersistentPluginsMapEntry(type,
                                                            device.Name, device.Name,
                                                            DeviceDllName(type.ToString()),
                                                            tnode.Text, tnode.Nodes.Count);
                                                        node = new TreeNode(device.Name.Replace("- Packet Scheduler Miniport", ""));
                                                        node.Tag = objPluginsMapEntry;
                                                        tnode.Nodes.Add(node);
                                                        systemDevices.Add(node.FullPath);
                                                    }
                                                }
                                                else
                                                {
                                                    // The root is empty, so this device becomes its
                                                    // first child with priority 0.
                                                    PersistentPluginsMapEntry
                                                        objPluginsMapEntry = new
                                                        PersistentPluginsMapEntry(type,
                                                        device.Name, device.Name,
                                                        DeviceDllName(type.ToString()),
                                                        tnode.Text, 0);
                                                    node = new TreeNode(device.Name.Replace("- Packet Scheduler Miniport", ""));
                                                    node.Tag = objPluginsMapEntry;
                                                    tnode.Nodes.Add(node);
                                                    systemDevices.Add(node.FullPath);
                                                }
                                                break;
                                            }

                                        }
                                    }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                }

                // Removes every root that has no children. Setting i to -1 after a removal
                // restarts the scan from 0, because later roots shift down one index.
                for (int i = 0; i < tvInstallDev.Nodes.Count; i++)
                {
                    if (tvInstallDev.Nodes[i].Nodes.Count == 0)
                    {
                        tvInstallDev.Nodes[i].Remove();
                        i = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
            }
        }
        /// <summary>
        /// Only runs the helper when the XML has a device with exactly this DevIDString in a group
        /// marked installed. Otherwise nothing happens. The helper receives the group Id after "/s
        /// /u".
        /// </summary>
        public void UninstallDevice(string deviceName)
        {
            try
            {
                string deviceId = this.GetDeviceId(deviceName);
                if (deviceId != null)
                    this.RunProcess(appPath, "ZMCfgAsstt.exe", "/s /u " + deviceId);
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
            }
        }
        /// <summary>
        /// deviceId is passed to the helper unchanged after "/s /i", with no XML lookup. Returns
        /// RunProcess's result, or -1 for a null id or an exception.
        /// </summary>
        public int InstallDevice(string deviceId)
        {
            try
            {

                if (deviceId != null)
                    return this.RunProcess(appPath, "ZMCfgAsstt.exe", "/s /i " + deviceId);
                return -1;
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                return -1;
            }

        }
        /// <summary>
        /// Rebuilds the map from the hidden entries plus the entry tagged on every child node, root
        /// by root, and saves it. InstalledDevices must run first, because it creates the hidden
        /// list copied here.
        /// </summary>
        public void SavePluginMapEntries(TreeView tvInstalled,
        PluginsManager objPluginsManager)
        {
            ArrayList mapEntriesListNode = new ArrayList();
            PersistentPluginsMapEntries lstSavedEntries = new PersistentPluginsMapEntries();
            try
            {
                // The hidden entries come first. SaveFinalEntry later renumbers those of each
                // shown type so they follow that type's tree entries.
                lstSavedEntries.AddRange(lstPersistentPluginsMapEntries);
                foreach (TreeNode mainnode in tvInstalled.Nodes)
                {
                    // One list is reused for each root. SaveFinalEntry copies its references into
                    // lstSavedEntries before the next Clear, so the cleared list does not empty
                    // the saved one.
                    mapEntriesListNode.Clear();
                    foreach (TreeNode node in mainnode.Nodes)
                    {
                        mapEntriesListNode.Add((PersistentPluginsMapEntry)node.Tag);
                        // The children of a root are handed over once, at its last child, so a
                        // root with no children triggers no call and its hidden entries keep their
                        // priorities.
                        if (node.Index == mainnode.Nodes.Count - 1)
                            SaveFinalEntry(mainnode.Text, mapEntriesListNode, lstSavedEntries);
                    }
                }
                // Writes every entry's device id, priority and network type to the log at low
                // level before the map is saved.
                GUIFuncLib.ActiveBugsHandler.Log(LogInfoLevel.LogInfoLow, "Status of Persistant PluginMapEntries before Saving PluginMap....", "CyreZo");
                foreach (PersistentPluginsMapEntry ppm in lstSavedEntries)
                    GUIFuncLib.ActiveBugsHandler.Log(LogInfoLevel.LogInfoLow, ppm.DeviceID1 + " Priority=" + ppm.Priority.ToString() + " Network Type " + ppm.NetworkTypeOfPlugin.ToString(), "CyreZo");

                // Each save fills a new list from the hidden entries, so saving again does not
                // append the tree's entries twice.
                objPluginsManager.Mapper.MapEntries = lstSavedEntries;
                // Writes the replaced map entries to the plugins path held by the manager.
                objPluginsManager.Mapper.SavePluginsMap( objPluginsManager.PathOfPlugins);
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
            }
        }
        /// <summary>
        /// Returns the device groups whose DefDispCategory is exactly "GSM/GPRS/EDGE/UMTS Devices",
        /// or null after logging when the query fails, for example when no document is loaded.
        /// </summary>
        private XmlNodeList GPRSDevices(XmlDocument xDoc)
        {
            try
            {
                return xDoc.SelectNodes("//DeviceGroup[@DefDispCategory='GSM/GPRS/EDGE/UMTS Devices']");
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                return null;
            }
        }
        /// <summary>
        /// Gives the entries already in plgList with network type dType priorities continuing after
        /// obj's count, then appends obj's entries with the priorities they already carry. Example:
        /// with two WLAN tree entries and one hidden WLAN entry, the hidden entry gets priority 2,
        /// and the tree entries follow it in the list.
        /// </summary>
        private void SaveFinalEntry(string dType, ArrayList obj, PersistentPluginsMapEntries plgList)
        {
            int arrayCount = obj.Count;
            for (int k = 0; k < plgList.Count; k++)
                if ((plgList[k].NetworkTypeOfPlugin.ToString() == dType))
                {
                    plgList[k].Priority = arrayCount;
                    arrayCount++;
                }
            for (int i = 0; i < obj.Count; i++)
                plgList.Add((PersistentPluginsMapEntry)obj[i]);
        }
        /// <summary>
        /// Maps a network type name to its plugin DLL file. Any name other than WLAN, LAN or DIALUP
        /// gives null, and that null is stored in the entries the second pass creates.
        /// </summary>
        private string DeviceDllName(string ntype)
        {
            if (ntype == "WLAN")
                return "CTW006.Dll";
            else if (ntype == "LAN")
                return "CTW008.Dll";
            else if (ntype == "DIALUP")
                return "CTW003.Dll";
            return null;
        }
        /// <summary>
        /// Starts Filename hidden, with strDrvPath as its working directory, and waits up to 25000
        /// ms. Returns 0 once the wait ends, whether the process exited or the wait timed out, and
        /// returns -1 if starting throws.
        /// </summary>
        private int RunProcess(string strDrvPath, string Filename, string Argument)
        {
            Process ZMCfgAsstt = new Process();
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.Arguments = Argument;
                psi.FileName = Filename;
                psi.WorkingDirectory = strDrvPath;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = true;
                ZMCfgAsstt.StartInfo = psi;

                ZMCfgAsstt.Start();
                ZMCfgAsstt.WaitForExit(25000);
                // Close frees this Process object's resources. It does not stop a helper that is
                // still running after the timeout.
                ZMCfgAsstt.Close();
                return 0;
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                ZMCfgAsstt.Close();
                return -1;
            }
        }
        /// <summary>
        /// True when some Device child of any listed group has a DevIDString and strDevice that are
        /// prefixes of each other, in either direction. Example: "Card A" and "Card A - Packet
        /// Scheduler Miniport" match. A null list gives false.
        /// </summary>
        private bool IsDeviceExist(string strDevice, XmlNodeList devicelist)
        {
            bool retValue = false;
            try
            {
                if (devicelist != null)
                {
                    string devID;
                    foreach (XmlNode device in devicelist)
                        if (device.HasChildNodes)
                        {
                            foreach (XmlNode node in device.ChildNodes)
                            {
                                // A child node without DevIDString throws here. The exception is
                                // logged and the method returns whatever it found before that
                                // point.
                                devID = node.Attributes["DevIDString"].InnerText;
                                if (devID.StartsWith(strDevice))
                                {
                                    retValue = true;
                                    // Break ends only the scan of this group's children, but the
                                    // remaining groups cannot set the result back to false.
                                    break;
                                }
                                else if (strDevice.StartsWith(devID))
                                {
                                    retValue = true;
                                    break;
                                }
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
            }
            return retValue;
        }
        /// <summary>
        /// Returns the device groups whose Installed attribute is exactly "true", or null after
        /// logging when the query fails.
        /// </summary>
        private XmlNodeList GetInstalledDevicesbyMelsatia(XmlDocument xDoc)
        {
            try
            {
                return xDoc.SelectNodes("//DeviceGroup[@Installed='true']");
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                return null;
            }
        }
        /// <summary>
        /// Finds the first Device, in document order, whose DevIDString equals deviceName exactly,
        /// and reports whether its parent group's Installed attribute is "true". A missing node, or
        /// any exception, gives false.
        /// </summary>
        private bool IsDeviceInstalled(string deviceName)
        {
            try
            {
                XmlNode xNode =
                    xDoc.SelectSingleNode("//DeviceGroup//Device[@DevIDString=\"" + deviceName + "\"]");

                if (xNode != null)
                {
                    XmlNode basenode = xNode.ParentNode;
                    if (basenode.Attributes["Installed"].InnerText
                        == "true")
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                return false;
            }
        }
        /// <summary>
        /// Uses the same exact DevIDString lookup as IsDeviceInstalled and returns the parent
        /// group's Id, but only when that group is marked installed. Otherwise it returns null.
        /// </summary>
        private string GetDeviceId(string deviceName)
        {
            try
            {
                XmlNode xNode =
                    xDoc.SelectSingleNode("//DeviceGroup//Device[@DevIDString='" + deviceName + "']");
                if (xNode != null)
                {
                    XmlNode basenode = xNode.ParentNode;
                    if (basenode != null && basenode.Attributes["Installed"].InnerText
                        == "true")
                    {
                        return basenode.Attributes["Id"].InnerText;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                GUIFuncLib.ActiveBugsHandler.Log(ex, "CyreZo");
                return null;
            }
        }

        /// <summary>
        /// Finds the first device whose name contains devName and stores its full name in
        /// strCompleteDeviceName. The device stays in arrDevice, so a card mapped under several
        /// network types is found for each of them.
        /// </summary>
        private bool DetectedByMelsatia(ArrayList arrDevice, string devName)
        {
            bool bFlag = false;
            HardwareDevice device;
            // Case-sensitive substring match in list order. An empty devName is contained in every
            // name, so the first device matches whenever the list is not empty.
            for (int j = 0; j < arrDevice.Count; j++)
            {
                device = (HardwareDevice)arrDevice[j];
                if (device.Name.IndexOf(devName) > -1)
                {
                    strCompleteDeviceName = device.Name;
                    bFlag = true;
                    break;
                }
            }
            return bFlag;
        }

        /// <summary>
        /// Returns the index of the first device whose name contains devName, or -1 if none does.
        /// </summary>
        private int FullDeviceNameDetectedByMelsatia(ArrayList arrDevice, string devName)
        {
            int iFlag = -1;
            HardwareDevice device;
            for (int j = 0; j < arrDevice.Count; j++)
            {
                device = (HardwareDevice)arrDevice[j];
                // The first match wins, so when several detected names contain devName, the one
                // earliest in arrDevice is used. An empty devName returns 0 for a non-empty list.
                if (device.Name.IndexOf(devName) > -1)
                {
                    iFlag = j;
                    break;
                }
            }
            return iFlag;
        }
    }
}
