/*
 * Shown after an upload finishes: the close button pops the navigation stack to its root, while
 * the hardware back button is swallowed.
 */
using ClickSnap.Shared.Api.Helpers;
using ClickSnap.Shared.Views;
using Xamarin.Forms.Xaml;

namespace ClickSnap.Upload.Views
{
    public partial class UploadCompletePage : BaseContentPage
    {

        public UploadCompletePage()
        {
            InitializeComponent();


            CloseButton.Clicked += CloseButton_Clicked;
        }

        protected async void CloseButton_Clicked(object sender, System.EventArgs e)
        {

            await this.Navigation.PopToRootAsync();
        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
