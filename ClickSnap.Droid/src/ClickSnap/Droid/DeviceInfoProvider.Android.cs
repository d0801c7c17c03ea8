/*
 * Builds one process-wide record of device and app identity and exposes it through
 * IDeviceInfoProvider. The static constructor creates the only instance, whose private constructor
 * reads a persisted installation id, the build's manufacturer, product and model, and package
 * version data from Forms.Context. Forms.Context and the settings plugin must therefore be usable
 * before Instance is first read.
 */
using Android.Content.PM;
using ClickSnap.Shared.Providers;
using Plugin.Settings;
using Xamarin.Forms;

namespace ClickSnap.Droid
{
    public sealed class DeviceInfoProvider : IDeviceInfoProvider
    {
        #region Private variables

        private static readonly DeviceInfoProvider instance;
        private const string DeviceInstallationIdentifierKey = "DeviceInstallationIdentifier";

        #endregion

        #region Public

        public string DeviceIdentifier { get; private set; }
        public string DeviceModel { get; private set; }
        public string AppVersion { get; private set; }
        public string PackageName { get; private set; }
        public string AppVersionName { get; private set; }
        public int AppVersionCode { get; private set; }

        public static DeviceInfoProvider Instance => instance;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once per process, from the static constructor.
        /// </summary>
        private DeviceInfoProvider()
        {
            DeviceIdentifier = GetDeviceIdentifier();
            // The three build fields are joined with single spaces, in manufacturer, product,
            // model order.
            DeviceModel = $"{Android.OS.Build.Manufacturer} {Android.OS.Build.Product} {Android.OS.Build.Model}";
            var context = Forms.Context;
            AppVersion = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            AppVersionCode = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;
            PackageName = context.PackageName;
        }

        #endregion

        #region Private 

        string GetDeviceIdentifier()
        {
            // A null default means a missing key comes back as null, which the check below treats
            // as a first run.
            var installationId = CrossSettings.Current.GetValueOrDefault(DeviceInstallationIdentifierKey, null);

            // Empty or whitespace-only stored values are also replaced, not only missing ones.
            if (string.IsNullOrWhiteSpace(installationId))
            {
                // The new random UUID is saved so later launches return the same value until the
                // stored settings are cleared.
                installationId = Java.Util.UUID.RandomUUID().ToString();
                CrossSettings.Current.AddOrUpdateValue(DeviceInstallationIdentifierKey, installationId);
            }

            return installationId;
        }

        #endregion

        #region Statics
        /// <summary>
        /// Runs before the first access to Instance; an exception thrown here makes every later use
        /// of the type fail with TypeInitializationException.
        /// </summary>
        static DeviceInfoProvider()
        {
            instance = new DeviceInfoProvider();
        }
        #endregion
    }
}
