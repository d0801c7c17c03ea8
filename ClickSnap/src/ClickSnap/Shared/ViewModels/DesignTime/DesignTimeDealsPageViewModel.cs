/*
 * Creates a DealsPageViewModel whose Deals list holds a single hard-coded sample deal, giving the
 * deals list fixed data to show.
 */
using ClickSnap.Deals.ViewModels;
using ClickSnap.Deals.Models;

namespace ClickSnap.Shared.ViewModels.DesignTime
{
    public class DesignTimeDealsPageViewModel : DealsPageViewModel
    {
        /// <summary>
        /// All six base constructor arguments are passed as null; this class supplies none of them.
        /// </summary>
        public DesignTimeDealsPageViewModel() : base(null, null, null, null, null, null)
        {
            IsBusy = false;

            // Same sample values as DesignTimeDealPageViewModel, except that Multibuy is left
            // unset here.
            Deals.Add(new DealModel()
            {
                AllRetailers = false,
                DealTitle = "2 For 2 Renteza",
                DealProducts = "Renteza Advanced 48 Tablets or Renteza Plus 24 Tablets",
                ImageUrl =
                    "https://prod-image-service-torvoliacouk.s3.eu-west-2.amazonaws.com/144_c5e00e2c-e961-4385-a4f8-92415184687f.png",
                DealRewardTitle = "Cash Back",
                InstoreDeal = true,
                IsPromotionalDeal = "true",
                OnlineDeal = true,
                RewardAmount = 0.12M,
                ValidTime = "until 12:00 13/08"
            });
        }
    }
}
