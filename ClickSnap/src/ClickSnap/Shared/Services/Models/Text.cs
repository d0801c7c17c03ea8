/*
 * Turns a TextNames value into the UI text shown for it, with one switch case per named member.
 */
namespace ClickSnap.Shared.Services.Models
{
    public enum TextNames
    {
        DealsFilters,
        MainFavourites
    }

    /// <summary>
    /// The UI texts named by TextNames.
    /// </summary>
    public static class Text
    {
        public static string Get(TextNames name)
        {
            switch (name)
            {
                case TextNames.DealsFilters:
                    return "Filters";
                case TextNames.MainFavourites:
                    return "Favourites";
                default:
                    // An undefined value such as (TextNames)5 has no member name, so this returns
                    // "5".
                    return name.ToString();
            }
        }
    }
}
