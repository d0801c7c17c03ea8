/*
 * Base for standalone pages, deriving straight from ContentPage rather than from the menu base: it
 * repeats the iOS safe-area and title-logo setup and gives each page its own TapLock through the
 * ITapLock interface.
 */
using Xamarin.Forms;
using ClickSnap.Shared.Extensions;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

// ReSharper disable once CheckNamespace
namespace ClickSnap.Shared.Views
{
    public class BaseSingleContentPage : ContentPage, ITapLock
    {
        #region Fields

        private TapLock _tapLock;

        #endregion //Fields

        #region Properties

        public TapLock TapLock
        {
            get => _tapLock;
            set => _tapLock = value;
        }

        #endregion //Properties

        public BaseSingleContentPage()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                On<iOS>().SetUseSafeArea(true);
                Xamarin.Forms.NavigationPage.SetTitleIcon(this, "navigationbar_title_logo.png");
            }

            // Created after the platform setup so every instance starts with a lock; the setter
            // stays public, so callers can swap it.
            TapLock = new TapLock();
        }
    }
}
