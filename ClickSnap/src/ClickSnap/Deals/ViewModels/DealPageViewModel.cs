/*
 * Wraps a DealModel for a Xamarin.Forms page, rebuilding two display strings whenever the deal is
 * assigned and raising change notifications for the deal and both strings.
 */
namespace ClickSnap.Deals.ViewModels
{
    using Shared.ViewModels;
    using Models;
    using Xamarin.Forms;

    public class DealPageViewModel : BasePageViewModel
    {
        protected string line1;
        protected string line2;

        private DealModel deal;

        public DealModel Deal
        {
            get { return deal; }
            set
            {
                deal = value;
                // A null value throws here, after the deal field has already been replaced.
                line1 = string.Format("Category: {0}", deal.DealCategory);
                line2 = "Keywords: " + deal.StartTime;
                // Raised only after both strings are rebuilt, so bound views read updated text.
                OnPropertyChanged(nameof(Deal));
                OnPropertyChanged(nameof(Line1));
                OnPropertyChanged(nameof(Line2));
            }
        }

        public string Line1
        {
            get { return line1; }
        }

        public string Line2
        {
            get { return line2; }
        }
        public DealPageViewModel(DealModel deal)
        {
            // Going through the setter fills Line1 and Line2 at construction.
            this.Deal = deal;
        }
    }
}
