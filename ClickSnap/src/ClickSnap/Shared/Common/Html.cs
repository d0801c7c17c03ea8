/*
 * Format string that wraps {0}, the body markup, after a stylesheet link.
 */
namespace ClickSnap.Shared.Common
{
    public struct Html
    {
        public static readonly string HtmlFormat = "<link rel = \"stylesheet\" type =\"text/css\" href=\"styles.css\"><body>{0}</body>";
    }
}
