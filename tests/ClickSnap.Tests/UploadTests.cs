/*
 * Drives the receipt upload through the running app. The helper writes zero-filled photo files,
 * hands their paths to the media plugin one per library pick, taps Upload and waits for the
 * complete or error page. The tests check that the tips open the server's photo tips document.
 * They check that a signed-in two-photo upload appears in the server log with its group, parts,
 * bytes, retailer and date, with progress at 100. They also check that a signed-out upload shows
 * the server's refusal and that Try Again succeeds after signing in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Views;
using ClickSnap.Upload.Models;
using ClickSnap.Upload.Views;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace ClickSnap.Tests
{
    /// <summary>
    /// The upload from UploadSourcePage on (the retailer selector before it is built from hidden
    /// values): photos picked, Upload tapped, the progress page running the upload in the
    /// background service, then the complete or error page.
    /// </summary>
    public class UploadTests : AppTest
    {
        public UploadTests(AppFixture app) : base(app)
        {
        }

        /// <summary>The model as SelectOfferPage hands it on: retailer, day and offers.</summary>
        private static ReceiptUploadModel Receipt() => new ReceiptUploadModel
        {
            RetailerId = "2",
            ReceiptDate = DateTime.Today.AddDays(-1),
            DealQuantities = new Dictionary<int, int> { { 201, 1 }, { 204, 2 } },
            FilePaths = new List<MediaFile>(),
        };

        /// <summary>
        /// Picks photos of the given sizes from the library on the upload page, taps Upload and
        /// gives the page on top once the upload has ended. The photos stay in the run's folder.
        /// </summary>
        private Page UploadFromSourcePage(ReceiptUploadModel receipt, params int[] photoSizes)
        {
            // Each photo is a zero-filled file of the given byte count, written under a fresh GUID
            // name in the folder that holds App.DataDir.
            var photos = photoSizes.Select(size =>
            {
                var path = Path.Combine(Path.GetDirectoryName(App.DataDir), Guid.NewGuid() + ".jpg");
                File.WriteAllBytes(path, new byte[size]);
                return path;
            }).ToList();
            // The queue returns one path per picker request, in order; a pick beyond the written
            // photos would make Dequeue throw.
            var picks = new Queue<string>(photos);
            CrossMedia.Current.FileRequested = what => Task.FromResult(picks.Dequeue());
            try
            {
                var page = Ui(() => new UploadSourcePage(Get<IApiStaticContentService>(), Get<IDialogService>(), receipt));
                UiAwait(() => Main.Detail.Navigation.PushAsync(page));
                // Each pick waits until Count reaches i, so the picks never overlap and Count ends
                // at the number of photos.
                for (var i = 1; i <= photos.Count; i++)
                {
                    Ui(() => page.LibraryCommand.Execute(null));
                    Assert.True(WaitFor(() => page.Count == i));
                }

                Tap(page.FindByName<Button>("uploadButton"));

                // A longer wait of 20 is allowed here, because the upload runs in the background
                // service.
                Assert.True(WaitFor(() => Top is UploadCompletePage || Top is UploadErrorPage, 20), "the upload did not end");
                return Ui(() => Top);
            }
            finally
            {
                // Cleared in finally so later tests do not draw from this queue.
                CrossMedia.Current.FileRequested = null;
            }
        }

        [Fact]
        public void TheTipsShowTheServersPhotoTips()
        {
            var page = Ui(() => new UploadSourcePage(Get<IApiStaticContentService>(), Get<IDialogService>(), Receipt()));
            UiAwait(() => Main.Detail.Navigation.PushAsync(page));

            Ui(() => page.OpenTipsCommand.Execute(null));

            AssertShowsDocument(() => Main.Navigation.ModalStack.LastOrDefault(), "photo_tips.html");
        }

        [Fact]
        public void TwoPhotosUploadAndTheServerHoldsBothPartsAndTheReceipt()
        {
            SignIn();
            var receipt = Receipt();
            // The log position is taken first, so only lines written by this upload are searched.
            var start = App.Log.Lines.Count;

            var top = UploadFromSourcePage(receipt, 1000, 2000);

            Assert.IsType<UploadCompletePage>(top);
            Assert.True(receipt.InstoreReceiptId > 0);
            var line = LogSince(start).Single(l => l.StartsWith("receipt " + receipt.InstoreReceiptId + " "));
            // The sizes 1000 and 2000 give 2 parts and 3000 bytes; retailer 2 comes from
            // Receipt().
            Assert.Contains("group " + receipt.GroupId + ", 2 part(s), 3000 bytes, retailer 2", line);
            Assert.Contains(receipt.ReceiptDate.ToString("yyyy-MM-dd"), line);
            // The progress page stays in the navigation stack beneath the complete page, so its
            // final state can still be read.
            var progress = Ui(() => Main.Detail.Navigation.NavigationStack.OfType<UploadProgressPage>().Single());
            Assert.Equal(100, progress.ViewModel.Progress);
            Assert.Equal(100, Ui(() => progress.FindByName<ProgressBox>("UploadProgress").Progress));
        }

        [Fact]
        public void ARefusedUploadShowsTheServersTextAndTryAgainUploadsAgain()
        {
            // No SignIn here, so the server refuses the upload.
            var receipt = Receipt();

            var top = UploadFromSourcePage(receipt, 1500);

            var error = Assert.IsType<UploadErrorPage>(top);
            Assert.Equal("This method needs a signed-in user", error.ViewModel.ErrorText);

            SignIn();
            // Try Again is found by its text in the error page's element tree.
            var tryAgain = Ui(() => Elements(error).OfType<Button>().Single(b => b.Text == "Try Again"));
            Tap(tryAgain);

            Assert.True(WaitFor(() => Top is UploadCompletePage, 20), "Try again did not upload");
            // The retry fills in the id on the same receipt model that the first attempt used.
            Assert.True(receipt.InstoreReceiptId > 0);
        }
    }
}
