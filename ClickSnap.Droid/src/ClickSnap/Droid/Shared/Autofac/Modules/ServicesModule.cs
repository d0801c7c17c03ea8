/*
 * Registers Android implementations of shared interfaces with Autofac. The cryptography provider,
 * hash wrapper and status bar helper are created anew on each resolve by Autofac's default
 * lifetime, while device info uses the existing singleton.
 */
using Autofac;
using ClickSnap.Droid.Helpers;
using ClickSnap.Droid.Shared.Providers;
using ClickSnap.Droid.Shared.Services;
using ClickSnap.Shared.Api;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Autofac;
using ClickSnap.Shared.Helpers;
using ClickSnap.Shared.Providers;
using ClickSnap.Shared.Services;

namespace ClickSnap.Droid.Shared.Autofac.Modules
{
    public class ServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<CryptographyProvider>().As<ICryptographyProvider>();
            // The wrapper is given the framework's SHA-256, the hash the signer's canonical request uses.
            builder.Register(c => new CryptographyProvider.CryptographyHashAlgorithm(System.Security.Cryptography.SHA256.Create())).As<IHashAlgorithm>();
            // Reading Instance here runs DeviceInfoProvider's static constructor when this
            // module's Load runs, so Forms.Context and the settings plugin must already be ready.
            builder.RegisterInstance(DeviceInfoProvider.Instance).As<IDeviceInfoProvider>();
            builder.RegisterType<StatusBar>().As<IStatusBarHelper>();
        }
    }
}
