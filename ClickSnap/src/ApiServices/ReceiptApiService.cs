/*
 * Talks to the ClickSnap API to fetch deals and to upload receipt photos. GetDealsAsync posts an
 * action request, maps the payload and caches it, and CachedDeals and CachedRetailers read from
 * that cache. UploadReceiptAsync totals the byte size of every photo so that one progress reporter
 * covers the whole upload. It then PUTs the first photo to get a group id, PUTs the remaining
 * photos, and finally posts the submit action. Submission must come after all uploads, and its
 * response fills in the receipt id on the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ClickSnap.Deals.Models;
using ClickSnap.Shared.Api;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Helpers;
using ClickSnap.Shared.Api.Models.ClickSnap;
using ClickSnap.Shared.Api.Models.ClickSnap.Deals;
using ClickSnap.Shared.Api.Models.ClickSnap.Upload;
using ClickSnap.Shared.AutoMapper.Extensions;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Services;
using ClickSnap.Upload.Models;
using Plugin.Media.Abstractions;

namespace ApiServices
{
    internal class ReceiptApiService : BaseApiService, IApiDealsService
    {
        /// <summary>
        /// Stays null until a fetch returns data, so both cached properties yield null before that.
        /// A later fetch with no data returns null without clearing the earlier cache.
        /// </summary>
        private DealsWrapperModel deals;
        public IList<DealModel> CachedDeals => this.deals?.Deals;
        public IList<RetailerModel> CachedRetailers => deals?.Retailers;

        public ReceiptApiService(IDialogService dialogService, ICOSSignerProvider signerProvider) : base(dialogService, signerProvider, ApiUrlsEnum.ClickSnap)
        { }

        public async Task<DealsWrapperModel> GetDealsAsync()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> {
                {"source", "mobile" },
                {"action", "api_deals_get_deals" },
                {"version", Assembly.GetAssembly(typeof(ReceiptApiService)).GetName().Version.ToString() + "_MOBILE_ANDROID" },
                {"receiptParts", new string[0] }
            };

            var response = await PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiDealsWrapperModel>>>(string.Empty, this.Json(parameters));

            var data = response?.Result?.Data;
            if (data != null)
            {
                // Updates the cache and returns the same mapped instance.
                return this.deals = data.Map<DealsWrapperModel>();
            }

            return null;
        }

        public async Task UploadReceiptAsync(ReceiptUploadModel model, IProgress<int> progress, CancellationToken token)
        {
            if (model != null)
            {
                var parts = model.FilePaths;
                // The sum of all stream lengths is the shared denominator, so every part's bytes
                // advance one overall progress value. Each stream is opened only to read its
                // length and is then disposed.
                var totalProgress = new ProgressProvider(progress, parts.Sum(x =>
                {
                    using (var stream = x.GetStream())
                        return stream.Length;
                }));
                // The first part uses the defaults, part index 1 and total 0. The group id it
                // returns, or -1, is stored on the model.
                var groupId = await this.UploadPhotoAsync(parts.FirstOrDefault(), totalProgress, token);

                model.GroupId = groupId;

                foreach (var file in parts.Skip(1))
                {
                    // The counter is incremented before each later upload and sent as that part's
                    // index.
                    model.UploadedParts += 1;
                    await this.UploadPhotoAsync(file, totalProgress, token, model.UploadedParts, model.FilePaths.Count);
                }

                await this.SubmitReceiptAsync(model);
            }
        }

        protected async Task<int> UploadPhotoAsync(MediaFile file, ProgressProvider progress, CancellationToken token, int partIndex = 1, int totalParts = 0)
        {
            // Sends the file in 65 KiB (66,560-byte) chunks and reports progress through the
            // shared provider.
            var content = new ProgressableStreamContent(file.GetStream(), progress, 65 * 1024);
            // Builds a query such as "?part=2/3" from the index and total.
            var response = await this.PutAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiUploadReceiptModel>>>(String.Format("?part={0}/{1}", partIndex, totalParts), content, token);

            // Returns -1 when the response or any nested level is missing.
            return response?.Result?.Data?.GroupId ?? -1;
        }

        protected async Task SubmitReceiptAsync(ReceiptUploadModel model)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> {
                {"source", "mobile" },
                {"action", "api_deals_submit_instore_receipt" },
                {"version", Assembly.GetAssembly(typeof(ReceiptApiService)).GetName().Version.ToString() + "_MOBILE_ANDROID" },
                {"receiptParts", new object[]{ model.FilePaths.Count, model.RetailerId, new Dictionary<string, object> {
                    {"receiptDate", model.ReceiptDate.ToString("yyyy-MM-dd") },
                    {"receiptTotal", model.ReceiptTotal }
                }}}
            };

            var response = await PostAsync<ApiUploadReceiptSuccessModelWrapper>(string.Empty, Json(parameters));

            // If any level is null, InstoreReceiptId keeps its previous value.
            if (response != null && response.Result != null && response.Result.Data != null)
            {
                model.InstoreReceiptId = response.Result.Data.InstoreReceiptId;
            }
        }
    }
}
