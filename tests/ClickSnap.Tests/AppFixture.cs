using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using ClickSnap.Main.Models;
using ClickSnap.Main.Views;
using ClickSnap.Shared.Api.Services;
using ClickSnap.Shared.Services;
using ClickSnap.SignInJoin.Models;
using ClickSnap.SignInJoin.ViewModels;
using ClickSnap.SignInJoin.Views;
using ClickSnap.Stubs.Api;
using CommonServiceLocator;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xunit;

// Xamarin.Forms, the settings and the app's container are process-wide: nothing runs in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClickSnap.Tests
{
    /// <summary>
    /// One API server on a free loopback port and one running app for the whole run. The server
    /// serves a copy of the seed data whose deals come in reverse order, plus one deal that has
    /// not started yet (id 301, retailer 2, ordinal 0).
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public const string DemoEmail = "demo@example.com";
        public const string DemoPassword = "demo-password-2026-ok";

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "clicksnap-tests-" + Guid.NewGuid().ToString("N"));

        public AppFixture()
        {
            Directory.CreateDirectory(_dir);
            Environment.SetEnvironmentVariable("CLICKSNAP_SETTINGS", Path.Combine(_dir, "settings.json"));

            DataDir = Path.Combine(_dir, "Data");
            Directory.CreateDirectory(DataDir);
            foreach (var file in Directory.GetFiles(ApiServer.DefaultDataDir))
                File.Copy(file, Path.Combine(DataDir, Path.GetFileName(file)));
            var dealsFile = Path.Combine(DataDir, "deals.json");
            var deals = ReadJson(dealsFile)["deals"].AsArray().Select(d => d.DeepClone()).Reverse().ToList();
            var future = deals.First(d => (string)d["deal_id"] == "204").DeepClone();
            future["deal_id"] = "301";
            future["start_time"] = "2098-01-01 00:00:00";
            future["ordinal"] = 0;
            deals.Add(future);
            File.WriteAllText(dealsFile, new JsonObject { ["deals"] = new JsonArray(deals.ToArray()) }.ToJsonString());

            Options = new ApiServerOptions { Log = Log };
            Server = ApiServer.Start(0, DataDir, Options);
            Environment.SetEnvironmentVariable("CLICKSNAP_API_URL", Server.BaseAddress.ToString());

            ActivityThread.StartLauncherActivity();
        }

        public ApiServerHost Server { get; }
        public ApiServerOptions Options { get; }
        public LineLog Log { get; } = new LineLog();
        public string DataDir { get; }

        public static JsonNode ReadJson(string path) =>
            JsonNode.Parse(File.ReadAllText(path), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }
    }

    /// <summary>The server's log, one entry a line.</summary>
    public sealed class LineLog : TextWriter
    {
        private readonly List<string> _lines = new List<string>();
        public override Encoding Encoding => Encoding.UTF8;
        public override void WriteLine(string value) { lock (_lines) _lines.Add(value); }
        public IReadOnlyList<string> Lines { get { lock (_lines) return _lines.ToArray(); } }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// Each test starts online, signed out, on the deals page with no modal page and no alert.
    /// </summary>
    [Collection("App")]
    public abstract class AppTest
    {
        protected readonly AppFixture App;

        protected AppTest(AppFixture app)
        {
            App = app;
            CrossConnectivity.Current.IsConnected = true;
            app.Options.MinAppVersion = null;
            var session = Get<ISessionService>();
            if (session.IsUserLoggedIn())
                Ui(() => session.LogoutUser(true));
            // Alerts come 300 ms after the main thread asks: once it idles longer, none is coming.
            SpinWait.SpinUntil(() => ActivityThread.IdleTime.TotalMilliseconds > 400, 10000);
            foreach (var alert in Dialogs.Alerts)
                Dialogs.Close(alert);
            UiAwait(async () =>
            {
                while (Main.Navigation.ModalStack.Count > 0)
                    await Main.Navigation.PopModalAsync(false);
                await Main.Navigate(MenuItemType.Deals);
            });
        }

        protected static DeviceDialogs Dialogs => (DeviceDialogs)UserDialogs.Instance;

        protected static MainPage Main => ActivityThread.Invoke(() => Application.Current.MainPage as MainPage);

        protected static T Get<T>() => ServiceLocator.Current.GetInstance<T>();

        /// <summary>Runs UI code on the main thread.</summary>
        protected static T Ui<T>(Func<T> func) => ActivityThread.Invoke(func);

        protected static void Ui(Action action) => ActivityThread.Invoke(action);

        /// <summary>Runs async UI code on the main thread and waits for it to finish.</summary>
        protected static void UiAwait(Func<Task> func)
        {
            var task = ActivityThread.Invoke(func);
            Assert.True(task.Wait(TimeSpan.FromSeconds(20)), "timed out");
        }

        /// <summary>Waits until the condition, read on the main thread, holds.</summary>
        protected static bool WaitFor(Func<bool> condition, double seconds = 10)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!ActivityThread.Invoke(condition))
            {
                if (DateTime.UtcNow > until)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        protected static bool WaitForAlert(string title, string message = null) =>
            WaitFor(() => Dialogs.Alerts.Any(a => a.Title == title && (message == null || a.Message == message)));

        protected static Page Top => Ui(() => Main.Detail.Navigation.NavigationStack.Last());

        protected static IEnumerable<Element> Elements(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Elements));

        protected static void Tap(Button button) => Ui(() => ((IButtonController)button).SendClicked());

        /// <summary>Menu Sign In, then the landing page's entry of this type.</summary>
        protected static T OpenFromSignIn<T>(SignInJoinType type) where T : Page
        {
            UiAwait(() => Main.Navigate(MenuItemType.SignIn));
            var landing = (SignInJoinPage)Top;
            Ui(() => ((BaseSignInJoinViewModel)landing.BindingContext).OpenViewCommand.Execute(type));
            Assert.True(WaitFor(() => Top is T));
            return (T)Top;
        }

        /// <summary>Waits for the page top gives to show the seed file's HTML.</summary>
        protected void AssertShowsDocument(Func<Page> top, string file)
        {
            var seed = File.ReadAllText(Path.Combine(App.DataDir, file));
            string html = null;
            Assert.True(WaitFor(() => (html = ((top() as TermsAndConditions)?.FindByName<WebView>("TermsWebView").Source as HtmlWebViewSource)?.Html) != null));
            Assert.Contains(seed.Substring(seed.IndexOf("-->") + 3).Trim(), html);
        }

        protected static bool SignedIn => Get<ISessionService>().IsUserLoggedIn();

        /// <summary>Signs in as the sign-in page does, without its alerts and messages.</summary>
        protected static void SignIn(string email = AppFixture.DemoEmail, string password = AppFixture.DemoPassword)
        {
            var user = Get<IApiUsersService>().LoginUserAsync(new SignInJoinModel { Username = email, Password = password }).Result;
            Get<ISessionService>().SetUserSession(user);
        }

        protected IEnumerable<string> LogSince(int count) => App.Log.Lines.Skip(count);
    }
}
