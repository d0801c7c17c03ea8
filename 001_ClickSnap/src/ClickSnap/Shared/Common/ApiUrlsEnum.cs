namespace ClickSnap.Shared.Common
{
    public enum ApiUrlsEnum
    {
        Normal,
        Secure
    }
}
