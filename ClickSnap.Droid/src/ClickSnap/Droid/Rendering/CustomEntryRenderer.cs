/*
 * Restyles the native Android text field behind each Forms Entry once the base renderer has
 * created it, giving it the EntryBackground drawable and start-aligned, left-gravity text.
 */
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ClickSnap.Droid.Rendering
{
    internal class CustomEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // No styling happens when the base renderer has not created a native control.
            if (Control != null)
            {
                // Passing a null theme loads the drawable without resolving theme attributes.
                Control.Background = Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.EntryBackground, null);
                Control.TextAlignment = Android.Views.TextAlignment.ViewStart;
                Control.Gravity = Android.Views.GravityFlags.Left;
            }
        }
    }
}
