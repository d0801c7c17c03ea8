namespace ClickSnap.Shared.Common
{
    /// <summary>
    /// The JSON-RPC envelope's names and fixed values, as ApiClickSnapPayloadModel reads them.
    /// </summary>
    public struct JsonRpc
    {
        public static readonly string JsonRpcVersion = "jsonrpc";
        public static readonly string JsonRpcVersionValue = "2.0";
        public static readonly string JsonRpcId = "id";
        public static readonly string JsonRpcIdValue = "1";
        public static readonly string JsonRpcMethod = "method";
        public static readonly string JsonRpcParams = "params";
    }
}
