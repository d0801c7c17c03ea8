/*
 * Fetches terms and conditions and help topics by posting JSON-RPC requests to the services
 * endpoint. Each method builds a request dictionary from shared JsonRpc keys, posts it through the
 * base service, walks the nested reply (result, then data) and maps the API model into an app
 * model. Help topics are kept after the first successful fetch; terms are fetched on every call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Api.Exceptions;
using ClickSnap.Shared.Api.Models.ClickSnap;
using ClickSnap.Shared.Api.Models.ClickSnap.StaticContent;
using ClickSnap.Deals.Models;
using ClickSnap.Shared.Common;
using ClickSnap.Shared.AutoMapper.Extensions;
using ClickSnap.Shared.Services;
using ClickSnap.Help.Models;
using ClickSnap.Shared.Api.Models.ClickSnap.Help;

namespace ClickSnap.Shared.Api.Models.Services
{
  public class ApiStaticContentService : BaseApiService, IApiStaticContentService
  {
    public ApiStaticContentService(IDialogService dialogs, ICOSSignerProvider provider) : base(dialogs, provider, ApiUrlsEnum.Services)
    {

    }

    public async Task<TermsAndConditionsModel> GetStaticContentAsync()
    {
      // Params is sent as an empty array rather than left out.
      var requestContent = new Dictionary<string, object>
      {
        { JsonRpc.JsonRpcVersion, JsonRpc.JsonRpcVersionValue },
        { JsonRpc.JsonRpcId, JsonRpc.JsonRpcIdValue },
        { JsonRpc.JsonRpcMethod, "content.info.get" },
        { JsonRpc.JsonRpcParams, new string[0] },
      };
      ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiStaticContentWrapperModel>> response = await PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiStaticContentWrapperModel>>>(string.Empty, Json(requestContent));
      // A missing result, data or content level yields null instead of an exception, so callers
      // must handle a null terms model.
      if (response?.Result?.Data?.Content != null)
      {
        return response.Result.Data.Content.Map<TermsAndConditionsModel>();
      }

      return null;
    }

    #region IApiStaticContentService implementation

    HelpTopicsWrapperModel _helpTopics;

    public async Task<HelpTopicsWrapperModel> GetHelpTopicsAsync()
    {
      // Cached topics skip the request; nothing in this class clears the field, so later calls
      // return the first fetched topics.
      if (_helpTopics != null)
      {
        return _helpTopics;
      }

      var requestContent = new Dictionary<string, object>
      {
        { JsonRpc.JsonRpcVersion, JsonRpc.JsonRpcVersionValue },
        { JsonRpc.JsonRpcId, JsonRpc.JsonRpcIdValue },
        { JsonRpc.JsonRpcMethod, "help.topics.get" },
        { JsonRpc.JsonRpcParams, new string[0] },
      };
      ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiHelpTopicsWrapperModel>> response = await PostAsync<ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiHelpTopicsWrapperModel>>>(string.Empty, Json(requestContent));
      if (response?.Result?.Data != null)
      {
        _helpTopics = response.Result.Data.Map<HelpTopicsWrapperModel>();
        return _helpTopics;
      }

      // A failed or empty reply is not cached, so the next call sends the request again.
      return null;
    }
    #endregion
  }
}
