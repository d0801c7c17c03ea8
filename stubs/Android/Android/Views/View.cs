// Stand-in for Android.Views.View and ViewGroup: a native view's context, resources, background
// and text alignment. Nothing is drawn here; the values are kept for whoever reads them.
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context?.Resources;

        public Drawable Background { get; set; }

        public TextAlignment TextAlignment { get; set; } = TextAlignment.Inherit;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context)
            : base(context)
        {
        }
    }

    public enum TextAlignment
    {
        Inherit = 0,
        ViewStart = 5,
    }

    [System.Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Left = 3,
    }
}
