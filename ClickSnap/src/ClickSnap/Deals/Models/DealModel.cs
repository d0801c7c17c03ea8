/*
 * Holds one deal's data as plain settable properties and derives three display strings from it
 * using localised text resources. FormattedDealRewardTitle builds on FormattedRewardAmount, so
 * both reward strings depend on RewardAmount, while FormattedMaxRedemptions depends only on
 * MaxRedemptions. None of them caches, so each read reflects the current values.
 */
using System;

namespace ClickSnap.Deals.Models
{
    public class DealModel
    {
        public string DealId { get; set; }
        public string DealTitle { get; set; }
        public string DealRewardTitle { get; set; }
        public decimal RewardAmount { get; set; }
        public int Multibuy { get; set; }
        public int MaxRedemptions { get; set; }
        public int MaxReceiptRedemptions { get; set; }
        public bool OnlineDeal { get; set; }
        public bool InstoreDeal { get; set; }
        public string DealProducts { get; set; }
        public string TermsAndConditions { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int Ordinal { get; set; }
        public string[] DealRetailers { get; set; }
        public bool AllRetailers { get; set; }
        public string IsPromotionalDeal { get; set; }
        public string LastUpdated { get; set; }
        public string ImageUrl { get; set; }
        public string LargeImageUrl { get; set; }
        public string ValidTime { get; set; }
        public string DealCategory { get; set; }

        public string FormattedMaxRedemptions
        {
            get
            {
                // Only counts above one take the plural text. Zero and negative counts fall to the
                // singular text, which still receives the number.
                if (this.MaxRedemptions > 1)
                {
                    return string.Format(ClickSnap.Shared.Localisation.Language.Deals_Offers_Card_Valid_For_Text_PLURAL, MaxRedemptions);
                }
                else
                {
                    return string.Format(ClickSnap.Shared.Localisation.Language.Deals_Offers_Card_Valid_For_Text_SINGLE, MaxRedemptions);
                }
            }
        }

        public string FormattedRewardAmount
        {
            get
            {
                // Amounts under one are shown in hundredths, so 0.45 becomes 45; the int cast
                // truncates, so 0.459 also gives 45. Amounts of one or more get the currency
                // symbol followed by the amount formatted with the decimal-format resource.
                if (this.RewardAmount < 1.0M)
                {
                    return string.Format(ClickSnap.Shared.Localisation.Language.Deals_Offers_Card_Sub_Title_Menu_Cost_Text, (int)(this.RewardAmount * 100));
                }
                else
                {
                    return ClickSnap.Shared.Localisation.Language.Currency_Symbol + this.RewardAmount.ToString(ClickSnap.Shared.Localisation.Language.Decimal_Format_Two_Places);
                }
            }
        }

        public string FormattedDealRewardTitle
        {
            get
            {
                // Below 0.05, including zero and negatives, the fixed not-rewardable text replaces
                // the title. Otherwise Multibuy and the formatted amount fill the sub-title
                // template.
                if (this.RewardAmount < 0.05M)
                {
                    return ClickSnap.Shared.Localisation.Language.Deals_Offers_Card_Not_Rewardable;
                }
                else
                {
                    return string.Format(ClickSnap.Shared.Localisation.Language.Deals_Offers_Card_Sub_Title, Multibuy, FormattedRewardAmount);
                }
            }
        }
    }
}
