using Xamarin.Forms;

namespace ClickSnap.Shared.Fontello
{
    /// <summary>
    /// The arrow icons of the app's icon set, as image sources.
    /// </summary>
    public static class FontelloService
    {
        public static ImageSource AngleUp => "angle_up.png";

        public static ImageSource AngleDown => "angle_down.png";

        public static ImageSource AngleRight => "angle_right.png";
    }
}
