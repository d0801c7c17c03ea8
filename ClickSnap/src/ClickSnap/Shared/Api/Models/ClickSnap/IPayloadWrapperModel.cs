/*
 * Contract for a response wrapper holding a response type string and a settable error list.
 */
using System.Collections.Generic;

namespace ClickSnap.Shared.Api.Models.ClickSnap
{
    public interface IPayloadWrapperModel
    {
        string ResponseType { get; set; }
        IList<ApiClickSnapErrorModel> Errors { get; set; }
    }
}
