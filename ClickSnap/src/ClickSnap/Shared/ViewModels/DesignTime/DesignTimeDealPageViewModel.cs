/*
 * Builds a DealPageViewModel around one hard-coded sample deal, so the deal page has fixed values
 * to render.
 */
using ClickSnap.Deals.Models;
using ClickSnap.Deals.ViewModels;

namespace ClickSnap.Shared.ViewModels.DesignTime
{
    public class DesignTimeDealPageViewModel : DealPageViewModel
    {
        /// <summary>
        /// The sample sets Multibuy to 1 and passes IsPromotionalDeal as a string, because that
        /// property is typed as a string.
        /// </summary>
        public DesignTimeDealPageViewModel() : base(new DealModel()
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
            Multibuy = 1,
            ValidTime = "until 12:00 13/08"
        })
        {
        }
    }
}
