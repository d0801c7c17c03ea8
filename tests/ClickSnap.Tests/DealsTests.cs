/*
 * Checks the deals page against the fixture's deals, which come in reverse order, with deal 301
 * not yet started. PageModel reads the model of the page the AppTest constructor left as the
 * detail root. Loaded instead takes a model from the container and runs its load command. The
 * tests cover order, filtering by retailer, the deal page reached by tapping a row, its camera
 * button and the foreground state.
 */
using System.Linq;
using Android.App;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Deals.Views;
using ClickSnap.Main.Models;
using ClickSnap.Main.ViewModels;
using ClickSnap.Main.Views;
using ClickSnap.Shared.Views;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xunit;

namespace ClickSnap.Tests
{
    public class DealsTests : AppTest
    {
        public DealsTests(AppFixture app) : base(app)
        {
        }

        private static DealsPageViewModel PageModel() =>
            Ui(() => (DealsPageViewModel)((NavigationPage)Main.Detail).RootPage.BindingContext);

        private static DealsPageViewModel Loaded()
        {
            var model = Get<DealsPageViewModel>();
            UiAwait(() => model.LoadItemsCommand.ExecuteAsync(null));
            return model;
        }

        private static string[] Ids(DealsPageViewModel model) => model.Deals.Select(d => d.DealId).ToArray();

        [Fact]
        public void StartShowsTheDealsUnderTheMenuWithTheManifestVersion()
        {
            // Launches the activity again, then expects the deals page under the menu, with the
            // version text taken from the manifest.
            ActivityThread.StartLauncherActivity();

            var main = Main;
            Assert.NotNull(main);
            Assert.IsType<DealsPage>(Top);
            var menu = Assert.IsType<MenuPage>(main.Master);
            Assert.Equal("V: 1.0", ((MenuViewModel)menu.BindingContext).VersionApplication);
        }

        [Fact]
        public void RefreshShowsOnlyRunningDealsInOrdinalOrder()
        {
            var model = PageModel();

            UiAwait(() => model.LoadItemsCommand.ExecuteAsync(null));

            // The server sends them in reverse order, with two ended deals and one not started.
            Assert.Equal(new[] { "201", "202", "203", "204" }, Ids(model));
            // The count in the filter text is the number of deals shown, here 4.
            Assert.Equal("Searched 4 deals", model.FilterText);
            Assert.Equal("Porridge oats", model.Deals[0].DealTitle);
        }

        [Fact]
        public void OfflineRefreshShowsTheNoInternetAlertAndLoadsNothing()
        {
            // This flag belongs to the test setup, and the AppTest constructor sets it back to
            // true for the next test.
            CrossConnectivity.Current.IsConnected = false;

            var model = Loaded();

            Assert.True(WaitForAlert("No Internet Connection"));
            Assert.Empty(model.Deals);
        }

        [Fact]
        public void ChoosingARetailerFiltersTheDealsAndClearingItBringsThemBack()
        {
            var model = Loaded();
            var tollgate = model.Retailers.Single(r => r.RetailerId == "2");

            Ui(() => model.SelectedRetailer = tollgate);

            // Deal 203 drops out at retailer 2. Deal 301 belongs to that retailer but stays hidden
            // because it has not started.
            Assert.Equal(new[] { "201", "202", "204" }, Ids(model));
            Assert.StartsWith("at Tollgate Market", model.FilterText);
            Assert.EndsWith("Searched 3 deals", model.FilterText);

            // Null clears the filter and brings back all four deals.
            Ui(() => model.SelectedRetailer = null);

            Assert.Equal(new[] { "201", "202", "203", "204" }, Ids(model));
            Assert.Equal("Searched 4 deals", model.FilterText);
        }

        [Fact]
        public void RetailersAreListedByNameAndAReloadKeepsTheChosenRetailer()
        {
            var model = Loaded();
            // Retailers are listed in alphabetical order by name.
            Assert.Equal(new[] { "Brambleway Grocers", "Juniper Foods", "Oakhollow Superstore", "Tollgate Market" },
                model.Retailers.Select(r => r.RetailerName));

            // Oakhollow's own deal (102) has ended: only the deals valid everywhere remain.
            Ui(() => model.SelectedRetailer = model.Retailers.Single(r => r.RetailerId == "4"));
            // The load runs with retailer 4 still chosen, and the filter holds through it.
            UiAwait(() => model.LoadItemsCommand.ExecuteAsync(null));

            Assert.Equal(new[] { "201", "202" }, Ids(model));
            Assert.StartsWith("at Oakhollow Superstore", model.FilterText);
        }

        /// <summary>Taps the deal's row, as a user does.</summary>
        private static DealPage OpenDeal(string dealId)
        {
            var list = Ui(() => Top.FindByName<ListView>("TheListView"));
            var model = PageModel();
            // Loads first so the model's Deals match the list's rows, because the row index comes
            // from the model.
            UiAwait(() => model.LoadItemsCommand.ExecuteAsync(null));
            var index = model.Deals.IndexOf(model.Deals.Single(d => d.DealId == dealId));
            // Taps the row at that index in section 0, passing its cell, as a user's tap would.
            Ui(() => list.NotifyRowTapped(0, index, ((ITemplatedItemsView<Cell>)list).TemplatedItems[index], false));
            Assert.True(WaitFor(() => Top is DealPage));
            return (DealPage)Top;
        }

        [Fact]
        public void DealPageShowsTheDealAndTheStoresItIsValidAt()
        {
            var page = OpenDeal("203");

            Assert.Contains(Ui(() => Elements(page).OfType<Label>().ToList()), l => l.Text == "Free-range eggs");
            var stores = Ui(() => (WrapLayout)page.FindByName<Frame>("retailers").Content);
            // Sorted here because label order is not checked. Deal 203 is valid only at these two
            // stores, which is why it drops out at retailer 2.
            Assert.Equal(new[] { "Brambleway Grocers", "Juniper Foods" },
                stores.Children.Cast<Label>().Select(l => l.Text).OrderBy(n => n));
        }

        [Fact]
        public void DealPageCameraStartsTheReceiptUpload()
        {
            var page = OpenDeal("201");

            // The deal page's only toolbar item is the camera, and activating it switches the menu
            // to the receipt upload page.
            Ui(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());

            Assert.True(WaitFor(() => Main.CurrentPage == MenuItemType.ReceiptUpload));
        }

        [Fact]
        public void SleepAndResumeTrackTheForeground()
        {
            try
            {
                ActivityThread.MoveTaskToBack();
                Assert.False(Ui(() => ClickSnap.App.Instance.IsAppInForeground));

                ActivityThread.MoveTaskToFront();
                Assert.True(Ui(() => ClickSnap.App.Instance.IsAppInForeground));
            }
            finally
            {
                // Brought to the front even when an assert fails, so later tests run with the app
                // in the foreground.
                ActivityThread.MoveTaskToFront();
            }
        }
    }
}
