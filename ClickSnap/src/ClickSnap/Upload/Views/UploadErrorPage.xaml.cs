/*
 * Shows an upload failure page bound to the given view model, letting the user cancel back to the
 * navigation root or pop one page to retry, while the hardware back button is swallowed.
 */
using ClickSnap.Shared.Views;
using ClickSnap.Upload.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Upload.Views
{
    public partial class UploadErrorPage : BaseContentPage
    {
        /// <summary>
        /// Yields null if BindingContext holds anything other than an UploadErrorViewModel.
        /// </summary>
        public UploadErrorViewModel ViewModel => BindingContext as UploadErrorViewModel;

        public UploadErrorPage(UploadErrorViewModel viewmodel)
        {
            InitializeComponent();

            BindingContext = viewmodel;
        }

        protected void CancelButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }

        protected void TryAgainButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true marks the back press as handled, so only the two buttons can leave
            // this page.
            return true;
        }
    }
}
