/*
 * Drives the app's account flows: signing in, joining, resetting a password, signing out, giving
 * consents and losing the session. Most tests set fields on a view model and run its command on
 * the main thread through UiAwait. They then check the alert shown, the session and the lines the
 * loopback server logged. A test that counts requests first notes App.Log.Lines.Count and reads
 * only later lines, since the log holds the whole run. Tests that listen on MessagingCenter
 * unsubscribe in a finally block, or the subscription would outlive the test in this shared
 * process.
 */
using System;
using System.Linq;
using ClickSnap.Main.Models;
using ClickSnap.Main.Views;
using ClickSnap.Shared.Api.Exceptions;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.Services;
using ClickSnap.SignInJoin.Models;
using ClickSnap.SignInJoin.ViewModels;
using ClickSnap.SignInJoin.Views;
using Xamarin.Forms;
using Xunit;

namespace ClickSnap.Tests
{
    public class AccountTests : AppTest
    {
        /// <summary>
        /// Long like the demo password, because the form refuses a short one such as
        /// "short-password", as the sign-in test below shows.
        /// </summary>
        private const string NewPassword = "a-new-password-2026-ok";

        public AccountTests(AppFixture app) : base(app)
        {
        }

        /// <summary>
        /// Reads two menu labels, so it is called inside WaitFor on the main thread. Signed in
        /// means CheckOut shows and CheckIn is hidden.
        /// </summary>
        private static bool MenuShowsSignOut(MenuPage menu) =>
            menu.FindByName<Label>("CheckOut").IsVisible && !menu.FindByName<Label>("CheckIn").IsVisible;

        /// <summary>
        /// Counts the lines after the first since lines that hold the method name with a space on
        /// each side. So since is a line count taken before the action.
        /// </summary>
        private int Requests(string method, int since) => LogSince(since).Count(l => l.Contains(" " + method + " "));

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each call gives a fresh address.
        /// This matters because the server keeps accounts made by earlier tests in the run.
        /// </summary>
        private static string NewEmail() => "join-" + Guid.NewGuid().ToString("N") + "@example.com";

        [Fact]
        public void SignInKeepsTheSessionWelcomesAndShowsSignOut()
        {
            var page = OpenFromSignIn<SignInPage>(SignInJoinType.SignIn);
            var model = (SignInViewModel)page.BindingContext;
            model.SignInModel.Username = AppFixture.DemoEmail;
            model.SignInModel.Password = AppFixture.DemoPassword;

            // UiAwait returns once the command's task ends, but the welcome alert and the menu
            // change can come later, so both are waited for.
            UiAwait(() => model.SignInCommand.ExecuteAsync(null));

            Assert.True(SignedIn);
            Assert.Equal(AppFixture.DemoEmail, UserSessionModel.Current.Username);
            Assert.True(WaitForAlert(SignInViewModelConstants.Welcome));
            Assert.True(WaitFor(() => MenuShowsSignOut((MenuPage)Main.Master)));
        }

        [Fact]
        public void SignInRefusesWrongPasswordsAndIncompleteFields()
        {
            var model = Get<SignInViewModel>();
            var start = App.Log.Lines.Count;

            model.SignInModel = new SignInJoinModel { Username = AppFixture.DemoEmail, Password = "wrong-password-of-20-chars" };
            UiAwait(() => model.SignInCommand.ExecuteAsync(null));
            Assert.True(WaitForAlert(AppConstants.SomethingWentWrongTitle, AppConstants.ErrorMessage));

            model.SignInModel = new SignInJoinModel { Username = "", Password = AppFixture.DemoPassword };
            UiAwait(() => model.SignInCommand.ExecuteAsync(null));
            Assert.True(WaitForAlert("Error!", "Please make sure the Email field is complete."));

            model.SignInModel = new SignInJoinModel { Username = AppFixture.DemoEmail, Password = "short-password" };
            UiAwait(() => model.SignInCommand.ExecuteAsync(null));
            Assert.True(WaitFor(() => Dialogs.Alerts.Any(a => a.Title == "Error!" && a.Message.Contains("password"))));

            Assert.False(SignedIn);
            // Of the three attempts only the wrong password reaches the server, giving one
            // login_user line. The empty email and the short password are stopped before any
            // request.
            Assert.Equal(1, Requests("login_user", start));
        }

        [Fact]
        public void JoinWithBothTicksCreatesTheAccountAndSignsIn()
        {
            var page = OpenFromSignIn<JoinPage>(SignInJoinType.Join);
            var model = (JoinViewModel)page.BindingContext;
            var email = NewEmail();
            model.JoinModel.Username = email;
            model.JoinModel.Password = NewPassword;
            // Both ticks, GDPR and account holder, start cleared on this form and are set before
            // joining.
            UiAwait(() => model.ToggleGdprConsentCommand.ExecuteAsync(null));
            UiAwait(() => model.ToggleAccountHolderConsentCommand.ExecuteAsync(null));
            string joined = null;
            // Catches the username the app sends when a join succeeds. The ?. stops a message with
            // no session from throwing in the handler.
            MessagingCenter.Subscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserJoined, m => joined = m.Parameter?.Username);
            try
            {
                UiAwait(() => model.JoinCommand.ExecuteAsync(null));

                Assert.True(SignedIn);
                Assert.Equal(email, UserSessionModel.Current.Username);
                Assert.Equal(email, joined);

                // The form is reset for another join with its ticks cleared, so a tick sets again.
                UiAwait(() => model.ToggleGdprConsentCommand.ExecuteAsync(null));
                // Had the reset kept the old tick, this toggle would have cleared it and the check
                // would fail.
                Assert.True(model.JoinModel.ClicksnapGdprConsent);
            }
            finally
            {
                MessagingCenter.Unsubscribe<MessageModel<UserSessionModel>>(this, MessageNames.UserJoined);
            }
        }

        [Fact]
        public void JoinWithoutTheTicksShowsEachConsentAlertAndCreatesNothing()
        {
            var model = Get<JoinViewModel>();
            model.JoinModel.Username = NewEmail();
            model.JoinModel.Password = NewPassword;
            var start = App.Log.Lines.Count;

            UiAwait(() => model.JoinCommand.ExecuteAsync(null));
            // With no tick, the email-consent alert comes first. After ticking GDPR, the next join
            // stops at the household-member alert, so the checks run one at a time in that order.
            Assert.True(WaitForAlert(TextResources.RegistrationError, TextResources.PleaseAcceptEmailConsent));

            UiAwait(() => model.ToggleGdprConsentCommand.ExecuteAsync(null));
            UiAwait(() => model.JoinCommand.ExecuteAsync(null));
            Assert.True(WaitForAlert(TextResources.RegistrationError, TextResources.PleaseAcceptHouseholdMemberConsent));

            Assert.False(SignedIn);
            // No register_pf_user line appears after start, so both refusals happened before any
            // call.
            Assert.Equal(0, Requests("register_pf_user", start));
        }

        [Fact]
        public void JoinWithAnEmailAlreadyUsedIsRefused()
        {
            var email = NewEmail();
            // Registers the address straight through the API service and blocks until done. The
            // form's join then meets an address that is already taken.
            Get<IApiUsersService>().RegisterUserAsync(new SignInJoinModel { Username = email, Password = NewPassword }).Wait();
            var model = Get<JoinViewModel>();
            model.JoinModel.Username = email;
            model.JoinModel.Password = NewPassword;
            UiAwait(() => model.ToggleGdprConsentCommand.ExecuteAsync(null));
            UiAwait(() => model.ToggleAccountHolderConsentCommand.ExecuteAsync(null));

            UiAwait(() => model.JoinCommand.ExecuteAsync(null));

            // The alert has no title. The log shows the server refused register_pf_user with the
            // error code checked.
            Assert.True(WaitForAlert(null, "Unsupported Zalmevo Sign-Up method"));
            Assert.Contains(App.Log.Lines, l => l.Contains("register_pf_user -> error 114"));
            Assert.False(SignedIn);
        }

        [Fact]
        public void ForgotPasswordSendsTheResetTellsTheUserAndGoesBack()
        {
            var page = OpenFromSignIn<ForgotPasswordPage>(SignInJoinType.ForgotPassword);
            ((ForgotPasswordViewModel)page.BindingContext).UserInput = AppFixture.DemoEmail;
            var start = App.Log.Lines.Count;

            // The page's only toolbar item is the send button, and Activate fires it as a tap
            // would.
            Ui(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());

            Assert.True(WaitForAlert("Password reset"));
            Assert.Contains(LogSince(start), l => l.StartsWith("password reset sent to " + AppFixture.DemoEmail));
            Assert.True(WaitFor(() => Top is SignInJoinPage));
        }

        [Fact]
        public void ForgotPasswordWithNoEmailOrAnUnknownOneSaysSo()
        {
            var model = Get<ForgotPasswordViewModel>();
            var start = App.Log.Lines.Count;

            model.UserInput = "";
            UiAwait(() => model.SendReset());
            Assert.True(WaitForAlert("Error!", "Please make sure the Email field is complete."));
            Assert.Equal(0, Requests("reset_instant_password", start));

            model.UserInput = "nobody@example.com";
            UiAwait(() => model.SendReset());
            Assert.True(WaitForAlert("Error!", "We could not send a password reset to nobody@example.com."));
            // An unknown address gets an error alert naming it, and no "password reset sent to"
            // line is logged for it.
            Assert.DoesNotContain(App.Log.Lines, l => l.StartsWith("password reset sent to nobody"));
        }

        [Fact]
        public void SignOutEndsTheSessionSaysGoodbyeAndShowsSignIn()
        {
            var signIn = Get<SignInViewModel>();
            signIn.SignInModel = new SignInJoinModel { Username = AppFixture.DemoEmail, Password = AppFixture.DemoPassword };
            UiAwait(() => signIn.SignInCommand.ExecuteAsync(null));
            var menu = (MenuPage)Main.Master;
            // Waits for the menu to show the sign-in first, so the flip back below comes from the
            // sign-out and not from a late update.
            Assert.True(WaitFor(() => MenuShowsSignOut(menu)));

            UiAwait(() => Main.Navigate(MenuItemType.SignOut));

            Assert.Null(UserSessionModel.Current);
            Assert.True(WaitForAlert("Hi there!"));
            Assert.True(WaitFor(() => !MenuShowsSignOut(menu) && menu.FindByName<Label>("CheckIn").IsVisible));
        }

        [Fact]
        public void ContinueSendsTheConsentsARequiredUserGave()
        {
            var login = new SignInJoinModel { Username = "consent@example.com", Password = "consent-password-2026" };
            var users = Get<IApiUsersService>();
            var session = Get<ISessionService>();
            var user = users.LoginUserAsync(login).Result;
            // Preconditions: the seed's consent user must still need both consents, or the toggles
            // below prove nothing. The server keeps what Continue sends, so this holds only once
            // per run.
            Assert.True(user.ZalmevoTermsConditionsAndPrivacyRequired);
            Assert.True(user.ClicksnapGdprConsentRequired);
            session.SetUserSession(user);
            var model = Ui(() => new ConsentsViewModel(users, session, Get<IApiConsentsService>(), Get<IDialogService>(), Get<IApiStaticContentService>(), user));

            // Trace of the checks: GDPR ticked alone is invalid, and account holder ticked without
            // GDPR is invalid. GDPR ticked again with account holder lets Continue run, so both
            // ticks are required. Marketing is ticked too and is checked as stored below.
            UiAwait(() => model.ToggleGdprConsentCommand.ExecuteAsync(null));
            Assert.False(model.IsModelValid);
            UiAwait(() => model.ToggleGdprConsentCommand.ExecuteAsync(null));
            UiAwait(() => model.ToggleAccountHolderConsentCommand.ExecuteAsync(null));
            Assert.False(model.IsModelValid);
            UiAwait(() => model.ToggleGdprConsentCommand.ExecuteAsync(null));
            UiAwait(() => model.ToggleMarketingConsentCommand.ExecuteAsync(null));
            Assert.True(model.ContinueCommand.CanExecute(null));

            var given = false;
            MessagingCenter.Subscribe<EmptyMessageModel>(this, MessageNames.UserGaveConsents, _ => given = true);
            try
            {
                // The app shows the consents page modally (a page built from hidden strings): a plain page stands in.
                UiAwait(() => Main.Navigation.PushModalAsync(new NavigationPage(new ContentPage()), false));
                UiAwait(() => model.Continue());
                Assert.True(WaitFor(() => given));
            }
            finally
            {
                MessagingCenter.Unsubscribe<EmptyMessageModel>(this, MessageNames.UserGaveConsents);
            }

            // A fresh login shows the server stored the consents: no required flag and no
            // marketing prompt remain.
            var again = users.LoginUserAsync(login).Result;
            Assert.False(again.ZalmevoTermsConditionsAndPrivacyRequired);
            Assert.False(again.ClicksnapGdprConsentRequired);
            Assert.False(again.MarketingConsentPrompt);
        }

        [Fact]
        public void AnExpiredSessionSignsTheUserOut()
        {
            SignIn();
            // Drops the server's sessions while the app still holds its own, so the next signed-in
            // call finds its session gone.
            App.Server.DropAllSessions();

            // GetAwaiter().GetResult() rethrows the ApiException itself, where Result or Wait
            // would wrap it in an AggregateException.
            var error = Assert.Throws<ApiException>(() => Get<IApiAccountService>().GetUserDetailsAsync().GetAwaiter().GetResult());

            Assert.Equal(ApiErrorCodes.ErrorUserInvalidSession, error.Code);
            Assert.False(SignedIn);
        }

        [Fact]
        public void AServerErrorOutsideTheSessionCodesCarriesItsMessageAndKeepsTheSession()
        {
            SignIn();

            // A wrong password while signed in gives the invalid-credentials code and the server's
            // text.
            var error = Assert.Throws<ApiException>(() => Get<IApiUsersService>()
                .LoginUserAsync(new SignInJoinModel { Username = AppFixture.DemoEmail, Password = "wrong-password-of-20-chars" })
                .GetAwaiter().GetResult());

            Assert.Equal(ApiErrorCodes.ErrorUserInvalidCredentials, error.Code);
            Assert.Equal("Email or password is incorrect", error.Message);
            // Unlike the invalid-session code above, this error leaves the session in place.
            Assert.True(SignedIn);
        }
    }
}
