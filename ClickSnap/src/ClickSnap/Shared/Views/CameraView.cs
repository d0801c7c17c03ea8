/*
 * View with one bindable Camera property that defaults to Rear and binds two-way, so changes made
 * on the view flow back to the source.
 */
using Xamarin.Forms;

namespace ClickSnap.Shared.Views
{
    public class CameraView : View
    {
        public static readonly BindableProperty CameraProperty = BindableProperty.Create(nameof(Camera), typeof(CameraDevice), typeof(CameraView), CameraDevice.Rear, BindingMode.TwoWay);

        public CameraView() { }

        public CameraDevice Camera
        {
            get { return (CameraDevice)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }
    }
}
