// Stand-in for the app's API server (listens on 127.0.0.1 only): reads the seed files in the
// data folder (clients, users, retailers, deals, help topics, static documents).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ClickSnap.Stubs.Api
{
    internal sealed class NewUserDefaults
    {
        public bool NeedsTermsConsent;
        public bool NeedsGdprConsent;
        public bool MarketingPrompt;
        public string AccountUrlFormat = "";
    }

    internal sealed class Seed
    {
        public Dictionary<string, string> ClientSecrets = new Dictionary<string, string>(StringComparer.Ordinal);
        public List<User> Users = new List<User>();
        public NewUserDefaults NewUser = new NewUserDefaults();
        public JsonArray Retailers;
        public JsonArray Deals;
        public string HelpVersion;
        public JsonArray HelpTopics;
        public string ContentVersion;
        public JsonObject Documents = new JsonObject();

        public static Seed Load(string dir)
        {
            if (!Directory.Exists(dir))
            {
                throw new DirectoryNotFoundException("Data folder not found: " + dir);
            }

            var seed = new Seed();

            foreach (JsonNode c in Array(Read(dir, "clients.json"), "clients", "clients.json"))
            {
                seed.ClientSecrets[Str(c, "client_id", "clients.json")] = Str(c, "secret", "clients.json");
            }

            var users = Read(dir, "users.json");
            var nu = users["new_user"];
            if (nu != null)
            {
                seed.NewUser.NeedsTermsConsent = Flag(nu, "needs_terms_consent");
                seed.NewUser.NeedsGdprConsent = Flag(nu, "needs_gdpr_consent");
                seed.NewUser.MarketingPrompt = Flag(nu, "marketing_prompt");
                seed.NewUser.AccountUrlFormat = (string)nu["account_url"] ?? "";
            }
            foreach (JsonNode u in Array(users, "users", "users.json"))
            {
                seed.Users.Add(new User
                {
                    UserId = (long)u["user_id"],
                    Email = Str(u, "email", "users.json"),
                    Password = Str(u, "password", "users.json"),
                    TotalCashback = u["total_cashback"] == null ? 0m : (decimal)u["total_cashback"],
                    AccountUrl = (string)u["account_url"] ?? "",
                    NeedsTermsConsent = Flag(u, "needs_terms_consent"),
                    NeedsGdprConsent = Flag(u, "needs_gdpr_consent"),
                    MarketingPrompt = Flag(u, "marketing_prompt"),
                    MarketingConsent = u["marketing_consent"] == null ? -1 : (int)u["marketing_consent"],
                });
            }

            seed.Retailers = Array(Read(dir, "retailers.json"), "retailers", "retailers.json");
            foreach (JsonNode r in seed.Retailers)
            {
                Str(r, "retailer_id", "retailers.json");
            }

            seed.Deals = Array(Read(dir, "deals.json"), "deals", "deals.json");
            foreach (JsonNode d in seed.Deals)
            {
                Str(d, "deal_id", "deals.json");
                ParseTime(Str(d, "start_time", "deals.json"));
                ParseTime(Str(d, "end_time", "deals.json"));
            }

            var help = Read(dir, "help_topics.json");
            seed.HelpVersion = Str(help, "help_version", "help_topics.json");
            seed.HelpTopics = Array(help, "help_topics", "help_topics.json");

            var content = Read(dir, "content.json");
            seed.ContentVersion = Str(content, "content_version", "content.json");
            var docs = content["documents"] as JsonObject
                ?? throw new InvalidDataException("content.json: \"documents\" must be an object");
            foreach (var kv in docs)
            {
                var html = File.ReadAllText(Path.Combine(dir, (string)kv.Value));
                // Each HTML file opens with a comment naming it; the app is sent only the markup.
                html = Regex.Replace(html, @"\A\s*<!--.*?-->\s*", "", RegexOptions.Singleline);
                seed.Documents[kv.Key] = html;
            }

            return seed;
        }

        public static DateTime ParseTime(string s)
        {
            return DateTime.ParseExact(s, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        private static JsonNode Read(string dir, string file)
        {
            var text = File.ReadAllText(Path.Combine(dir, file));
            return JsonNode.Parse(text, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })
                ?? throw new InvalidDataException(file + " is empty");
        }

        private static JsonArray Array(JsonNode node, string name, string file)
        {
            return node[name] as JsonArray
                ?? throw new InvalidDataException(file + ": \"" + name + "\" must be an array");
        }

        private static string Str(JsonNode node, string name, string file)
        {
            var v = node[name] as JsonValue;
            if (v == null || !v.TryGetValue(out string s) || s.Length == 0)
            {
                throw new InvalidDataException(file + ": \"" + name + "\" must be a non-empty string");
            }
            return s;
        }

        private static bool Flag(JsonNode node, string name)
        {
            return node[name] != null && (bool)node[name];
        }
    }
}
