// Stand-in for Android's main thread and the system's side of running the app (Android's
// ActivityThread with its main Looper): one thread runs, in order, every message posted to it
// (Xamarin.Forms' BeginInvokeOnMainThread, timers, the continuations of UI code that awaits), and
// idle handlers each time it runs out of messages. It starts the app's launcher activity, found
// as Android finds it (the app's class marked [Activity(MainLauncher = true)]), drives it through
// its lifecycle (background, foreground, finish), starts the app's services, and takes the web
// addresses the app asks the device to open (this device has no browser: they are recorded).
// Unlike Android, an exception thrown on the main thread does not end the app: it is reported
// (UncaughtException, standard error) and the thread goes on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;

namespace Android.App
{
    public static class ActivityThread
    {
        private static readonly object Gate = new object();
        private static readonly PriorityQueue<Action, (long Due, long Sequence)> Messages = new PriorityQueue<Action, (long, long)>();
        private static readonly List<Action> IdleHandlers = new List<Action>();
        private static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        private static readonly List<Uri> Viewed = new List<Uri>();
        private static Thread _thread;
        private static long _sequence;
        private static bool _running;
        private static bool _idlePending;
        private static long _lastActive = Environment.TickCount64;
        private static int _startId;

        /// <summary>An exception a message on the main thread threw and nothing caught.</summary>
        public static event Action<Exception> UncaughtException;

        /// <summary>A web address the app asked the device to open.</summary>
        public static event Action<Uri> UriViewed;

        /// <summary>The app's activity on the screen (or in the background), if it is running.</summary>
        public static Activity CurrentActivity { get; private set; }

        /// <summary>True while the app's activity is on the screen (resumed).</summary>
        public static bool IsInForeground { get; private set; }

        public static bool IsMainThread => Thread.CurrentThread == _thread;

        /// <summary>
        /// True when the main thread is running nothing and no message is due. Messages posted
        /// with a delay that has not passed yet do not count.
        /// </summary>
        public static bool IsIdle
        {
            get
            {
                lock (Gate)
                {
                    return !_running && !(Messages.TryPeek(out _, out var when) && when.Due <= Environment.TickCount64);
                }
            }
        }

        /// <summary>How long the main thread has been idle (zero while it is busy).</summary>
        public static TimeSpan IdleTime
        {
            get
            {
                lock (Gate)
                {
                    if (_running || (Messages.TryPeek(out _, out var when) && when.Due <= Environment.TickCount64))
                        return TimeSpan.Zero;
                    return TimeSpan.FromMilliseconds(Environment.TickCount64 - _lastActive);
                }
            }
        }

        /// <summary>The web addresses the app asked the device to open, oldest first.</summary>
        public static IReadOnlyList<Uri> ViewedUris
        {
            get { lock (Gate) return Viewed.ToArray(); }
        }

        #region Main thread

        public static void Post(Action action)
        {
            PostDelayed(action, TimeSpan.Zero);
        }

        public static void PostDelayed(Action action, TimeSpan delay)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            lock (Gate)
            {
                EnsureStarted();
                var due = Environment.TickCount64 + (long)Math.Max(0, delay.TotalMilliseconds);
                Messages.Enqueue(action, (due, _sequence++));
                Monitor.PulseAll(Gate);
            }
        }

        /// <summary>Runs the action on the main thread and waits for it (runs it at once there).</summary>
        public static void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();

            var result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception exception)
                    {
                        error = ExceptionDispatchInfo.Capture(exception);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        /// <summary>
        /// Adds a handler that runs on the main thread each time it has run out of messages (as
        /// Android's MessageQueue.IdleHandler).
        /// </summary>
        public static void AddIdleHandler(Action handler)
        {
            lock (Gate)
            {
                IdleHandlers.Add(handler);
                _idlePending = true;
                EnsureStarted();
                Monitor.PulseAll(Gate);
            }
        }

        public static void RemoveIdleHandler(Action handler)
        {
            lock (Gate)
            {
                IdleHandlers.Remove(handler);
            }
        }

        private static void EnsureStarted()
        {
            if (_thread != null)
                return;

            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
            while (true)
            {
                Action work;
                lock (Gate)
                {
                    while (true)
                    {
                        var now = Environment.TickCount64;
                        var hasMessage = Messages.TryPeek(out var message, out var when);
                        if (hasMessage && when.Due <= now)
                        {
                            Messages.Dequeue();
                            work = message;
                            _idlePending = true;
                            break;
                        }
                        if (_idlePending)
                        {
                            _idlePending = false;
                            work = RunIdleHandlers;
                            break;
                        }
                        if (_running)
                        {
                            _running = false;
                            _lastActive = now;
                        }
                        Monitor.Wait(Gate, hasMessage ? (int)Math.Min(int.MaxValue, when.Due - now) : Timeout.Infinite);
                    }
                    _running = true;
                }

                try
                {
                    work();
                }
                catch (Exception exception)
                {
                    ReportUncaught(exception);
                }
            }
        }

        private static void RunIdleHandlers()
        {
            Action[] handlers;
            lock (Gate)
            {
                handlers = IdleHandlers.ToArray();
            }
            foreach (var handler in handlers)
            {
                try
                {
                    handler();
                }
                catch (Exception exception)
                {
                    ReportUncaught(exception);
                }
            }
        }

        private static void ReportUncaught(Exception exception)
        {
            Console.Error.WriteLine($"[main thread] uncaught exception: {exception}");
            UncaughtException?.Invoke(exception);
        }

        private sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => ActivityThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region Activities

        /// <summary>
        /// Starts the app's launcher activity, as tapping the app's icon does: the activity is
        /// created, started and resumed on the main thread. An activity still running from an
        /// earlier start is finished first, so each call starts the app afresh.
        /// </summary>
        public static Activity StartLauncherActivity()
        {
            var type = FindLauncherActivity();
            return Invoke(() =>
            {
                if (CurrentActivity != null)
                    Finish(CurrentActivity);

                var activity = (Activity)Activator.CreateInstance(type);
                CurrentActivity = activity;
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
                IsInForeground = true;
                return activity;
            });
        }

        /// <summary>
        /// The app's launcher activity: the activity class marked [Activity(MainLauncher = true)]
        /// in the app's assemblies, those installed beside the app that use this Android
        /// stand-in.
        /// </summary>
        public static Type FindLauncherActivity()
        {
            var launchers = AppAssemblies()
                .SelectMany(LoadableTypes)
                .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract
                            && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                .Distinct()
                .ToList();

            if (launchers.Count == 0)
                throw new InvalidOperationException("No activity of the app is marked [Activity(MainLauncher = true)].");
            if (launchers.Count > 1)
                throw new InvalidOperationException("More than one activity is marked [Activity(MainLauncher = true)]: "
                                                    + string.Join(", ", launchers.Select(t => t.FullName)));
            return launchers[0];
        }

        /// <summary>
        /// Moves the app to the background (home key, or back on its first page): its activity
        /// is paused and stopped.
        /// </summary>
        public static void MoveTaskToBack()
        {
            Invoke(() =>
            {
                var activity = CurrentActivity;
                if (activity == null || !IsInForeground)
                    return;
                IsInForeground = false;
                activity.PerformPause();
                activity.PerformStop();
            });
        }

        /// <summary>Brings the app back from the background: its activity is restarted and resumed.</summary>
        public static void MoveTaskToFront()
        {
            Invoke(() =>
            {
                var activity = CurrentActivity;
                if (activity == null || IsInForeground)
                    return;
                activity.PerformRestart();
                activity.PerformStart();
                activity.PerformResume();
                IsInForeground = true;
            });
        }

        internal static void Finish(Activity activity)
        {
            Invoke(() =>
            {
                if (activity.IsFinishing)
                    return;
                if (activity == CurrentActivity && IsInForeground)
                {
                    IsInForeground = false;
                    activity.PerformPause();
                    activity.PerformStop();
                }
                activity.PerformDestroy();
                if (activity == CurrentActivity)
                    CurrentActivity = null;
            });
        }

        private static IEnumerable<Assembly> AppAssemblies()
        {
            var android = typeof(ActivityThread).Assembly.GetName().Name;
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                if (!References(file, android))
                    continue;

                Assembly assembly;
                try
                {
                    assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (FileNotFoundException)
                {
                    assembly = Assembly.LoadFrom(file);
                }
                yield return assembly;
            }
        }

        private static bool References(string file, string assemblyName)
        {
            try
            {
                using (var stream = File.OpenRead(file))
                using (var pe = new PEReader(stream))
                {
                    if (!pe.HasMetadata)
                        return false;
                    var metadata = pe.GetMetadataReader();
                    return metadata.IsAssembly && metadata.AssemblyReferences
                        .Any(r => metadata.GetString(metadata.GetAssemblyReference(r).Name) == assemblyName);
                }
            }
            catch (BadImageFormatException)
            {
                return false;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null);
            }
        }

        #endregion

        #region Services and other apps

        /// <summary>
        /// Starts the service the intent names: the first start creates it (OnCreate), and every
        /// start then calls its OnStartCommand, on the main thread. As on Android, a class that
        /// is not declared a service ([Service]) is not started.
        /// </summary>
        internal static void StartService(Intent intent)
        {
            var type = intent.Component;
            Post(() =>
            {
                if (!typeof(Service).IsAssignableFrom(type) || type.GetCustomAttribute<ServiceAttribute>() == null)
                {
                    Console.Error.WriteLine($"[system] Unable to start service {type.FullName}: not found (it is not declared [Service]).");
                    return;
                }

                if (!Services.TryGetValue(type, out var service))
                {
                    service = (Service)Activator.CreateInstance(type, nonPublic: true);
                    Services[type] = service;
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, ++_startId);
            });
        }

        /// <summary>
        /// The app asks the device to show a web address (an ACTION_VIEW intent). This device has
        /// no other apps, so the address is recorded and reported.
        /// </summary>
        public static void ViewUri(Uri uri)
        {
            lock (Gate)
            {
                Viewed.Add(uri);
            }
            UriViewed?.Invoke(uri);
        }

        #endregion
    }
}
