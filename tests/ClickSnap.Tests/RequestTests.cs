/*
 * Sends real requests to the fixture's test server. One test raises the minimum app version and
 * expects an ApiException with the client-deprecated code and the upgrade page; it then resets the
 * option and relaunches the app. Another checks that the installation id stored in settings is
 * sent in X-Device, and that a request signed with a wrong secret gets the invalid-signature
 * error. The last recomputes the COS signature step by step with framework hashing and compares it
 * with the signer's Authorization value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Android.App;
using ClickSnap.Droid;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Exceptions;
using ClickSnap.Shared.Api.Models.Services;
using ClickSnap.Shared.Views;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;

namespace ClickSnap.Tests
{
    public class RequestTests : AppTest
    {
        public RequestTests(AppFixture app) : base(app)
        {
        }

        [Fact]
        public void AClientDeprecatedAnswerShowsTheUpgradePage()
        {
            try
            {
                // With the minimum set to 2.0, the static-content call below is expected to fail
                // with ErrorClientDeprecated.
                App.Options.MinAppVersion = new Version(2, 0);

                var error = Assert.Throws<ApiException>(() => Get<IApiStaticContentService>().GetStaticContentAsync().GetAwaiter().GetResult());

                Assert.Equal(ApiErrorCodes.ErrorClientDeprecated, error.Code);
                // The page switch is polled with WaitFor rather than checked at once.
                Assert.True(WaitFor(() => Application.Current.MainPage is ClientDeprecatedPage));
            }
            finally
            {
                // Reset in finally so later tests get normal answers even when an assertion above
                // fails.
                App.Options.MinAppVersion = null;
                // Relaunching replaces the ClientDeprecatedPage main page for the tests that
                // follow.
                ActivityThread.StartLauncherActivity();
            }
        }

        [Fact]
        public void TheServerTakesOnlyRequestsTheAppSignedWithTheInstallationIdKeptInSettings()
        {
            var id = DeviceInfoProvider.Instance.DeviceIdentifier;
            Assert.False(string.IsNullOrWhiteSpace(id));
            Assert.Equal(id, CrossSettings.Current.GetValueOrDefault("DeviceInstallationIdentifier", null));
            // A normally signed call succeeds first, so the later failure comes only from the
            // wrong secret.
            Assert.NotNull(Get<IApiStaticContentService>().GetStaticContentAsync().Result);

            // Signed as the app signs on Android, with another secret.
            var request = new HttpRequestMessage(HttpMethod.Post, App.Server.SecureAddress);
            // The device id header stays the real one, so only the signature differs from a valid
            // request.
            Get<ICOSSignerProvider>().GetSigner(App.Server.SecureAddress, "POST", "").AuthorizeRequest(request, "Method", "not-the-secret");
            Assert.Equal(id, request.Headers.GetValues("X-Device").Single());
            var reply = JsonNode.Parse(new HttpClient().Send(request).Content.ReadAsStringAsync().Result);
            // The code is read from result.errors[0].error_code in the JSON reply, and both sides
            // are compared as ints.
            Assert.Equal((int)ApiErrorCodes.ErrorAuthSignatureInvalid, (int)reply["result"]["errors"][0]["error_code"]);
        }

        [Fact]
        public void CosSignatureIsTheOneTheSigV4StepsGive()
        {
            // The expected signature is worked out here with the framework's HMAC-SHA256 and
            // SHA-256, from the steps the signer's comments describe, over the canonical request
            // written out as text; the date stamp is the time of signing.
            static void Check(string uri, string method, string region, string service, Dictionary<string, string> headers,
                string query, string body, string canonicalRequest, string expectedHeaderNames)
            {
                // Cast to the concrete signer so its endpoint, method, region and service can be
                // set and ComputeSignature called directly.
                var signer = (AWSv4Signer)Get<ICOSSigner>();
                (signer.EndpointUri, signer.HttpMethod, signer.Region, signer.Service) = (new Uri(uri), method, region, service);
                var (stamp, authorization) = signer.ComputeSignature(headers, query, body, "client-7", "top-secret");

                // The stamp is parsed as UTC in basic ISO 8601 form and must fall within one
                // minute after now.
                var signedAt = DateTime.ParseExact(stamp, AWSv4Signer.ISO8601BasicFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                Assert.InRange(DateTime.UtcNow - signedAt, TimeSpan.Zero, TimeSpan.FromMinutes(1));
                // ComputeSignature adds X-COS-Date to the caller's dictionary, which is why every
                // canonical request lists x-cos-date.
                Assert.Equal(stamp, headers["X-COS-Date"]);
                static byte[] Hmac(byte[] key, string data) => HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(data));
                // The key chain is "COS" plus the secret, then the eight-character date, region,
                // service and "cos_request", each step an HMAC keyed by the previous result.
                var key = Hmac(Hmac(Hmac(Hmac(Encoding.UTF8.GetBytes("COStop-secret"), stamp[..8]), region), service), "cos_request");
                var scope = $"{stamp[..8]}/{region}/{service}/cos_request";
                // The "{stamp}" placeholder is filled before hashing, because the date is only
                // known after signing.
                var hash = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(canonicalRequest.Replace("{stamp}", stamp))));
                var signature = Convert.ToHexStringLower(Hmac(key, $"HMAC-SHA256\n{stamp}\n{scope}\n{hash}"));
                // The expected value has the form access key/scope, then Headers= with the signed
                // names, then Signature=.
                Assert.Equal($"client-7/{scope} Headers={expectedHeaderNames},Signature={signature}", authorization);
            }

            // The space in "r 1.jpg" is encoded twice ("%20", then "%25" for the percent sign).
            // The query is sorted, and the bare "m" gains "=". Header names are lowercased and
            // sorted, values are trimmed with inner runs collapsed ("a   b" gives "a b"), and host
            // keeps the 8443 port.
            Check("https://bucket.store.example:8443/receipts/r 1.jpg", "PUT", "eu-west-2", "s3",
                new Dictionary<string, string> { { "Content-Type", "image/jpeg  " }, { "X-Extra", "a   b" } }, "z=1&a=2&m", "{\"k\":1}",
                "PUT\n/receipts/r%25201.jpg\na=2&m=&z=1\ncontent-type:image/jpeg\nhost:bucket.store.example:8443\nx-cos-date:{stamp}\nx-extra:a b\n\n"
                + "content-type;host;x-cos-date;x-extra\n" + Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes("{\"k\":1}"))),
                "content-type;host;x-cos-date;x-extra");
            // The minimal case: root path, empty query line, only host and x-cos-date signed, and
            // the empty-body hash constant.
            Check("https://host.example/", "GET", "r", "sv", new Dictionary<string, string>(), "", "",
                "GET\n/\n\nhost:host.example\nx-cos-date:{stamp}\n\nhost;x-cos-date\n" + AWSv4Signer.EmptyBodySha256, "host;x-cos-date");

            // The registered hash is the SHA-256 that the empty-body constant comes from.
            Assert.Equal(AWSv4Signer.EmptyBodySha256, AWSv4Signer.ToHexString(Get<IHashAlgorithm>().ComputeHash(new byte[0]), true));
        }
    }
}
