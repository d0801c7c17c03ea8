/*
 * Top-level body of the deals response: the retailer and deal lists side by side, plus a prompt
 * flag that is false whenever showAppRatePrompt is absent.
 */
using System.Collections.Generic;

namespace ClickSnap.Shared.Api.Models.Deals
{
    public class ApiDealsWrapperModel
    {
        [Newtonsoft.Json.JsonProperty("retailers")]
        public IList<ApiRetailerModel> Retailers { get; set; }

        [Newtonsoft.Json.JsonProperty("deals")]
        public IList<ApiDealModel> Deals { get; set; }

        [Newtonsoft.Json.JsonProperty("showAppRatePrompt")]
        public bool ShowAppRatePrompt { get; set; }
    }
}
