/*
 * Checks that the AutoMapper setup turns an API deals wrapper into the app's deal models. String
 * dates become DateTime values. An image under an upload path gets a scaling segment, while the
 * large image URL is kept. A validity sentence is built from both dates, and retailers and the
 * consent flag carry over. It also checks that the JSON converter reads letter and digit flags on
 * ApiDealModel as booleans.
 */
using System;
using System.Linq;
using ClickSnap.Deals.Models;
using ClickSnap.Shared.Api.Models.ClickSnap.Deals;
using ClickSnap.Shared.AutoMapper.Extensions;
using Newtonsoft.Json;
using Xunit;

namespace ClickSnap.Tests
{
    public class MapperTests
    {
        [Fact]
        public void DealsMapWithParsedDatesScaledImagesAndValidityText()
        {
            // The factory is assigned before Map is called, so the mapping below uses the mapper
            // that CreateMapper builds.
            AutoMapperExtensions.Configuration.Factory = () => AutoMapperExtensions.CreateMapper();
            var api = new ApiDealsWrapperModel
            {
                Deals = new[]
                {
                    new ApiDealModel
                    {
                        DealId = "7", StartTime = "2024-03-05", EndTime = "2024-04-30",
                        ImageUrl = "https://img.example/upload/a.png", LargeImageUrl = "https://img.example/b.png",
                        DealRetailers = new[] { "1" }
                    }
                },
                Retailers = new[] { new ApiRetailerModel { RetailerId = "1", RetailerName = "Corner Shop" } },
                ClicksnapGdprConsentRequired = true
            };

            var wrapper = api.Map<DealsWrapperModel>();

            var deal = wrapper.Deals.Single();
            Assert.Equal(new DateTime(2024, 3, 5), deal.StartTime);
            Assert.Equal(new DateTime(2024, 4, 30), deal.EndTime);
            // The segment goes straight after "upload/": ".../upload/a.png" becomes
            // ".../upload/w_715,c_scale/a.png".
            Assert.Equal("https://img.example/upload/w_715,c_scale/a.png", deal.ImageUrl);
            // This URL has no upload segment, and it comes through unchanged.
            Assert.Equal("https://img.example/b.png", deal.LargeImageUrl);
            // Both dates are written as dd-MM-yy, so 2024-03-05 gives 05-03-24 and 2024-04-30
            // gives 30-04-24.
            Assert.Equal("Valid from 05-03-24 until 30-04-24", deal.ValidTime);
            Assert.Equal("Corner Shop", wrapper.Retailers.Single().RetailerName);
            Assert.True(wrapper.ClicksnapGdprConsentRequired);

            // The converter reads the short true forms as true.
            var flags = JsonConvert.DeserializeObject<ApiDealModel>("{\"online_deal\":\"t\",\"instore_deal\":\"y\",\"all_retailers\":\"0\"}");
            // "t" and "y" map to true and "0" maps to false, so all three parts of the condition
            // must hold.
            Assert.True(flags.OnlineDeal && flags.InstoreDeal && !flags.AllRetailers);
        }
    }
}
