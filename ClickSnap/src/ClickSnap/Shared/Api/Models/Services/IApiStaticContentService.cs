/*
 * Contract for loading static content asynchronously: the terms and conditions model and the help
 * topics wrapper.
 */
using ClickSnap.Deals.Models;
using ClickSnap.Help.Models;
using System.Threading.Tasks;

namespace ClickSnap.Shared.Api.Models.Services
{
    public interface IApiStaticContentService
    {
        Task<TermsAndConditionsModel> GetStaticContentAsync();
        Task<HelpTopicsWrapperModel> GetHelpTopicsAsync();
    }
}
