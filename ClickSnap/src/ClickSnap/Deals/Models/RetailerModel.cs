/*
 * Plain data holder for one retailer: identifiers, full and short names, an integer ordinal, a
 * text colour and three string settings.
 */
namespace ClickSnap.Deals.Models
{
    public class RetailerModel
    {
        public string RetailerId { get; set; }
        public string RetailerName { get; set; }
        public string RetailerShortName { get; set; }
        public int Ordinal { get; set; }
        /// <summary>
        /// These three settings are held as unparsed strings.
        /// </summary>
        public string Online { get; set; }
        public string Instore { get; set; }
        public string TextColour { get; set; }
        public string AutoPopulation { get; set; }
    }
}
