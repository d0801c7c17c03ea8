using ClickSnap.Deals.Models;
using ClickSnap.Shared.Api;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Services;
using System;
using System.Collections.Generic;
using ClickSnap.Upload.ViewModels;
using ClickSnap.Upload.Models;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ClickSnap.Shared.Api.Models.Deals;
using System.Linq;
using System.Threading.Tasks;
using ClickSnap.SignInJoin.Models;
using ClickSnap.Shared.Extensions;
using ClickSnap.Shared.Helpers;
using ClickSnap.Shared.ViewModels;
using ClickSnap.Shared.Api.Models.ClickSnap.Login;
using ClickSnap.Shared.Views;

namespace ClickSnap.Upload.Views
{
	public partial class SelectOfferPage : BaseContentPage
	{
        #region ctor

        public SelectOfferPage(IApiStaticContentService staticApi, IApiDealsService service, IDialogService dialogs)
		{
            InitializeComponent();

            BindingContext = new ReceiptUploadModel { DealQuantities = new Dictionary<int, int>(), FilePaths = new List<MediaFile>() };

            Deals = new List<DealModel>();

            ApiDealsService = service;
            dialogService = dialogs;
            staticContentService = staticApi;
        }

        #endregion

        #region Members

        protected readonly IApiDealsService ApiDealsService;
        private readonly IDialogService dialogService;
        private readonly IApiStaticContentService staticContentService;
        protected RetailerSelectorView selectedRetailer;
        protected DaySelectorView selectedDate;
        private bool populatingDeals;
        protected bool initialized;
        private IList<DealModel> dealList;
        protected double DaysHeight;

        #endregion

        #region Properties

        /// <summary>
        /// The list of available deals.
        /// </summary>
        /// <value>The deals.</value>
        public IList<DealModel> Deals
		{
			get { return dealList; }
		    protected set { dealList = value; }
		}

        /// <summary>
        /// Gets the receipt upload model.
        /// </summary>
        /// <value>The receipt upload model.</value>
		public ReceiptUploadModel ViewModel
		{
			get { return (ReceiptUploadModel)BindingContext; }
		}

		/// <summary>
		/// Gets or sets the selected retailer.
		/// </summary>
		/// <value>The selected retailer.</value>
		public RetailerSelectorView SelectedRetailer 
		{ 
			get 
			{
				return selectedRetailer; 
			}
			set 
			{
				selectedRetailer = value;
				// An empty RetailerId means no retailer is selected.
				ViewModel.RetailerId = value != null
                    ? value.Model.RetailerId
					: string.Empty;

				OnPropertyChanged(nameof(SelectedRetailer));
			}
		}

        /// <summary>
        /// Gets or sets the selected date.
        /// </summary>
        /// <value>The selected date.</value>
        public DaySelectorView SelectedDate
        { 
            get 
            {
                return selectedDate; 
            }
            set 
			{
				selectedDate = value;
				// DateTime.MinValue means no receipt date is selected.
				ViewModel.ReceiptDate = value != null
                    ? value.Date
					: DateTime.MinValue;

	            OnPropertyChanged(nameof(SelectedDate));
            }
        }

        /// <summary>
        /// Gets a flag for the toolbar item to be visible or hidden.
        /// </summary>
        /// <value><c>true</c> if toolbar item to be visible; otherwise, <c>false</c>.</value>
        public bool IsNextToolbarButtonVisible
        {
            get { return ToolbarItems.Count > 0; }
            set
            {
                // Setting this rebuilds the toolbar: true leaves a single Next item, false leaves
                // it empty.
                ToolbarItems.Clear();
	            if (value) 
                {
		            ToolbarItems.Add(new ToolbarItem(
                        AppResources.ToolbarButtonTitleNext,
                        null,
                        HandleNextButtonAction,
                        ToolbarItemOrder.Primary,
                        0));
	            }
	            OnPropertyChanged(nameof(IsNextToolbarButtonVisible));
            }
        }

		/// <summary>
		/// Gets or sets a flag indicating whether the page is sufficiently initialized.
		/// </summary>
		/// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
		public bool Initialized
		{
			get 
			{
				return initialized;
			}
			set 
			{
				initialized = value;
				OnPropertyChanged(nameof(Initialized));
			}
		}

        #endregion

		#region Methods

		#region Life cycle

		/// <summary>
		/// Raises the appearing event.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (!Initialized)
			{
				// If there are no deals or no retailers, the page is marked initialized and left
				// empty. It will not try to load them again on a later appearance.
				if (ApiDealsService.CachedDeals == null 
                    || ApiDealsService.CachedDeals.Count <= 0
                    || ApiDealsService.CachedRetailers == null 
                    || ApiDealsService.CachedRetailers.Count <= 0)
				{
                    Initialized = true;
                    return;
				}

				Deals = ApiDealsService.CachedDeals;

				// Retailers are listed in ascending Ordinal order.
				foreach (var retailer in ApiDealsService.CachedRetailers.OrderBy(r => r.Ordinal))
				{
					var sel = new RetailerSelectorView(retailer);
					sel.SelectionHandler += Retailer_SelectionHandler;
					RetailersLayout.Children.Add(sel);
				}

				// Builds seven day choices, from today back to six days ago, all at midnight local
				// time. This matches the day filter in PopulateDeals.
				for (var i = 0; i < 7; i++) 
                {
					var day = new DaySelectorView(DateTime.Now.Date.AddDays(-i));
					day.SelectionHandler += Day_SelectionHandler;
					DaysLayout.Children.Add(day);
				}
				Initialized = true;
			}
		}

		#endregion

        #region Handlers

        /// <summary>
        /// Handles the retailer selection.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event argument though basically empty.</param>
        public void Retailer_SelectionHandler(object sender, EventArgs e)
        {
            if (populatingDeals)
            {
                return;
            }

            var retailer = (RetailerSelectorView)sender;
            var anim = new Animation();

            foreach (var ui in RetailersLayout.Children)
            {
                var child = ui as RetailerSelectorView;
                if (child != null && child != sender)
                {
                    child.Selected = false;

                    // SelectedRetailer still holds the previous choice at this point. If nothing
                    // was selected before, the other retailers collapse. If one was selected, the
                    // retailer is being changed or deselected, so they expand again.
                    if (SelectedRetailer == null)
                    {
                        anim.Add(0, 1, child.HideAnimation());
                    }
                    else
                    {
                        anim.Add(0, 1, child.ShowAnimation());
                    }
                }
            }

            // The sender's own Selected flag decides whether this tap selects or deselects the
            // retailer.
            SelectedRetailer = retailer.Selected ? retailer : null;

            // Don't show next button when retailer selected.            
            IsNextToolbarButtonVisible = false;

            if (SelectedRetailer == null)
            {
                anim.Add(0, 1, DaysGroup.CollapseAnimation());
                anim.Add(0, 1, OffersGroup.CollapseAnimation());
            }
            else
            {
                anim.Add(0, 1, DaysGroup.ExpandAnimation());
            }

            // Animate now!
            anim.Commit(this, nameof(OnAppearing), 1, 500, Easing.CubicOut, ClearDaySelection);
        }

        /// <summary>
        /// Handles the day selection.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event argument though basically empty.</param>
        public async void Day_SelectionHandler(object sender, EventArgs e)
        {
            if (populatingDeals)
            {
                return;
            }

            var day = (DaySelectorView) sender;
            var anim = new Animation();

            foreach (var ui in DaysLayout.Children)
            {
                var child = ui as DaySelectorView;
                if (child != null && child != sender)
                {
                    child.Selected = false;
                    // As with retailers, SelectedDate still holds the previous day here, and it
                    // decides whether the other days collapse or expand.
                    if (SelectedDate == null)
                    {
                        anim.Add(0, 1, child.HideAnimation());
                    }
                    else
                    {
                        anim.Add(0, 1, child.ShowAnimation());
                    }
                }
            }

            SelectedDate = day.Selected ? day : null;
            IsNextToolbarButtonVisible = SelectedDate != null;

            // On Android, the day animation is committed right away, before the offers load, and
            // the offers group is expanded or hidden directly. On other platforms, the offers
            // animation joins the same animation and is committed once at the end.
            if (Device.RuntimePlatform == Device.Android)
            {
                anim.Commit(this, nameof(OnAppearing), 1, 500, Easing.CubicOut);
            }

            // Old offers are cleared before each new day is handled, so deselecting a day leaves
            // the offers list empty.
            ClearChildren();

            if (SelectedDate != null)
            {
                await PopulateDeals();

                if (Device.RuntimePlatform == Device.Android)
                {
                    OffersGroup.ExpandWithoutAnimation();
                }
                else
                {
                    anim.Add(0, 1, OffersGroup.ExpandAnimation());
                }
            }
            else
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    OffersGroup.IsExpanded = false;
                    OffersGroup.HeightRequest = 0;
                }
                else
                {
                    anim.Add(0, 1, OffersGroup.CollapseAnimation());
                }
            }

            if (Device.RuntimePlatform != Device.Android)
            {
                anim.Commit(this, nameof(OnAppearing), 1, 500, Easing.CubicOut);
            }
        }

		private void ClearChildren()
		{
			var childCount = OffersLayout.Children.Count;
			if (childCount > 0)
			{
				// Keep the header view at index 0.
				var childIndex = childCount - 1;

				// Continue while there is a valid childIndex available.
				while (childIndex > 0)
				{
					OffersLayout.Children.RemoveAt(childIndex);
					childIndex = childIndex - 1;
				}
			}
		}

        /// <summary>
        /// Clears the day selection.
        /// </summary>
        /// <param name="finalValue">The animation's final value.</param>
        /// <param name="cancelled">Whether the animation was cancelled.</param>
        protected void ClearDaySelection(double finalValue, bool cancelled)
        {
            foreach (var child in DaysLayout.Children) {
                var day = child as DaySelectorView;
                // The selected day is skipped here because it is cleared below through
                // SelectedDate, which also resets ReceiptDate on the view model.
                if (day != null && day != SelectedDate)
                {
                   day.Show();
                }
            }
            if (SelectedDate != null)
            {
                SelectedDate.Selected = false;
                SelectedDate = null;
            }
        }

        /// <summary>
        /// Populates the deals.
        /// </summary>
        /// <returns>The deals.</returns>
        protected async Task PopulateDeals()
        {
            // This reads SelectedRetailer.Model, so the method expects a retailer to be
            // selected before it is called.
            if (SelectedRetailer.Model == null)
            {
                return;
            }

            populatingDeals = true;

            if (Device.RuntimePlatform == Device.Android)
            {
                dialogService.ShowLoading("Loading offers...");
            }

            // The matching deals are filtered and their views are built off the main thread. Only
            // the finished stack is handed back to be added to the layout.
            // The day is read here, as the retailer animation's end may clear SelectedDate while
            // the filter runs.
            var date = SelectedDate.Date;
            var offers = await Task.Run(() =>
            {
                var deals = Deals
                    .Where(d => d.DealRetailers.Contains(SelectedRetailer.Model.RetailerId))
                    .Where(d => d.StartTime.Date <= date && d.EndTime.Date >= date)
                    .Where(d => d.MaxReceiptRedemptions > 0)
                    .OrderBy(d => d.Ordinal);

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                foreach (var deal in deals)
                {
                    stack.Children.Add(new OfferSelectorView(deal));
                }

                return stack;
            });

            // populatingDeals is reset only after the offer list is attached on the main thread.
            // Until then, retailer and day taps are ignored, so a second tap can't start another
            // population that would add a duplicate list.
            populatingDeals = await Device.InvokeOnMainThreadAsync(() =>
            {
                OffersLayout.Children.Add(offers);
                return false;
            });

            if (Device.RuntimePlatform == Device.Android)
            {
                dialogService.HideLoading();
            }
        }

        protected void HandleNextButtonAction()
		{
			// These writes go straight into the model's DealQuantities, which is emptied first so
			// that only the offers selected now are carried forward.
			var offersProcessed = ViewModel.DealQuantities;
			offersProcessed.Clear();

            // The offers list is the only StackLayout child of OffersLayout, because the header at
            // index 0 is a ContentView. PopulateDeals adds it and ClearChildren removes it.
            var offersWithValues = OffersLayout.Children.Where(child => child is StackLayout).FirstOrDefault();

            if (offersWithValues != null)
            {
                var offerViews = (offersWithValues as StackLayout).Children;
                foreach (var view in offerViews)
                {
                    var offer = view as OfferSelectorView;
                    // Only active offers with a positive quantity are carried forward, and only if
                    // their DealId parses as an int. The quantity is stored under that id, so
                    // duplicate ids keep the last one.
                    if (offer == null || !offer.Selected || offer.SelectedQuantity <= 0) continue;
                    int offerId;
                    if (!int.TryParse(offer.Deal.DealId, out offerId)) continue;
                    offersProcessed[offerId] = offer.SelectedQuantity;
                }
            }

			// The page moves on to the upload step only when at least one offer has been recorded.
			// Otherwise, tapping Next does nothing.
			if (offersProcessed.Count > 0)
			{
                Navigation.PushAsync(new UploadSourcePage(staticContentService, dialogService, ViewModel));
			}
		}

		#endregion

        #endregion
	}
}
