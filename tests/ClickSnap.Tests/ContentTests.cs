/*
 * Checks what the menu pages show from the server: the account balance, the help topics, the terms
 * and privacy documents and the saved marketing choice. Pages are opened through Main.Navigate and
 * read through their view models. Expected text comes from the seed files in App.DataDir, so the
 * tests follow the data rather than fixed strings.
 */
using System.IO;
using System.Linq;
using ClickSnap.AccountBalance.ViewModels;
using ClickSnap.Help.ViewModels;
using ClickSnap.Main.Models;
using ClickSnap.SettingsSection.ViewModels;
using ClickSnap.SignInJoin.ViewModels;
using ClickSnap.SignInJoin.Views;
using Xamarin.Forms;
using Xunit;

namespace ClickSnap.Tests
{
    public class ContentTests : AppTest
    {
        public ContentTests(AppFixture app) : base(app)
        {
        }

        /// <summary>Opens the menu entry and gives its page's view model.</summary>
        private static T Open<T>(MenuItemType entry)
        {
            // Awaits the navigation, then casts the top page's binding context. A menu entry whose
            // page uses another model throws InvalidCastException here.
            UiAwait(() => Main.Navigate(entry));
            return Ui(() => (T)Top.BindingContext);
        }

        [Fact]
        public void AccountPageShowsTheUsersCashBackFromTheServer()
        {
            // Signed out, the server refuses and the page stops loading.
            var start = App.Log.Lines.Count;
            var refused = Open<AccountBalancePageViewModel>(MenuItemType.Account);
            // The server logs its refusal of the signed-out call, and the page must then leave its
            // busy state.
            Assert.True(WaitFor(() => LogSince(start).Any(l => l.EndsWith("(This method needs a signed-in user)"))));
            Assert.True(WaitFor(() => !refused.IsBusy));
            // Leaves the page so the second Open navigates to it again after signing in.
            UiAwait(() => Main.Navigate(MenuItemType.Deals));

            SignIn();

            var model = Open<AccountBalancePageViewModel>(MenuItemType.Account);

            Assert.True(WaitFor(() => model.Amount == 12.50m));
            Assert.Equal("https://cashback.example/account/1001", model.AccountUrl);
        }

        [Fact]
        public void HelpPageListsTheServersTopics()
        {
            var seed = AppFixture.ReadJson(Path.Combine(App.DataDir, "help_topics.json"))["help_topics"].AsArray()
                .Select(t => (string)t["title"]).ToArray();

            var model = Open<HelpPageViewModel>(MenuItemType.Help);

            // Waits until the count matches the seed, then checks the titles in the seed's order.
            Assert.True(WaitFor(() => model.HelpTopics.Count == seed.Length));
            Assert.Equal(seed, model.HelpTopics.Select(t => t.Title));
        }

        [Fact]
        public void EachDocumentPageShowsTheServersHtmlForItsKind()
        {
            Open<SettingsPageViewModel>(MenuItemType.Settings);
            Tap(Ui(() => Elements(Top).OfType<Button>().Single(b => b.Text == "Terms and conditions")));
            AssertShowsDocument(() => Top, "terms.html");

            var join = OpenFromSignIn<JoinPage>(SignInJoinType.Join);
            foreach (var (row, file) in new[] { (SignInJoinType.Terms, "terms.html"), (SignInJoinType.Privacy, "privacy.html") })
            {
                // Uses Equals because CommandParameter holds a boxed enum, which == would compare
                // by reference.
                Tap(Ui(() => Elements(join).OfType<Button>().Single(b => Equals(b.CommandParameter, row))));
                AssertShowsDocument(() => Top, file);
                // Goes back to the join page before tapping the next row.
                UiAwait(() => join.Navigation.PopAsync(false));
            }
        }

        [Fact]
        public void SettingsShowAndSaveTheMarketingChoice()
        {
            SignIn();
            var model = Open<SettingsPageViewModel>(MenuItemType.Settings);
            // The demo user's saved choice is on. The finally block turns it back on for the tests
            // that follow.
            Assert.True(WaitFor(() => model.MarketingConsent && !model.IsBusy));
            try
            {
                Ui(() => model.MarketingConsent = false);
                Assert.True(WaitFor(() => !model.IsBusy));

                var reloaded = Get<SettingsPageViewModel>();
                UiAwait(() => reloaded.LoadCommand.ExecuteAsync(null));
                Assert.False(reloaded.MarketingConsent);

                // A second tap while the first save runs is not saved, and the switch shows what was.
                Ui(() => { model.MarketingConsent = true; model.MarketingConsent = false; });
                Assert.True(WaitFor(() => !model.IsBusy));
                UiAwait(() => reloaded.LoadCommand.ExecuteAsync(null));
                // Trace: the saved value was false. The true tap is saved, and the false tap made
                // during that save is dropped, so the server and the switch both end true.
                Assert.True(reloaded.MarketingConsent);
                Assert.True(model.MarketingConsent);
            }
            finally
            {
                Ui(() => model.MarketingConsent = true);
                WaitFor(() => !model.IsBusy);
            }
        }

        [Fact]
        public void AFailedSaveFlipsTheSwitchBackAndSaysSo()
        {
            // No SignIn here: every test starts signed out, and this save fails.
            var model = Get<SettingsPageViewModel>();

            Ui(() => model.MarketingConsent = true);

            Assert.True(WaitForAlert(null, "Failed to change value, please try again later."));
            Assert.False(model.MarketingConsent);
        }
    }
}
