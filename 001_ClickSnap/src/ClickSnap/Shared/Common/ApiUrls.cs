namespace ClickSnap.Shared.Common
{
    /// <summary>
    /// Both platforms use the same host. The secure base is that host plus a trailing "secure/"
    /// segment.
    /// </summary>
    public struct ApiUrls
    {
        public static readonly string iOS_ApiFmcgUrl = "https://apimanagementvehy5ccb972.azure-api.net/";
        public static readonly string iOS_ApiSecureFmcgUrl = "https://apimanagementvehy5ccb972.azure-api.net/secure/";

        public static readonly string Android_ApiFmcgUrl = "https://apimanagementvehy5ccb972.azure-api.net/";
        public static readonly string Android_ApiSecureFmcgUrl = "https://apimanagementvehy5ccb972.azure-api.net/secure/";
    }
}
