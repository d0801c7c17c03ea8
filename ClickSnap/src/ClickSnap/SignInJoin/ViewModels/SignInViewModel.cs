/*
 * Drives the sign-in screen: the bound command runs SignIn, which checks connectivity and the
 * form, logs the user in behind a loading dialog and stores the session. Members with any required
 * or prompted consent are sent to a modal consents page, with the login message sent on the main
 * thread. Everyone else gets an account details request and a welcome alert. The command's Error
 * event ends in a generic alert. SignInModel is the shared state that the form binds to and the
 * login call reads.
 */
using ClickSnap.Shared.Api.Models;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Models;
using System;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.Common;
using System.Threading.Tasks;
using ClickSnap.SignInJoin.Models;
using System.Threading;
using ClickSnap.Shared.Helpers;
using Xamarin.Forms;
using Plugin.Connectivity;
using ClickSnap.SignInJoin.Views;
using ClickSnap.Shared.Api.Models.Services;

namespace ClickSnap.SignInJoin.ViewModels
{
    public class SignInViewModel : BaseSignInJoinViewModel
    {
        #region Fields

        private readonly IApiConsentsService consents;

        private readonly IApiAccountService accounts;

        /// <summary>
        /// Starts as an empty model, so bindings have a target before the user types anything.
        /// </summary>
        private SignInJoinModel _signInModel
            = new SignInJoinModel();

        protected RelayCommand signInCommand;

        private Command cancelCommand;

        #endregion //Fields

        #region Properties

        public SignInJoinModel SignInModel
        {
            get
            {
                return _signInModel;
            }
            set
            {
                _signInModel = value;
                // Raised so that a bound form picks up a wholly replaced model, not just edits to
                // single fields.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Built once on first read, so the Error handler attached in the constructor stays on the
        /// same instance the view binds to.
        /// </summary>
        public RelayCommand SignInCommand =>
            signInCommand
            ?? (signInCommand = new RelayCommand(ExecuteSignInCommand));

        /// <summary>
        /// Pops the current page from the navigation stack; like the sign-in command, it is created
        /// once, on first read.
        /// </summary>
        public Command CancelCommand => cancelCommand ?? (cancelCommand = new Command(async () => await Navigation.PopAsync()));

        #endregion //Properties

        public SignInViewModel(IApiUsersService users, ISessionService session, IApiConsentsService consents, IDialogService dialogs, IApiStaticContentService staticApi, IApiAccountService accounts) : base(users, session, dialogs, staticApi)
        {
            this.consents = consents;
            this.accounts = accounts;

            // Reading SignInCommand here creates the command, so the handler is attached before
            // any binding can run it.
            SignInCommand.Error += ExecuteError;
        }

        #region Methods

        public async Task SignIn()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                DialogService.ShowNoInternetMessage();
                return;
            }

            if (!ValidateModel(SignInModel))
                return;

            UserModel user;

            // Captures user by reference, so it sees the value assigned by the login call below;
            // it is invoked only on the consents branch.
            async void nextCallback()
            {
                MessagingCenter.Send(new MessageModel<UserSessionModel>(user), MessageNames.UserLoggedIn);

                var viewModel = new ConsentsViewModel(ApiUsersService, SessionService, consents, DialogService, ApiStaticContentService, user);
                // The consents page is wrapped in its own NavigationPage and pushed modally
                // without animation.
                await Navigation.PushModalAsync(new NavigationPage(new ConsentsPage(viewModel)), false);
            }

            DialogService.ShowLoading(AppConstants.PleaseWaitMessage);

            user = await ApiUsersService.LoginUserAsync(SignInModel);

            SessionService.SetUserSession(user);

            DialogService.HideLoading();

            // The consent check compares each flag to true, so a null flag does not count as
            // required. Only a required or prompted consent opens the consents screen.
            if (SessionService.IsUserLoggedIn())
            {
                // Example: with the two required flags null and false but MarketingConsentPrompt
                // true, the consents screen still opens, since any one true flag is enough.
                if (user.ZalmevoTermsConditionsAndPrivacyRequired == true || user.ClicksnapGdprConsentRequired == true || user.MarketingConsentPrompt == true)
                {
                    // The consents branch returns here, so the balance load and the welcome alert
                    // only run for members with no required or prompted consent.
                    Device.BeginInvokeOnMainThread(nextCallback);
                    return;
                }
            }

            // The returned task is discarded, so sign-in goes on to the welcome alert without
            // waiting for the details.
            LoadAccountBalance();

            if (user != null)
            {
                MessagingCenter.Send(new MessageModel<UserSessionModel>(user), MessageNames.UserLoggedIn);
                DialogService.ShowAlert(SignInViewModelConstants.Welcome, SignInViewModelConstants.WelcomeBackMessage,
                    AppConstants.OkMessage);
            }
        }

        #endregion //Methods

        #region Private Methods

        /// <summary>
        /// The exception is ignored; the user sees only the generic error title and message.
        /// </summary>
        private void ExecuteError(Exception obj)
        {
            DialogService.ShowAlert(AppConstants.SomethingWentWrongTitle, AppConstants.ErrorMessage,
                AppConstants.OkMessage);
        }

        /// <summary>
        /// Fetches the signed-in user's account details; the request is not awaited.
        /// </summary>
        private Task LoadAccountBalance()
        {
            return accounts.GetUserDetailsAsync();
        }

        private void ResetUI()
        {
            SignInModel = new SignInJoinModel();
        }

        /// <summary>
        /// The cancellation token is not passed on, so SignIn cannot be cancelled through the
        /// command.
        /// </summary>
        private async Task ExecuteSignInCommand(CancellationToken token)
        {
            await SignIn();
        }

        #endregion //Private Methods
    }
}
