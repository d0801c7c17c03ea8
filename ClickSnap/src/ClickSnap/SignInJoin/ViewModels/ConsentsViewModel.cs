/*
 * Collects the signed-in user's consent choices and sends them to the consents API. The toggle
 * overrides flip flags on ConsentsModel and raise a change notification, and the continue command
 * can run only while a user is logged in and every consent the prompts mark as required is true.
 * Continue checks connectivity and validity, shows a loading indicator and opts the user in.
 * ShowMyAccount then hides the indicator, pops the modal page and broadcasts that consents were
 * given.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Commands;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Extensions;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.Services;
using ClickSnap.SignInJoin.Models;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace ClickSnap.SignInJoin.ViewModels
{
    public class ConsentsViewModel : BaseConsentsViewModel
    {
        protected readonly IApiConsentsService ApiConsentsService;
        private IConsentsPromptsModel consentsPromptsModel;
        private IConsentsModel consentsModel;
        protected RelayCommand continueCommand;

        public IConsentsPromptsModel ConsentsPromptsModel
        {
            get { return this.consentsPromptsModel; }
            set
            {
                this.consentsPromptsModel = value;
                this.OnPropertyChanged(nameof(this.ConsentsPromptsModel));
            }
        }

        public IConsentsModel ConsentsModel
        {
            get { return this.consentsModel; }
            set
            {
                this.consentsModel = value;
                this.OnPropertyChanged(nameof(this.ConsentsModel));
            }
        }

        public ConsentsViewModel(IApiUsersService users, ISessionService session, IApiConsentsService consents,
            IDialogService dialogs, IApiStaticContentService staticApi, IConsentsPromptsModel prompts)
            : base(users, session, dialogs, staticApi)
        {
            this.ApiConsentsService = consents;
            this.ConsentsPromptsModel = prompts;
            this.ConsentsModel = new ConsentsModel();
            // A failed opt-in shows the session-expired alert and ends the session.
            this.ContinueCommand.Error += this.HandleException;
        }

        public bool IsModelValid
        {
            get
            {
                // A logged-out session makes the model invalid whatever consents are set.
                if (this.SessionService.IsUserLoggedIn()) { return this.ValidateGdpr(); }

                return false;
            }
        }

        public RelayCommand ContinueCommand
        {
            // Created on first access, which happens in the constructor when Error is subscribed;
            // the can-execute check reuses IsModelValid and ignores its parameter.
            get { return this.continueCommand ?? (this.continueCommand = new RelayCommand(this.Continue, this.CanContinueAndRegister)); }
        }

        public async Task Continue()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                this.DialogService.ShowNoInternetMessage();
                return;
            }

            if (!this.IsModelValid) { return; }

            // The loading indicator is shown before the request starts; ShowMyAccount hides it once
            // the consents are sent.
            this.DialogService.ShowLoading(LanguageService.Current.RegisteringUser);
            // ShowMyAccount is reached only after OptInUser completes; an exception thrown here
            // skips it and leaves the method.
            await this.ApiConsentsService?.OptInUser(this.ConsentsModel);
            this.ShowMyAccount(this);
        }

        protected bool ValidateGdpr()
        {
            // A required consent counts only when it is exactly true, so null fails as false does:
            // required true with consent null returns false. Marketing consent is never checked
            // here.
            if (this.ConsentsPromptsModel?.ZalmevoTermsConditionsAndPrivacyRequired == true && this.ConsentsModel?.ZalmevoTermsConditionsAndPrivacy != true) { return false; }

            if (this.ConsentsPromptsModel?.ClicksnapGdprConsentRequired == true && this.ConsentsModel?.ClicksnapGdprConsent != true) { return false; }

            return true;
        }

        private void HandleException(Exception exception)
        {
            this.DialogService.ShowAlert(null, LanguageService.Current.SessionExpired, LanguageService.Current.Continue);
            this.SessionService.LogoutUser(false);
        }

        /// <summary>
        /// Being async void, the caller does not wait for it, so Continue returns before the modal
        /// is popped; the message is sent only after the pop finishes.
        /// </summary>
        private async void ShowMyAccount(object sender)
        {
            this.DialogService.HideLoading();
            await Application.Current.MainPage.Navigation.PopModalAsync();
            MessagingCenter.Send(new EmptyMessageModel(), MessageNames.UserGaveConsents);
        }

        protected override async Task ToggleAccountHolderConsent()
        {
            // `!= true` turns null or false into true and true into false, so a consent never set
            // becomes true on its first toggle. The change is raised for the whole model because
            // the property setter is bypassed.
            this.ConsentsModel.ZalmevoTermsConditionsAndPrivacy = this.ConsentsModel.ZalmevoTermsConditionsAndPrivacy != true;
            this.OnPropertyChanged(nameof(this.ConsentsModel));
        }

        protected override async Task ToggleMarketingConsent()
        {
            this.ConsentsModel.MarketingConsent = this.ConsentsModel.MarketingConsent != true;
            this.OnPropertyChanged(nameof(this.ConsentsModel));
        }

        protected override async Task ToggleGdprConsent()
        {
            this.ConsentsModel.ClicksnapGdprConsent = this.ConsentsModel.ClicksnapGdprConsent != true;
            this.OnPropertyChanged(nameof(this.ConsentsModel));
        }

        /// <summary>
        /// Awaits the parameterless Continue; the token is not passed on or checked.
        /// </summary>
        private async Task Continue(CancellationToken cancellationToken)
        {
            await this.Continue();
        }

        private bool CanContinueAndRegister(object param)
        {
            return this.IsModelValid;
        }
    }
}
