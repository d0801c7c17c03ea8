/*
 * Newtonsoft.Json mapping for a response envelope with id, jsonrpc and result fields, whose result
 * carries a success flag, a response type string and a generically typed data payload.
 */
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models
{
    public class ApiClickSnapPayloadWrapper<TModel>
    {
        [JsonProperty("result")]
        public ApiPayloadWrapperModel<TModel> Result { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("jsonrpc")]
        public string RPC { get; set; }
    }

    public class ApiPayloadWrapperModel<TModel>
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("response_type")]
        public string ResponseType { get; set; }

        [JsonProperty("data")]
        public TModel Data { get; set; }
    }
}
