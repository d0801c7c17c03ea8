/*
 * Base page for menu-level screens: on iOS it keeps content inside the safe area and shows the
 * logo image as the navigation bar title; on other platforms it adds nothing to BaseContentPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

// ReSharper disable once CheckNamespace
namespace ClickSnap.Shared.Views
{
    public class BaseMenuContentPage : BaseContentPage
    {
        public BaseMenuContentPage()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                On<iOS>().SetUseSafeArea(true);
                Xamarin.Forms.NavigationPage.SetTitleIcon(this, "navigationbar_title_logo.png");
            }
        }
    }
}
