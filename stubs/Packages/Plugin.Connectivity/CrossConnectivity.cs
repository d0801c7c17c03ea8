// Stand-in for the Plugin.Connectivity package (a device part): a setting says whether the
// device is online. Online by default; CLICKSNAP_OFFLINE=1 starts it offline.
using System;

namespace Plugin.Connectivity
{
    public class Connectivity
    {
        public bool IsConnected { get; set; } = Environment.GetEnvironmentVariable("CLICKSNAP_OFFLINE") != "1";
    }

    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }
}
