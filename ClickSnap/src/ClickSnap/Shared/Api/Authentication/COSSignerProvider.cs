/*
 * Hands out signers: each GetSigner call builds a new ClickSnapSigner from the cryptography and
 * device-info providers given to the constructor.
 */
using System;

namespace ClickSnap.Shared.Api.Authentication
{
    public class COSSignerProvider : ICOSSignerProvider
    {
        private readonly ClickSnap.Shared.Providers.IDeviceInfoProvider info;
        private readonly ICryptographyProvider cryptography;

        public COSSignerProvider(
            ICryptographyProvider cryptography,
            ClickSnap.Shared.Providers.IDeviceInfoProvider info)
        {
            this.cryptography = cryptography;
            this.info = info;
        }

        public IAuthSigner GetSigner(Uri endpoint, string method, string path)
        {
            return new ClickSnapSigner(cryptography, info);
        }
    }
}
