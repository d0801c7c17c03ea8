namespace ClickSnap
{
    /// <summary>
    /// Called by App.OnResume when the app comes back to the foreground; it does no work.
    /// </summary>
    public static class AndroidApiLevelServerDescription
    {
        public static void HandleOnResume()
        {
        }
    }
}
