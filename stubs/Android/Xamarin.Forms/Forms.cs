// Stand-in for Xamarin.Forms.Forms of Xamarin.Forms' Android platform: Init sets Xamarin.Forms up
// to run headless on the Android stand-in: the platform services (RuntimePlatform "Android", the
// main thread, timers, named sizes), the device information (a phone), the renderers the app
// exports, and the system resources Xamarin.Forms' Application needs.
using System;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The context (activity) Init was last given.</summary>
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity ?? throw new ArgumentNullException(nameof(activity));

            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo();
            Device.SetFlags(Array.Empty<string>());
            // A new ticker is made from the platform services on first use.
            Ticker.SetDefault(null);

            if (!IsInitialized)
            {
                DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            }

            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            IsInitialized = true;
        }
    }
}
