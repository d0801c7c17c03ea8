/*
 * A shared view model base for the sign-in and join screens holds the user, session, dialog and
 * static-content services that subclasses use. Two commands map a SignInJoinType to a page and
 * push it either onto the current stack or modally inside a new NavigationPage. A credential check
 * shows one alert for the first rule that fails and returns false.
 */
using System.Threading.Tasks;
using ClickSnap.Shared.Api.Services;
using ClickSnap.SignInJoin.Models;
using ClickSnap.SignInJoin.Views;
using ClickSnap.Shared.ViewModels;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Api.Models.ClickSnap.StaticContent;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Views;
using CommonServiceLocator;
using Xamarin.Forms;

namespace ClickSnap.SignInJoin.ViewModels
{
    public class BaseSignInJoinViewModel : BasePageViewModel
    {
        protected readonly ISessionService SessionService;
        protected readonly IApiUsersService ApiUsersService;
        protected readonly IDialogService DialogService;
        protected readonly IApiStaticContentService ApiStaticContentService;
        private Command<SignInJoinType> openViewCommand;
        private Command<SignInJoinType> openModalViewCommand;
        /// <summary>
        /// Created on first read and cached in the backing field, so bindings get the same instance
        /// each time; this one pushes the page onto the current stack.
        /// </summary>
        public Command<SignInJoinType> OpenViewCommand => openViewCommand ?? (openViewCommand = new Command<SignInJoinType>(async type => await Open(type)));
        /// <summary>
        /// Same lazy caching, but passes true so the page is wrapped in its own NavigationPage and
        /// shown modally.
        /// </summary>
        public Command<SignInJoinType> OpenModalViewCommand => openModalViewCommand ?? (openModalViewCommand = new Command<SignInJoinType>(async type => await Open(type, true)));

        public BaseSignInJoinViewModel(IApiUsersService users, ISessionService session, IDialogService dialogs, IApiStaticContentService staticApi)
        {
            ApiUsersService = users;
            SessionService = session;
            DialogService = dialogs;
            ApiStaticContentService = staticApi;
        }

        /// <summary>
        /// Join, SignIn and ForgotPassword pages come from the service locator, while Privacy and
        /// Terms each build a TermsAndConditions page with a new view model and their own static
        /// content type; any other value falls back to the Terms content.
        /// </summary>
        async Task Open(SignInJoinType type, bool pushModal = false)
        {
            ContentPage page = null;
            switch (type)
            {
                case SignInJoinType.Join:
                    page = ServiceLocator.Current.GetInstance<JoinPage>();
                    break;
                case SignInJoinType.SignIn:
                    page = ServiceLocator.Current.GetInstance<SignInPage>();
                    break;
                case SignInJoinType.ForgotPassword:
                    page = ServiceLocator.Current.GetInstance<ForgotPasswordPage>();
                    break;
                case SignInJoinType.Privacy:
                    page = new TermsAndConditions(new TermsAndConditionsViewModel(ApiStaticContentService, DialogService, StaticContentTypes.ZalmevoTermsAndConditions));
                    break;
                case SignInJoinType.Terms:
                    page = new TermsAndConditions(new TermsAndConditionsViewModel(ApiStaticContentService, DialogService, StaticContentTypes.ClickSnapTermsAndConditions));
                    break;
                default:
                    page = new TermsAndConditions(new TermsAndConditionsViewModel(ApiStaticContentService, DialogService, StaticContentTypes.ClickSnapTermsAndConditions));
                    break;
            }
            if (page != null)
            {
                // Both branches pass false, so the push is not animated.
                await (pushModal ? Navigation.PushModalAsync(new NavigationPage(page), false) : Navigation.PushAsync(page, false));
            }
        }
        /// <summary>
        /// The null-or-whitespace tests run before any Length read, so a null Username or Password
        /// never reaches Length; for example, Username "   " fails the first check and only the
        /// email alert shows, whatever the password is.
        /// </summary>
        protected bool ValidateModel(SignInJoinModel model)
        {
            if (string.IsNullOrWhiteSpace(model.Username) || string.IsNullOrWhiteSpace(model.Password) || model.Username.Length < ConstantIntegers.MinEmailLength)
            {
                DialogService.ShowAlert("Error!", "Please make sure the Email field is complete.", "Ok");
                return false;
            }
            if (model.Password.Length < ConstantIntegers.MinPasswordLength)
            {
                DialogService.ShowAlert("Error!", "Your password must be at least 5 characters.", "Ok");
                return false;
            }
            return true;
        }
    }
}
