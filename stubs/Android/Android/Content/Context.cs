// Stand-in for Android.Content.Context: what the app reads of its own package (name, version,
// resources) and the start of its services. The package is the app's manifest, installed beside
// the app (AndroidManifest.xml); resources are the files beside it under Resources/.
using Android.App;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context
    {
        private Resources _resources;

        public virtual string PackageName => PackageManager.Installed.Manifest.Package;

        public virtual PackageManager PackageManager => PackageManager.Installed;

        /// <summary>
        /// The app's resources: the ids in the Resource classes of the assembly this context's
        /// class belongs to, and the resource files installed with the app.
        /// </summary>
        public virtual Resources Resources => _resources ?? (_resources = new Resources(GetType().Assembly));

        /// <summary>
        /// Asks the system to start the service the intent names; the service's OnStartCommand
        /// runs later on the main thread.
        /// </summary>
        public virtual void StartService(Intent service)
        {
            ActivityThread.StartService(service);
        }
    }
}
