/*
 * Declares an empty internal helper class with no members.
 */
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ClickSnap.Droid.Rendering
{
    internal class RenderingHelper
    {
    }
}
