/*
 * Carries the retailer model that a retailer-change event reports to its handlers; the constructor
 * stores it and the property can replace it afterwards.
 */
using ClickSnap.Deals.Models;
using System;

namespace ClickSnap
{
    public class RetailerChangedEventArgs : EventArgs
    {
        #region properties

        private RetailerModel _retailer;

        public RetailerModel Retailer
        {
            get
            {
                return _retailer;
            }
            set
            {
                _retailer = value;
            }
        }

        #endregion properties



        public RetailerChangedEventArgs(RetailerModel model)
        {
            Retailer = model;
        }
    }
}
