/*
 * Builds signed HTTP requests against a base URL chosen by platform, sends them and turns JSON
 * replies into payload models. GetAsync, PostAsync and PutAsync each build a request through
 * GetHttpRequestMessage and pass it to SendAsync. GetHttpRequestMessage adds a form-encoded query
 * string and has a signer from SignerProvider authorize the request. SendAsync returns the payload
 * only when both the HTTP status and the payload report success, and otherwise throws. When the
 * payload carries a service error, CheckErrorCode first runs a side effect such as a logout or a
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Exceptions;
using ClickSnap.Shared.Api.Models.ClickSnap;
using CommonServiceLocator;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ClickSnap.Shared.Common;
using Xamarin.Forms;
using ClickSnap.Shared.Services;
using System.Linq;

namespace ClickSnap.Shared.Api
{
    public abstract class BaseApiService
    {
        protected readonly Uri BaseUri;
        protected readonly ICOSSignerProvider SignerProvider;
        protected readonly IDialogService DialogService;

        /// <summary>
        /// A new settings object is built on every read. Only DeserializeJson uses it; Json
        /// serializes with default settings.
        /// </summary>
        protected JsonSerializerSettings JsonSerializerSettings => new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            TypeNameHandling = TypeNameHandling.None
        };

        public BaseApiService(IDialogService dialogs, ICOSSignerProvider signer, ApiUrlsEnum apiKind = ApiUrlsEnum.Normal)
        {
            var urlString = ApiUrls.iOS_ApiFmcgUrl;
            // Android has its own URL pair and every other platform falls to the default branch.
            // Any kind other than Normal selects the secure URL.
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    urlString = apiKind == ApiUrlsEnum.Normal ? ApiUrls.Android_ApiFmcgUrl : ApiUrls.Android_ApiSecureFmcgUrl;
                    break;
                default:
                    urlString = apiKind == ApiUrlsEnum.Normal ? ApiUrls.iOS_ApiFmcgUrl : ApiUrls.iOS_ApiSecureFmcgUrl;
                    break;
            }
            BaseUri = new Uri(urlString);
            SignerProvider = signer;
            DialogService = dialogs;
        }

        protected Task<T> GetAsync<T>(string path, Dictionary<string, string> query = null) where T : class, IPayloadModel
        {
            return SendAsync<T>(GetHttpRequestMessage(HttpMethod.Get, path, null, query));
        }
        protected Task<T> PostAsync<T>(string path, HttpContent content, Dictionary<string, string> query = null) where T : class, IPayloadModel
        {
            return SendAsync<T>(GetHttpRequestMessage(HttpMethod.Post, path, content, query));
        }
        protected Task<T> PutAsync<T>(string path, HttpContent content, CancellationToken token = default(CancellationToken), Dictionary<string, string> query = null) where T : class, IPayloadModel
        {
            return SendAsync<T>(GetHttpRequestMessage(HttpMethod.Put, path, content, query)
                , token);
        }

        /// <summary>
        /// Each call creates its own HttpClient. A success status whose body deserializes to null
        /// skips the inner block and throws an Exception whose message is the status name, for
        /// example "OK".
        /// </summary>
        protected async Task<T> SendAsync<T>(HttpRequestMessage message, CancellationToken token = default(CancellationToken)) where T : class, IPayloadModel
        {
            var httpClient = new HttpClient();
            var response = await httpClient.SendAsync(message, HttpCompletionOption.ResponseContentRead, token);
            if (response.IsSuccessStatusCode)
            {
                var stringContent = await response.Content.ReadAsStringAsync();
                var result = DeserializeJson<T>(stringContent);

                if (result != null)
                {
                    if (result.IsSuccess())
                        return result;
                    if (result.ServiceErrors() != null)
                    {
                        // Only the first service error is examined. CheckErrorCode always throws,
                        // so the InvalidOperationException below is reached only when there is no
                        // first error.
                        if (result.ServiceErrors().ToList().FirstOrDefault() != null)
                        {
                            var error = result.ServiceErrors().ToList().FirstOrDefault();
                            if (error != null)
                            {
                                CheckErrorCode(error);
                            }


                        }
                    }


                    throw new InvalidOperationException();
                }
            }
            // A non-success status such as 404 throws an Exception with the message "NotFound".
            throw new Exception(response.StatusCode.ToString());
        }

        /// <summary>
        /// Every code ends in an ApiException carrying the error's code and message, so callers of
        /// SendAsync see service failures as ApiException after the side effect runs.
        /// </summary>
        protected void CheckErrorCode(ApiClickSnapErrorModel error)
        {
            var code = error.ErrorCode;
            switch (code)
            {
                case ApiErrorCodes.InvalidRefreshToken:
                    ServiceLocator.Current.GetInstance<ISessionService>().LogoutUser(false);
                    break;
                case ApiErrorCodes.Brandfest:
                    UserDialogs.Instance.HideLoading();
                    break;
                case ApiErrorCodes.ErrorClientDeprecated:
                    // The client-deprecated message is queued onto the main thread.
                    Device.BeginInvokeOnMainThread(App.ShowClientDeprecatedMessage);
                    break;
                default:
                    // This range check depends on the numeric order of the codes, and both bounds
                    // are inclusive.
                    if (code >= ApiErrorCodes.ArgumentError && code <= ApiErrorCodes.IncorrectConfirmationTokenSent)
                    {
                        ServiceLocator.Current.GetInstance<ISessionService>().LogoutUser(false);
                        break;
                    }

                    // This matches when the code's ToString text is CloseAccount. The server
                    // message is shown in an alert before the throw.
                    if(error.ErrorCode.ToString() == "CloseAccount")
                    {
                        DialogService.ShowAlert(null, error.ErrorMessage, "Ok");
                        break;
                    }

                    break;
            }
            throw new ApiException(error.ErrorCode, error.ErrorMessage);
        }

        private HttpRequestMessage GetHttpRequestMessage(HttpMethod method, string path, HttpContent content = null, Dictionary<string, string> query = null)
        {
            var verb = method.ToString();

            var request = new HttpRequestMessage()
            {
                Method = method,
            };

            if (content != null)
            {
                request.Content = content;
            }

            var queryStr = GetQueryString(query);
            // The signer gets the verb text, such as "GET", and the path without its query string.
            var signer = SignerProvider.GetSigner(BaseUri, verb, path);
            request.RequestUri = GetUri(path, queryStr);

            // Authorization runs after Content and RequestUri are set, so the signer sees the
            // final request. Only the header names passed in differ by platform.
            if (Device.RuntimePlatform == "Android")
            {
                signer.AuthorizeRequest(request, "Method", "Path");
            }
            else
            {
                signer.AuthorizeRequest(request, "X-Http-Method", "X-Http-Path");
            }

            return request;
        }

        private string GetQueryString(Dictionary<string, string> query)
        {
            // An empty result makes GetUri leave out the "?".
            if (query == null || query.Count <= 0)
                return string.Empty;

            using (var content = new FormUrlEncodedContent(query))
            {
                // Pairs are form-encoded, so { a: "1", b: "x y" } becomes "a=1&b=x+y".
                return content.ReadAsStringAsync().Result;
            }
        }

        private Uri GetUri(string path, string qstr)
        {
            if (!string.IsNullOrWhiteSpace(qstr))
            {
                return new Uri(BaseUri, path + "?" + qstr);
            }
            return new Uri(BaseUri, path);
        }

        protected T DeserializeJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, JsonSerializerSettings);
        }

        protected HttpContent Json(object data)
        {
            // The body is UTF-8 JSON with Newtonsoft defaults, so property names keep their C#
            // casing.
            return new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        }
    }
}
