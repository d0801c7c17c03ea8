/*
 * Turns API response models into the app's models for the mapper that AutoMapperConfig builds.
 * Most pairs map by matching member names. Deals need extra work: both image URLs are rewritten,
 * the start and end text is parsed into DateTime, and an AfterMap step then builds the validity
 * text from those parsed dates by calling UpdateValidity on this profile.
 */
using AutoMapper;
using ClickSnap.AccountBalance.Models;
using ClickSnap.Deals.Models;
using ClickSnap.Help.Models;
using ClickSnap.Shared.Api.Models.ClickSnap.Deals;
using ClickSnap.Shared.Api.Models.ClickSnap.Help;
using ClickSnap.Shared.Api.Models.ClickSnap.Login;
using ClickSnap.Shared.Api.Models.ClickSnap.StaticContent;
using ClickSnap.Shared.Models;
using System;

namespace ClickSnap.Shared.AutoMapper.Profiles
{
    public class ApiModelsProfile : Profile
    {
        public ApiModelsProfile()
        {
            // The "/upload/" segment gets "w_715,c_scale/" inserted so images come back scaled to
            // 715 pixels wide; a URL without that segment passes through unchanged.
            CreateMap<ApiDealModel, DealModel>()
                .ForMember(d => d.ImageUrl, opt => opt.MapFrom(src => src.ImageUrl.Replace("/upload/", "/upload/w_715,c_scale/")))
                .ForMember(d => d.LargeImageUrl, opt => opt.MapFrom(src => src.LargeImageUrl.Replace("/upload/", "/upload/w_715,c_scale/")))
                .ForMember(d => d.StartTime, opt => opt.MapFrom(src => DateTime.Parse(src.StartTime)))
                .ForMember(d => d.EndTime, opt => opt.MapFrom(src => DateTime.Parse(src.EndTime)))
                .AfterMap((src, dst) =>
                {
                    // Runs after member mapping so the parsed dates are already set; a 2024-03-05
                    // to 2024-04-30 deal reads "Valid from 05-03-24 until 30-04-24".
                    dst.ValidTime = UpdateValidity(dst.StartTime, dst.EndTime);
                });
            // These pairs map by member name only, under the configuration's cleared prefixes and
            // allowed null destination values.
            CreateMap<ApiRetailerModel, RetailerModel>();
            CreateMap<ApiDealsWrapperModel, DealsWrapperModel>();
            CreateMap<ApiRetailerModel, RetailerModel>();
            // One login response fills two app models, the user and the session, each through its
            // own map.
            CreateMap<ApiLoginResponseModel, UserModel>();
            CreateMap<ApiLoginResponseModel, UserSessionModel>();
            CreateMap<ApiAccountBalanceModel, AccountBalanceModel>();
            CreateMap<ApiHelpTopicModel, HelpTopicModel>();
            CreateMap<ApiHelpTopicsWrapperModel, HelpTopicsWrapperModel>();
            CreateMap<ApiStaticContentModel, TermsAndConditionsModel>();
        }

        /// <summary>
        /// The hyphens are literal and the time of day is dropped, so 2024-12-01 14:30 gives
        /// "01-12-24".
        /// </summary>
        public string UpdateValidity(DateTime start, DateTime end)
        {
            return "Valid from " + start.ToString("dd-MM-yy") + " until " + end.ToString("dd-MM-yy");
        }
    }
}
