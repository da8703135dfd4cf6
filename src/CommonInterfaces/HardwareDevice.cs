namespace CommonInterfaces
{
    public class HardwareDevice
    {
        private string name;
        private readonly NetworkTypes supportedNetworks = new NetworkTypes();

        public HardwareDevice(string name)
        {
            this.name = name;
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public NetworkTypes SupportedNetworks
        {
            get { return supportedNetworks; }
        }
    }

    /// <summary>
    /// A PC card modem: a mobile network card until its name tells which networks it supports.
    /// </summary>
    public class PCCardModem : HardwareDevice
    {
        public PCCardModem(string name)
            : base(name)
        {
            SupportedNetworks.setSupport(NetworkType.Mobiles, true);
        }
    }

    /// <summary>
    /// A network adapter: it supports nothing until it is sorted into LAN or WLAN.
    /// </summary>
    public class NetworkAdapter : HardwareDevice
    {
        public NetworkAdapter(string name)
            : base(name)
        {
        }
    }
}
