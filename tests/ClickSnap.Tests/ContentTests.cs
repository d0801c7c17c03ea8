using System.IO;
using System.Linq;
using ClickSnap.AccountBalance.ViewModels;
using ClickSnap.Deals.ViewModels;
using ClickSnap.Help.ViewModels;
using ClickSnap.Main.Models;
using ClickSnap.SettingsSection.ViewModels;
using ClickSnap.Shared.Api.Models.ClickSnap.StaticContent;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Services;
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
            UiAwait(() => Main.Navigate(entry));
            return Ui(() => (T)((NavigationPage)Main.Detail).CurrentPage.BindingContext);
        }

        private string SeedHtml(string file)
        {
            var text = File.ReadAllText(Path.Combine(App.DataDir, file));
            return text.Substring(text.IndexOf("-->") + 3).Trim();
        }

        [Fact]
        public void AccountPageShowsTheUsersCashBackFromTheServer()
        {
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

            Assert.True(WaitFor(() => model.HelpTopics.Count == seed.Length));
            Assert.Equal(seed, model.HelpTopics.Select(t => t.Title));
        }

        [Fact]
        public void EachDocumentPageShowsTheServersHtmlForItsKind()
        {
            var kinds = new[]
            {
                (StaticContentTypes.ClickSnapTermsAndConditions, "terms.html"),
                (StaticContentTypes.ZalmevoTermsAndConditions, "privacy.html"),
                (StaticContentTypes.UploadReciptTips, "photo_tips.html"),
            };
            foreach (var (kind, file) in kinds)
            {
                var model = new TermsAndConditionsViewModel(Get<IApiStaticContentService>(), Get<IDialogService>(), kind);

                Ui(() => model.LoadCommand.Execute(null));

                Assert.True(WaitFor(() => model.TermsAndConditions != null), kind.ToString());
                Assert.Contains(SeedHtml(file), model.TermsAndConditions.Html);
                foreach (var (_, other) in kinds.Where(k => k.Item2 != file))
                    Assert.DoesNotContain(SeedHtml(other), model.TermsAndConditions.Html);
            }
        }

        [Fact]
        public void SettingsShowAndSaveTheMarketingChoice()
        {
            SignIn();
            var model = Open<SettingsPageViewModel>(MenuItemType.Settings);
            Assert.True(WaitFor(() => model.MarketingConsent && !model.IsBusy));
            try
            {
                Ui(() => model.MarketingConsent = false);
                Assert.True(WaitFor(() => !model.IsBusy));

                var reloaded = Get<SettingsPageViewModel>();
                UiAwait(() => reloaded.LoadCommand.ExecuteAsync(null));
                Assert.False(reloaded.MarketingConsent);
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
            var model = Get<SettingsPageViewModel>();

            Ui(() => model.MarketingConsent = true);

            Assert.True(WaitForAlert(null, "Failed to change value, please try again later."));
            Assert.False(model.MarketingConsent);
        }
    }
}
