/*
 * Fills the Retailers list of RetailerFilterPageViewModel with one sample retailer, wrapped in a
 * list-item view model, so the filter page has fixed data.
 */
using ClickSnap.Deals.Models;
using ClickSnap.Deals.ViewModels;

namespace ClickSnap.Shared.ViewModels.DesignTime
{
    public class DesignTimeRetailerFilterPageViewModel : RetailerFilterPageViewModel
    {
        public DesignTimeRetailerFilterPageViewModel()
        {
            var retailerModel = new RetailerModel()
            {
                RetailerName = "Fenvedex"
            };

            Retailers.Add(new RetailerFilterListItemViewModel(retailerModel));
        }
    }
}
