/*
 * Contract for adding authorization to an outgoing HTTP request, using a client name and secret.
 */
using System.Net.Http;

namespace ClickSnap.Shared.Api.Authentication
{
    public interface IAuthSigner
    {
        void AuthorizeRequest(HttpRequestMessage request, string client, string secret);
    }
}
