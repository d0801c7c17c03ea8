namespace ClickSnap.Shared.Localisation
{
    /// <summary>
    /// The app's UI texts and formats for deal cards.
    /// </summary>
    public static class Language
    {
        public static string Currency_Symbol => "£";

        public static string Decimal_Format_Two_Places => "0.00";

        public static string Deals_Offers_Card_Not_Rewardable => "No cashback on this offer";

        /// <summary>{0}: the number to buy, {1}: the formatted reward.</summary>
        public static string Deals_Offers_Card_Sub_Title => "Buy {0}, get {1} cashback";

        /// <summary>{0}: the reward in pence.</summary>
        public static string Deals_Offers_Card_Sub_Title_Menu_Cost_Text => "{0}p";

        public static string Deals_Offers_Card_Valid_For_Text_PLURAL => "Valid for {0} purchases";

        public static string Deals_Offers_Card_Valid_For_Text_SINGLE => "Valid for {0} purchase";
    }
}
