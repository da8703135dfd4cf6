/*
 * Declares one plugin-map row and a list type of such rows. PluginsMapper reads and writes the
 * list as PluginsMap.xml with XmlSerializer. That is why each row has a parameterless constructor
 * and public read/write properties.
 */
using System.Collections.Generic;

namespace CommonInterfaces
{
    /// <summary>
    /// One row of the plugin map: a device, its network type, the plugin that serves it and its priority.
    /// </summary>
    public class PersistentPluginsMapEntry
    {
        private NetworkType networkTypeOfPlugin;
        /// <summary>
        /// The tests read DeviceID1 as the device's name; a saved row may hold * here instead.
        /// </summary>
        private string deviceID1;
        private string deviceID2;
        private string pluginDll;
        private string category;
        /// <summary>
        /// Position among rows of one network type: the tests expect 0 for the first device and 1
        /// for the next.
        /// </summary>
        private int priority;

        /// <summary>
        /// For XmlSerializer, which reads the saved map.
        /// </summary>
        public PersistentPluginsMapEntry()
        {
        }
        public PersistentPluginsMapEntry(NetworkType networkTypeOfPlugin, string deviceID1, string deviceID2,
            string pluginDll, string category, int priority)
        {
            this.networkTypeOfPlugin = networkTypeOfPlugin;
            this.deviceID1 = deviceID1;
            this.deviceID2 = deviceID2;
            this.pluginDll = pluginDll;
            this.category = category;
            this.priority = priority;
        }
        /// <summary>
        /// XmlSerializer only writes and reads back public read/write members, so dropping a setter
        /// would drop that value from PluginsMap.xml.
        /// </summary>
        public NetworkType NetworkTypeOfPlugin
        {
            get { return networkTypeOfPlugin; }
            set { networkTypeOfPlugin = value; }
        }
        public string DeviceID1
        {
            get { return deviceID1; }
            set { deviceID1 = value; }
        }
        public string DeviceID2
        {
            get { return deviceID2; }
            set { deviceID2 = value; }
        }
        public string PluginDll
        {
            get { return pluginDll; }
            set { pluginDll = value; }
        }
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
    }

    /// <summary>
    /// A named list type so one XmlSerializer handles the whole map; its order is the order written
    /// to the file.
    /// </summary>
    public class PersistentPluginsMapEntries : List<PersistentPluginsMapEntry>
    {
    }
}
