// Stand-in for Google Play Games: Authenticate signs in one local user (the setting PLAY_GAMES_USER, else the
// machine's user name) and
// Activate makes the platform Social.Active, so Social.localUser is that user.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { Success = 0, SignInRequired = 4, InternalError = 8 }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder AddOauthScope(string scope) { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string id { get; internal set; }
        public string userName { get; internal set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public ILocalUser localUser { get { return user; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored, so scopes added through the builder have no effect.
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            string name = Environment.GetEnvironmentVariable("PLAY_GAMES_USER");
            if (string.IsNullOrEmpty(name)) name = Environment.UserName;
            user.id = "g-local-" + name;
            user.userName = name;
            user.authenticated = true;
            // Always succeeds at once, with no sign-in prompt, where Play Games may ask the player
            // or fail.
            callback(true);
        }

        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
        {
            if (user.authenticated) callback(CommonStatusCodes.Success, "local-auth-" + user.id);
            else callback(CommonStatusCodes.SignInRequired, null);
        }
    }
}
