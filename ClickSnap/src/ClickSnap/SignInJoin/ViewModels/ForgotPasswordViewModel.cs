/*
 * GoBackCommand runs SendReset, which checks UserInput, asks the users API for a reset, then
 * alerts and pops the page on success, or alerts and stays on failure.
 */
using System.Threading.Tasks;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Services;
using Xamarin.Forms;

namespace ClickSnap.SignInJoin.ViewModels
{
    /// <summary>
    /// Sends a password reset for the typed email, tells the user and goes back.
    /// </summary>
    public class ForgotPasswordViewModel : BaseSignInJoinViewModel
    {
        private string userInput;
        private Command goBackCommand;

        public string UserInput
        {
            get => userInput;
            set => SetProperty(ref userInput, value);
        }

        /// <summary>
        /// Created on first read and cached, so every binding to it shares one Command instance.
        /// </summary>
        public Command GoBackCommand => goBackCommand ?? (goBackCommand = new Command(async () => await SendReset()));

        public ForgotPasswordViewModel(IApiUsersService users, ISessionService session, IDialogService dialogs, IApiStaticContentService staticApi)
            : base(users, session, dialogs, staticApi)
        {
        }

        public async Task SendReset()
        {
            // An empty field gets the same alert as the other forms' email check.
            if (string.IsNullOrWhiteSpace(UserInput))
            {
                // Whitespace-only input counts as empty, so "   " gets this alert and no request
                // is sent.
                DialogService.ShowAlert("Error!", "Please make sure the Email field is complete.", "Ok");
                return;
            }

            DialogService.ShowLoading();
            try
            {
                await ApiUsersService.ForgotPasswordAsync(UserInput);
                DialogService.ShowAlert("Password reset", "We have sent a password reset to " + UserInput + ".", "OK");
                await Navigation.PopAsync();
            }
            catch
            {
                // Any exception from the request, the success alert or the pop ends here with this
                // message, and the page stays open.
                DialogService.ShowAlert("Error!", "We could not send a password reset to " + UserInput + ".", "Ok");
            }
        }
    }
}
