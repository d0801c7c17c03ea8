// Stand-in for Android.Content.PM.PackageManager: the installed app's package information, read
// from the app's manifest (AndroidManifest.xml, installed beside the app): its package name,
// android:versionName and android:versionCode. Only the app's own package is installed.
using System;
using System.IO;
using System.Xml.Linq;

namespace Android.Content.PM
{
    public class PackageManager
    {
        private static readonly Lazy<PackageManager> InstalledPackage =
            new Lazy<PackageManager>(() => new PackageManager(AppManifest.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"))));

        private PackageManager(AppManifest manifest)
        {
            Manifest = manifest;
        }

        internal static PackageManager Installed => InstalledPackage.Value;

        internal AppManifest Manifest { get; }

        /// <summary>
        /// The flags are ignored and only the package name, version name and version code are
        /// filled in, while Android's PackageInfo carries more fields, some of which depend on the
        /// flags.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Manifest.Package)
                throw new NameNotFoundException(packageName);

            return new PackageInfo
            {
                PackageName = Manifest.Package,
                VersionName = Manifest.VersionName,
                VersionCode = Manifest.VersionCode,
            };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }

        public int VersionCode { get; internal set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    /// <summary>The manifest's package name and version.</summary>
    internal sealed class AppManifest
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public string Package { get; private set; }

        public string VersionName { get; private set; }

        public int VersionCode { get; private set; }

        public static AppManifest Load(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("The app's manifest is not installed beside the app.", path);

            var manifest = XDocument.Load(path).Root;
            var versionCode = (string)manifest.Attribute(AndroidNs + "versionCode");
            return new AppManifest
            {
                Package = (string)manifest.Attribute("package"),
                VersionName = (string)manifest.Attribute(AndroidNs + "versionName"),
                VersionCode = string.IsNullOrEmpty(versionCode) ? 0 : int.Parse(versionCode),
            };
        }
    }
}
