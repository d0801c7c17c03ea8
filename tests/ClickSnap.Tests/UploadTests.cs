using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClickSnap.Upload.Events;
using ClickSnap.Upload.Models;
using Plugin.Media.Abstractions;
using Xunit;

namespace ClickSnap.Tests
{
    public class UploadTests : AppTest
    {
        public UploadTests(AppFixture app) : base(app)
        {
        }

        /// <summary>
        /// Uploads a receipt of two photos (1000 and 2000 bytes) as the progress page does, and
        /// gives the event the view model raised.
        /// </summary>
        private static EventArgs Upload(ReceiptUploadModel receipt, out UploadProgressViewModel model)
        {
            var photos = new[] { 1000, 2000 }.Select(size =>
            {
                var path = Path.GetTempFileName();
                File.WriteAllBytes(path, new byte[size]);
                return path;
            }).ToList();
            try
            {
                receipt.FilePaths = photos.Select(p => new MediaFile(p)).ToList();
                var viewModel = model = Ui(() => Get<UploadProgressViewModel>());
                var done = new TaskCompletionSource<EventArgs>();
                viewModel.UploadSuccess += (s, e) => done.TrySetResult(e);
                viewModel.UploadError += (s, e) => done.TrySetResult(e);
                viewModel.Model = receipt;

                Ui(() => viewModel.UploadReceipt());

                Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)), "no upload event");
                return done.Task.Result;
            }
            finally
            {
                photos.ForEach(File.Delete);
            }
        }

        private static ReceiptUploadModel Receipt() => new ReceiptUploadModel
        {
            RetailerId = "2",
            ReceiptDate = DateTime.Today.AddDays(-1),
            ReceiptTotal = 2.50m,
            DealQuantities = new Dictionary<int, int> { { 201, 1 }, { 204, 1 } },
        };

        [Fact]
        public void UploadRunsInTheBackgroundServiceAndTheServerHoldsTheReceipt()
        {
            SignIn();
            var receipt = Receipt();
            var start = App.Log.Lines.Count;

            var result = Upload(receipt, out var model);

            Assert.False(result is ExceptionEventArgs, (result as ExceptionEventArgs)?.Exception.ToString());
            Assert.True(receipt.InstoreReceiptId > 0);
            var line = LogSince(start).Single(l => l.StartsWith("receipt " + receipt.InstoreReceiptId + " "));
            Assert.Contains("group " + receipt.GroupId + ", 2 part(s), 3000 bytes, retailer 2", line);
            Assert.True(WaitFor(() => model.Progress == 100));
        }

        [Fact]
        public void UploadSignedOutReportsTheServersRefusal()
        {
            var result = Upload(Receipt(), out _);

            var error = Assert.IsType<ExceptionEventArgs>(result);
            Assert.Equal("This method needs a signed-in user", error.Exception.Message);
        }
    }
}
