namespace ClickSnap.Shared.Converters
{
    public static class BooleanExtensions
    {
        /// <summary>
        /// 1 for true, 0 for false, as the API takes flags.
        /// </summary>
        public static int Boolean2Int(this bool value) => value ? 1 : 0;
    }
}
