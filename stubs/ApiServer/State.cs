// Stand-in for the app's API server (listens on 127.0.0.1 only): the in-memory state (users,
// sessions, consents, receipt upload groups, submitted receipts). Nothing is written to disk, so
// every session is dropped when the server stops.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace ClickSnap.Stubs.Api
{
    internal sealed class User
    {
        public long UserId;
        public string Email;
        public string Password;
        public decimal TotalCashback;
        public string AccountUrl;
        public bool NeedsTermsConsent;
        public bool NeedsGdprConsent;
        public bool MarketingPrompt;
        public bool IsTestAccount;

        // Consents as the app sends them: 1 given, 0 refused, -1 never answered.
        public int TermsConsent = -1;
        public int GdprConsent = -1;
        public int MarketingConsent = -1;

        public int ResetsSent;
        public UploadGroup OpenGroup;
        public UploadGroup LastSubmittedGroup;

        public bool TermsRequired => NeedsTermsConsent && TermsConsent != 1;
        public bool GdprRequired => NeedsGdprConsent && GdprConsent != 1;
        public bool MarketingPromptDue => MarketingPrompt && MarketingConsent == -1;
    }

    internal sealed class Session
    {
        public string SessionId;
        public string SessionKey;
        public User User;
    }

    internal sealed class UploadGroup
    {
        public int GroupId;
        public User User;
        public List<long> PartBytes = new List<long>();
        public List<string> PartLabels = new List<string>();
        public int DeclaredTotal;
    }

    internal sealed class Receipt
    {
        public int InstoreReceiptId;
        public long UserId;
        public int GroupId;
        public string RetailerId;
        public DateTime ReceiptDate;
        public decimal ReceiptTotal;
        public int Parts;
        public long Bytes;
    }

    internal sealed class State
    {
        public readonly object Lock = new object();
        public readonly Dictionary<string, User> UsersByEmail = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>(StringComparer.Ordinal);
        public readonly Dictionary<int, UploadGroup> Groups = new Dictionary<int, UploadGroup>();
        public readonly List<Receipt> Receipts = new List<Receipt>();
        public readonly NewUserDefaults NewUser;
        private long nextUserId;
        private int nextGroupId = 7001;
        private int nextReceiptId = 5001;

        public State(Seed seed, bool newUsersNeedConsent)
        {
            NewUser = seed.NewUser;
            if (newUsersNeedConsent)
            {
                NewUser = new NewUserDefaults
                {
                    NeedsTermsConsent = true,
                    NeedsGdprConsent = true,
                    MarketingPrompt = true,
                    AccountUrlFormat = seed.NewUser.AccountUrlFormat,
                };
            }

            foreach (var user in seed.Users)
            {
                UsersByEmail[user.Email] = user;
            }
            nextUserId = seed.Users.Count == 0 ? 1001 : seed.Users.Max(u => u.UserId) + 1;
        }

        // Callers hold Lock for everything below.
        public User AddUser(string email, string password, bool isTestAccount)
        {
            var id = nextUserId++;
            var user = new User
            {
                UserId = id,
                Email = email,
                Password = password,
                AccountUrl = NewUser.AccountUrlFormat.Replace("{user_id}", id.ToString()),
                NeedsTermsConsent = NewUser.NeedsTermsConsent,
                NeedsGdprConsent = NewUser.NeedsGdprConsent,
                MarketingPrompt = NewUser.MarketingPrompt,
                IsTestAccount = isTestAccount,
            };
            UsersByEmail[email] = user;
            return user;
        }

        public Session NewSession(User user)
        {
            var session = new Session
            {
                SessionId = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(),
                SessionKey = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)),
                User = user,
            };
            Sessions[session.SessionId] = session;
            return session;
        }

        public UploadGroup NewGroup(User user)
        {
            var group = new UploadGroup { GroupId = nextGroupId++, User = user };
            Groups[group.GroupId] = group;
            user.OpenGroup = group;
            return group;
        }

        public int NextReceiptId() => nextReceiptId++;
    }
}
