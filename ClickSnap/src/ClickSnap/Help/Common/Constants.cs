namespace ClickSnap.Help.Common
{
    /// <summary>
    /// The help pages' UI texts.
    /// </summary>
    public static class Constants
    {
        public static readonly string TitleHelp = "Help";
    }
}
