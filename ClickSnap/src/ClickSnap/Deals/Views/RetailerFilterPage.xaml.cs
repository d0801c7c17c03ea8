/*
 * Shows a modal list of retailers. A row tap goes through TouchExtensions.AcquireTapLock to
 * DismissScreen, which marks only the tapped retailer as selected and raises RetailerChanged. The
 * close button pops the modal, but DismissScreen does not close the page itself.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ClickSnap.Shared.Views;
using ClickSnap.Deals.ViewModels;
using System.Threading.Tasks;
using ClickSnap.Shared.Extensions;

namespace ClickSnap.Deals.Views
{
	public partial class RetailerFilterPage : BaseSingleContentPage
    {
		public event EventHandler RetailerChanged;

		protected RetailerFilterPageViewModel ViewModel
		{
			get
			{
				// Returns null if BindingContext is set to some other type.
				return BindingContext as RetailerFilterPageViewModel;
			}
		}

		public RetailerFilterPage (RetailerFilterPageViewModel model)
		{
			InitializeComponent ();

	        BindingContext = model;

			ListView.ItemTapped += ListView_ItemTapped;
        }

		protected async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			await TouchExtensions.AcquireTapLock(this, DismissScreen);
		}

		public async void Handle_Clicked(object sender, EventArgs e)
		{
			await Navigation.PopModalAsync(true);
		}

		private Task DismissScreen()
		{
			var selectedItem = ListView.SelectedItem as RetailerFilterListItemViewModel;

			foreach (var item in ViewModel.Retailers)
			{
				// Clears every other retailer's flag, so at most one stays selected; a
				// non-matching SelectedItem clears them all.
				item.Selected = (item == selectedItem);
			}

			// Flags are reset even when nothing is selected, but the event is only raised for a
			// real selection.
			if (selectedItem != null)
			{
				RetailerChanged?.Invoke(this, new RetailerChangedEventArgs(selectedItem.Retailer));
			}

            // The work is synchronous, so an already completed task is returned.
            return Task.FromResult(false);
        }
	}
}
