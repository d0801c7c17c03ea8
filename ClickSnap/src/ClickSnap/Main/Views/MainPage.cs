/*
 * Hosts the menu as master and a navigation page as detail, starting on the deals page. Navigate
 * replaces the detail with a new navigation page around a page resolved from the service locator,
 * and records the choice in CurrentPage. Because of that record, choosing the entry already shown
 * only unwinds its stack. The pop methods act on whichever detail is current.
 */
using System.Threading.Tasks;
using ClickSnap.AccountBalance.Views;
using ClickSnap.Deals.Views;
using ClickSnap.Help.Views;
using ClickSnap.Main.Models;
using ClickSnap.Main.ViewModels;
using ClickSnap.SettingsSection.Views;
using ClickSnap.Shared.Services;
using ClickSnap.Shared.Views;
using ClickSnap.SignInJoin.Views;
using ClickSnap.Upload.Views;
using CommonServiceLocator;
using Xamarin.Forms;

namespace ClickSnap.Main.Views
{
    /// <summary>
    /// The app's root page: the menu as master and the chosen menu entry's page, in a navigation
    /// page, as detail.
    /// </summary>
    public class MainPage : MasterDetailPage, ICanNavigate
    {
        #region Fields

        private readonly ISessionService _sessionService;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Set only after a new detail is in place and left unchanged by sign out, so it always
        /// names the entry whose page roots the detail now shown.
        /// </summary>
        public MenuItemType CurrentPage { get; private set; }

        #endregion // Properties

        #region Constructors

        public MainPage(MenuViewModel menuViewModel, ISessionService session, IDialogService dialogs)
        {
            _sessionService = session;

            Master = new MenuPage(menuViewModel, this, session, dialogs);
            Detail = new BaseNavigationPage(CreatePage(MenuItemType.Deals));
            // Kept in step with the detail above, so choosing Deals first pops to its root instead
            // of building a second deals page.
            CurrentPage = MenuItemType.Deals;
        }

        #endregion // Constructors

        #region ICanNavigate

        /// <summary>
        /// Closes the menu and opens the entry's page; the current entry goes back to its root
        /// page. Sign out ends the session, and the menu then returns to the deals.
        /// </summary>
        public async Task Navigate(MenuItemType id)
        {
            IsPresented = false;

            if (id == MenuItemType.SignOut)
            {
                _sessionService.LogoutUser(true);
                return;
            }

            // For example, with Help shown, picking Help pops the help stack, while picking
            // Settings builds a new SettingsPage and sets CurrentPage to Settings.
            if (id == CurrentPage)
            {
                await PopToRootAsync();
                return;
            }

            // A new navigation page drops the pages the previous entry had pushed.
            Detail = new BaseNavigationPage(CreatePage(id));
            CurrentPage = id;
        }

        public Task<Page> DetailPopAsync()
        {
            return Detail.Navigation.PopAsync();
        }

        public Task PopToRootAsync()
        {
            return Detail.Navigation.PopToRootAsync();
        }

        #endregion // ICanNavigate

        #region Methods

        private static Page CreatePage(MenuItemType id)
        {
            switch (id)
            {
                case MenuItemType.Account:
                    return ServiceLocator.Current.GetInstance<AccountBalancePage>();
                case MenuItemType.ReceiptUpload:
                    return ServiceLocator.Current.GetInstance<UploadStepPage>();
                case MenuItemType.Help:
                    return ServiceLocator.Current.GetInstance<HelpPage>();
                case MenuItemType.Settings:
                    return ServiceLocator.Current.GetInstance<SettingsPage>();
                case MenuItemType.SignIn:
                    return ServiceLocator.Current.GetInstance<SignInJoinPage>();
                // Any other value, Deals included, gets the deals page.
                default:
                    return ServiceLocator.Current.GetInstance<DealsPage>();
            }
        }

        #endregion // Methods
    }
}
