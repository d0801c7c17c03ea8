using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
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
            Assert.NotNull(Get<IApiStaticContentService>().GetStaticContentAsync().Result);

            // Signed as the app signs on Android, with another secret.
            var request = new HttpRequestMessage(HttpMethod.Post, App.Server.SecureAddress);
            Get<ICOSSignerProvider>().GetSigner(App.Server.SecureAddress, "POST", "").AuthorizeRequest(request, "Method", "not-the-secret");
            Assert.Equal(id, request.Headers.GetValues("X-Device").Single());
            var reply = JsonNode.Parse(new HttpClient().Send(request).Content.ReadAsStringAsync().Result);
            Assert.Equal((int)ApiErrorCodes.ErrorAuthSignatureInvalid, (int)reply["result"]["errors"][0]["error_code"]);
        }

        [Fact]
        public void CosSignatureIsTheOneTheSigV4StepsGive()
        {
            static AWSv4Signer Signer(string uri, string method, string region, string service)
            {
                var signer = (AWSv4Signer)Get<ICOSSigner>();
                (signer.EndpointUri, signer.HttpMethod, signer.Region, signer.Service) = (new Uri(uri), method, region, service);
                return signer;
            }

            // Both expected values were computed outside this code, with HMAC-SHA256 and SHA-256,
            // from the steps the signer's comments describe.
            Assert.Equal("client-7/19700101/eu-west-2/s3/cos_request Headers=content-type;host;x-cos-date;x-extra,Signature=4ec5ab260da774ac7907ceda93f3b78536cc7878040812a62dd4983fa193f9cc",
                Signer("https://bucket.store.example:8443/receipts/r 1.jpg", "PUT", "eu-west-2", "s3").ComputeSignature(
                    new Dictionary<string, string> { { "Content-Type", "image/jpeg  " }, { "X-Extra", "a   b" } }, "z=1&a=2&m", "{\"k\":1}", "client-7", "top-secret").Item2);
            Assert.Equal("c/19700101/r/sv/cos_request Headers=host;x-cos-date,Signature=d5a85c4a5af9b9daf693724fe050c936806da3ce1b4e85ac23ef13e11e7f6812",
                Signer("https://host.example/", "GET", "r", "sv").ComputeSignature(new Dictionary<string, string>(), "", "", "c", "k").Item2);
        }
    }
}
