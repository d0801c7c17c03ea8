/*
 * Shows a page with an upgrade button that opens a store URL chosen by the running platform.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ClickSnap.Shared.Common;

namespace ClickSnap.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientDeprecatedPage : BaseContentPage
    {
        public ClientDeprecatedPage()
        {
            InitializeComponent();
            // UpgradeButton is assigned by InitializeComponent, so the handler must be attached
            // after that call.
            UpgradeButton.Clicked += UpgradeButton_Clicked;
        }

        protected async void UpgradeButton_Clicked(object sender, EventArgs e)
        {
            string url = Urls.ITunesUrl;

            // Only an Android action is supplied, so every other platform keeps the iTunes URL.
            Device.OnPlatform(Android: () =>
            {
                url = Urls.GooglePlayUrl;
            });
            
            Device.OpenUri(new Uri(url));
        }
    }
}
