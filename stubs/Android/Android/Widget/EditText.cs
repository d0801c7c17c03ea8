// Stand-in for Android.Widget.TextView and EditText: a text field's text, hint and gravity, as the
// entry renderer keeps them in step with its Entry.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context)
            : base(context)
        {
        }

        public string Text { get; set; }

        public string Hint { get; set; }

        public GravityFlags Gravity { get; set; } = GravityFlags.NoGravity;
    }

    public class EditText : TextView
    {
        public EditText(Context context)
            : base(context)
        {
        }
    }
}
