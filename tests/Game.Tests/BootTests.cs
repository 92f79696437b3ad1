// Boot through StartGame to the start screen, with the server stand-in running in-process.
using System;
using System.IO;
using Example;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The engine is one per process: tests that drive it share this collection, so they run one at a time.
    [Collection("Engine")]
    public class BootTests : IDisposable
    {
        const string StartScreen = "GameCanvas/StartScreen/";
        readonly string folder = Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N"));
        readonly Server server;

        public BootTests()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(folder, "game"));
            server = Server.Start("http://127.0.0.1:0/", Path.Combine(folder, "server"));
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            Host.Boot();
        }

        public void Dispose()
        {
            EngineHost.Reset();
            server.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void BootShowsTheStartScreen()
        {
            string screen = Host.Show();
            Assert.Contains("[button] " + StartScreen + "ClubCareerBackGround/Grid/NewGameBtn\n", screen);
            Assert.Contains(StartScreen + "ClubCareerBackGround/Grid/NewGameBtn/Text  \"New Game\"\n", screen);
            Assert.Contains("[button] " + StartScreen + "BottomPanel/OptionsPanel/SettingsBtn\n", screen);
            Assert.Contains(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn/Text  \"Settings\"\n", screen);
            // No save yet: no Load button and no Continue panel.
            Assert.DoesNotContain("LoadGameBtn", screen);
            Assert.DoesNotContain("ContinuePanel", screen);
            Assert.False(Host.Shown("GameCanvas/SplashLoadingScreen"));
            Assert.NotEqual("", PlayerPrefs.GetString("prefservercid"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SettingsOpensTheSettingsModal()
        {
            Assert.Null(Host.Click(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn"));
            Host.Wait(1f);
            string screen = Host.Show();
            Assert.Contains("OverlayCanvas/ModalPanel(Clone)/SettingsModal/TopPanel  \"Settings\"\n", screen);
            Assert.Contains("[button] OverlayCanvas/ModalPanel(Clone)/SettingsModal/BottomPanel/SettingsContents/DataPack/Button\n", screen);
            Assert.Empty(Host.Errors);
        }
    }
}
