// Stand-in for Android.OS.Build: the device's maker, product and model. The device here is this
// machine running the Android stand-in, so the product names the machine's processor.
using System.Runtime.InteropServices;

namespace Android.OS
{
    public static class Build
    {
        public static string Manufacturer => "StandIn";

        public static string Product => "standin_" + RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant();

        public static string Model => "Device Screen";
    }
}
