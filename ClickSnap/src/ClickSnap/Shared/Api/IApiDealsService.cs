/*
 * Contract for fetching deals and uploading receipts. It exposes cached deal and retailer lists,
 * and the upload reports integer progress and accepts cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ClickSnap.Deals.Models;
using ClickSnap.Upload.Models;

namespace ClickSnap.Shared.Api
{
    public interface IApiDealsService
    {
        IList<DealModel> CachedDeals { get; }
        IList<RetailerModel> CachedRetailers { get; }
        Task<DealsWrapperModel> GetDealsAsync();
        Task UploadReceiptAsync(ReceiptUploadModel model, IProgress<int> progress, CancellationToken token);
    }
}
