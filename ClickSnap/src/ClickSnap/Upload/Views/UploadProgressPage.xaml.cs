/*
 * Runs a receipt upload while the page is visible: showing the page starts it through the view
 * model, and leaving the page or the cancel handler stops it. Success and error events from the
 * view model are moved onto the main thread before navigating to a completion page or to an error
 * page showing the exception message.
 */
using System;
using ApiServices;
using ClickSnap.Shared.Views;
using ClickSnap.Upload.Events;
using ClickSnap.Upload.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Upload.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadProgressPage : BaseContentPage
    {
        public UploadProgressViewModel ViewModel => BindingContext as UploadProgressViewModel;

        public UploadProgressPage(UploadProgressViewModel viewmodel)
        {
            InitializeComponent();

            // Must come before the subscriptions, because ViewModel reads BindingContext.
            BindingContext = viewmodel;

            ViewModel.UploadSuccess += UploadCommand_Success;
            ViewModel.UploadError += UploadCommand_Error;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ViewModel.UploadReceipt();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ViewModel.CancelUpload();
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // Returning true consumes the hardware back press, so the page can only be left
            // through cancel or navigation.
            return true;
        }

        protected void UploadCommand_Success(object sender, EventArgs e)
        {
            // The events may be raised off the UI thread, and navigation has to run on the main
            // thread.
            Device.BeginInvokeOnMainThread(NavigateToSuccessPage);
        }

        protected void UploadCommand_Error(object sender, EventArgs args)
        {
            var uploadError = args as ExceptionEventArgs;
            // Error arguments of any other type are ignored, so no error page appears.
            if (uploadError != null)
            {
                Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(new UploadErrorPage(new UploadErrorViewModel(uploadError.Exception.Message)), false));
            }
        }

        protected void CancelHandler(object sender, EventArgs args)
        {
            ViewModel.CancelUpload();
            Navigation.PopToRootAsync();
        }

        private void NavigateToSuccessPage()
        {
            Navigation.PushAsync(new UploadCompletePage(), false);
        }
    }
}
