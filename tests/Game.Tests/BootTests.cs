// Boot through StartGame to the start screen, with the server stand-in running in-process.
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test here begins on the booted start screen. Host.Show() lists that screen as lines:
    /// "[button] path" for a button and "path  \"text\"" for a label, and the asserts match those
    /// lines.
    /// </summary>
    public class BootTests : EngineTest
    {
        [Fact]
        public void BootShowsTheStartScreen()
        {
            string screen = Host.Show();
            // Each expected line keeps its trailing "\n", so a path cannot pass by matching only
            // the start of a longer one such as NewGameBtn/Text.
            Assert.Contains("[button] " + StartScreen + "ClubCareerBackGround/Grid/NewGameBtn\n", screen);
            Assert.Contains(StartScreen + "ClubCareerBackGround/Grid/NewGameBtn/Text  \"New Game\"\n", screen);
            Assert.Contains("[button] " + StartScreen + "BottomPanel/OptionsPanel/SettingsBtn\n", screen);
            Assert.Contains(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn/Text  \"Settings\"\n", screen);
            // No save yet: no Load button and no Continue panel.
            Assert.DoesNotContain("LoadGameBtn", screen);
            Assert.DoesNotContain("ContinuePanel", screen);
            Assert.False(Host.Shown("GameCanvas/SplashLoadingScreen"));
            // PlayerPrefs.GetString gives "" for a key that was never set, so this checks that the
            // boot stored a "prefservercid".
            Assert.NotEqual("", PlayerPrefs.GetString("prefservercid"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SettingsOpensTheSettingsModal()
        {
            Click(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn");
            string screen = Host.Show();
            // The modal's title line is matched whole, and its DataPack button must be listed as a
            // button.
            Assert.Contains("OverlayCanvas/ModalPanel(Clone)/SettingsModal/TopPanel  \"Settings\"\n", screen);
            Assert.Contains("[button] OverlayCanvas/ModalPanel(Clone)/SettingsModal/BottomPanel/SettingsContents/DataPack/Button\n", screen);
            Assert.Empty(Host.Errors);
        }
    }
}
