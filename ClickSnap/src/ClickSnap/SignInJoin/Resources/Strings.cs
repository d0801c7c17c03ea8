namespace ClickSnap.SignInJoin.Resources
{
    /// <summary>
    /// UI texts of the sign-in pages.
    /// </summary>
    public static partial class Strings
    {
        public static string Forgot => "Send";
    }
}
