// Stands in for the game's JSON-RPC server: an HttpListener on 127.0.0.1 answering the client's calls from its data folder and serving its CDN files (data/cdn) and the maker's promotion lists.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Answers each POSTed call {method, id, source, params} with {id, result, error}. The data
    /// folder's files (data/*.json) are read into Data, one entry per file name, and kept in
    /// memory: logins, registrations and batch commands change them there. Calls without logic of
    /// their own are answered from answers.json, template requests from templates.json. A request
    /// whose path names a list of promotion.json (crosspromo, mobilenews) gets that list, as the
    /// maker's promotion service answers the cross-promotion's menus.
    /// </summary>
    public partial class StandInServer : IDisposable
    {
        private const int NotLoggedIn = -2, DuplicateLogin = -1, MethodNotFound = -32601, InternalError = -32603;
        private const int LoginSuccess = 1, IdentityNotFound = -1, CredentialInvalid = -3;

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<JArray, JToken>> _methods;
        private readonly Dictionary<string, JObject> _sessions = new Dictionary<string, JObject>();
        private readonly List<HttpListenerContext> _held = new List<HttpListenerContext>();
        private readonly string _dataFolder;
        private JObject _account;
        private string _newSession;

        public StandInServer(string dataFolder, string prefix)
        {
            _listener.Prefixes.Add(prefix);
            _dataFolder = dataFolder;
            Data = new JObject();
            foreach (string file in Directory.GetFiles(dataFolder, "*.json"))
            {
                Data[Path.GetFileNameWithoutExtension(file)] = JToken.Parse(File.ReadAllText(file), new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            }
            Answering = true;
            Failing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            ExecutedCommands = new ConcurrentQueue<JObject>();
            _methods = new Dictionary<string, Func<JArray, JToken>>(StringComparer.OrdinalIgnoreCase)
            {
                { "util/getLastRecacheDate", a => new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(dataFolder, "templates.json"))).ToUnixTimeSeconds() },
                { "user/validateVersion", a => ValidateVersion((string)a[0], (string)a[2]) },
                { "user/loginAction", a => LoginWithIdentifier((string)a[0]) },
                { "user/validateLogin", a => LoginWithPassword((string)a[0], (string)a[1]) },
                { "user/getAllUsers", a => new JArray(Accounts.Select(u => new JObject { ["user_id"] = u["user_id"], ["username"] = u["username"], ["uuid"] = u["identifier"] })) },
                { "user/getUser", a => Profile() },
                { "user/deleteUser", a => DeleteAccount(a[0].Type == JTokenType.String ? Accounts.Children<JObject>().FirstOrDefault(each => (string)each["identifier"] == (string)a[0]) : LoggedIn()) },
                { "user/deleteAccount", a => ((string)LoggedIn()["password"] ?? string.Empty) == (string)a[0] && DeleteAccount(_account) },
                { "user/changeEmail", a => ChangeEmail((string)a[0], (string)a[1]) },
                { "user/changePassword", a => ChangePassword((string)a[0], (string)a[1]) },
                { "user/changeUserName", a => ChangeUserName((string)a[0]) },
                { "user/getPaymentConfig", a => Fixed("templates", "Payment/getPaymentPrototypes")["payment_configs"] },
                { "user/getSystemNotifications", a => SystemNotifications((int)a[0], (int)a[1]) },
                { "park/getCompleteParkOfUser", a => new JObject { ["park"] = Park((string)a[0]) } },
                { "util/getLocalizationPart", a => new JObject { ["loca"] = new JObject(((JObject)Data["localization"]).Properties().Skip((int)a[1]).Take((int)a[0])) } },
                { "util/getLocalization", a => new JObject { ["hash"] = a[0], ["value"] = Data["localization"][(string)a[0]] ?? a[0] } },
                { "templates/getTemplates", a => new JArray(a[0].Select(r => Fixed("templates", r["service"] + "/" + r["method"]))) },
                { "park/getGamePrototypes", a => Fixed("templates", "park/getGamePrototypes") },
                { "commands/executeBatch", a => ExecuteBatch((JArray)a[0], a[1]) },
                { "Util/throwException", a => true },
            };
            AddFriendMethods();
            AddCommands();
        }

        /// <summary>The default data folder: data/*.json copied beside the program that references this project.</summary>
        public static string DefaultDataFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "GameServerData"); }
        }

        /// <summary>The data files by name (users, parks, templates, ...), as kept in memory; a caller may change them.</summary>
        public JObject Data { get; private set; }

        /// <summary>While false, calls are taken but never answered (until Stop drops them).</summary>
        public bool Answering { get; set; }

        /// <summary>"source/method" names answered with a JSON-RPC error.</summary>
        public ISet<string> Failing { get; private set; }

        /// <summary>While true, every call answers the exception of a server in maintenance (forceRestart, code 1).</summary>
        public bool Maintenance { get; set; }

        /// <summary>While true, calls of a logged-in session are refused as logged in elsewhere (code -1).</summary>
        public bool LoggedInElsewhere { get; set; }

        /// <summary>While true, calls of a logged-in session are refused as not logged in (code -2), as after the server dropped its sessions.</summary>
        public bool SessionsDropped { get; set; }

        /// <summary>Every batch command received, in order.</summary>
        public ConcurrentQueue<JObject> ExecutedCommands { get; private set; }

        private JArray Accounts
        {
            get { return (JArray)Data["users"]["accounts"]; }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Stops listening; calls held while not answering are dropped.</summary>
        public void Stop()
        {
            if (!_listener.IsListening)
            {
                return;
            }
            _listener.Stop();
            lock (_held)
            {
                _held.ForEach(each => each.Response.Abort());
                _held.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                if (!Answering)
                {
                    lock (_held)
                    {
                        _held.Add(context);
                    }
                    continue;
                }
                try
                {
                    if (context.Request.Url.AbsolutePath.StartsWith("/cdn/"))
                    {
                        WriteFile(context);
                        continue;
                    }
                    JToken promotion;
                    lock (Data)
                    {
                        promotion = Data["promotion"][context.Request.Url.AbsolutePath.Trim('/')];
                    }
                    if (promotion != null)
                    {
                        Write(context, promotion.ToString(Formatting.None));
                        continue;
                    }
                    string reply;
                    lock (Data)
                    {
                        reply = Answer(context.Request);
                    }
                    if (_newSession != null)
                    {
                        context.Response.AppendHeader("Set-Cookie", "PHPSESSID=" + _newSession + "; path=/");
                    }
                    Write(context, reply);
                }
                catch (Exception)
                {
                    // A body that is no JSON-RPC call, or a client that went away: that call ends unanswered.
                    context.Response.Abort();
                }
            }
        }

        private string Answer(HttpListenerRequest request)
        {
            JObject call;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                call = JObject.Parse(reader.ReadToEnd());
            }
            string name = call["source"] + "/" + call["method"];
            string session = request.QueryString["PHPSESSID"] ?? (request.Cookies["PHPSESSID"] != null ? request.Cookies["PHPSESSID"].Value : null);
            _account = session != null && _sessions.ContainsKey(session) ? _sessions[session] : null;
            _newSession = null;
            var reply = new JObject { ["id"] = call["id"] };
            try
            {
                if (Maintenance)
                {
                    reply["result"] = new JObject { ["exception"] = new JObject { ["forceRestart"] = true, ["code"] = 1, ["message"] = "Maintenance" } };
                    return reply.ToString(Formatting.None);
                }
                if (Failing.Contains(name))
                {
                    throw new Refusal(InternalError, "Failing on purpose: " + name);
                }
                Func<JArray, JToken> method;
                reply["result"] = _methods.TryGetValue(name, out method) ? method(call["params"] as JArray ?? new JArray()) : Fixed("answers", name);
            }
            catch (Refusal refusal)
            {
                reply["error"] = new JObject { ["code"] = refusal.Code, ["message"] = refusal.Message };
            }
            catch (Exception e)
            {
                reply["error"] = new JObject { ["code"] = InternalError, ["message"] = name + ": " + e.Message };
            }
            return reply.ToString(Formatting.None);
        }

        /// <summary>A file the client asks of the CDN (cdn/ in the data folder: blank images), or 404 where there is none.</summary>
        private void WriteFile(HttpListenerContext context)
        {
            string file = Path.Combine(_dataFolder, "cdn", context.Request.Url.AbsolutePath.Substring("/cdn/".Length).TrimStart('/'));
            if (File.Exists(file))
            {
                byte[] bytes = File.ReadAllBytes(file);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }

        /// <summary>The reply goes out gzipped when the client accepts it, as the client's WebRequest asks.</summary>
        private static void Write(HttpListenerContext context, string reply)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            if ((context.Request.Headers["Accept-Encoding"] ?? string.Empty).Contains("gzip"))
            {
                var zipped = new MemoryStream();
                using (var gzip = new GZipStream(zipped, CompressionLevel.Fastest))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                bytes = zipped.ToArray();
                context.Response.AddHeader("Content-Encoding", "gzip");
            }
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JToken Fixed(string file, string name)
        {
            JToken answer = ((JObject)Data[file]).GetValue(name, StringComparison.OrdinalIgnoreCase);
            if (answer == null)
            {
                throw new Refusal(MethodNotFound, "Method not found: " + name);
            }
            return answer;
        }

        /// <summary>True only for the hash the client makes of an accepted version, its platform and the salt.</summary>
        private bool ValidateVersion(string hash, string platform)
        {
            JToken accepted = Data["server"]["version"];
            return accepted["platforms"].Values<string>().Contains(platform)
                && accepted["versions"].Values<string>().Any(version => Md5(version + platform + (string)accepted["salt"]) == hash);
        }

        private static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>An unknown device gets an account of its own (a copy of the first one, with its park and friends, under a name the player has yet to validate) while users.json allows it.</summary>
        private int LoginWithIdentifier(string identifier)
        {
            JObject account = Accounts.Children<JObject>().FirstOrDefault(each => (string)each["identifier"] == identifier);
            if (account == null && (bool)Data["users"]["register_new_devices"])
            {
                account = Register(identifier);
            }
            return account != null ? LogIn(account) : IdentityNotFound;
        }

        private int LoginWithPassword(string username, string password)
        {
            JObject account = Accounts.Children<JObject>().FirstOrDefault(each => (string)each["username"] == username);
            if (account == null)
            {
                return IdentityNotFound;
            }
            return (string)account["password"] == password ? LogIn(account) : CredentialInvalid;
        }

        private int LogIn(JObject account)
        {
            _newSession = Guid.NewGuid().ToString("N");
            _sessions[_newSession] = account;
            return LoginSuccess;
        }

        private JObject Register(string identifier)
        {
            var first = (JObject)Accounts[0];
            var account = (JObject)first.DeepClone();
            account["user_id"] = NewId();
            account["identifier"] = identifier;
            account["username"] = "Player_" + Accounts.Count;
            account["password"] = null;
            account["profile"]["settings"]["username_validated"] = false;
            Accounts.Add(account);
            var park = (JObject)Data["parks"][(string)first["user_id"]].DeepClone();
            park["_id"] = NewId();
            Data["parks"][(string)account["user_id"]] = park;
            CopyFriends((string)first["user_id"], (string)account["user_id"]);
            return account;
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        private JObject LoggedIn()
        {
            if (_account == null || SessionsDropped)
            {
                throw new Refusal(NotLoggedIn, "Not logged in");
            }
            if (LoggedInElsewhere)
            {
                throw new Refusal(DuplicateLogin, "Logged in elsewhere");
            }
            return _account;
        }

        private JObject Profile()
        {
            var profile = (JObject)LoggedIn()["profile"].DeepClone();
            profile["_id"] = _account["user_id"];
            profile["username"] = _account["username"];
            profile["server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return profile;
        }

        /// <summary>The account goes with its park, its relations and its sessions.</summary>
        private bool DeleteAccount(JObject account)
        {
            if (account == null)
            {
                return false;
            }
            string userId = (string)account["user_id"];
            account.Remove();
            ((JObject)Data["parks"]).Remove(userId);
            Relations.Children<JObject>().Where(each => Side(each, userId) != null).ToList().ForEach(each => each.Remove());
            _sessions.Where(each => each.Value == account).Select(each => each.Key).ToList().ForEach(each => _sessions.Remove(each));
            return true;
        }

        private JObject ChangeEmail(string password, string email)
        {
            bool valid = (string)LoggedIn()["password"] == password && email != null && email.Contains("@");
            if (valid)
            {
                _account["email"] = email;
            }
            return new JObject { ["result"] = valid, ["email"] = _account["email"] };
        }

        private bool ChangePassword(string oldPassword, string newPassword)
        {
            if ((string)LoggedIn()["password"] != oldPassword || string.IsNullOrEmpty(newPassword))
            {
                return false;
            }
            _account["password"] = newPassword;
            return true;
        }

        /// <summary>The client shows two refusals: a name someone has (user_exists) and the user's own or an empty one (same_name).</summary>
        private JObject ChangeUserName(string name)
        {
            JObject owner = string.IsNullOrWhiteSpace(name) ? null : AccountNamed(name);
            string state = string.IsNullOrWhiteSpace(name) || owner == LoggedIn() ? "same_name" : owner != null ? "user_exists" : "changed";
            if (state == "changed")
            {
                _account["username"] = name;
                _account["profile"]["settings"]["username_validated"] = true;
                _account["profile"]["settings"]["invite_enabled"] = true;
            }
            return new JObject { ["success"] = state == "changed", ["state"] = state, ["username"] = _account["username"] };
        }

        /// <summary>One page of the account's system log, newest first.</summary>
        private JObject SystemNotifications(int count, int offset)
        {
            var log = (JArray)LoggedIn()["system_notifications"] ?? new JArray();
            return new JObject { ["data"] = new JArray(log.Reverse().Skip(offset).Take(count)), ["total"] = log.Count, ["offset"] = offset };
        }

        private JToken Park(string userId)
        {
            LoggedIn();
            JToken park = Data["parks"][userId];
            if (park == null)
            {
                throw new Refusal(InternalError, "No park for user " + userId);
            }
            return park;
        }

        private class Refusal : Exception
        {
            public Refusal(int code, string message) : base(message)
            {
                Code = code;
            }

            public int Code { get; private set; }
        }
    }
}
