// The device screen (a stand-in for the device's display and touch screen): starts the app's
// launcher activity on the Android stand-in, as tapping its icon does, then shows the page on top
// as text and takes one command a line from standard input (a terminal or a pipe):
//   tap N         taps what is numbered N (button, row, switch, toolbar item, alert button, ...)
//   type N text   types the text into the text field numbered N (replacing what it holds)
//   menu          opens the menu (the main page's flyout)
//   back          the back key (closes an open alert or the menu first)
//   sleep         sends the app to the background (App.OnSleep)
//   resume        brings it back (App.OnResume)
//   quit          closes the app and the screen (so does the end of the input)
// Before the screen is shown, UI work in flight settles: nothing has run on the main thread, no
// HTTP request has been in flight and no dialog has changed for a second (at most 20 seconds).
// When the app takes or picks a photo, the screen asks for an image file's path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DeviceScreen
{
    public static class Program
    {
        private static readonly TimeSpan QuietTime = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan MostWait = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan NotResponding = TimeSpan.FromSeconds(10);

        private static readonly object Gate = new object();
        private static readonly List<string> Notices = new List<string>();
        private static readonly bool Echo = Console.IsInputRedirected;
        private static (string Question, TaskCompletionSource<string> Answer)? _fileRequest;
        private static ScreenView _screen;

        public static int Main(string[] args)
        {
            ActivityThread.UncaughtException += e => Notice("error in the app: " + Describe(e));
            ActivityThread.UriViewed += uri => Notice("the device opens " + uri);
            CrossMedia.Current.FileRequested = RequestFile;
            HttpRequests.Start();

            try
            {
                var launcher = ActivityThread.FindLauncherActivity();
                var label = launcher.GetCustomAttributes(typeof(ActivityAttribute), false).OfType<ActivityAttribute>().FirstOrDefault()?.Label ?? launcher.Name;
                Console.WriteLine($"{label} on the Android stand-in. Commands: tap N, type N text, menu, back, sleep, resume, quit.");
                ActivityThread.StartLauncherActivity();
            }
            catch (Exception exception)
            {
                Console.WriteLine("The app did not start: " + Describe(exception));
                Console.Error.WriteLine(exception);
                return 1;
            }

            Show();
            while (true)
            {
                if (!Echo)
                    Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null)
                    break;
                if (Echo)
                    Console.WriteLine("> " + line);

                line = line.Trim();
                var space = line.IndexOf(' ');
                var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
                var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

                if (command == "quit" || command == "exit")
                    break;
                if (Run(command, rest))
                    Show();
            }

            Quit();
            return 0;
        }

        /// <summary>A line shown above the next screen (an error in the app, a web address opened, ...).</summary>
        public static void Notice(string text)
        {
            lock (Gate)
            {
                Notices.Add(text);
            }
        }

        /// <summary>Carries out a command; false when there is nothing new to show.</summary>
        private static bool Run(string command, string rest)
        {
            switch (command)
            {
                case "":
                    return true;
                case "help":
                case "?":
                    Console.WriteLine("Commands: tap N, type N text, menu, back, sleep, resume, quit.");
                    return false;
                case "sleep":
                    if (!ActivityThread.IsInForeground)
                    {
                        Console.WriteLine("The app is already in the background.");
                        return false;
                    }
                    OnMainThread(ActivityThread.MoveTaskToBack);
                    return true;
                case "resume":
                    if (ActivityThread.IsInForeground)
                    {
                        Console.WriteLine("The app is already on the screen.");
                        return false;
                    }
                    OnMainThread(ActivityThread.MoveTaskToFront);
                    return true;
                case "tap":
                case "type":
                case "menu":
                case "back":
                    if (!ActivityThread.IsInForeground)
                    {
                        Console.WriteLine("The app is in the background: `resume` brings it back.");
                        return false;
                    }
                    return command == "menu" ? OpenMenu() : command == "back" ? Back() : Use(command, rest);
                default:
                    Console.WriteLine($"Unknown command \"{command}\". Commands: tap N, type N text, menu, back, sleep, resume, quit.");
                    return false;
            }
        }

        private static bool Use(string command, string rest)
        {
            var space = rest.IndexOf(' ');
            var number = space < 0 ? rest : rest.Substring(0, space);
            var text = space < 0 ? string.Empty : rest.Substring(space + 1);
            var controls = _screen?.Controls ?? Array.Empty<Control>();
            if (!int.TryParse(number, out var n) || n < 1 || n > controls.Count)
            {
                Console.WriteLine(controls.Count == 0
                    ? "Nothing on the screen can be used."
                    : $"Give a number from 1 to {controls.Count}: `{command} N{(command == "type" ? " text" : string.Empty)}`.");
                return false;
            }

            var control = controls[n - 1];
            if (command == "type" && control.Type == null)
            {
                Console.WriteLine($"[{n}] is not a text field: `tap {n}`.");
                return false;
            }
            if (command == "tap" && control.Tap == null)
            {
                Console.WriteLine($"[{n}] is a text field: `type {n} text`.");
                return false;
            }

            OnMainThread(() =>
            {
                if (command == "type")
                    control.Type(text);
                else
                    control.Tap();
            });
            return true;
        }

        private static bool OpenMenu()
        {
            OnMainThread(() =>
            {
                var activity = ActivityThread.CurrentActivity as FormsAppCompatActivity;
                var main = Application.Current?.MainPage;
                if (!(main is FlyoutPage flyoutPage))
                    Notice("this page has no menu");
                else if (activity?.Platform?.TopPage != main)
                    Notice("a page is open over the menu: close it first (`back`)");
                else
                    flyoutPage.IsPresented = true;
            });
            return true;
        }

        /// <summary>
        /// The back key: an open alert is cancelled, an open menu closed; otherwise the activity
        /// handles it (the page on top goes back, or the app goes to the background).
        /// </summary>
        private static bool Back()
        {
            OnMainThread(() =>
            {
                var activity = ActivityThread.CurrentActivity as FormsAppCompatActivity;
                var platform = activity?.Platform;
                var alert = platform?.Alerts.LastOrDefault();
                if (alert != null)
                {
                    platform.AnswerAlert(alert, false);
                    return;
                }
                if (UserDialogs.Instance is DeviceDialogs dialogs && dialogs.Alerts.Count > 0)
                {
                    dialogs.Close(dialogs.Alerts.Last());
                    return;
                }
                if (Application.Current?.MainPage is FlyoutPage flyoutPage && flyoutPage.IsPresented && platform?.TopPage == flyoutPage)
                {
                    flyoutPage.IsPresented = false;
                    return;
                }
                activity?.OnBackPressed();
            });
            return true;
        }

        /// <summary>Closes the app as the user does: its activity is paused, stopped and destroyed.</summary>
        private static void Quit()
        {
            var activity = ActivityThread.CurrentActivity;
            if (activity != null)
                OnMainThread(activity.Finish);
        }

        /// <summary>
        /// Runs the action on the main thread, as a touch does; false when the main thread does
        /// not take it within 10 seconds (the app is not responding), or the action fails.
        /// </summary>
        private static bool OnMainThread(Action action)
        {
            return OnMainThread(() =>
            {
                action();
                return true;
            }, out _);
        }

        private static bool OnMainThread<T>(Func<T> func, out T result)
        {
            var value = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                ActivityThread.Post(() =>
                {
                    try
                    {
                        value = func();
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                if (!done.Wait(NotResponding))
                {
                    Console.WriteLine("! the app is not responding (its main thread has been busy for 10 seconds)");
                    result = default;
                    return false;
                }
            }

            result = value;
            if (error == null)
                return true;
            Notice("error in the app: " + Describe(error));
            Console.Error.WriteLine(error);
            return false;
        }

        #region Showing

        private static void Show()
        {
            var settled = Settle();

            FlushNotices();
            if (!settled)
                Console.WriteLine("! the app is still working (shown as it is now)");

            if (!ActivityThread.IsInForeground)
            {
                _screen = null;
                Console.WriteLine("(the app is in the background: `resume` brings it back)");
                return;
            }

            var dialogs = UserDialogs.Instance as DeviceDialogs;
            _screen = null;
            if (OnMainThread(() => ScreenView.Read(ActivityThread.CurrentActivity as FormsAppCompatActivity, dialogs), out var screen))
            {
                _screen = screen;
                Console.Write(screen.Text);
            }
            else
            {
                FlushNotices();
            }
        }

        private static void FlushNotices()
        {
            List<string> notices;
            lock (Gate)
            {
                notices = Notices.ToList();
                Notices.Clear();
            }
            foreach (var notice in notices)
                Console.WriteLine("! " + notice);
        }

        /// <summary>
        /// Waits until the main thread, the HTTP requests and the dialogs have all been quiet for a
        /// second (at most 20 seconds), answering the app's photo requests meanwhile.
        /// </summary>
        private static bool Settle()
        {
            var started = Environment.TickCount64;
            var lastChange = started;
            var state = DialogState();
            while (true)
            {
                if (AskForFile())
                {
                    started = lastChange = Environment.TickCount64;
                    continue;
                }

                var now = Environment.TickCount64;
                var current = DialogState();
                if (current != state)
                {
                    state = current;
                    lastChange = now;
                }

                var quiet = new[] { ActivityThread.IdleTime, HttpRequests.QuietTime, TimeSpan.FromMilliseconds(now - lastChange) }.Min();
                if (quiet >= QuietTime)
                    return true;
                if (now - started > MostWait.TotalMilliseconds)
                    return false;
                Thread.Sleep(20);
            }
        }

        private static string DialogState()
        {
            var dialogs = UserDialogs.Instance as DeviceDialogs;
            var platform = (ActivityThread.CurrentActivity as FormsAppCompatActivity)?.Platform;
            return $"{dialogs?.IsLoading}|{dialogs?.LoadingTitle}|{dialogs?.Alerts.Count}|{platform?.Alerts.Count}";
        }

        #endregion

        #region Photos

        /// <summary>The app asks for a photo ("take photo" or "pick photo"): the screen asks the user.</summary>
        private static Task<string> RequestFile(string what)
        {
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (Gate)
            {
                _fileRequest?.Answer.TrySetResult(null);
                _fileRequest = (what, answer);
            }
            return answer.Task;
        }

        /// <summary>Asks for the file the app waits for, if it waits for one.</summary>
        private static bool AskForFile()
        {
            (string Question, TaskCompletionSource<string> Answer) request;
            lock (Gate)
            {
                if (_fileRequest == null)
                    return false;
                request = _fileRequest.Value;
                _fileRequest = null;
            }

            Console.WriteLine($"The app asks for a photo ({request.Question}). Type an image file's path (an empty line cancels):");
            if (!Echo)
                Console.Write("path> ");
            var path = Console.ReadLine();
            if (Echo && path != null)
                Console.WriteLine("path> " + path);
            path = path?.Trim().Trim('"', '\'');
            request.Answer.TrySetResult(string.IsNullOrEmpty(path) ? null : path);
            return true;
        }

        #endregion

        public static string Describe(Exception exception)
        {
            while (exception is AggregateException aggregate && aggregate.InnerExceptions.Count == 1)
                exception = aggregate.InnerException;
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;

            // Where in the app's own code it was thrown.
            var frameworks = new[] { "System.", "Microsoft.", "Xamarin.", "Android.", "Java.", "DeviceScreen.", "Autofac.", "AutoMapper.", "Newtonsoft." };
            var where = (exception.StackTrace ?? string.Empty).Split('\n')
                .Select(line => line.Trim())
                .Where(line => line.StartsWith("at "))
                .Select(line => line.Substring(3))
                .FirstOrDefault(frame => !frameworks.Any(frame.StartsWith));
            if (where != null && where.Contains(" in "))
                where = where.Substring(0, where.IndexOf(" in ", StringComparison.Ordinal));
            return $"{exception.GetType().Name}: {exception.Message}" + (where == null ? string.Empty : $" (at {where})");
        }
    }
}
