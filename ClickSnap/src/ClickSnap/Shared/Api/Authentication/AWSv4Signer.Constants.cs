namespace ClickSnap.Shared.Api.Authentication
{
    /// <summary>
    /// The header names and the encoding and empty-body constants the signature uses.
    /// </summary>
    public partial class AWSv4Signer
    {
        /// <summary>SHA-256 of an empty body, as lowercase hex.</summary>
        public const string EmptyBodySha256 = "e3b0c44298fc1c149afbf4c8996fb92427ae41e4649b934ca495991b7852b855";

        /// <summary>The canonical request is hashed with SHA-256.</summary>
        internal const string CanonicalRequestHashAlgorithmName = "SHA256";

        /// <summary>Characters that URL-encoding leaves as they are (RFC 3986 unreserved).</summary>
        public const string UnreservedPathChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_.~";

        /// <summary>Path separators, also left as they are when a path is encoded.</summary>
        public const string ReservedPathChars = "/:";

        public const string HexEscape = "%";

        public struct HeaderKeys
        {
            public const string XCosDateHeader = DateHeaderName;
            public const string HostHeader = "Host";
        }
    }
}
