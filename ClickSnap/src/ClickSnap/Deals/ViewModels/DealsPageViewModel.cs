/*
 * Backs a deals page: when the device is online it fetches deals, then either sends a signed-in
 * user who still owes consent to a modal consent page or keeps the result and shows the currently
 * active deals. LoadItemsCommand runs LoadDeals, which stores the fetched wrapper in the data
 * field. FilterDeals reads that field on each load and each time the selected retailer changes,
 * and it also rewrites FilterText as a side effect. Errors from the command become a connectivity
 * alert.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using ClickSnap.Deals.Views;
using Plugin.Connectivity;
using ClickSnap.Deals.Models;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.Services;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ClickSnap.Shared.Api;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.ViewModels;
using ClickSnap.SignInJoin.Models;
using ClickSnap.SignInJoin.Views;
using ClickSnap.SignInJoin.ViewModels;

namespace ClickSnap.Deals.ViewModels
{
	public class DealsPageViewModel : BasePageViewModel
	{
		public string FilterText
		{
			get
			{
				return filterText;
			}
			set
			{
				filterText = value;
				OnPropertyChanged("FilterText");
			}
		}

		public ObservableCollection<DealModel> Deals
		{
			get
			{
				return deals;
			}
			set
			{
				deals = value;
				OnPropertyChanged("Deals");
			}
		}

		public ObservableCollection<RetailerModel> Retailers
		{
			get
			{
				return retailers;
			}
			set
			{
				retailers = value;
				OnPropertyChanged("Retailers");
			}
		}

		public DealModel SelectedDeal
		{
			get
			{
				return selectedDeal;
			}
			set
			{
				selectedDeal = value;
				OnPropertyChanged("SelectedDeal");
			}
		}

		/// <summary>
		/// Setting this re-filters and replaces Deals at once; null means no retailer filter.
		/// </summary>
		public RetailerModel SelectedRetailer
		{
			get
			{
				return selectedRetailer;
			}
			set
			{
				selectedRetailer = value;
				// Update filtered items depending on the selected retailer
				Deals = FilterDeals(value);
				OnPropertyChanged("SelectedRetailer");
			}
		}

		protected readonly IApiDealsService ApiDealsService;
		protected readonly IApiUsersService ApiUsersService;
		protected readonly ISessionService SessionService;
		protected readonly IApiConsentsService ApiConsentsService;
		protected readonly IDialogService DialogService;
		protected readonly ClickSnap.Shared.Api.Models.Services.IApiStaticContentService ApiStaticContentService;

		/// <summary>
		/// Created on first access; the constructor touches it to attach the error handler, so the
		/// same instance is reused afterwards.
		/// </summary>
		public RelayCommand LoadItemsCommand
		{
			get { return loadItemsCommand ?? (loadItemsCommand = new RelayCommand(ExecuteLoadItemsCommand)); }
		}

		/// <summary>
		/// Last wrapper accepted by LoadDeals; FilterDeals reads it and nothing else sets it.
		/// </summary>
		protected DealsWrapperModel data;
		protected DealModel selectedDeal;
		protected RetailerModel selectedRetailer;
		protected ObservableCollection<DealModel> deals = new ObservableCollection<DealModel>();
		protected ObservableCollection<RetailerModel> retailers = new ObservableCollection<RetailerModel>();
		protected string filterText = "Searched 123 deals";
		protected RelayCommand loadItemsCommand;

		public DealsPageViewModel(IApiDealsService deals, IApiUsersService users, ISessionService session,
			IApiConsentsService consents, IDialogService dialogs, ClickSnap.Shared.Api.Models.Services.IApiStaticContentService staticApi)
		{
			this.ApiDealsService = deals;
			this.ApiUsersService = users;
			this.SessionService = session;
			this.ApiConsentsService = consents;
			this.DialogService = dialogs;
			this.ApiStaticContentService = staticApi;
			this.LoadItemsCommand.Error += LoadItemsCommand_Error;
		}

		/// <summary>
		/// Pushes the consent page modally inside its own NavigationPage and passes along the
		/// wrapper just fetched.
		/// </summary>
		async void needsToLoadConsents(DealsWrapperModel wrapper)
		{
			// Force consent if there is no information on the device or if we lost the user's session
			var vm = new ConsentsViewModel(ApiUsersService, SessionService, ApiConsentsService, DialogService, ApiStaticContentService, wrapper);
			await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ConsentsPage(vm)), true);
		}

		async Task LoadDeals()
		{
			// Offline means no request is made and Deals keeps its current contents.
			if (!CrossConnectivity.Current.IsConnected)
			{
				DialogService.ShowNoInternetMessage();
				return;
			}
			this.Deals?.Clear();
			var data = await ApiDealsService.GetDealsAsync();
			if (data != null)
			{
				// A signed-in user with a consent still required or prompted goes to the consent
				// page. In that case this.data is not stored, so the list stays empty.
				if (SessionService.IsUserLoggedIn() &&
					(data.ZalmevoTermsConditionsAndPrivacyRequired == true ||
					data.ClicksnapGdprConsentRequired == true ||
					data.MarketingConsentPrompt == true))
				{
					// Show a consent page if the user did not enter his or her details
					Device.BeginInvokeOnMainThread(() => needsToLoadConsents(data));
				}
				else 
				{
					// User is fine, continue
					this.data = data;
					// Reapplies the current retailer selection to the new data.
					Deals = FilterDeals(SelectedRetailer);
					// Retailers are listed alphabetically by name.
					Retailers = new ObservableCollection<RetailerModel>(from r in this.data.Retailers orderby r.RetailerName select r);
				}
			}
		}

		/// <summary>
		/// DealId is a string, so the number is compared as text: 42 matches only a DealId of
		/// exactly "42". Returns null when nothing matches or Deals is null.
		/// </summary>
		public DealModel GetDeal(int dealId)
		{
			return Deals?.FirstOrDefault(x => String.Equals(x.DealId, dealId.ToString()));
		}

		/// <summary>
		/// Only a WebException or a lost connection produces an alert; any other exception is not
		/// shown to the user.
		/// </summary>
		void LoadItemsCommand_Error(Exception ex)
		{
			if (ex is WebException || !CrossConnectivity.Current.IsConnected)
			{
				this.DialogService.ShowAlert("No internet", "Something went wrong with your internet connection or the server is not responding", "Ok");
			}
		}

		protected ObservableCollection<DealModel> FilterDeals(RetailerModel retailer = null)
		{
			DateTime now = DateTime.Now;
			// A deal counts as active only when now lies within its window, with both ends
			// inclusive.
			IEnumerable<DealModel> filtered = data?.Deals?.Where(x =>
			{
				return x.StartTime <= now && x.EndTime >= now;
			});
			if (retailer != null)
				filtered = filtered.Where(x => x.DealRetailers.Contains(retailer.RetailerId));

			// Deals are listed by Ordinal, and the count shown is the number left after filtering.
			var orderedDeals = filtered.OrderBy(x => x.Ordinal).ToList();
			// For a retailer named Acme with 3 active deals the text becomes "at Acme", two blank
			// lines, then "Searched 3 deals".
			if (retailer != null)
				FilterText = string.Format("at {0} \n\n Searched {1} deals", retailer.RetailerName, orderedDeals.Count);
			else
				FilterText = string.Format("Searched {0} deals", orderedDeals.Count);
			
			return new ObservableCollection<DealModel>(orderedDeals);
		}

		/// <summary>
		/// Hands the work to LoadDeals; the token is not passed on.
		/// </summary>
		async Task ExecuteLoadItemsCommand(CancellationToken token)
		{
			await LoadDeals();
		}
	}
}
