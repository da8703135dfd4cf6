namespace CommonInterfaces
{
    /// <summary>
    /// The kinds of network a device can connect to, in the order the device tree shows them.
    /// </summary>
    public enum NetworkType
    {
        None,
        LAN,
        WLAN,
        DIALUP,
        GPRS,
        EDGE,
        UMTS,
        Mobiles
    }

    public enum LogInfoLevel
    {
        LogInfoLow
    }
}
