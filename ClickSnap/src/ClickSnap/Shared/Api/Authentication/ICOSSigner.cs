/*
 * Contract for computing a signature from request headers, query string and body with a client and
 * secret, returned as a pair of strings.
 */
using System;
using System.Collections.Generic;

namespace ClickSnap.Shared.Api.Authentication
{
    public interface ICOSSigner
    {
        Tuple<string, string> ComputeSignature(IDictionary<string, string> headers, string queryParameters,
            string body, string client, string secret);
    }
}
