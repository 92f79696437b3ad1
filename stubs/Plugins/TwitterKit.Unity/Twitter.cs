// Stand-in for TwitterKit: LogIn signs in one local user; Compose posts nothing and ends as cancelled.
using System;

namespace TwitterKit.Unity
{
    public class TwitterSession
    {
        public string userName;
    }

    public class ApiError
    {
        public int code;
        public string message;
    }

    public static class Twitter
    {
        public static TwitterSession Session { get; private set; }

        public static void Init() { }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            Session = new TwitterSession { userName = Environment.UserName };
            // The callback runs before LogIn returns; TwitterKit calls it later, after its sign-in
            // screen.
            successCallback(Session);
        }

        public static void LogOut()
        {
            Session = null;
        }

        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags, Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
        {
            cancelCallback();
        }
    }
}
