// Stand-in for the application's server: accounts, sign-in tokens, request signatures and SMS auth codes.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace PlanServer
{
    /// <summary>
    /// An account is kept in the store's "Accounts" collection. A sign-in gives the device a token;
    /// the client never sends the token itself, only the MD5 sign of
    /// "deviceid=..&amp;noncestr=..&amp;timestamp=..&amp;token=.." with the other three as headers, so the
    /// token is looked up by the device id.
    /// </summary>
    public class Accounts
    {
        const string Collection = "Accounts";

        readonly Store store;
        readonly object gate = new object();
        readonly Dictionary<string, string> authCodes = new Dictionary<string, string>();
        readonly Dictionary<string, (string Token, string OpenId)> sessions = new Dictionary<string, (string Token, string OpenId)>();

        public Accounts(Store store)
        {
            this.store = store;
        }

        /// <summary>
        /// Stands in for the SMS service: the code is written to the server's console.
        /// </summary>
        public void SendAuthCode(string phone)
        {
            if (string.IsNullOrEmpty(phone))
            {
                throw new Refusal(Refusal.BadField, "The phone number is empty.");
            }
            string code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            lock (gate)
            {
                authCodes[phone] = code;
            }
            Console.WriteLine("Auth code for " + phone + ": " + code);
        }

        /// <summary>
        /// A code is good for one use.
        /// </summary>
        public void UseAuthCode(string phone, string code)
        {
            lock (gate)
            {
                if (string.IsNullOrEmpty(code) || !authCodes.TryGetValue(phone, out string sent) || sent != code)
                {
                    throw new Refusal(Refusal.WrongAuthCode, "The auth code is wrong.");
                }
                authCodes.Remove(phone);
            }
        }

        public JsonObject FindByPhone(string phone)
        {
            return store.All(Collection).Find(a => (string)a["Phone"] == phone);
        }

        public JsonObject Find(string openId)
        {
            return store.Find(Collection, openId);
        }

        public List<JsonObject> All()
        {
            return store.All(Collection);
        }

        public void Save(JsonObject account)
        {
            store.Save(Collection, account);
        }

        /// <summary>
        /// A new account is a general user (level 1) with no paid period: ValidPeriod 0 seconds.
        /// </summary>
        public JsonObject Register(string name, string phone, string password, string authCode)
        {
            if (string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(password))
            {
                throw new Refusal(Refusal.BadField, "The phone number or password is empty.");
            }
            if (FindByPhone(phone) != null)
            {
                throw new Refusal(Refusal.AccountExists, "This phone number is already registered.");
            }
            UseAuthCode(phone, authCode);
            JsonObject account = new JsonObject
            {
                ["Id"] = "u" + store.NextId(),
                ["Name"] = name,
                ["Phone"] = phone,
                ["Password"] = password,
                ["Avatar"] = string.Empty,
                ["RoleName"] = string.Empty,
                ["RoleId"] = string.Empty,
                ["Level"] = 1,
                ["CertStatus"] = 0,
                ["CertType"] = 0,
                ["ValidPeriod"] = 0,
                ["AccountType"] = 0
            };
            Save(account);
            return account;
        }

        /// <summary>
        /// The console line "period PHONE SECONDS" gives the account a paid period from now: how tests and tries go behind
        /// the application's expiry check. GetUserInfo answers the seconds left.
        /// </summary>
        public void GivePeriod(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            JsonObject account = words.Length == 3 && words[0] == "period" ? FindByPhone(words[1]) : null;
            if (account == null || !long.TryParse(words[2], out long seconds))
            {
                Console.WriteLine("usage: period PHONE SECONDS (a registered phone)");
                return;
            }
            account["ValidUntil"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + seconds;
            Save(account);
            Console.WriteLine("Period for " + words[1] + ": " + seconds + " s");
        }

        public JsonObject WithPeriodLeft(JsonObject account)
        {
            long until = account["ValidUntil"] == null ? 0 : (long)account["ValidUntil"];
            account["ValidPeriod"] = (int)Math.Max(0, until - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            return account;
        }

        /// <summary>
        /// Gives the device a new token and answers the AuthInfo that the client keeps.
        /// </summary>
        public JsonObject SignIn(JsonObject account, string deviceId)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (gate)
            {
                sessions[deviceId ?? string.Empty] = (token, Store.IdOf(account));
            }
            return new JsonObject
            {
                ["Token"] = token,
                ["Level"] = (int)account["Level"],
                ["OpenId"] = Store.IdOf(account),
                ["RoleId"] = (string)account["RoleId"]
            };
        }

        public void SignOut(string deviceId)
        {
            lock (gate)
            {
                sessions.Remove(deviceId ?? string.Empty);
            }
        }

        /// <summary>
        /// The account whose token signed the request, or null when the sign is missing or does not match.
        /// </summary>
        public JsonObject Signer(string deviceId, string timestamp, string nonce, string sign)
        {
            (string Token, string OpenId) session;
            lock (gate)
            {
                if (string.IsNullOrEmpty(sign) || !sessions.TryGetValue(deviceId ?? string.Empty, out session))
                {
                    return null;
                }
            }
            string text = "deviceid=" + deviceId + "&noncestr=" + nonce + "&timestamp=" + timestamp + "&token=" + session.Token;
            string expected = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
            return expected == sign ? Find(session.OpenId) : null;
        }
    }
}
