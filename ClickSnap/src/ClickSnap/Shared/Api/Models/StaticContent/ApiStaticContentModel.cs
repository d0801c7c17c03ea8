/*
 * Holds named blocks of static text, such as terms, a privacy policy and receipt upload tips, each
 * bound to a dotted JSON key.
 */
namespace ClickSnap.Shared.Api.Models.StaticContent
{
    public class ApiStaticContentModel
    {
        /// <summary>
        /// The dots belong to each key and do not mark a nested path. Json.NET matches
        /// "general.privacyPolicy" as one flat property name, so the JSON must use these literal
        /// keys.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("general.quidcoTandc")]
        public string GeneralQuidcoTandc { get; set; }

        [Newtonsoft.Json.JsonProperty("general.tormenixTandc")]
        public string GeneralTormenixTandc { get; set; }

        [Newtonsoft.Json.JsonProperty("general.uploadReceiptTips")]
        public string GeneralUploadReceiptTips { get; set; }

        [Newtonsoft.Json.JsonProperty("general.accountHolderAgreement")]
        public string GeneralAccountHolderAgreement { get; set; }

        [Newtonsoft.Json.JsonProperty("general.privacyPolicy")]
        public string GeneralPrivacyPolicy { get; set; }

        [Newtonsoft.Json.JsonProperty("general.competitionTermsAndConditions")]
        public string GeneralCompetitionTermsAndConditions { get; set; }
    }
}
