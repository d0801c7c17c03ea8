using System.Collections.Generic;
using System.Threading.Tasks;
using ClickSnap.Shared.Api.Models.ClickSnap;
using ClickSnap.Shared.Api.Models.ClickSnap.Deals;
using ClickSnap.Shared.Converters;
using ClickSnap.SignInJoin.Models;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Services;

namespace ApiServices
{
    /// <summary>
    /// Click Snap API Consents service
    ///
    /// Handles sending and retrieval of customer consent, TormeNix
    /// and third party declarations.
    /// </summary>
    internal class ConsentsApiService : ClickSnap.Shared.Api.BaseApiService, IApiConsentsService
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ConsentsApiService"/> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="signerProvider">The signer provider.</param>
        public ConsentsApiService(IDialogService dialogService, ICOSSignerProvider signerProvider)
            : base(dialogService, signerProvider, ClickSnap.Shared.Common.ApiUrlsEnum.ClickSnap)
        {
        }

        /// <summary>
        /// Opts the in user.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>Task.</returns>
        public async Task OptInUser(IConsentsModel model)
        {
            // Each consent maps to 1 or 0 when it is set, and to -1 when it is not; for example,
            // an unset terms consent with marketing true gives the values -1 and 1.
            var gdprConsent = model.ClicksnapGdprConsent?.Boolean2Int() ?? -1;
            var termsConsent = model.ZalmevoTermsConditionsAndPrivacy?.Boolean2Int() ?? -1;
            var marketingConsent = model.MarketingConsent?.Boolean2Int() ?? -1;

            // This envelope is the same as the one read back by GetMarketingConsent, except that
            // it carries the three consent values.
            var dataPayload = new Dictionary<string, object>
                              {
                                  {
                                      ResourceStrings.GetString(18475), ResourceStrings.GetString(18451)
                                  },
                                  {
                                      ResourceStrings.GetString(18458), ResourceStrings.GetString(18891)
                                  },
                                  {
                                      ResourceStrings.GetString(18455), ResourceStrings.GetString(16431)
                                  },
                                  {
                                      "params", new[]
                                                {
                                                    gdprConsent.ToString(),
                                                    termsConsent.ToString(),
                                                    marketingConsent.ToString()
                                                }
                                  }
                              };

            // The reply body is not read; only a failure raised by the post reaches the caller.
            await this.PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<object>>>(string.Empty, this.Json(dataPayload));
        }

        /// <summary>
        /// Gets the current marketing consent of the user.
        /// </summary>
        /// <returns>Task{System.Boolean}.</returns>
        public async Task<bool> GetMarketingConsent()
        {
            // This uses the same resource strings as the opt-in request, but with an empty
            // "params" array.
            var dataPayload = new Dictionary<string, object>
                              {
                                  {
                                      ResourceStrings.GetString(18475), ResourceStrings.GetString(18451)
                                  },
                                  {
                                      ResourceStrings.GetString(18458), ResourceStrings.GetString(18891)
                                  },
                                  {
                                      ResourceStrings.GetString(18455), ResourceStrings.GetString(16431)
                                  },
                                  {
                                      "params", new string[]
                                                {
                                                }
                                  }
                              };

            // The reply data is read as an opt-in model and converted to a boolean.
            var userData = await this.PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiOptInUserModel>>>(string.Empty, this.Json(dataPayload));

            // A missing reply or missing data gives false, so an absent value and a refused
            // consent look the same to callers.
            return userData?.Result?.Data?.MarketingSubscriptionCurrentState ?? false;
        }
    }
}
