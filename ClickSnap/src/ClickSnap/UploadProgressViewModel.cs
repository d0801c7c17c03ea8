/*
 * Drives a receipt upload for a page and exposes its progress as a bindable percentage and status
 * text. UploadReceipt creates a cancellation source and publishes the upload delegate. Once that
 * delegate is invoked, the upload calls the deals service with the model, a progress reporter and
 * the token, then raises success or error. The cancellation source doubles as an in-flight flag
 * and is cleared when the upload ends, so another upload can start. Progress reports are throttled
 * before they reach the bound properties.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Api;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.ViewModels;
using ClickSnap.Upload.Events;
using ClickSnap.Upload.Models;
using HockeyApp;
using Xamarin.Forms;

namespace ClickSnap
{
    public class UploadProgressViewModel : BasePageViewModel
    {
        #region Events

        public event EventHandler UploadSuccess;
        public event EventHandler UploadError;

        #endregion
        #region Constructor

        public UploadProgressViewModel(IApiDealsService deals)
        {
            DealsService = deals;

            Progress = 0;
            // Progress<T> captures the current synchronization context here, so reports are posted
            // back to it rather than run on the uploading thread.
            progress = new Progress<int>(ProgressHandler);
        }

        #endregion
        #region Methods

        public void UploadReceipt()
        {
            // A non-null source means an upload is already pending, so repeated calls are ignored.
            if (source != null)
                return;

            source = new CancellationTokenSource();
            // Nothing uploads here; the work starts only when the receiver invokes the carried
            // delegate.
            MessagingCenter.Send(new ReceiptUploadMessage(UploadReceiptAsync), MessageNames.ReceiptUpload);
        }

        public void CancelUpload()
        {
            // With no pending upload there is nothing to cancel.
            if (source == null)
                return;

            source.Cancel();
        }

        #endregion
        #region Fields

        protected readonly IApiDealsService DealsService;
        protected CancellationTokenSource source;

        protected ReceiptUploadModel model;

        protected RelayCommand uploadCommand;

        protected Progress<int> progress;
        protected int progressValue;
        protected string uploadProgress;
        protected bool throttling;

        #endregion
        #region Properties

        public ReceiptUploadModel Model
        {
            get { return model; }
            set
            {
                model = value;
                OnPropertyChanged("Model");
            }
        }

        public int Progress
        {
            get { return progressValue; }
            set
            {
                progressValue = value;
                // Keeps the status text in step with the percentage, e.g. 45 gives "Uploading...
                // (45%)".
                uploadProgress = string.Format("Uploading... ({0}%)", value);
                OnPropertyChanged("Progress");
                OnPropertyChanged("UploadProgress");
            }
        }

        public string UploadProgress
        {
            get { return uploadProgress; }
            set
            {
                uploadProgress = value;
                OnPropertyChanged("UploadProgress");
            }
        }

        #endregion
        #region IProgress

        protected void ProgressHandler(int percentage)
        {
            // For 500 ms after a shown update, reports below 33 are dropped; e.g. 10 is shown, 20
            // arriving 200 ms later is skipped, and 40 still shows.
            if (throttling && percentage < 33)
            {
                return;
            }

            Progress = percentage;

            throttling = true;

            Task.Delay(500).ContinueWith(TimeOutCallback);
        }
        #endregion
        #region Upload Logic

        /// <summary>
        /// Upload the Receipt via the Api
        /// </summary>
        protected async Task UploadReceiptAsync(CancellationToken token)
        {
            try
            {
                await DealsService.UploadReceiptAsync(model, progress, token);
                UploadSuccess(this, EventArgs.Empty);
            }
            catch (Exception exception)
            {
                UploadError(this, new ExceptionEventArgs(exception));
                MetricsManager.TrackEvent("Upload Error", new Dictionary<string, string> { { "Message", exception.Message } }, new Dictionary<string, double>());
            }
            finally
            {
                // Runs after success, failure or cancellation, so UploadReceipt can start another
                // upload.
                source = null;
            }
        }

        private async Task UploadReceiptAsync()
        {
            // Reads the token when the delegate runs, which matches the parameterless Func<Task>
            // that the message carries.
            await UploadReceiptAsync(source.Token);
        }

        /// <summary>
        /// Ends the throttle window once the delay finishes.
        /// </summary>
        private bool TimeOutCallback(Task ae) =>
            throttling = false;

        #endregion
    }
}
