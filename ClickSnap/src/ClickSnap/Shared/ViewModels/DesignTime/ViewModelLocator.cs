/*
 * Exposes one lazily created, cached instance of each design-time view model through static
 * properties that bindings can reference. Each getter builds its view model on first access and
 * returns that same object afterwards.
 */
namespace ClickSnap.Shared.ViewModels.DesignTime
{
    public class ViewModelLocator
    {
        static DesignTimeDealsPageViewModel _dealsPageViewModel;
        public static DesignTimeDealsPageViewModel DealsPageViewModel
        {
            get
            {
                // Because the instance is cached, changes made to it, such as items added to its
                // lists, carry over to every later read.
                if (_dealsPageViewModel == null)
                    _dealsPageViewModel = new DesignTimeDealsPageViewModel();

                return _dealsPageViewModel;
            }
        }

        static DesignTimeDealPageViewModel _dealPageViewModel;
        public static DesignTimeDealPageViewModel DealPageViewModel
        {
            get
            {
                if (_dealPageViewModel == null)
                    _dealPageViewModel = new DesignTimeDealPageViewModel();

                return _dealPageViewModel;
            }
        }

        static DesignTimeRetailerFilterPageViewModel _retailerFilterPageViewModel;
        public static DesignTimeRetailerFilterPageViewModel RetailerFilterPageViewModel
        {
            get
            {
                if (_retailerFilterPageViewModel == null)
                    _retailerFilterPageViewModel = new DesignTimeRetailerFilterPageViewModel();

                return _retailerFilterPageViewModel;
            }
        }
    }
}
