/*
 * Contract that supplies the device identifier and model, plus the app's version name, numeric
 * version code and package name.
 */
namespace ClickSnap.Shared.Providers
{
    public interface IDeviceInfoProvider
    {
        string DeviceIdentifier { get; }
        string DeviceModel { get; }
        string AppVersion { get; }
        string PackageName { get; }
        int AppVersionCode { get; }
    }
}
