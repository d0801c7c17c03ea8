// Stand-in for the app's API server (listens on 127.0.0.1 only): checks the X-Auth and
// X-User-Session headers the app's signer writes, "name=value,signature=...,timestamp=..." with
// signature = base64(HMAC-SHA256(key = UTF-8 client secret, data = UTF-8 "value|timestamp")).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace ClickSnap.Stubs.Api
{
    internal static class Signing
    {
        public const long MaxSkewSeconds = 15 * 60;

        public static string Sign(string secret, string value, string timestamp)
        {
            var mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(value + "|" + timestamp));
            return Convert.ToBase64String(mac);
        }

        // Splits "a=1,b=2" into fields; false when the header is missing, malformed, or lacks one
        // of the required names.
        public static bool TryParse(string header, out Dictionary<string, string> fields, params string[] required)
        {
            fields = new Dictionary<string, string>(StringComparer.Ordinal);
            if (string.IsNullOrWhiteSpace(header))
            {
                return false;
            }
            foreach (var part in header.Split(','))
            {
                var eq = part.IndexOf('=');
                if (eq <= 0)
                {
                    return false;
                }
                fields[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
            }
            foreach (var name in required)
            {
                if (!fields.TryGetValue(name, out var v) || v.Length == 0)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool SignatureMatches(string secret, string value, string timestamp, string signature)
        {
            byte[] given;
            try
            {
                given = Convert.FromBase64String(signature);
            }
            catch (FormatException)
            {
                return false;
            }
            var expected = HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(value + "|" + timestamp));
            return CryptographicOperations.FixedTimeEquals(given, expected);
        }

        public static bool TimestampFresh(string timestamp, long now)
        {
            if (!long.TryParse(timestamp, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ts))
            {
                return false;
            }
            return Math.Abs(now - ts) <= MaxSkewSeconds;
        }
    }
}
