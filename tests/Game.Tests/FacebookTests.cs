// Facebook through the host and its stand-in: the login reward comes with the account's first Facebook login only.
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FacebookTests : EngineTest
    {
        const string Connect = "OverlayCanvas/ModalPanel(Clone)/FacebookConnectModal(Clone)/BottomPanel/FacebookConnect";

        [Fact]
        public void LoginRewardIsGivenOnce()
        {
            Click(StartScreen + "BottomPanel/SocialMedia/Facebook");
            Click(Connect);
            Assert.Contains("GameCanvas/Toast/Text  \"Daily login reward claimed.\"\n", Host.Show());
            Assert.Equal(100, cyberio.Game.instance.SMCredits);
            Assert.Equal("2", PlayerPrefs.GetString("prefserversaveslots"));
            Assert.False(Host.Shown(StartScreen + "BottomPanel/SocialMedia/Facebook"));

            // Signed out and started again, the account already has its Facebook login: connecting only records it.
            EngineHost.Run(() => FacebookManager.LogOut((success, result) => { }));
            Host.Boot();
            Assert.Equal(100, cyberio.Game.instance.SMCredits);
            Click(StartScreen + "BottomPanel/SocialMedia/Facebook");
            Click(Connect);
            Assert.Contains("GameCanvas/Toast/Text  \"Facebook Connect\"\n", Host.Show());
            Assert.Equal(100, cyberio.Game.instance.SMCredits);
            Assert.Equal("2", PlayerPrefs.GetString("prefserversaveslots"));
            Assert.Empty(Host.Errors);
        }
    }
}
