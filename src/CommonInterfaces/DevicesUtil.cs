using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace CommonInterfaces
{
    /// <summary>
    /// Detects the devices that Windows lists in the registry's device classes.
    /// </summary>
    public static class DevicesUtil
    {
        private const string ClassKey = @"SYSTEM\CurrentControlSet\Control\Class\";
        private const string ModemClass = "{4D36E96D-E325-11CE-BFC1-08002BE10318}";
        private const string NetworkAdapterClass = "{4D36E972-E325-11CE-BFC1-08002BE10318}";

        /// <summary>
        /// A modem whose MatchingDeviceId starts with PCMCIA\ is a PC card; any other is a dial-up modem.
        /// </summary>
        public static void DetectModems(ArrayList devices)
        {
            foreach (RegistryKey key in DeviceKeys(ModemClass))
            {
                string name = (string)key.GetValue("DriverDesc");
                string matchingDeviceId = key.GetValue("MatchingDeviceId", "").ToString();
                if (matchingDeviceId.StartsWith(@"PCMCIA\", StringComparison.OrdinalIgnoreCase))
                    devices.Add(new PCCardModem(name));
                else
                {
                    HardwareDevice modem = new HardwareDevice(name);
                    modem.SupportedNetworks.setSupport(NetworkType.DIALUP, true);
                    devices.Add(modem);
                }
            }
        }

        public static void DetectNetworkAdapters(ArrayList devices)
        {
            foreach (RegistryKey key in DeviceKeys(NetworkAdapterClass))
                devices.Add(new NetworkAdapter((string)key.GetValue("DriverDesc")));
        }

        /// <summary>
        /// The class's device subkeys that have a DriverDesc, in name order; none when the class key is missing.
        /// </summary>
        private static IEnumerable<RegistryKey> DeviceKeys(string deviceClass)
        {
            using (RegistryKey classKey = Registry.LocalMachine.OpenSubKey(ClassKey + deviceClass))
            {
                if (classKey == null)
                    yield break;
                string[] names = classKey.GetSubKeyNames();
                Array.Sort(names, StringComparer.Ordinal);
                foreach (string name in names)
                    using (RegistryKey key = classKey.OpenSubKey(name))
                    {
                        if (key != null && key.GetValue("DriverDesc") != null)
                            yield return key;
                    }
            }
        }
    }
}
