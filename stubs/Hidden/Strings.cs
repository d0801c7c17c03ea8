// Stand-in for the obfuscator's hidden string members (Strings._NNNNN): each gives its id's
// digits; no text is recovered.
namespace ClickSnap.SignInJoin.Resources
{
    public static partial class Strings
    {
        public static string _16324 => "16324";
    }
}
