/*
 * Adds authentication headers to outgoing HTTP requests: device and identity headers, an X-Auth
 * header signing the client id and, when a user session exists, an X-User-Session header signing
 * the session key. Each signature is an HMAC-SHA256 of "value|timestamp" keyed with the secret,
 * computed by the injected cryptography provider and Base64-encoded. The timestamp is fixed when
 * the signer is built, so every request one instance signs carries the same timestamp.
 */
using ClickSnap.Shared.Api.Authentication;
using ClickSnap.Shared.Extensions;
using ClickSnap.Shared.Models;
using ClickSnap.Shared.Providers;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace ClickSnap
{
    public class ClickSnapSigner : IAuthSigner
    {
        #region Fields

        private readonly ICryptographyProvider _cryptography;

        private readonly IDeviceInfoProvider _deviceInfo;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, set once in the constructor and shared by
        /// every signature and header.
        /// </summary>
        public int Timestamp { get; protected set; }

        public string X_Auth { get; protected set; }

        #endregion Properties

        #region Structs

        /// <summary>
        /// Header value templates whose placeholders are filled with an id, its signature and the
        /// timestamp.
        /// </summary>
        public struct Formats
        {
            public const string X_Auth = "client_id={0},signature={1},timestamp={2}";
            public const string X_User_Session = "session_id={0},signature={1},timestamp={2}";
        }

        public struct Headers
        {
            public const string X_Auth = "X-Auth";
            public const string X_User_Session = "X-User-Session";
            public const string X_Identifier = "X-Identifier";
            public const string X_Handset_Id = "X-Handset-Id";
            public const string X_Device_Model = "X-Device-Model";
            public const string X_Device = "X-Device";
            public const string X_App_Version = "X-App-Version";
        }
        #endregion Structs

        #region Constructors

        public ClickSnapSigner(ICryptographyProvider cryptography, IDeviceInfoProvider info)
        {
            this._cryptography = cryptography;

            var ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The cast drops the fractional part, so 12.9 seconds becomes 12.
            this.Timestamp = (int)ts.TotalSeconds;
            this._deviceInfo = info;
        }


        #endregion Constructors

        #region Methods

        /// <summary>
        /// Reads the current session once, so the identifier header and the session header describe
        /// the same session.
        /// </summary>
        public void AuthorizeRequest(HttpRequestMessage request, string client, string secret)
        {
            var session = UserSessionModel.Current;

            this.AddDefaultHeaders(request, session);

            request.Headers.Add(Headers.X_Auth
                , string.Format(Formats.X_Auth
                , client
                , this.Encrypt(secret, client)
                , this.Timestamp));

            // Without a session only the default headers and X-Auth are sent.
            if (session != null)
            {
                request.Headers.Add(Headers.X_User_Session
                    , string.Format(Formats.X_User_Session
                        , session.SessionId
                        , this.Encrypt(secret, session.SessionKey)
                        , this.Timestamp));
            }
        }

        /// <summary>
        /// Returns a Base64 keyed hash rather than a reversible cipher; for value "abc" and
        /// timestamp 1700000000 the secret's UTF-8 bytes key a hash over the UTF-8 bytes of
        /// "abc|1700000000".
        /// </summary>
        protected string Encrypt(string secret, string value)
        {
            var signature = string.Format("{0}|{1}", value, this.Timestamp);
            var keyBytes = Encoding.UTF8.GetBytes(secret);
            var sigBytes = Encoding.UTF8.GetBytes(signature);

            // The algorithm is passed by name, so the provider must recognise the string
            // "HmacSHA256".
            var result = ComputeKeyedHash("HmacSHA256", keyBytes, sigBytes);
            return Convert.ToBase64String(result);
        }

        protected byte[] ComputeKeyedHash(string algorithm, byte[] key, byte[] data)
        {
            return this._cryptography.ComputeKeyedHash(algorithm, key, data);
        }

        /// <summary>
        /// Sends the username as X-Identifier, or "ANONYMOUS" when there is no session, followed by
        /// three values from the device info provider.
        /// </summary>
        protected void AddDefaultHeaders(HttpRequestMessage request, UserSessionModel session)
        {
            // The keys are distinct constants, so Dictionary.Add will not throw for a duplicate
            // key here.
            var collection = new Dictionary<string, string>();
            collection.Add(
                Headers.X_Identifier, session != null ? session.Username : "ANONYMOUS");
            collection.Add(
                Headers.X_Device, this._deviceInfo.DeviceIdentifier);
            collection.Add(
                Headers.X_Device_Model, this._deviceInfo.DeviceModel);
            collection.Add(
                Headers.X_App_Version, this._deviceInfo.AppVersion);

            foreach(var kvp in collection)
            {
                request.Headers.Add(kvp.Key, kvp.Value);
            }
        }

        #endregion Methods
    }
}
