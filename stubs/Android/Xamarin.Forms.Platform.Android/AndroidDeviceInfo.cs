// Stand-in for the device information of Xamarin.Forms' Android platform (Device.Info): a phone
// in portrait, 1080 x 1920 pixels at 2.625 pixels per unit.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidDeviceInfo : DeviceInfo
    {
        private const double Density = 2.625;

        public AndroidDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / Density, PixelScreenSize.Height / Density);

        public override double ScalingFactor => Density;
    }
}
