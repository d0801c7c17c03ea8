/*
 * Sends user login, registration and password-reset requests through the base service's PostAsync.
 * Each method builds a dictionary holding a positional params array, a method name and two
 * resource-looked-up entries shared by all three calls. It serializes the dictionary with Json and
 * posts it to an empty relative path under the users-service URL chosen in the constructor. Login
 * and registration unwrap the nested payload's Data and map it to a UserModel, while password
 * reset ignores the response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ClickSnap.Shared.Api;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Models.ClickSnap;
using ClickSnap.Shared.Api.Models.ClickSnap.Login;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.AutoMapper.Extensions;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.Services;
using ClickSnap.SignInJoin.Models;

namespace ApiServices
{
    class UserApiService : BaseApiService, IApiUsersService
    {
        #region Functions
        /// <summary>
        /// Passes ApiUrlsEnum.ApiUsersService to the base class so that every PostAsync here
        /// targets that endpoint; the constructor adds no state of its own.
        /// </summary>
        public UserApiService(IDialogService dialogService,
            ICOSSignerProvider signer) : base(dialogService, signer, ApiUrlsEnum.ApiUsersService)
        {
        }

        #region Login, Forgot password, Register & Update user
        public async Task<UserModel> LoginUserAsync(SignInJoinModel model)
        {
            // The params array is positional, so username must come before password.
            Dictionary<string, object> jsonObject = new Dictionary<string, object>
            {
                { "params", new[] { model.Username, model.Password } },
                { "method", "login_user"},
                { ResourceStrings.GetString(18455), ResourceStrings.GetString(16431) },
                { ResourceStrings.GetString(18475), ResourceStrings.GetString(18451) }
            };

            var response = await PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiLoginResponseModel>>>
                (string.Empty, Json(jsonObject));

            // The null-conditional chain returns null rather than throwing when the response,
            // Result or Data is missing.
            return response?.Result?.Data?.Map<UserModel>();
        }

        public async Task<UserModel> RegisterUserAsync(SignInJoinModel model)
        {
            // Each optional flag that is null becomes a null slot rather than being dropped, so
            // the five params keep fixed positions.
            var jsonObject = new Dictionary<string, object>
            {
                { "params", new[]
                    {
                        model.Username,
                        model.Password,
                        model.IsTestPassword?.ToString(),
                        model.IsTestUsername?.ToString(),
                        model.IsTestAccount?.ToString(),
                    }
                },
                { "method", "register_pf_user"},
                { ResourceStrings.GetString(18455), ResourceStrings.GetString(16431) },
                { ResourceStrings.GetString(18475), ResourceStrings.GetString(18451) }
            };

            var response = await PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiLoginResponseModel>>>
                (string.Empty, Json(jsonObject));

            return response?.Result?.Data?.Map<UserModel>();
        }

        public async Task ForgotPasswordAsync(string username)
        {
            var jsonObject = new Dictionary<string, object>
            {
                { "params", new[] { username } },
                { "method", "reset_instant_password"},
                { ResourceStrings.GetString(18455), ResourceStrings.GetString(16431) },
                { ResourceStrings.GetString(18475), ResourceStrings.GetString(18451) }
            };

            // Typed with object because only completion matters; the result is discarded and
            // nothing is returned to the caller.
            await PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<object>>>
                (string.Empty, Json(jsonObject));

        }
    }
    #endregion
    #endregion
}
