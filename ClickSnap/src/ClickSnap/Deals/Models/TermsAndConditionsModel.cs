/*
 * Carries three text values: two sets of terms and receipt-upload tips.
 */
namespace ClickSnap.Deals.Models
{
    public class TermsAndConditionsModel
    {
        public string ZalmevoTermsAndConditions { get; set; }
        public string ClickSnapTermsAndConditions { get; set; }
        public string UploadReciptTips { get; set; }
    }
}
