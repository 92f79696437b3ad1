// The base of the tests that drive the engine: each test boots the host in a fresh temporary folder, with the
// server stand-in running in-process.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Example;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The engine is one per process: tests that drive it share this collection, so they run one at a time.
    [Collection("Engine")]
    public abstract class EngineTest : IDisposable
    {
        protected const string StartScreen = "GameCanvas/StartScreen/";
        readonly string folder = Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N"));
        Server server;

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(folder, "game"));
            server = Server.Start("http://127.0.0.1:0/", Path.Combine(folder, "server"));
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            // A new process starts with no transfer data (static in Transfers); the menu clears it the same way.
            cyberio.Transfers.ResetTransferData();
            // An install that has run before, so its careers start without the first run's tutorial (TutorialTests').
            if (!FirstRun) PlayerPrefs.SetInt("FirstTimeRunning", 1);
            Host.Boot();
        }

        protected virtual bool FirstRun { get { return false; } }

        public void Dispose()
        {
            EngineHost.Reset();
            server.Dispose();
            Directory.Delete(folder, true);
        }

        // A new career as the README's commands start it: New Game, the first country, Take Control at the first
        // club; back when the overview shows.
        protected static short StartCareer()
        {
            Click(StartScreen + "ClubCareerBackGround/Grid/NewGameBtn");
            Click("GameCanvas/countryPickerScreen/CountryList/ScrollView/CountryListPanel/CountryBox0");
            Click("GameCanvas/countryPickerScreen/ConfirmBtn");
            Host.Wait(1f);
            Click("GameCanvas/ClubPickerScreen/ClubPickerPanel/TakeControlBtn");
            for (int i = 0; i < 120 && !Host.Shown("GameCanvas/overviewScreen/OverviewContainer2/Position"); i++) Host.Wait(0.5f);
            Assert.Empty(Host.Errors);
            return cyberio.Game.GetCurrentUserClubID();
        }

        // The server stand-in's state changed as its operator would: stopped, state.json edited, started again
        // at the same address.
        protected void EditServerState(Action<JsonNode> edit)
        {
            string url = server.Url, data = server.DataFolder, file = server.StateFile;
            server.Dispose();
            JsonNode state = JsonNode.Parse(File.ReadAllText(file));
            edit(state);
            File.WriteAllText(file, state.ToJsonString());
            server = Server.Start(url, data);
        }

        // A click as the host's "click" command makes it: then a second of frames.
        protected static void Click(string path)
        {
            Assert.Null(Host.Click(path));
            Host.Wait(1f);
        }
    }
}
