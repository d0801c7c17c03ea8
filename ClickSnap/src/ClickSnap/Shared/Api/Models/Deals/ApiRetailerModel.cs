/*
 * One entry of ApiDealsWrapperModel.Retailers, with its id, name, text colour and ordinal all kept
 * as strings, so none are checked as numbers or colours.
 */
namespace ClickSnap.Shared.Api.Models.Deals
{
    public class ApiRetailerModel
    {
        [Newtonsoft.Json.JsonProperty("retailerId")]
        public string RetailerId { get; set; }

        [Newtonsoft.Json.JsonProperty("retailerName")]
        public string RetailerName { get; set; }

        [Newtonsoft.Json.JsonProperty("textColour")]
        public string TextColour { get; set; }

        [Newtonsoft.Json.JsonProperty("ordinal")]
        public string Ordinal { get; set; }
    }
}
