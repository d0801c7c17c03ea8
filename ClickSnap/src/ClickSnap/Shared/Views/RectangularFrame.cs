/*
 * A Frame subclass adding a bindable integer BorderRadius that defaults to 0, binds one-way by
 * default and has no change callback.
 */
using Xamarin.Forms;

namespace ClickSnap.Shared.Views
{
    public class RectangularFrame : Frame
    {
        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(RectangularFrame), 0, BindingMode.OneWay);

        public RectangularFrame() { }

        public int BorderRadius
        {
            get => (int)GetValue(BorderRadiusProperty);
            set => SetValue(BorderRadiusProperty, value);
        }
    }
}
