/*
 * Shows the account balance. The constructor builds the view model from the account and dialog
 * services and adds a sign-out toolbar item that logs out through the session service. Each
 * appearance runs the load command, and the click handler hands the view model's account URL to
 * the device to open.
 */
using ClickSnap.AccountBalance.ViewModels;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ClickSnap.AccountBalance.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountBalancePage : BaseMenuContentPage
    {
        private readonly ISessionService _sessionService;

        /// <summary>
        /// Re-read from BindingContext on each access, so it is null if BindingContext holds
        /// another type.
        /// </summary>
        private AccountBalancePageViewModel _viewModel => BindingContext as AccountBalancePageViewModel;

        public AccountBalancePage(IApiAccountService account, ISessionService session, IDialogService dialogs)
        {
            _sessionService = session;

            InitializeComponent();

            BindingContext = new AccountBalancePageViewModel(account, dialogs);

            ToolbarItems.Add(new ToolbarItem(AppResources.AccountBalanceSignOut, null, () =>
            {
                _sessionService.LogoutUser(false);
            }, ToolbarItemOrder.Primary, 0));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, not only the first, so the balance reloads when the user
            // returns to the page.
            _viewModel.LoadAccountBalanceCommand.Execute(null);
        }

        public void Handle_Clicked(object sender, System.EventArgs e)
        {
            // Only null or blank values are skipped. Text that is not an absolute URI still makes
            // the Uri constructor throw UriFormatException.
            if(!string.IsNullOrWhiteSpace(_viewModel.AccountUrl))
            {
                Device.OpenUri(new System.Uri(_viewModel.AccountUrl));
            }
        }
    }
}
