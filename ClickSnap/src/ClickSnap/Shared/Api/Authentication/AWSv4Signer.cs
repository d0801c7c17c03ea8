/*
 * Produces a request signature in the style of AWS Signature Version 4 for a "COS" service.
 * ComputeSignature adds a date header and a host header to the caller's dictionary and
 * canonicalizes the headers and query string. It then builds a canonical request that includes the
 * hashed body, hashes that into a string to sign, and signs it with a key derived from the secret
 * through a chain of keyed hashes. EndpointUri, HttpMethod, Service and Region must be set before
 * signing. The canonical request hash algorithm is a static field assigned by each constructor
 * call, so all instances share the most recently built one.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using ClickSnap.Shared.Api.Exceptions;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ClickSnap.Shared.Api.Authentication
{
    /// <summary>
    /// Computes an AWS Version 4 signature by reference as defined in 
    /// "Signature Version 4" 
    /// </summary>
    public partial class AWSv4Signer : ICOSSigner
    {
        internal const string CosServiceName = "COS";
        internal const string HmacSha256Algorithm = "HMAC-SHA256";

        internal const string CredentialScopeSuffix = "cos_request";

        public const string ISO8601BasicFormat = "yyyyMMddTHHmmssZ";

        public const string DateStringFormat = "yyyyMMdd";

        public const string HMACSHA256 = "HMACSHA256";

        /// <summary>
        /// Static but assigned only in the constructor; the static HashPayload depends on it, so it
        /// is null until some signer has been constructed.
        /// </summary>
        public static IHashAlgorithm CanonicalRequestHashAlgorithm;

        internal const string DateHeaderName = "X-COS-Date";
        /// <summary>Gets and sets the property EndpointUri. </summary>
        public Uri EndpointUri { get; set; }
        /// <summary>Gets and sets the property HttpMethod. </summary>
        public string HttpMethod { get; set; }
        /// <summary>Gets and sets the property Service. </summary>
        public string Service { get; set; }
        /// <summary>Gets and sets the property Region. </summary>
        public string Region { get; set; }

        public ICryptographyProvider Cryptography { get; }

        /// <summary>
        /// Fetches the hash algorithm once, so ComputeSignature and HashPayload reuse it rather
        /// than asking the provider each time.
        /// </summary>
        public AWSv4Signer(ICryptographyProvider cryptography)
        {
            this.Cryptography = cryptography;

            CanonicalRequestHashAlgorithm = Cryptography.HashAlgorithm(CanonicalRequestHashAlgorithmName);
        }

        /// <summary>
        /// Returns a pair: the timestamp written into the date header, and an authorization value
        /// shaped as "client/date/region/service/cos_request Headers=names,Signature=hex". It
        /// mutates the given headers, and IDictionary.Add throws if the date or host key is already
        /// present.
        /// </summary>
        public Tuple<string, string> ComputeSignature(IDictionary<string, string> headers, string queryParameters,
            string body, string client, string secret)
        {

            // One captured time feeds both the header timestamp and the scope date, so the two
            // always agree on the day.
            var dateTime = DateTime.UtcNow;
            string dateTimeStamp = dateTime.ToString(ISO8601BasicFormat, CultureInfo.InvariantCulture);
            headers.Add(HeaderKeys.XCosDateHeader, dateTimeStamp);
            
            var hostHeader = EndpointUri.Host;
            // The port is appended only when it is not the scheme's default, so a host on port
            // 8443 becomes "host:8443" while https on 443 stays plain.
            if (!EndpointUri.IsDefaultPort)
                hostHeader += ":" + EndpointUri.Port;
            headers.Add(HeaderKeys.HostHeader, hostHeader);

            var canonicalizedHeaderNames = CanonicalizeHeaderNames(headers);
            var canonicalizedHeaders = CanonicalizeHeaders(headers);

            string canonicalizedQueryParameters;
            if (string.IsNullOrEmpty(queryParameters))
            {
                canonicalizedQueryParameters = string.Empty;
            }
            else
            {
                // Splits on '&' and then '='. A pair without '=' gets an empty value, so "b=2&a"
                // becomes "a=&b=2" after sorting. Only the first '=' segment is kept as the value,
                // values are not re-encoded, and a repeated name makes ToDictionary throw.
                var paramDictionary = queryParameters
                    .Split(new[] { '&' }).Select(p => p.Split(new[] { '=' }))
                    .ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
                var sb = new StringBuilder();
                // An ordinal sort compares character codes, so uppercase names sort before
                // lowercase ones.
                foreach (var key in new List<string>(paramDictionary.Keys)
                    .OrderBy(x => x, StringComparer.Ordinal))
                {
                    if (sb.Length > 0)
                        sb.Append("&");
                    sb.AppendFormat("{0}={1}", key, paramDictionary[key]);
                }
                canonicalizedQueryParameters = sb.ToString();
            }

            string canonicalRequest = CanonicalizeRequest(EndpointUri, HttpMethod,
                canonicalizedQueryParameters, canonicalizedHeaderNames,
                canonicalizedHeaders, body);

            // The lowercase hex of this hash becomes the last line of the string to sign.
            var canonicalRequestHashBytes = CanonicalRequestHashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(canonicalRequest));

            var dateStamp = dateTime.ToString(DateStringFormat, CultureInfo.InvariantCulture);
            
            var scope = $"{dateStamp}/{Region}/{Service}/{CredentialScopeSuffix}";
            var stringToSign = new StringBuilder();
            stringToSign
                .Append($"{HmacSha256Algorithm}\n")
                .Append($"{dateTimeStamp}\n")
                .Append($"{scope}\n")
                .Append(ToHexString(canonicalRequestHashBytes, true));

            // SigningKey derives the day's key and applies HMAC to the string to sign; the result
            // is rendered as lowercase hex.
            var signature = ToHexString(SigningKey(
                secret,
                dateStamp,
                stringToSign.ToString()), true);

            var finalAuthHeaderBuilder = new StringBuilder();
            // Headers= repeats the same semicolon-joined names that went into the canonical
            // request, so the receiver can rebuild it.
            finalAuthHeaderBuilder.AppendFormat("{0}/{1} Headers={2},Signature={3}", client, scope, canonicalizedHeaderNames, signature);
            
            return new Tuple<string, string>(dateTimeStamp, finalAuthHeaderBuilder.ToString());
        }

        /// <summary>
        /// Sorts names without regard to case and joins them lowercased with ';', so Host and
        /// X-COS-Date give "host;x-cos-date".
        /// </summary>
        protected string CanonicalizeHeaderNames(IDictionary<string, string> headers)
        {
            var sortedHeaders = new List<string>(headers.Keys);
            sortedHeaders.Sort(StringComparer.OrdinalIgnoreCase);

            var headerString = new StringBuilder();
            foreach (var header in sortedHeaders)
            {
                if (headerString.Length > 0)
                {
                    headerString.Append(";");
                }
                headerString.Append(header.ToLower());
            }

            return headerString.ToString();
        }

        /// <summary>
        /// Writes one "name:value\n" line per header. Names are lowercased and ordered by
        /// SortedDictionary's default comparer, and in values any run of whitespace collapses to
        /// one space before trimming. Two keys differing only by case collide, and Add throws.
        /// </summary>
        protected virtual string CanonicalizeHeaders(IDictionary<string, string> headers)
        {
            if (headers == null || headers.Count == 0)
                return string.Empty;

            var sortedHeaders = new SortedDictionary<string, string>();
            foreach (var key in headers.Keys)
            {
                sortedHeaders.Add(key.ToLower(), headers[key]);
            }

            var builder = new StringBuilder();
            foreach (var header in sortedHeaders.Keys)
            {
                string headerValue = CompressWhitespaceRegex.Replace(sortedHeaders[header], " ");
                builder.AppendFormat("{0}:{1}\n", header, headerValue.Trim());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Six parts in order: method, path, query, header lines, header names and payload hash.
        /// The header block already ends in a newline, so a blank line follows it.
        /// </summary>
        protected string CanonicalizeRequest(Uri endpointUri, string httpMethod, string queryParameters,
            string canonicalizedHeaderNames, string canonicalizedHeaders, string body)
        {
            var canonicalRequest = new StringBuilder();
            canonicalRequest.AppendFormat("{0}\n", httpMethod);
            canonicalRequest.AppendFormat("{0}\n", CanonicalResourcePath(endpointUri));
            canonicalRequest.AppendFormat("{0}\n", queryParameters);
            canonicalRequest.AppendFormat("{0}\n", canonicalizedHeaders);
            canonicalRequest.AppendFormat("{0}\n", canonicalizedHeaderNames);
            canonicalRequest.Append(HashPayload(body));
            return canonicalRequest.ToString();
        }

        /// <summary>
        /// An empty path maps to "/"; otherwise the path is percent-encoded with ReservedPathChars
        /// also left unescaped.
        /// </summary>
        protected string CanonicalResourcePath(Uri endpointUri)
        {
            if (string.IsNullOrEmpty(endpointUri.AbsolutePath))
                return "/";

            return UrlEncode(endpointUri.AbsolutePath, true);
        }

        protected byte[] SigningKey(string awsSecretKey, string date, string request)
        {
            return Cryptography.ComputeKeyedHash(HMACSHA256, DeriveSigningKey(HMACSHA256, awsSecretKey, Region, date, Service),
                Encoding.UTF8.GetBytes(request));
        }

        /// <summary>
        /// Each HMAC is keyed with the previous result: "COS" plus the secret keys the date, then
        /// region, service and scope suffix follow. Because the date is in the chain, keys differ
        /// from day to day.
        /// </summary>
        protected byte[] DeriveSigningKey(string algorithm, string awsSecretAccessKey, string region, string date, string service)
        {
            char[] kSecret = ("COS" + awsSecretAccessKey).ToCharArray();
            byte[] kDate = ComputeKeyedHash(algorithm, Encoding.UTF8.GetBytes(kSecret), Encoding.UTF8.GetBytes(date));
            byte[] kRegion = ComputeKeyedHash(algorithm, kDate, Encoding.UTF8.GetBytes(region));
            byte[] kService = ComputeKeyedHash(algorithm, kRegion, Encoding.UTF8.GetBytes(service));
            return ComputeKeyedHash(algorithm, kService, Encoding.UTF8.GetBytes(CredentialScopeSuffix));
        }

        protected byte[] ComputeKeyedHash(string algorithm, byte[] key, byte[] data) => Cryptography.ComputeKeyedHash(algorithm, key, data);

        /// <summary>
        /// Two hex digits per byte, for example {0x0A, 0xFF} gives "0aff" when lowercase.
        /// </summary>
        public static string ToHexString(byte[] data, bool lowercase)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString(lowercase ? "x2" : "X2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Blank or whitespace-only bodies use the EmptyBodySha256 constant instead of being
        /// hashed; other bodies are hashed as UTF-8 with the shared static algorithm.
        /// </summary>
        internal static string HashPayload(string payload)
        {
            return string.IsNullOrWhiteSpace(payload) ? EmptyBodySha256 : ToHexString(CanonicalRequestHashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(payload)), true);
        }

        /// <summary>
        /// Works on the UTF-8 bytes one at a time: a byte found among the allowed characters is
        /// copied, and any other byte becomes HexEscape plus two uppercase hex digits. A multi-byte
        /// character is therefore handled byte by byte, and capacity of three per character covers
        /// fully escaped ASCII.
        /// </summary>
        public static string UrlEncode(string data, bool isPath = false)
        {
            var encoded = new StringBuilder(data.Length * 3);
            var unreservedChars = string.Concat(UnreservedPathChars, (isPath ? ReservedPathChars : string.Empty));
            var bytes = Encoding.UTF8.GetBytes(data);
            for (var i = 0; i < bytes.Length; i++)
            {
                var symbol = (char)bytes[i];
                if (unreservedChars.IndexOf(symbol) != -1)
                {
                    encoded.Append(symbol);
                }
                else
                {
                    encoded.Append(HexEscape).Append($"{(int) symbol:X2}");
                }
            }

            return encoded.ToString();
        }

        /// <summary>
        /// Matches any run of whitespace, including tabs and newlines, when folding header values.
        /// </summary>
        protected static readonly Regex CompressWhitespaceRegex = new Regex(@"\s+");
    }
}
