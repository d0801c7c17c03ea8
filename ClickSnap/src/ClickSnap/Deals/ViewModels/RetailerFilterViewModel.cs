/*
 * Builds the list for a retailer filter: the page view model wraps each retailer in an item view
 * model and marks the one matching the current selection. Both classes raise property-change
 * notifications from their setters, so bound views update when the list, an item's retailer or its
 * selected flag is replaced.
 */
using System;
using System.Collections.ObjectModel;
using AutoMapper;
using ClickSnap.Deals.Models;
using ClickSnap.Shared.ViewModels;
using Xamarin.Forms;

namespace ClickSnap.Deals.ViewModels
{
    public class RetailerFilterListItemViewModel : BasePageViewModel
    {
        protected RetailerModel retailer;
        public RetailerModel Retailer
        {
            get
            {
                return this.retailer;
            }

            set
            {
                this.retailer = value;
                this.OnPropertyChanged("Retailer");
            }
        }

        protected bool selected;
        public bool Selected
        {
            get
            {
                return this.selected;
            }

            set
            {
                this.selected = value;
                this.OnPropertyChanged("Selected");
            }
        }

        public RetailerFilterListItemViewModel(RetailerModel retailer)
        {
            // Assigns the field directly, so no change notification fires during construction.
            // Selected starts false.
            this.retailer = retailer;
        }
    }

    public class RetailerFilterPageViewModel : BasePageViewModel
    {
        protected ObservableCollection<RetailerFilterListItemViewModel> retailers = new ObservableCollection<RetailerFilterListItemViewModel>();
        public ObservableCollection<RetailerFilterListItemViewModel> Retailers
        {
            get
            {
                return this.retailers;
            }

            set
            {
                this.retailers = value;
                this.OnPropertyChanged("Retailers");
            }
        }

        public RetailerFilterPageViewModel()
        {
        }

        public RetailerFilterPageViewModel(ObservableCollection<RetailerModel> retailers, RetailerModel selectedRetailer)
        {
            this.retailers = new ObservableCollection<RetailerFilterListItemViewModel>();

            foreach (var retailer in retailers)
            {
                var item = new RetailerFilterListItemViewModel(retailer);

                // A null selection leaves every item unselected. Matching is by name with a
                // case-sensitive invariant-culture comparison, so every retailer sharing the
                // selected name is marked, and a retailer whose name differs only in case is not.
                if (selectedRetailer != null)
                {
                    if (selectedRetailer.RetailerName.Equals(retailer.RetailerName, StringComparison.InvariantCulture))
                    {
                        item.Selected = true;
                    }
                }

                this.retailers.Add(item);
            }
        }
    }
}
