using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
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

        /// <summary>Posts a content request, signed as the app signs on Android with the given secret (or not at all); gives the error code.</summary>
        private int RefusalOf(string secret)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, App.Server.SecureAddress)
            {
                Content = new StringContent("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"content.info.get\",\"params\":[]}", Encoding.UTF8, "application/json"),
            };
            if (secret != null)
                Get<ICOSSignerProvider>().GetSigner(App.Server.SecureAddress, "POST", "").AuthorizeRequest(request, "Method", secret);
            using (var http = new HttpClient())
            {
                var reply = JsonNode.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
                return (int)reply["result"]["errors"][0]["error_code"];
            }
        }

        private static string Sign(string body, string query = "a=1&b=2", string contentType = "text/plain")
        {
            var signer = (AWSv4Signer)Get<ICOSSigner>();
            signer.EndpointUri = new Uri("https://cos.example/bucket/receipt.jpg");
            signer.HttpMethod = "PUT";
            signer.Region = "eu-west";
            signer.Service = "cos";
            var headers = new Dictionary<string, string> { { "Content-Type", contentType } };
            return signer.ComputeSignature(headers, query, body, "client", "secret").Item2;
        }

        [Fact]
        public void AClientDeprecatedAnswerShowsTheUpgradePage()
        {
            try
            {
                App.Options.MinAppVersion = new Version(2, 0);

                var error = Assert.Throws<ApiException>(() => Get<IApiStaticContentService>().GetStaticContentAsync().GetAwaiter().GetResult());

                Assert.Equal(ApiErrorCodes.ErrorClientDeprecated, error.Code);
                Assert.True(WaitFor(() => Application.Current.MainPage is ClientDeprecatedPage));
            }
            finally
            {
                App.Options.MinAppVersion = null;
                ActivityThread.StartLauncherActivity();
            }
        }

        [Fact]
        public void TheServerTakesOnlyRequestsTheAppSignedWithTheInstallationIdKeptInSettings()
        {
            var id = DeviceInfoProvider.Instance.DeviceIdentifier;
            Assert.False(string.IsNullOrWhiteSpace(id));
            Assert.Equal(id, CrossSettings.Current.GetValueOrDefault("DeviceInstallationIdentifier", null));
            var request = new HttpRequestMessage(HttpMethod.Post, App.Server.SecureAddress);
            Get<ICOSSignerProvider>().GetSigner(App.Server.SecureAddress, "POST", "").AuthorizeRequest(request, "Method", "Path");
            Assert.Equal(id, request.Headers.GetValues("X-Device").Single());

            Assert.NotNull(Get<IApiStaticContentService>().GetStaticContentAsync().Result);
            Assert.Equal(13, RefusalOf(null));
            Assert.Equal(18, RefusalOf("not-the-secret"));
        }

        [Fact]
        public void CosSignatureIsStableForARequestAndChangesWithItsBody()
        {
            var signature = Sign("receipt bytes");

            Assert.Equal(signature, Sign("receipt bytes"));
            Assert.NotEqual(signature, Sign("other bytes"));
            Assert.Matches(@"^client/\d{8}/eu-west/cos/cos_request Headers=content-type;host;x-cos-date,Signature=[0-9a-f]{64}$", signature);
        }

        [Fact]
        public void CosSignatureIgnoresQueryOrderAndHeaderSpacingButNotValues()
        {
            var signature = Sign("receipt bytes", "a=1&b=2", "text/plain");

            Assert.Equal(signature, Sign("receipt bytes", "b=2&a=1", "  text/plain "));
            Assert.NotEqual(signature, Sign("receipt bytes", "a=1&b=3"));
            Assert.NotEqual(signature, Sign("receipt bytes", "a=1&b=2", "text/html"));
        }
    }
}
