// Part of the device screen (a stand-in for the device's display): what a web view shows of its
// HTML, as lines of text, and the links in it.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace DeviceScreen
{
    internal static class HtmlText
    {
        private static readonly Regex Hidden = new Regex(@"<(script|style|head|title)\b[^>]*>.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Comment = new Regex(@"<!--.*?-->", RegexOptions.Singleline);
        private static readonly Regex LineBreak = new Regex(@"<br\s*/?>|</(p|div|li|tr|h[1-6]|ul|ol|table|blockquote)\s*>|<(p|div|tr|h[1-6]|ul|ol|table|blockquote)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex ListItem = new Regex(@"<li\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Link = new Regex(@"<a\b[^>]*?\bhref\s*=\s*(""(?<href>[^""]*)""|'(?<href>[^']*)'|(?<href>[^\s>]+))[^>]*>(?<text>.*?)</a\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Tag = new Regex(@"<[^>]*>", RegexOptions.Singleline);
        private static readonly Regex Spaces = new Regex(@"[ \t\f\v\u00a0]+");

        /// <summary>The text of the HTML, one line per block, without empty lines.</summary>
        public static IReadOnlyList<string> Lines(string html)
        {
            var text = Hidden.Replace(Comment.Replace(html ?? string.Empty, string.Empty), string.Empty);
            text = text.Replace("\r", " ").Replace("\n", " ");
            text = ListItem.Replace(text, "\n- ");
            text = LineBreak.Replace(text, "\n");
            text = Tag.Replace(text, string.Empty);
            return WebUtility.HtmlDecode(text)
                .Split('\n')
                .Select(line => Spaces.Replace(line, " ").Trim())
                .Where(line => line.Length > 0 && line != "-")
                .ToList();
        }

        /// <summary>The links of the HTML: their text and address.</summary>
        public static IReadOnlyList<(string Text, string Href)> Links(string html)
        {
            return Link.Matches(html ?? string.Empty)
                .Select(m => (Text: string.Join(" ", Lines(m.Groups["text"].Value)), Href: WebUtility.HtmlDecode(m.Groups["href"].Value.Trim())))
                .Where(l => l.Href.Length > 0 && !l.Href.StartsWith("#"))
                .ToList();
        }
    }
}
