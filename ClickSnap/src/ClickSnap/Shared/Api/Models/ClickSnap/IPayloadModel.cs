/*
 * Contract for an API response payload: its wrapped result, a success check and its service
 * errors.
 */
using System.Collections.Generic;

namespace ClickSnap.Shared.Api.Models.ClickSnap
{
    public interface IPayloadModel
    {
        IPayloadWrapperModel Result { get; }
        bool IsSuccess();
        IList<ApiClickSnapErrorModel> ServiceErrors();
    }
}
