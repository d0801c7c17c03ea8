using System;

namespace ClickSnap.Shared.Common
{
    /// <summary>
    /// Both platforms use the same host. The secure base is that host plus a trailing "secure/"
    /// segment. The environment variable CLICKSNAP_API_URL, when set, replaces the host's address
    /// (for example "http://127.0.0.1:5080/").
    /// </summary>
    public struct ApiUrls
    {
        private static readonly string AddressSetting = Environment.GetEnvironmentVariable("CLICKSNAP_API_URL");

        public static readonly string iOS_ApiFmcgUrl = AddressSetting ?? "https://apimanagementvehy5ccb972.azure-api.net/";
        public static readonly string iOS_ApiSecureFmcgUrl = AddressSetting != null ? AddressSetting + "secure/" : "https://apimanagementvehy5ccb972.azure-api.net/secure/";

        public static readonly string Android_ApiFmcgUrl = AddressSetting ?? "https://apimanagementvehy5ccb972.azure-api.net/";
        public static readonly string Android_ApiSecureFmcgUrl = AddressSetting != null ? AddressSetting + "secure/" : "https://apimanagementvehy5ccb972.azure-api.net/secure/";
    }
}
