// Stand-in for Android.Support.V4.Content.Res.ResourcesCompat (the support library): loads a
// drawable from the given resources.
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content.Res
{
    public static class ResourcesCompat
    {
        public static Drawable GetDrawable(Resources res, int id, Resources.Theme theme)
        {
            return res.GetDrawable(id, theme);
        }
    }
}
