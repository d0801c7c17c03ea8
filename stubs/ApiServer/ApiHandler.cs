// Stand-in for the app's API server (listens on 127.0.0.1 only): recognises each request the app
// sends, checks its signing headers, and answers in the app's JSON-RPC reply shape from the
// in-memory state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ClickSnap.Stubs.Api
{
    internal sealed class ApiRequest
    {
        public string HttpMethod;
        public string Path;
        public string Query;
        public Func<string, string> Header;
        public byte[] Body;
    }

    internal sealed class ApiResponse
    {
        public int Status = 200;
        public string Json;
        public string LogLine;
    }

    internal sealed class ApiHandler
    {
        // Some request keys and method names are hidden strings in the app's build; they are
        // matched exactly as they arrive, with no meaning read into them.
        public const string HiddenMethodKey = "18458";
        public const string HiddenAccountDetails = "18904";
        public const string HiddenConsents = "18891";

        private sealed class Failure : Exception
        {
            public readonly int Code;
            public Failure(int code, string message) : base(message) { Code = code; }
        }

        // Keeps HTML and base64 readable in replies (the app's JSON reader does not need the escapes).
        private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly Seed seed;
        private readonly State state;
        private readonly ApiServerOptions options;

        public ApiHandler(Seed seed, State state, ApiServerOptions options)
        {
            this.seed = seed;
            this.state = state;
            this.options = options;
        }

        public ApiResponse Handle(ApiRequest req)
        {
            JsonObject body = null;
            if (req.HttpMethod == "POST" && req.Body.Length > 0)
            {
                try
                {
                    body = JsonNode.Parse(req.Body) as JsonObject;
                }
                catch (JsonException)
                {
                }
            }
            var id = body?["id"];
            var op = Describe(req, body);
            var line = req.HttpMethod + " " + req.Path + req.Query + " " + op;

            if (req.Path != "/" && req.Path != "/secure/" && req.Path != "/secure")
            {
                return Error(404, id, ErrorCodes.Custom, "No API at " + req.Path, line);
            }

            try
            {
                var secret = CheckClient(req);
                CheckAppVersion(req);
                var data = Dispatch(req, body, op, secret);
                return new ApiResponse
                {
                    Json = Envelope(id, new JsonObject { ["response_type"] = "success", ["data"] = data }),
                    LogLine = line + " -> ok",
                };
            }
            catch (Failure f)
            {
                return Error(200, id, f.Code, f.Message, line);
            }
        }

        private static ApiResponse Error(int status, JsonNode id, int code, string message, string line)
        {
            var result = new JsonObject
            {
                ["response_type"] = "error",
                ["errors"] = new JsonArray(new JsonObject { ["error_code"] = code, ["error_message"] = message }),
            };
            return new ApiResponse { Status = status, Json = Envelope(id, result), LogLine = line + " -> error " + code + " (" + message + ")" };
        }

        private static string Envelope(JsonNode id, JsonObject result)
        {
            var root = new JsonObject { ["jsonrpc"] = "2.0", ["id"] = id?.DeepClone(), ["result"] = result };
            return root.ToJsonString(WriteOptions);
        }

        // The name a request goes by: the JSON-RPC "method", the hidden method token, or the
        // deals "action"; PUT is always a receipt part.
        private static string Describe(ApiRequest req, JsonObject body)
        {
            if (req.HttpMethod == "PUT")
            {
                return "receipt_part";
            }
            if (body == null)
            {
                return req.HttpMethod == "POST" ? "(no JSON object body)" : "(" + req.HttpMethod + ")";
            }
            if (TextOf(body["method"]) is string m)
            {
                return m;
            }
            if (TextOf(body[HiddenMethodKey]) is string t)
            {
                return HiddenMethodKey + "=" + t;
            }
            if (TextOf(body["action"]) is string a)
            {
                return a;
            }
            return "(no method)";
        }

        private JsonNode Dispatch(ApiRequest req, JsonObject body, string op, string secret)
        {
            if (req.HttpMethod == "PUT")
            {
                return UploadPart(req, RequireSession(req, secret, false));
            }
            if (req.HttpMethod != "POST" || body == null)
            {
                throw new Failure(ErrorCodes.Custom, "Cannot handle " + req.HttpMethod + " request " + op);
            }

            switch (op)
            {
                case "login_user":
                    return Login(body);
                case "register_pf_user":
                    return Register(body);
                case "reset_instant_password":
                    return ResetPassword(body);
                case "content.info.get":
                    return StaticContent();
                case "help.topics.get":
                    return HelpTopics();
                case "api_deals_get_deals":
                    return Deals(RequireSession(req, secret, true));
                case "api_deals_submit_instore_receipt":
                    return SubmitReceipt(body, RequireSession(req, secret, false));
                case HiddenMethodKey + "=" + HiddenAccountDetails:
                    return AccountDetails(RequireSession(req, secret, false));
                case HiddenMethodKey + "=" + HiddenConsents:
                    return Consents(body, RequireSession(req, secret, false));
                default:
                    throw new Failure(ErrorCodes.Custom, "Unknown method " + op);
            }
        }

        #region Signing checks

        private string CheckClient(ApiRequest req)
        {
            var header = req.Header("X-Auth");
            if (string.IsNullOrEmpty(header))
            {
                throw new Failure(ErrorCodes.ClientNotAuthenticated, "X-Auth header missing");
            }
            if (!Signing.TryParse(header, out var f, "client_id", "signature", "timestamp"))
            {
                throw new Failure(ErrorCodes.ClientNotAuthenticated, "X-Auth header malformed");
            }
            if (!seed.ClientSecrets.TryGetValue(f["client_id"], out var secret))
            {
                throw new Failure(ErrorCodes.NoSuchClient, "No such client " + f["client_id"]);
            }
            if (!Signing.SignatureMatches(secret, f["client_id"], f["timestamp"], f["signature"]))
            {
                throw new Failure(ErrorCodes.AuthSignatureInvalid, "X-Auth signature invalid");
            }
            if (!Signing.TimestampFresh(f["timestamp"], DateTimeOffset.UtcNow.ToUnixTimeSeconds()))
            {
                throw new Failure(ErrorCodes.AuthSignatureExpired, "X-Auth timestamp more than 15 minutes off");
            }
            return secret;
        }

        private void CheckAppVersion(ApiRequest req)
        {
            if (options.MinAppVersion == null)
            {
                return;
            }
            var sent = req.Header("X-App-Version") ?? "";
            var m = Regex.Match(sent, @"^\s*(\d+(?:\.\d+){0,3})");
            Version v = null;
            if (m.Success)
            {
                var text = m.Groups[1].Value;
                Version.TryParse(text.Contains('.') ? text : text + ".0", out v);
            }
            if (v == null || v < options.MinAppVersion)
            {
                throw new Failure(ErrorCodes.ClientDeprecated,
                    "App version " + (sent.Length == 0 ? "(none)" : sent) + " is older than " + options.MinAppVersion + "; please update");
            }
        }

        // Finds the signed-in user's session; with optional true, a request without the header is
        // anonymous (null), but a header that is sent must still be valid.
        private Session RequireSession(ApiRequest req, string secret, bool optional)
        {
            var header = req.Header("X-User-Session");
            if (string.IsNullOrEmpty(header))
            {
                if (optional)
                {
                    return null;
                }
                throw new Failure(ErrorCodes.MethodRequiresLoggedInUser, "This method needs a signed-in user");
            }
            if (!Signing.TryParse(header, out var f, "session_id", "signature", "timestamp"))
            {
                throw new Failure(ErrorCodes.UserHeaderInvalid, "X-User-Session header malformed");
            }
            Session session;
            lock (state.Lock)
            {
                state.Sessions.TryGetValue(f["session_id"], out session);
            }
            if (session == null)
            {
                throw new Failure(ErrorCodes.UserInvalidSession, "Session not found; please sign in again");
            }
            if (!Signing.SignatureMatches(secret, session.SessionKey, f["timestamp"], f["signature"]))
            {
                throw new Failure(ErrorCodes.UserHeaderInvalid, "X-User-Session signature invalid");
            }
            if (!Signing.TimestampFresh(f["timestamp"], DateTimeOffset.UtcNow.ToUnixTimeSeconds()))
            {
                throw new Failure(ErrorCodes.UserSignatureExpired, "X-User-Session timestamp more than 15 minutes off");
            }
            return session;
        }

        #endregion

        #region Users

        private JsonNode Login(JsonObject body)
        {
            var p = Params(body, "params", "login_user");
            var email = TextAt(p, 0)?.Trim();
            var password = TextAt(p, 1);
            if (email == null || password == null)
            {
                throw new Failure(ErrorCodes.Custom, "login_user needs params [email, password]");
            }
            lock (state.Lock)
            {
                if (!state.UsersByEmail.TryGetValue(email, out var user) || user.Password != password)
                {
                    throw new Failure(ErrorCodes.UserInvalidCredentials, "Email or password is incorrect");
                }
                return SessionData(user, state.NewSession(user));
            }
        }

        private JsonNode Register(JsonObject body)
        {
            var p = Params(body, "params", "register_pf_user");
            var email = TextAt(p, 0)?.Trim();
            var password = TextAt(p, 1);
            if (email == null || password == null)
            {
                throw new Failure(ErrorCodes.Custom, "register_pf_user needs params [email, password, test password, test username, test account]");
            }
            if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                throw new Failure(ErrorCodes.UserInvalidEmail, "Email address is not valid");
            }
            if (password.Length < 6)
            {
                throw new Failure(ErrorCodes.RegisterFailure, "Password must be at least 6 characters");
            }
            var isTestAccount = string.Equals(TextAt(p, 4), "True", StringComparison.OrdinalIgnoreCase);
            lock (state.Lock)
            {
                if (state.UsersByEmail.ContainsKey(email))
                {
                    throw new Failure(ErrorCodes.UserEmailExists, "An account with this email already exists");
                }
                var user = state.AddUser(email, password, isTestAccount);
                return SessionData(user, state.NewSession(user));
            }
        }

        private JsonNode ResetPassword(JsonObject body)
        {
            var p = Params(body, "params", "reset_instant_password");
            var email = TextAt(p, 0)?.Trim();
            if (email == null)
            {
                throw new Failure(ErrorCodes.Custom, "reset_instant_password needs params [email]");
            }
            int count;
            lock (state.Lock)
            {
                if (!state.UsersByEmail.TryGetValue(email, out var user))
                {
                    throw new Failure(ErrorCodes.UserInvalidEmail, "No account uses this email address");
                }
                count = ++user.ResetsSent;
                email = user.Email;
            }
            options.Log?.WriteLine("password reset sent to " + email + " (reset #" + count + " for this user)");
            return new JsonObject { ["email"] = email };
        }

        private static JsonObject SessionData(User user, Session session)
        {
            return new JsonObject
            {
                ["username"] = user.Email,
                ["session_id"] = session.SessionId,
                ["session_key"] = session.SessionKey,
                ["user_id"] = user.UserId.ToString(CultureInfo.InvariantCulture),
                ["opted_in"] = Flag(user.MarketingConsent == 1),
                ["zalmevo_terms_conditions_and_privacy_required"] = Flag(user.TermsRequired),
                ["clicksnap_gdpr_consent_required"] = Flag(user.GdprRequired),
                ["marketing_consent_prompt"] = Flag(user.MarketingPromptDue),
            };
        }

        // The app reads these flags with its converter, which takes "1" and "0".
        private static string Flag(bool value) => value ? "1" : "0";

        private JsonNode AccountDetails(Session session)
        {
            lock (state.Lock)
            {
                return new JsonObject
                {
                    ["user_data"] = new JsonObject
                    {
                        ["total_cashback"] = session.User.TotalCashback,
                        ["account_url"] = session.User.AccountUrl,
                    },
                };
            }
        }

        // Same method token for reading and setting: no params reads the marketing choice, three
        // params ("1", "0", or "-1" for unchanged) set the data-use (GDPR), terms-and-privacy and
        // marketing consents in that order.
        private JsonNode Consents(JsonObject body, Session session)
        {
            var p = Params(body, "params", "consents");
            if (p.Count != 0 && p.Count != 3)
            {
                throw new Failure(ErrorCodes.Custom, "Consents method " + HiddenConsents + " takes 0 or 3 params, got " + p.Count);
            }
            var values = new int[p.Count];
            for (var i = 0; i < p.Count; i++)
            {
                if (!int.TryParse(TextAt(p, i), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out values[i])
                    || values[i] < -1 || values[i] > 1)
                {
                    throw new Failure(ErrorCodes.Custom, "Consent value " + (i + 1) + " must be 1, 0 or -1");
                }
            }
            lock (state.Lock)
            {
                var user = session.User;
                if (values.Length == 3)
                {
                    if (values[0] != -1) user.GdprConsent = values[0];
                    if (values[1] != -1) user.TermsConsent = values[1];
                    if (values[2] != -1) user.MarketingConsent = values[2];
                }
                return new JsonObject { ["marketing_subscription_current_state"] = Flag(user.MarketingConsent == 1) };
            }
        }

        #endregion

        #region Content

        private JsonNode StaticContent()
        {
            return new JsonObject
            {
                ["content"] = seed.Documents.DeepClone(),
                ["content_version"] = seed.ContentVersion,
            };
        }

        private JsonNode HelpTopics()
        {
            return new JsonObject
            {
                ["help_topics"] = seed.HelpTopics.DeepClone(),
                ["help_version"] = seed.HelpVersion,
            };
        }

        // Every seed deal is sent, ended ones too (the app keeps those running now); with a
        // signed-in user the reply also carries that user's consent flags.
        private JsonNode Deals(Session session)
        {
            var data = new JsonObject
            {
                ["deals"] = seed.Deals.DeepClone(),
                ["retailers"] = seed.Retailers.DeepClone(),
                ["help_version"] = seed.HelpVersion,
            };
            if (session != null)
            {
                lock (state.Lock)
                {
                    data["zalmevo_terms_conditions_and_privacy_required"] = Flag(session.User.TermsRequired);
                    data["clicksnap_gdpr_consent_required"] = Flag(session.User.GdprRequired);
                    data["marketing_consent_prompt"] = Flag(session.User.MarketingPromptDue);
                }
            }
            return data;
        }

        #endregion

        #region Receipts

        // PUT ?part=i/n with the image bytes. A total of 0 opens a new upload group for the user
        // (the app sends its first part as 1/0); a later part (total above 0) joins the user's
        // open group, since the app does not send the group id back. The index i comes from a
        // counter the app starts at a hidden value, so it is recorded but not checked against n;
        // parts are counted as they arrive.
        private JsonNode UploadPart(ApiRequest req, Session session)
        {
            var m = Regex.Match(req.Query ?? "", @"[?&]part=(\d+)(?:/|%2F)(\d+)(?:&|$)", RegexOptions.IgnoreCase);
            if (!m.Success
                || !int.TryParse(m.Groups[1].Value, NumberStyles.None, CultureInfo.InvariantCulture, out var index)
                || !int.TryParse(m.Groups[2].Value, NumberStyles.None, CultureInfo.InvariantCulture, out var total)
                || index < 1)
            {
                throw new Failure(ErrorCodes.ReceiptPartUploadFailed, "Query must be ?part=i/n with i from 1, and n = 0 for the first part of a receipt");
            }
            if (req.Body.Length == 0)
            {
                throw new Failure(ErrorCodes.ReceiptPartUploadFailed, "Receipt part " + index + " has no image data");
            }
            lock (state.Lock)
            {
                var user = session.User;
                UploadGroup group;
                if (total == 0)
                {
                    group = state.NewGroup(user);
                }
                else
                {
                    group = user.OpenGroup;
                    if (group == null)
                    {
                        throw new Failure(ErrorCodes.ReceiptPartUploadFailed, "No receipt upload is open for part " + index + "/" + total);
                    }
                    if (group.DeclaredTotal != 0 && group.DeclaredTotal != total)
                    {
                        throw new Failure(ErrorCodes.ReceiptPartUploadFailed,
                            "Part " + index + "/" + total + " does not match the " + group.DeclaredTotal + " parts declared before");
                    }
                    if (group.PartBytes.Count >= total)
                    {
                        throw new Failure(ErrorCodes.ReceiptPartUploadFailed, "Upload group " + group.GroupId + " already has all " + total + " parts");
                    }
                    group.DeclaredTotal = total;
                }
                group.PartBytes.Add(req.Body.LongLength);
                group.PartLabels.Add(index + "/" + total);
                return new JsonObject { ["mobile_upload_group_id"] = group.GroupId };
            }
        }

        // receiptParts = [total parts, retailer id, { receiptDate: "yyyy-MM-dd", receiptTotal }].
        private JsonNode SubmitReceipt(JsonObject body, Session session)
        {
            var p = Params(body, "receiptParts", "api_deals_submit_instore_receipt");
            if (p.Count < 3 || !TryInt(p[0], out var totalParts) || TextAt(p, 1) == null || !(p[2] is JsonObject details))
            {
                throw new Failure(ErrorCodes.ReceiptUploadFailed, "receiptParts must be [total parts, retailer id, {receiptDate, receiptTotal}]");
            }
            var retailerId = TextAt(p, 1);
            if (!seed.Retailers.Any(r => (string)r["retailer_id"] == retailerId))
            {
                throw new Failure(ErrorCodes.ReceiptUploadFailed, "Unknown retailer " + retailerId);
            }
            if (!DateTime.TryParseExact(TextOf(details["receiptDate"]) ?? "", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                || date > DateTime.UtcNow.Date.AddDays(1))
            {
                throw new Failure(ErrorCodes.ReceiptUploadFailed, "receiptDate must be a past date as yyyy-MM-dd");
            }
            if (!TryDecimal(details["receiptTotal"], out var receiptTotal) || receiptTotal < 0)
            {
                throw new Failure(ErrorCodes.ReceiptUploadFailed, "receiptTotal must be a non-negative amount");
            }

            Receipt receipt;
            lock (state.Lock)
            {
                var user = session.User;
                var group = user.OpenGroup;
                if (group == null)
                {
                    if (user.LastSubmittedGroup != null)
                    {
                        throw new Failure(ErrorCodes.ReceiptAlreadyExists, "Upload group " + user.LastSubmittedGroup.GroupId + " was already submitted");
                    }
                    throw new Failure(ErrorCodes.ReceiptUploadFailed, "No receipt parts were uploaded");
                }
                if (totalParts < 1 || group.PartBytes.Count != totalParts || (group.DeclaredTotal != 0 && group.DeclaredTotal != totalParts))
                {
                    throw new Failure(ErrorCodes.ReceiptPartUploadFailed,
                        "Upload group " + group.GroupId + " has " + group.PartBytes.Count + " of " + totalParts + " parts");
                }
                receipt = new Receipt
                {
                    InstoreReceiptId = state.NextReceiptId(),
                    UserId = user.UserId,
                    GroupId = group.GroupId,
                    RetailerId = retailerId,
                    ReceiptDate = date,
                    ReceiptTotal = receiptTotal,
                    Parts = group.PartBytes.Count,
                    Bytes = group.PartBytes.Sum(),
                };
                state.Receipts.Add(receipt);
                user.OpenGroup = null;
                user.LastSubmittedGroup = group;
            }
            options.Log?.WriteLine("receipt " + receipt.InstoreReceiptId + " submitted by user " + receipt.UserId + ": group " + receipt.GroupId
                + ", " + receipt.Parts + " part(s), " + receipt.Bytes + " bytes, retailer " + receipt.RetailerId
                + ", " + receipt.ReceiptDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ", total " + receipt.ReceiptTotal.ToString(CultureInfo.InvariantCulture));
            return new JsonObject { ["instore_receipt_id"] = receipt.InstoreReceiptId };
        }

        #endregion

        #region JSON helpers

        private static JsonArray Params(JsonObject body, string key, string op)
        {
            return body[key] as JsonArray ?? throw new Failure(ErrorCodes.Custom, op + " needs a \"" + key + "\" array");
        }

        // A string, or a number's text; null for anything else.
        private static string TextOf(JsonNode node)
        {
            if (node is JsonValue v)
            {
                if (v.TryGetValue(out string s)) return s;
                if (v.GetValueKind() == JsonValueKind.Number) return v.ToJsonString();
            }
            return null;
        }

        private static string TextAt(JsonArray a, int i) => i < a.Count ? TextOf(a[i]) : null;

        private static bool TryInt(JsonNode node, out int value)
        {
            return int.TryParse(TextOf(node), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }

        private static bool TryDecimal(JsonNode node, out decimal value)
        {
            return decimal.TryParse(TextOf(node), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        #endregion
    }
}
