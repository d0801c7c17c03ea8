/*
 * A BoxView whose width tracks an integer Progress percentage of its parent's width. The bindable
 * property's change callback recalculates WidthRequest each time Progress changes.
 */
using Xamarin.Forms;

namespace ClickSnap.Shared.Views
{
    public class ProgressBox : BoxView
    {
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(int), typeof(ProgressBox), 0, BindingMode.OneWay, null, ProgressChanged);

        public int Progress
        {
            get => (int)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public ProgressBox() { }

        protected static void ProgressChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var progress = (int)newValue;
            var progressBox = (ProgressBox)bindable;

            // Get the parent of the VisualElement
            if (progressBox.Parent is VisualElement visualElement)
                if (visualElement.Width > 0)
                    progressBox.WidthRequest = visualElement.Width * (progress / 100.0);
        }
    }
}
