// Stand-in for the platform services of Xamarin.Forms' Android platform (Device.PlatformServices):
// RuntimePlatform "Android"; BeginInvokeOnMainThread and timers run on the main thread
// (ActivityThread); opening a web address hands it to the device; named font sizes are Android's
// text appearances (small 14, medium 18, large 22); views are measured by an estimate from their
// text and font, as nothing is drawn here.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidPlatformServices : IPlatformServices
    {
        private const double SmallSize = 14;
        private const double MediumSize = 18;
        private const double LargeSize = 22;
        private const double ButtonDefaultSize = 14;
        private const double EditTextDefaultSize = 18;

        private readonly Context _context;

        public AndroidPlatformServices(Context context)
        {
            _context = context;
        }

        public bool IsInvokeRequired => !ActivityThread.IsMainThread;

        /// <summary>
        /// Always Light, whatever the device's night mode, whereas Xamarin.Forms on Android reads
        /// the theme from the current UI mode configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            ActivityThread.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new AndroidTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }

        string IPlatformServices.GetMD5Hash(string input)
        {
            return GetHash(input);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            var microSize = Math.Max(1, SmallSize - (MediumSize - SmallSize));
            switch (size)
            {
                case NamedSize.Default:
                    if (typeof(Button).IsAssignableFrom(targetElementType))
                        return ButtonDefaultSize;
                    if (typeof(Label).IsAssignableFrom(targetElementType))
                        return SmallSize;
                    if (typeof(Editor).IsAssignableFrom(targetElementType) || typeof(Entry).IsAssignableFrom(targetElementType))
                        return EditTextDefaultSize;
                    return useOldSizes ? 14 : MediumSize;
                case NamedSize.Micro:
                    return useOldSizes ? 10 : microSize;
                case NamedSize.Small:
                    return useOldSizes ? 12 : SmallSize;
                case NamedSize.Medium:
                    return useOldSizes ? 14 : MediumSize;
                case NamedSize.Large:
                    return useOldSizes ? 18 : LargeSize;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 14;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    throw new ArgumentOutOfRangeException(nameof(size));
            }
        }

        /// <summary>No named system colours: the app names none.</summary>
        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    return null;
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppStorage(IsolatedStorageFile.GetUserStoreForAssembly());
        }

        public void OpenUriAction(Uri uri)
        {
            ActivityThread.ViewUri(uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            ActivityThread.PostDelayed(() =>
            {
                if (callback())
                    StartTimer(interval, callback);
            }, interval);
        }

        public void QuitApplication()
        {
            Log.Warning(nameof(AndroidPlatformServices), "Platform doesn't implement QuitApp");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return Platform.GetNativeSize(view, widthConstraint, heightConstraint);
        }

        private class AppStorage : IIsolatedStorageFile
        {
            private readonly IsolatedStorageFile _store;

            public AppStorage(IsolatedStorageFile store)
            {
                _store = store;
            }

            public Task CreateDirectoryAsync(string path)
            {
                _store.CreateDirectory(path);
                return Task.FromResult(true);
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(_store.DirectoryExists(path));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(_store.FileExists(path));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(_store.GetLastWriteTime(path));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
                Task.FromResult((Stream)_store.OpenFile(path, mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult((Stream)_store.OpenFile(path, mode, access, share));
        }
    }
}
