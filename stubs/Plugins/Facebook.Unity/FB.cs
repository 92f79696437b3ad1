// Stand-in for the Facebook SDK: signs in one local user (the setting FACEBOOK_USER, else the machine's user name)
// and answers the Graph queries the game makes about that user from a small local graph: the user's friends are the
// local users that the setting FACEBOOK_FRIENDS names (comma-separated), ids "local-NAME"; no requests. Events are taken
// and dropped; dialogs (share, app requests) end cancelled, and canvas payments are declined.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IPayResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IGraphResult, IPayResult, IShareResult, IAppRequestResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        /// <summary>
        /// Always null, even for a picture query, where the SDK's graph result carries the
        /// downloaded image.
        /// </summary>
        public Texture2D Texture { get { return null; } }
        public string RawResult { get { return ResultDictionary == null ? null : JsonConvert.SerializeObject(ResultDictionary); } }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
        /// <summary>
        /// A fixed id, not the app id the SDK reads from the project's Facebook settings.
        /// </summary>
        public static string AppId { get { return "local"; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }

        /// <summary>
        /// Permissions are ignored, and the callback runs before this returns, where the SDK shows
        /// a login dialog and answers later.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string userId = "local-" + UserName;
            AccessToken.CurrentAccessToken = new AccessToken { UserId = userId, TokenString = "local-token-" + userId };
            if (callback != null) callback(new Result { ResultDictionary = new Dictionary<string, object> { { "user_id", userId } } });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Neither method nor formData is read, so a POST or DELETE gets a GET's answer and
            // changes nothing.
            if (callback == null) return;
            if (!IsLoggedIn)
            {
                callback(new Result { Error = "not logged in" });
                return;
            }
            // Fields after '?' are dropped: "/me?fields=id" becomes "me" and still gets id, name
            // and picture, where the Graph API returns only the fields requested.
            string path = query.Split('?')[0].Trim('/');
            var result = new Result { ResultDictionary = new Dictionary<string, object>() };
            if (path == "me")
            {
                string userId = AccessToken.CurrentAccessToken.UserId;
                result.ResultDictionary["id"] = userId;
                result.ResultDictionary["name"] = UserName;
                result.ResultDictionary["picture"] = Picture(userId);
            }
            else if (path == "me/friends")
            {
                var friends = new List<object>();
                foreach (string name in (Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string id = "local-" + name.Trim();
                    friends.Add(new Dictionary<string, object> { { "id", id }, { "name", name.Trim() }, { "picture", Picture(id) } });
                }
                result.ResultDictionary["data"] = friends;
            }
            else if (path.EndsWith("/picture"))
            {
                result.Error = "no picture";
            }
            else
            {
                result.ResultDictionary["data"] = new List<object>();
            }
            callback(result);
        }

        static string UserName
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("FACEBOOK_USER");
                return string.IsNullOrEmpty(name) ? Environment.UserName : name;
            }
        }

        // A picture that is never fetched: the "/ID/picture" query has none to give.
        static Dictionary<string, object> Picture(string userId)
        {
            return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "local-picture/" + userId + ".png" } } } };
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null) callback(new Result { ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } });
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null) callback(new Result { ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } });
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null) callback(new Result { Error = "payment declined", ResultDictionary = new Dictionary<string, object>() });
            }
        }
    }
}
