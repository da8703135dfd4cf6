using System.Collections.Generic;

namespace CommonInterfaces
{
    /// <summary>
    /// The set of network types one device supports; empty at first.
    /// </summary>
    public class NetworkTypes
    {
        private readonly List<NetworkType> supported = new List<NetworkType>();

        public void setSupport(NetworkType type, bool isSupported)
        {
            supported.Remove(type);
            if (isSupported)
                supported.Add(type);
        }

        public bool IsSupported(NetworkType type)
        {
            return supported.Contains(type);
        }
    }
}
