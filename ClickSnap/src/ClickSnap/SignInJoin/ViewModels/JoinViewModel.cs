/*
 * Drives the account-creation screen: it holds a sign-up model with three consent flags, flips
 * those flags on request and registers a user from the model. The join command runs Join, which
 * stops when offline, then runs the base class's model and consent checks before showing a loading
 * dialog and calling the users API. When the call returns, a non-null user is stored in the
 * session, the model is replaced with a fresh one and a user-joined message is broadcast. Any
 * error the join command reports is shown as one fixed alert.
 */
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.Services;
using ClickSnap.SignInJoin.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ClickSnap.Shared.Extensions;
using ClickSnap.Shared.Api.Models.Services;

namespace ClickSnap.SignInJoin.ViewModels
{
    public class JoinViewModel : BaseConsentsViewModel
    {
        #region private properties

        /// <summary>
        /// Every consent starts false, so the user must opt in to each.
        /// ResetJoinModelAndGdprConsents rebuilds this same state.
        /// </summary>
        private SignInJoinModel _joinModel = new SignInJoinModel
        {
            ClicksnapGdprConsent = false,
            MarketingConsent = false,
            ZalmevoTermsConditionsAndPrivacy = false
        };

        #endregion

        #region public properties

        public SignInJoinModel JoinModel
        {
            get => _joinModel;
            set
            {
                _joinModel = value;

                // Notifies for the whole model, so bindings reread all of its fields.
                OnPropertyChanged(nameof(JoinModel));
            }
        }

        #endregion

        #region commands

        protected RelayCommand joinCommand;
        /// <summary>
        /// The ??= builds the command only once, so the Error handler attached in the constructor
        /// stays on the instance that actually runs.
        /// </summary>
        public RelayCommand JoinCommand => joinCommand ??= new RelayCommand(async (token) =>
        {
            await this.Join();
        });

        private Command backCommand;
        public Command BackCommand => backCommand ??= new Command(async () => await Navigation.PopAsync());

        #endregion

        #region constructor

        public JoinViewModel(
            IApiUsersService users,
            ISessionService session,
            IDialogService dialogs,
            IApiStaticContentService staticApi) : base(users, session, dialogs, staticApi)
        {
            // Reading JoinCommand here creates the command, so the handler is in place before any
            // binding can execute it.
            this.JoinCommand.Error += this.JoinCommand_Error;
        }

        #endregion

        #region public methods

        public async Task Join()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                this.DialogService.ShowNoInternetMessage();
                return;
            }


            // If either check fails, Join ends before the loading dialog is shown.
            if (!this.ValidateModel(this.JoinModel))
                return;

            if (!this.ValidateGdprModelAndShowDialogs(this.JoinModel))
                return;

            DialogService.ShowLoading("Creating new account...");

            var newUser = await this.ApiUsersService.RegisterUserAsync(this.JoinModel);
            if (newUser != null)
                this.SessionService.SetUserSession(newUser);

            // The model is reset whether or not registration returned a user.
            this.ResetJoinModelAndGdprConsents();
            this.DialogService.HideLoading();

            // The message carries newUser as returned, including when it is null.
            MessagingCenter.Send(new MessageModel<UserSessionModel>(newUser), MessageNames.UserJoined);
        }

        #endregion

        #region private methods

        private void JoinCommand_Error(Exception obj)
        {
            // The exception is not inspected, so every failure shows this same alert.
            DialogService.ShowAlert(null, "Unsupported Zalmevo Sign-Up method", "Your new Zalmevo account was not created. Please try to create your new Zalmevo account on Zalmevo.com directly.");
        }

        private void ResetJoinModelAndGdprConsents()
        {
            this.JoinModel = new SignInJoinModel { ClicksnapGdprConsent = false, MarketingConsent = false, ZalmevoTermsConditionsAndPrivacy = false };
        }

        protected async override Task ToggleAccountHolderConsent()
        {
            // The model is changed in place and no setter runs, so the change notification must be
            // raised by hand. The other two toggles do the same.
            this.JoinModel.ZalmevoTermsConditionsAndPrivacy = !this.JoinModel.ZalmevoTermsConditionsAndPrivacy;
            this.OnPropertyChanged(nameof(this.JoinModel));
        }

        protected async override Task ToggleGdprConsent()
        {
            this.JoinModel.ClicksnapGdprConsent = !this.JoinModel.ClicksnapGdprConsent;
            this.OnPropertyChanged(nameof(this.JoinModel));
        }

        protected async override Task ToggleMarketingConsent()
        {
            this.JoinModel.MarketingConsent = !this.JoinModel.MarketingConsent;
            this.OnPropertyChanged(nameof(this.JoinModel));
        }

        #endregion
    }
}
