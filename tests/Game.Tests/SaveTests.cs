// Save and load (Save.SaveGame, Save.LoadData from the start screen's Continue), slot deletion and the cloud backup
// through the save/load modal, with the server stand-in in-process.
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts a career, plays or saves it, then reboots the host. A snapshot of the
    /// career taken before the reboot is compared with one taken after Continue.
    /// </summary>
    public class SaveTests : EngineTest
    {
        const string SaveLoad = "OverlayCanvas/ModalPanel(Clone)/SaveLoadModal(Clone)/BottomPanel/";
        /// <summary>
        /// This label is shown once the loaded career's overview is up, and the tests poll for it
        /// after Continue.
        /// </summary>
        const string Position = "GameCanvas/overviewScreen/OverviewContainer2/Position";

        static void OpenSaveLoadModal()
        {
            // The save/load modal is reached through the sidebar's settings, where the SaveLoad
            // paths expect it.
            Click("OverlayCanvas/SideBar/Menu/Settings");
            Click("OverlayCanvas/ModalPanel(Clone)/SettingsModal/BottomPanel/SettingsContents/Save/Button");
        }

        // What a career holds: the date, the club and its squad, every league table, the inbox and the accounts.
        static List<string> Career()
        {
            cyberio.Game game = cyberio.Game.instance;
            ManagedClub managed = game.ManagedClub[game.g_currUser];
            short clubID = cyberio.Game.GetCurrentUserClubID();
            // Dates use the sortable "s" format, so the first entry can be parsed back into a
            // DateTime later.
            List<string> state = new List<string> { game.CurrentDate.ToString("s"), clubID.ToString(), managed.Balance.ToString(), managed.TransferBudget.ToString() };
            state.Add(string.Join(",", Club.GetPlayers(clubID).OrderBy(p => p)));
            foreach (League league in game.g_season.Leagues)
                state.Add(string.Join(",", league.ClubIX.Take(league.NumClubs).Select(ix => league.ClubID[ix] + ":" + league.GamesPld[ix] + ":" + league.GoalsFor[ix])));
            // Each message adds one entry made of its date and its text.
            state.AddRange(managed.messages.Select(m => m.Date.ToString("s") + " " + m.Text));
            return state;
        }

        [Fact]
        public void ASavedCareerLoadsAsItWasAndPlayGoesOn()
        {
            StartCareer();
            // The calendar is moved on before saving, so the saved date is not the starting date.
            Click("OverlayCanvas/TopBar/ContinueBtn");
            Host.Wait(3f);
            OpenSaveLoadModal();
            // Clicking slot 0's button saves the career there, and the snapshot is taken right
            // after.
            Click(SaveLoad + "ScrollView/Content/Slot0/Button");
            Assert.Empty(Host.Errors);
            List<string> saved = Career();

            // Quit and start again: Continue loads the most recent save.
            Host.Boot();
            Click(StartScreen + "ContinuePanel/ContinueGameButton");
            // This polls up to 60 times at half a second each, 30 s of host time, until the
            // overview shows.
            for (int i = 0; i < 60 && !Host.Shown(Position); i++) Host.Wait(0.5f);
            Assert.Empty(Host.Errors);
            Assert.Equal(saved, Career());

            Click("OverlayCanvas/TopBar/ContinueBtn");
            Host.Wait(3f);
            Assert.Empty(Host.Errors);
            // Play must go on from the loaded state: saved[0] is the saved date in the "s" format.
            Assert.True(cyberio.Game.instance.CurrentDate > System.DateTime.Parse(saved[0]));
        }

        [Fact]
        public void TheCareerIsSavedAfterTheClubsMatchdayAndContinueLoadsIt()
        {
            string[] buttons = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn", "GameCanvas/matchReportScreen/TopPanel/ContinueBtn" };
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            game.ManagedClub[game.g_currUser].MatchdayType = 0;
            Fixture own = game.GetNextFixture(clubID).fixture;
            // This clicks on, at most 40 times, until the club's own fixture has a non-zero
            // possession[0] and the matchday flow is back at FLOW_POS_OFF.
            for (int i = 0; i < 40 && (own.possession[0] == 0 || game.g_matchday_flowpos != MatchDay.FLOW_POS_OFF); i++)
            {
                // This picks the first of the four buttons that is shown; First throws if none is
                // shown.
                string button = buttons.First(Host.Shown);
                Click(button);
                // Before the next click, this waits up to 60 half-seconds for the clicked button
                // to be interactable again.
                for (int j = 0; j < 60 && !UnityEngine.EngineHost.Find(button).GetComponent<UnityEngine.UI.Button>().interactable; j++) Host.Wait(0.5f);
            }
            Assert.Empty(Host.Errors);
            List<string> played = Career();

            // No save is clicked in this test, so Continue finding the same career shows that the
            // game saved it by itself.
            Host.Boot();
            Click(StartScreen + "ContinuePanel/ContinueGameButton");
            for (int i = 0; i < 60 && !Host.Shown(Position); i++) Host.Wait(0.5f);
            Assert.Equal(played, Career());
        }

        [Fact]
        public void ACloudBackupIsRestoredIntoADeletedSlot()
        {
            string club = Club.GetName(StartCareer());
            OpenSaveLoadModal();
            // After slot 0's cloud button and one second of host time, the cloud list must show a
            // copy named after the club.
            Click(SaveLoad + "ScrollView/Content/Slot0/CloudBtn");
            Host.Wait(1f);
            Assert.Contains(SaveLoad + "CloudScrollView/Content/CloudSlot0/Name  \"" + club + "\"\n", Host.Show());

            Click(SaveLoad + "ScrollView/Content/Slot0/DeleteBtn");
            // Deleting leaves no save slot, and slot 0 then shows "-" as its name.
            Assert.Equal(0, Save.GetNumSaveSlots());
            Assert.Contains(SaveLoad + "ScrollView/Content/Slot0/Name  \"-\"\n", Host.Show());

            Click(SaveLoad + "CloudScrollView/Content/CloudSlot0/RestoreBtn");
            // Restoring the cloud copy fills slot 0 again with the club's career.
            Assert.Equal(1, Save.GetNumSaveSlots());
            Assert.Contains(SaveLoad + "ScrollView/Content/Slot0/Name  \"" + club + "\"\n", Host.Show());

            // A cloud copy deleted is gone from the server's list too; restoring it then leaves the local slot as it was.
            Click(SaveLoad + "CloudScrollView/Content/CloudSlot0/DeleteBtn");
            EngineHost.Run(() => Save.GetFileFromCloud(0, 0));
            Assert.Equal(club, Save.LoadMetaData(0).Name);
            Click(SaveLoad + "ScrollView/Content/Slot0/DeleteBtn");
            // With the local slot deleted as well, the cloud list no longer shows CloudSlot0.
            Assert.False(Host.Shown(SaveLoad + "CloudScrollView/Content/CloudSlot0"));
            Assert.Empty(Host.Errors);
        }
    }
}
