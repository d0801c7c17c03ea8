// Stand-in for the obfuscator's hidden strings and data (not decoded here): GetString gives the
// id's digits and GetInt/GetDouble the id as a number; no text or value is recovered.
namespace ApiServices
{
    internal static class ResourceStrings
    {
        public static string GetString(int id) => id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    internal static class ResourceData
    {
        public static int GetInt(int id) => id;

        public static double GetDouble(int id) => id;
    }

    /// <summary>The obfuscator's stream decompressor: not available, it decodes nothing.</summary>
    internal static class t
    {
        public static void a(System.IO.Stream input, System.IO.Stream output)
        {
            throw new System.NotSupportedException();
        }
    }
}
