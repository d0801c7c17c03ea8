/*
 * Base page that sets shared navigation-bar looks in its constructor and gives each instance its
 * own TapLock through ITapLock.
 */
using ClickSnap.Shared.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace ClickSnap.Shared.Views
{
    public class BaseContentPage : ContentPage, ITapLock
    {
        public BaseContentPage()
        {
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The safe area keeps page content clear of the notch and the home indicator.
                On<iOS>().SetUseSafeArea(true);
                Xamarin.Forms.NavigationPage.SetTitleIcon(this, "logo.png");
            }
            TapLock = new TapLock();
        }

        public TapLock TapLock { get; set; }
    }
}
