// Stand-in for the game's server: a plain HTTP program on this machine that answers the form posts of
// AjaxRequest (sp-ajax19.php, field "action"), the name-pack download and the cloud-save files, from the
// posted values and a small state of its own kept in a JSON file under GAME_SERVER_DATA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8642/";
            string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameServer");
            using (Server server = Server.Start(url, data))
            {
                Console.WriteLine("Game server stand-in listening on " + server.Url + " (state: " + server.StateFile + "); Ctrl+C stops it.");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }

    /// <summary>The running stand-in. Start it with <see cref="Start"/>; Dispose stops it.</summary>
    public sealed partial class Server : IDisposable
    {
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly Random random = new Random();
        State state;

        /// <summary>Base URL it listens on (with the real port when port 0 was asked for).</summary>
        public string Url { get; private set; }
        public string DataFolder { get; private set; }
        public string StateFile { get { return Path.Combine(DataFolder, "state.json"); } }
        /// <summary>Folder of the bundled data (DataFile-2018-11, NamePack-2018-11) that the name packs are made from.</summary>
        public string ResourcesFolder { get; private set; }

        /// <summary>
        /// Starts listening on <paramref name="url"/> (e.g. http://127.0.0.1:8642/; port 0 picks a free port) with its
        /// state in <paramref name="dataFolder"/>. The bundled data is read from <paramref name="resourcesFolder"/>,
        /// by default the Resources folder beside the program.
        /// </summary>
        public static Server Start(string url, string dataFolder, string resourcesFolder = null)
        {
            Uri uri = new Uri(url.TrimEnd('/') + "/");
            int port = uri.Port;
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Server server = new Server();
            server.Url = uri.Scheme + "://" + uri.Host + ":" + port + uri.AbsolutePath;
            server.DataFolder = Path.GetFullPath(dataFolder);
            server.ResourcesFolder = resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            Directory.CreateDirectory(server.DataFolder);
            server.state = File.Exists(server.StateFile)
                ? JsonSerializer.Deserialize<State>(File.ReadAllText(server.StateFile), JsonOptions)
                : State.New();
            server.listener.Prefixes.Add(server.Url);
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true, Name = "GameServer" }.Start();
            return server;
        }

        public void Dispose()
        {
            lock (gate)
            {
                if (listener.IsListening) listener.Stop();
                listener.Close();
            }
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            byte[] body;
            string type = "application/json; charset=utf-8";
            try
            {
                string[] path = request.Url.AbsolutePath.Split('/').Where(s => s.Length > 0).ToArray();
                string last = path.Length > 0 ? path[path.Length - 1] : string.Empty;
                string folder = path.Length > 1 ? path[path.Length - 2] : string.Empty;
                Dictionary<string, string> fields = ParseForm(request.Url.Query.TrimStart('?'));
                bool put = request.HttpMethod == "PUT" && (folder == "sm18saves" || folder == "cloud-saves" || folder == "ticket-saves");
                if (request.HasEntityBody && folder == "session")
                {
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) fields["json"] = reader.ReadToEnd();
                }
                else if (request.HasEntityBody && !put)
                {
                    using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        foreach (KeyValuePair<string, string> f in ParseForm(reader.ReadToEnd())) fields[f.Key] = f.Value;
                }

                JsonNode answer = null;
                if (put)
                {
                    MemoryStream data = new MemoryStream();
                    request.InputStream.CopyTo(data);
                    lock (gate)
                    {
                        answer = folder == "ticket-saves" ? PutTicketFile(last, fields, data.ToArray()) : PutCloudFile(folder, last, fields, data.ToArray());
                        Save();
                    }
                    if (answer == null) { status = 404; answer = new JsonObject { ["success"] = false, ["error"] = "unknown save" }; }
                }
                else if (last == "sp-ajax19.php")
                {
                    lock (gate)
                    {
                        answer = Handle(fields.ContainsKey("action") ? fields["action"] : string.Empty, fields);
                        Save();
                    }
                    if (answer == null) { status = 400; answer = new JsonObject { ["success"] = false, ["error"] = "unknown action" }; }
                }
                else if (last == "sp-name-pack-download.php")
                {
                    // The game turns the leading "//" into "http://" and downloads the file from there.
                    int id;
                    if (int.TryParse(Field(fields, "packid"), out id) && PackText(id) != null)
                        answer = new JsonObject { ["filename"] = "//" + request.Url.Authority + BasePath() + "namepacks/" + id };
                    else { status = 404; answer = new JsonObject { ["error"] = "unknown name pack" }; }
                }
                if (answer != null) body = Encoding.UTF8.GetBytes(answer.ToJsonString());
                else if (folder == "namepacks")
                {
                    int id;
                    string text = int.TryParse(last, out id) ? PackText(id) : null;
                    type = "text/plain; charset=utf-8";
                    if (text == null) { status = 404; text = "unknown name pack"; }
                    body = Encoding.UTF8.GetBytes(text);
                }
                else if (folder == "session")
                {
                    // The ad network's session start and end (MatchBillboardController), answered gzipped as it reads them.
                    type = "application/json";
                    body = Gzip(Encoding.UTF8.GetBytes(AdSession(last, Url, fields).ToJsonString()));
                }
                else if (folder == "adverts")
                {
                    type = "image/png";
                    body = BlankAdvert;
                }
                else if (folder == "sm18saves" || folder == "cloud-saves")
                {
                    byte[] file;
                    lock (gate) file = CloudFile(folder, last);
                    type = "application/octet-stream";
                    if (file == null) { status = 404; file = Encoding.UTF8.GetBytes("no such save"); }
                    body = file;
                }
                else { status = 404; body = Encoding.UTF8.GetBytes("not found"); type = "text/plain"; }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(new JsonObject { ["success"] = false, ["error"] = e.Message }.ToJsonString());
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        string BasePath() { return new Uri(Url).AbsolutePath; }

        static Dictionary<string, string> ParseForm(string text)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                fields[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            return fields;
        }

        static string Field(Dictionary<string, string> fields, string key)
        {
            string value;
            return fields.TryGetValue(key, out value) && value != null ? value : string.Empty;
        }

        static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        void Save()
        {
            string temp = StateFile + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(state, JsonOptions));
            File.Move(temp, StateFile, true);
        }
    }

    // ---- the state file ---------------------------------------------------------------------------
    public class State
    {
        public int NextCustomerID = 1, NextTicketID = 1, NextPurchaseID = 1;
        public string LatestVersion = string.Empty;
        public List<Customer> Customers = new List<Customer>();
        public List<Gift> Gifts = new List<Gift>();
        public List<Invite> Invites = new List<Invite>();
        public List<Ticket> Tickets = new List<Ticket>();
        public List<CloudSave> CloudSaves = new List<CloudSave>();
        public List<JsonObject> SaveErrors = new List<JsonObject>();
        public List<NamePack> NamePacks = new List<NamePack>();
        public List<JsonObject> NewsFeed = new List<JsonObject>();
        public List<FaqCategory> Faq = new List<FaqCategory>();
        public List<string> BannedWords = new List<string>();
        public Adverts Adverts = new Adverts();

        // A fresh server: the bundled pack (16) and two packs made from it; the rest fills up as the game posts.
        public static State New()
        {
            State s = new State();
            s.NamePacks.Add(new NamePack { ID = 16, Name = "Ultra World Pack", Rating = "4.5" });
            s.NamePacks.Add(new NamePack { ID = 21, Name = "Mixed Names Pack", Rating = "3.5" });
            s.NamePacks.Add(new NamePack { ID = 22, Name = "Reshuffled World Pack", Rating = "3" });
            s.BannedWords.AddRange(new[] { "admin", "moderator", "support" });
            // Pitch-side adverts: the ad-network session (type 2) in half the matches, else this server's own.
            s.Adverts = new Adverts { MatchAdvertType = 2, MatchAdsToRequest = 2, PercentageOfMatchesToShowOurAds = 50, MatchAdvertLength = 20f, SelfHostedAdvertURLs = { "adverts/1", "adverts/2" } };
            s.Faq.Add(new FaqCategory
            {
                title = "Data packs",
                questions = { new FaqQuestion { q = "How do I change the names of players and clubs?", a = "Open Settings, choose Data Packs and pick a pack; it is downloaded from this server." } }
            });
            s.Faq.Add(new FaqCategory
            {
                title = "Credits",
                questions = { new FaqQuestion { q = "Where do my credits come from?", a = "The server keeps your balance: free packs, gifts and the Facebook reward add to it, and every spend is taken from it." } }
            });
            return s;
        }
    }

    public class Customer
    {
        public int CustomerID;
        public string PlatformID = string.Empty, DeviceID = string.Empty, AppVersion = string.Empty;
        public string ManagerName = string.Empty, Lang = "en", CountryCode = string.Empty;
        public int Credits, VIP, SaveSlots = 1, NamePackID = 16;
        public int RegDate, FreePackDate, NewsFeedLastViewed, OfferBought, SupportLastRead;
        public string FacebookID = string.Empty, FacebookEmail = string.Empty;
        public bool FacebookRewardClaimed, FacebookFreePackClaimed, ForceClubImageUpdate;
        public int WeeklyManagerPoints, TotalManagerPoints, PointsWeek;
        public string PushProvider = string.Empty, PushRegistrationID = string.Empty;
        public List<JsonObject> Notifications = new List<JsonObject>();
        public List<Purchase> Purchases = new List<Purchase>();
        public List<JsonObject> Events = new List<JsonObject>();
    }

    public class Purchase
    {
        public int PurchaseID, Date;
        public string ProductID, TransactionID, OrderID, LocalPrice, CurrencyCode, Receipt;
        public bool Verified, Given;
    }

    public class Gift { public int From, To, Date; public bool Claimed; }

    public class Invite
    {
        public string RequestID, InviterID;
        public List<string> RequestTo = new List<string>(), AcceptedBy = new List<string>();
        public bool RewardClaimed;
    }

    public class Ticket
    {
        public int ticketID, CustomerID, status, lastMessageTime, bugcategory;
        public string name = string.Empty, saveFile = string.Empty;
        public List<TicketMessage> messages = new List<TicketMessage>();
    }

    public class TicketMessage { public bool isCust; public string message; public int timestamp; }

    public class CloudSave
    {
        public int CustomerID, SlotNum, ClubID;
        public string FileName, ClubName, LogoFilename, SaveDate, GameDate;
    }

    public class NamePack { public int ID; public string Name, Rating; }

    public class FaqCategory { public string title; public List<FaqQuestion> questions = new List<FaqQuestion>(); }

    public class FaqQuestion { public string q, a; }

    public class Adverts
    {
        public int MatchAdvertType, MatchAdsToRequest, PercentageOfMatchesToShowOurAds;
        public float MatchAdvertLength;
        public List<string> SelfHostedAdvertURLs = new List<string>();
    }
}
