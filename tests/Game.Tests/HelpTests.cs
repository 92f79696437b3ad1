// Settings, help and support through the host: the manager's name with the server's banned words, and a support
// ticket from the bug report to its thread with the support team's reply.
using System.Text.Json.Nodes;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HelpTests : EngineTest
    {
        const string Settings = "OverlayCanvas/ModalPanel(Clone)/SettingsModal/BottomPanel/SettingsContents/";
        const string Name = "OverlayCanvas/ModalPanel(Clone)/ChangeNameModal(Clone)/BottomPanel/ScrollView/InfoPanel/InputField";
        const string Help = "OverlayCanvas/ModalPanel(Clone)/SubmitBugModal(Clone)/BottomPanel/";
        const string Menu = Help + "HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel/";
        const string Thread = Help + "SupportTicketView/ConversationPanel/ScrollView/Content/";

        // As the host's "type" command does: the text, then a second of frames.
        static void Type(string path, string text)
        {
            Assert.Null(Host.Type(path, text));
            Host.Wait(1f);
        }

        static void Rename(string name)
        {
            Click(Settings + "ChangeName/Button");
            Type(Name, name);
            Click(Name + "/ConfirmUsernameBtn");
        }

        [Fact]
        public void BannedUsernameIsRefused()
        {
            Click(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn");
            Rename("Sam Stone");
            Assert.Equal("Sam Stone", PlayerPrefs.GetString("playerusernamekey1234"));
            Assert.Contains(Settings + "ChangeName/Button/Text  \"Sam Stone\"\n", Host.Show());

            // A name with a banned word: the game says so, falls back to the default name and asks again.
            Rename("Admin Sam");
            string screen = Host.Show();
            Assert.Contains("GameCanvas/Toast/Text  \"That name is not allowed.\"\n", screen);
            Assert.True(Host.Shown(Name + "/ConfirmUsernameBtn"));
            Assert.Equal("Manager", PlayerPrefs.GetString("playerusernamekey1234"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void FirstErrorOutsideTheMatchOpensTheErrorModalOnce()
        {
            EngineHost.Run(() => Debug.LogError("Saving failed"));
            EngineHost.Run(() => Debug.LogError("Saving failed again"));
            Host.Wait(1f);
            const string Error = "OverlayCanvas/ModalPanel(Clone)/ConfirmModal(Clone)/";
            string screen = Host.Show();
            Assert.Contains(Error + "BottomPanel/ModalText  \"Something went wrong. Would you like to report the problem?\"\n", screen);
            Assert.Single(screen.Split('\n'), l => l.StartsWith(Error + "TopPanel  "));

            // Confirm opens the bug report, which is sent with the error.
            Click(Error + "BottomPanel/ConfirmBtn");
            Assert.True(Host.Shown(Help + "ScrollView/InfoPanel/InputField/SubmitBtn"));
            Assert.False(Host.Shown(Help + "HelpMenu"));
            Type(Help + "ScrollView/InfoPanel/InputField", "I pressed save");
            Click(Help + "ScrollView/InfoPanel/InputField/SubmitBtn");
            Assert.Contains("GameCanvas/Toast/Text  \"Thank you, your Bug Report has been sent.\"\n", Host.Show());
        }

        [Fact]
        public void SupportTicketRoundTrip()
        {
            Click(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn");
            Click(Settings + "Help/Button");
            Assert.False(Host.Shown(Menu + "SupportTicketBtn"));
            Click(Menu + "BugReportBtn");
            Type(Help + "ScrollView/InfoPanel/InputField", "The table shows the wrong position");
            Click(Help + "ScrollView/InfoPanel/InputField/SubmitBtn");
            Assert.Contains("GameCanvas/Toast/Text  \"Thank you, your Bug Report has been sent.\"\n", Host.Show());

            // The support team answers in the ticket.
            EditServerState(state =>
            {
                JsonNode ticket = state["Tickets"][0];
                ticket["messages"].AsArray().Add(new JsonObject { ["isCust"] = false, ["message"] = "Thanks, we are looking into it.", ["timestamp"] = (int)ticket["lastMessageTime"] + 60 });
            });

            // Help again: the ticket takes the bug report's place and shows the thread; a reply joins it.
            Click(StartScreen + "BottomPanel/OptionsPanel/SettingsBtn");
            Click(Settings + "Help/Button");
            Assert.False(Host.Shown(Menu + "BugReportBtn"));
            Click(Menu + "SupportTicketBtn");
            Type(Help + "SupportTicketView/InputBox/InputField", "It happens after every match");
            Click(Help + "SupportTicketView/InputBox/SendBtn");
            string screen = Host.Show();
            Assert.Contains(Thread + "Message0/Text  \"The table shows the wrong position\"\n", screen);
            Assert.Contains(Thread + "Message0/From  \"Manager\"\n", screen);
            Assert.Contains(Thread + "Message1/Text  \"Thanks, we are looking into it.\"\n", screen);
            Assert.Contains(Thread + "Message1/From  \"" + cyberio.Game.GameName + "\"\n", screen);
            Assert.Contains(Thread + "Message2/Text  \"It happens after every match\"\n", screen);
            Assert.Empty(Host.Errors);
        }
    }
}
