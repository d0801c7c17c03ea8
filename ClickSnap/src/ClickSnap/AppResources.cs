namespace ClickSnap
{
    /// <summary>
    /// UI texts of toolbar buttons.
    /// </summary>
    public static class AppResources
    {
        public static readonly string ToolbarButtonTitleNext = "Next";
        public static readonly string AccountBalanceSignOut = "Sign Out";
    }
}
