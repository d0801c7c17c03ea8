/*
 * App store page addresses for iOS and Android, kept as fixed strings.
 */
namespace ClickSnap.Shared.Common
{
    public struct Urls
    {
        public static readonly string ITunesUrl = "http://itunes.com/apps/tormenix";
        public static readonly string GooglePlayUrl = "https://play.google.com/store/apps/details?id=com.tormenix.apps.tormenixandroid";
    }
}
