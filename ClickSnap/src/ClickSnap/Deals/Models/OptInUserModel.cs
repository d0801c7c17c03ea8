/*
 * Holds a single user flag, the current marketing-subscription state, in a backing field with a
 * plain getter and setter.
 */
namespace ClickSnap.Deals.Models
{
    public class OptInUserModel
    {
        private bool marketingSubscriptionCurrentState;

        public bool MarketingSubscriptionCurrentState
        {
            get { return this.marketingSubscriptionCurrentState; }
            set { this.marketingSubscriptionCurrentState = value; }
        }
    }
}
