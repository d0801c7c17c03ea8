/*
 * Contract that picks the IAuthSigner to use for a given endpoint, HTTP method and path.
 */
using System;

namespace ClickSnap.Shared.Api.Authentication
{
    public interface ICOSSignerProvider
    {
        IAuthSigner GetSigner(Uri endpoint, string method, string path);
    }
}
