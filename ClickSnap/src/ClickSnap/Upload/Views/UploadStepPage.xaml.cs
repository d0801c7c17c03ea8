/*
 * Gates an upload step on sign-in state: each time the page appears it sets IsAuthenticated from
 * whether a current user session exists, and the button handler uses that flag to choose between
 * the sign-in screen and the offer-selection page.
 */
using System;
using CommonServiceLocator;
using ClickSnap.Shared.Api;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Upload.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadStepPage : ContentPage
    {
        public bool IsAuthenticated
        {
            get
            {
                return authenticated;
            }
            set
            {
                authenticated = value;
                OnPropertyChanged(nameof(IsAuthenticated));
            }
        }

        /// <summary>
        /// Starts true, so the page shows its signed-in state until OnAppearing first checks the
        /// session.
        /// </summary>
        protected bool authenticated = true;

        public UploadStepPage()
        {
            InitializeComponent();

            // The page is its own binding context, so the XAML binds straight to IsAuthenticated.
            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            IsAuthenticated = ClickSnap.Shared.Models.UserSessionModel.Current != null;
        }

        protected async void Handle_Clicked(object sender, EventArgs e)
        {
            var apiDeals = ServiceLocator.Current.GetInstance<IApiDealsService>();

            if (!IsAuthenticated)
            {
                await App.Instance.MasterPage.Navigate(ClickSnap.Main.Models.MenuItemType.SignIn);
            }
            else if ((apiDeals != null) && (apiDeals.CachedDeals != null) && (apiDeals.CachedDeals.Count > 0) && (apiDeals.CachedRetailers != null) && (apiDeals.CachedRetailers.Count > 0))
            {
                // A signed-in tap does nothing unless the deals service has both cached deals and
                // cached retailers.
                await Navigation.PushAsync(ServiceLocator.Current.GetInstance<SelectOfferPage>(), false);
            }
        }
    }
}
