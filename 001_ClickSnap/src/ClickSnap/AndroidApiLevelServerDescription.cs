namespace ClickSnap
{
    /// <summary>
    /// Called when the app resumes. Neither its name nor its caller says what work it did, so it
    /// does none.
    /// </summary>
    public static class AndroidApiLevelServerDescription
    {
        public static void HandleOnResume()
        {
        }
    }
}
