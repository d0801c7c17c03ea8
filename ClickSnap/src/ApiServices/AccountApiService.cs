/*
 * Requests the user's account details from the ClickSnap API and maps them into an
 * AccountBalanceModel. The constructor binds the service to the ClickSnap API through the base
 * class. GetUserDetailsAsync builds a keyed payload, serialises it with the inherited Json helper,
 * posts it, and unwraps the nested response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ClickSnap.AccountBalance.Models;
using ClickSnap.Shared.Api.Models.ClickSnap;
using ClickSnap.Shared.Api.Models.ClickSnap.Login;
using ClickSnap.Shared.AutoMapper.Extensions;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Services;

namespace ApiServices
{
    internal class AccountApiService : ClickSnap.Shared.Api.BaseApiService, IApiAccountService
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="AccountApiService"/> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="signerProvider">The signer provider.</param>
        public AccountApiService(IDialogService dialogService, ICOSSignerProvider signerProvider)
            : base(dialogService, signerProvider, ClickSnap.Shared.Common.ApiUrlsEnum.ClickSnap)
        {
        }

        /// <summary>
        /// Gets the user details asynchronous.
        /// </summary>
        /// <returns>Task.AccountBalanceModel.</returns>
        public async Task<AccountBalanceModel> GetUserDetailsAsync()
        {
            // The keys and values come from numbered resource strings. The empty "params" array
            // means this call sends no arguments, unlike OptInUser, which sends three consent
            // values.
            var dataPayload = new Dictionary<string, object>
                              {
                                  {
                                      ResourceStrings.GetString(18475), ResourceStrings.GetString(18451)
                                  },
                                  {
                                      ResourceStrings.GetString(18458), ResourceStrings.GetString(18904)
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

            // The empty relative path leaves the base class to resolve the target address from the
            // constructor's ApiUrlsEnum value.
            var userData = await this.PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiAccountBalanceWrapperModel>>>(string.Empty, this.Json(dataPayload));

            // If any step of the chain is null, the method returns null instead of throwing, so
            // callers must handle a null model.
            return userData?.Result?.Data?.UserData?.Map<AccountBalanceModel>();
        }
    }
}
