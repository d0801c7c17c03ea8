/*
 * Shows a list of deals from a DealsPageViewModel and lets the user filter it by retailer or open
 * a deal's detail page. Items load when the page appears with no deals and no load running. While
 * the page is visible, join, login, logout and consent messages empty the deal and retailer lists
 * and start a fresh load. The load command's state events drive IsBusy and stop the
 * pull-to-refresh spinner. The retailer filter opens as a modal page, which closes after a
 * retailer is picked or the favourites item clears the filter.
 */
using ClickSnap.Shared.Services.Models;
using ClickSnap.Deals.Models;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Main.Models;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.Views;
using ClickSnap.SignInJoin.Models;
using ClickSnap.SignInJoin.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Deals.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DealsPage : BaseMenuContentPage
    {
        #region Model

        /// <summary>
        /// Gets the model on the page
        /// </summary>
        DealsPageViewModel Model
        {
            get => BindingContext as DealsPageViewModel;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor.
        /// </summary>
        public DealsPage(DealsPageViewModel model)
        {
            InitializeComponent();

            TheListView.ItemTemplate = new DataTemplate(typeof(DealViewCell));

            // Model reads BindingContext, so this assignment must come before any use of Model
            // below, or those lines will throw.
            BindingContext = model;

            // The handler reads TheListView.SelectedItem instead of the event arguments.
            TheListView.ItemTapped += SelectedDealChanged;

            Model.Navigation = Navigation;

            // Every load, including those started by ResetPage and OnAppearing, reports its state
            // through StateChanged.
            Model.LoadItemsCommand.Executing += StateChanged;

            // An empty title is shown on the back button of pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, "");

            // Although labelled with the filters text, this item runs OnToolbarItem, which goes to
            // receipt upload.
            ToolbarItems.Add(new ToolbarItem(Text.Get(TextNames.DealsFilters), Text.Get(TextNames.DealsFilters), OnToolbarItem, ToolbarItemOrder.Secondary, 0));
        }

        #endregion

        #region Methods

        private void StateChanged(CommandStateType state)
        {
            // IsBusy is true only in the Executing state; any other state clears it, which lets
            // OnAppearing start a later load.
            Model.IsBusy = state == CommandStateType.Executing;

            switch (state)
            {
                case CommandStateType.Completed:
                    // Stops the list's pull-to-refresh indicator once loading finishes.
                    TheListView.EndRefresh();
                    break;
            }
        }

        /// <summary>
        /// Subscribes to events
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            IsEnabled = true;
            // These subscriptions live only while the page is visible, matching the unsubscribes
            // in OnDisappearing.
            MessagingCenter.Subscribe<EmptyMessageModel>(this, MessageNames.UserGaveConsents, ConsentGiven);
            MessagingCenter.Subscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserJoined, UserChanged);
            MessagingCenter.Subscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserLoggedIn, UserChanged);
            MessagingCenter.Subscribe<MessageModel<bool>>(this, MessageNames.UserLoggedOut, UserChanged);

            // Loads only when no load is running and the list is null or empty; returning from a
            // deal page with, say, 10 deals keeps them without reloading.
            if (Model == null || Model.IsBusy || (Model.Deals != null && Model.Deals.Count > 0))
                return;
            Model.LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// Unsubscribes from events
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<MessageModel<bool>>(this, MessageNames.UserLoggedOut);
            MessagingCenter.Unsubscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserLoggedIn);
            MessagingCenter.Unsubscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserJoined);
            MessagingCenter.Unsubscribe<EmptyMessageModel>(this, MessageNames.UserGaveConsents);
        }

        /// <summary>
        /// Join and login send a session payload and logout sends a bool, so each payload type
        /// needs its own overload.
        /// </summary>
        private void UserChanged(MessageModel<UserSessionModel> message)
        {
            ResetPage();
        }

        private void UserChanged(MessageModel<bool> message)
        {
            ResetPage();
        }

        private void ResetPage()
        {
            // New empty collections replace the old ones, so deals and retailers from the previous
            // user or consent state are gone before the reload.
            Model.Deals = new System.Collections.ObjectModel.ObservableCollection<DealModel>();
            Model.Retailers = new System.Collections.ObjectModel.ObservableCollection<RetailerModel>();
            
            Model.LoadItemsCommand.Execute(null);
        }

        private void ConsentGiven(EmptyMessageModel message)
        {
            ResetPage();
        }

        /// <summary>
        /// Click event when a deal item is tapped.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Parameters.</param>
        public async void SelectedDealChanged(object sender, EventArgs e)
        {
            DealModel  item = TheListView.SelectedItem as DealModel;

            if (item != null)
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    // The loaded retailer list is passed with the deal to the detail page.
                    await Navigation.PushAsync(new DealPage(item, Model.Retailers), true);

                    // Clearing the selection after navigation removes the tapped row's highlight.
                    TheListView.SelectedItem = null;
                }); 
            }
        }

        /// <summary>
        /// Handles a clicked event for the filter button
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Parameters.</param>
        public async void Handle_Clicked(object sender, EventArgs e)
        {
            // Nothing opens until retailers have been loaded, because the filter page lists them.
            if (Model.Retailers != null && Model.Retailers.Count > 0)
            {
                RetailerFilterPageViewModel model = new RetailerFilterPageViewModel(Model.Retailers, Model.SelectedRetailer);

                RetailerFilterPage page = new RetailerFilterPage(model);
                page.RetailerChanged += RetailerChanged;

                // Wrapping the page in a navigation page gives the modal a bar that can show the
                // favourites toolbar item.
                BaseNavigationPage navigationPage = new BaseNavigationPage(page);

                navigationPage.BarTextColor = Color.White;

                navigationPage.ToolbarItems.Add(new ToolbarItem()
                {
                    Text = Text.Get(TextNames.MainFavourites),
                    Command = new Command(HandleFavouritesClicked)
                });

                await Navigation.PushModalAsync(navigationPage, true);
            }
        }

        /// <summary>
        /// Called when a retailer has been chosen on the filter page
        /// </summary>
        private async void RetailerChanged(object sender, EventArgs e)
        {
            // With any other kind of argument, the current selection is left unchanged, but the
            // modal still closes.
            if (e is RetailerChangedEventArgs retailerArgs)
            {
                Model.SelectedRetailer = retailerArgs.Retailer;
            }

            await Navigation.PopModalAsync(true);
        }

        /// <summary>
        /// Handles the favourites click on the filter page.
        /// </summary>
        private async void HandleFavouritesClicked()
        {
            await ShowAllRetailersAsync();
        }

        /// <summary>
        /// Clears the retailer filter on the UI thread.
        /// </summary>
        private async Task ShowAllRetailersAsync()
        {
            // Both the property change and the modal pop run on the main thread.
            await Device.InvokeOnMainThreadAsync(ClearRetailerAsync);
        }

        /// <summary>
        /// Clears the selected retailer and closes the filter page.
        /// </summary>
        private async Task ClearRetailerAsync()
        {
            // Setting the selection to null before the pop means the list shows all retailers when
            // the filter page closes.
            Model.SelectedRetailer = null;

            await Navigation.PopModalAsync(true);
        }

        /// <summary>
        /// Handles the toolbar item click.
        /// </summary>
        private async void OnToolbarItem()
        {
            await HandleCamera();
        }

        /// <summary>
        /// Called when camera has been clicked 
        /// </summary>
        protected async Task HandleCamera()
        {
            // Does nothing until at least one deal has loaded.
            if (Model.Deals == null ||
                Model.Deals.Count <= 0)
                return;

            // Navigation goes through the app's master page menu instead of this page's own
            // navigation stack.
            await App.Instance.MasterPage.Navigate(MenuItemType.ReceiptUpload);
        }

        #endregion
    }
}
