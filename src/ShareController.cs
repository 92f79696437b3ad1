using System;
using Facebook.Unity;

namespace cyberio
{
    /// <summary>
    /// The start screen's Share: the game's page shared through Facebook's share dialog, in the
    /// device's language (a name such as "Spanish", as FacebookManager.ShareToFeed passes it).
    /// </summary>
    public class ShareController
    {
        public static void ShareLink(string language)
        {
            string link = "https://www.game-server.example/games/touchline-tycoon/?language=" + Uri.EscapeDataString(language);
            FB.ShareLink(new Uri(link), Game.GameName, string.Empty, null, result => { });
        }
    }
}
