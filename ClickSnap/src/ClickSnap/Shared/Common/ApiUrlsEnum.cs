namespace ClickSnap.Shared.Common
{
    public enum ApiUrlsEnum
    {
        Normal,
        Secure,
        // The services below use the secure address, as every kind but Normal does.
        ClickSnap,
        Services,
        ApiUsersService
    }
}
