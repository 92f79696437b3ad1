// The tutorial on a first run: the new career's first stage asks, and its stages follow in order through the
// panel's Continue, the calendar's Continue and the screens that the stages wait for.
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;
using Stage = cyberio.Tutorial.Stage;

namespace Game.Tests
{
    public class TutorialTests : EngineTest
    {
        const string Panel = "OverlayCanvas/Tutorial/TextContainer/";
        const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
        const string Assign = Modal + "AssignScoutModal(Clone)/BottomPanel/";
        const string MatchPanel = "OverlayCanvasMatch/Tutorial/TextContainer/";
        static readonly string[] ContinueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn", "GameCanvas/matchReportScreen/TopPanel/ContinueBtn" };

        protected override bool FirstRun { get { return true; } }

        // The stage shown, then the panel's Continue (or the click that the stage waits for).
        static void Step(Stage stage, string click = Panel + "Continue")
        {
            Assert.Equal(stage, Tutorial.currentStage);
            Assert.True(Host.Shown(click), Host.Show());
            Click(click);
        }

        // The calendar's Continue until the tutorial's panel shows (or the match scene opens).
        static void ContinueUntilTutorial()
        {
            for (int i = 0; i < 40 && !Host.Shown("OverlayCanvas/Tutorial") && SeController.instance == null; i++)
            {
                string button = ContinueBtns.FirstOrDefault(b => Host.Shown(b) && EngineHost.Find(b).GetComponent<UnityEngine.UI.Button>().interactable);
                if (button != null) Click(button); else Host.Wait(1f);
            }
        }

        // The match through to its report: the match's debug speed-through, then back to the main scene.
        static void FinishMatch()
        {
            for (int i = 0; i < 20 && (SeController.instance == null || SeController.instance.sm == null); i++) Host.Wait(0.5f);
            SeController.instance.debugSpeedThrough = true;
            for (int i = 0; i < 200 && !SeController.instance.HasFinishedMatch; i++) Host.Wait(0.5f);
            for (int i = 0; i < 30 && !Host.Shown("GameCanvas/matchReportScreen/TopPanel/ContinueBtn"); i++) Host.Wait(0.5f);
        }

        static void OpenTab(string menu, string tab)
        {
            Click("OverlayCanvas/SideBar/Menu/Panel/" + menu);
            Click("OverlayCanvas/SideBar/" + tab);
        }

        [Fact]
        public void ANewCareerWalksTheTutorialStagesInOrder()
        {
            // A new process starts at the first stage.
            Tutorial.currentStage = Stage.s1a;
            Tutorial.waitForMatch = false;
            StartCareer();
            Assert.Equal(1, PlayerPrefs.GetInt("showtutorial"));
            Assert.Contains(Panel + "MainBody  \"Welcome to " + Club.GetName(cyberio.Game.GetCurrentUserClubID()) + "!", Host.Show());
            Step(Stage.s1a, Panel + "Buttons/Button1");
            foreach (Stage stage in new[] { Stage.s1b, Stage.s1c, Stage.s1d, Stage.s1e, Stage.s1g })
                Step(stage);
            // The section ends: the panel hides until the calendar reaches the match day.
            Assert.False(Host.Shown("OverlayCanvas/Tutorial"));
            ContinueUntilTutorial();

            // Each stage that waits for a screen hides on Continue and goes on when that screen opens.
            Step(Stage.s2a);
            OpenTab("Club", "ClubTabs/SquadTab");
            Step(Stage.s2b);
            Step(Stage.s2c);
            Click("OverlayCanvas/SideBar/Menu/Panel/Tactics");
            Step(Stage.s2d);
            Step(Stage.s2e);
            // s2f waits for a formation to be chosen.
            Step(Stage.s2f);
            Assert.False(Host.Shown("OverlayCanvas/Tutorial"));
            Click("GameCanvas/tacticsScreen/TacticsSideTabs/FormationsButton");
            Click("GameCanvas/tacticsScreen/RightPanel/Formations/FormationContent/ScrollView/FormationPanel/Formation 3");
            Step(Stage.s2g);
            OpenTab("Club", "ClubTabs/ScheduleTab");
            Step(Stage.s2h);
            OpenTab("Club", "ClubTabs/ClubTransfersTab");
            Step(Stage.s2i);
            Step(Stage.s2j);
            OpenTab("Club", "ClubTabs/FinanceTab");
            Step(Stage.s2k);
            Step(Stage.s2l);
            Assert.False(Host.Shown("OverlayCanvas/Tutorial"));
            Assert.Equal(Stage.s3a, Tutorial.currentStage);

            // The first match is played; on the next match day the tactics lead to the match, where the match
            // day's panel shows the match stages.
            ContinueUntilTutorial();
            FinishMatch();
            ContinueUntilTutorial();
            Step(Stage.s3a);
            Click("OverlayCanvas/SideBar/Menu/Panel/Tactics");
            Step(Stage.s3b);
            ContinueUntilTutorial();
            for (int i = 0; i < 20 && !Host.Shown(MatchPanel + "MainBody"); i++) Host.Wait(0.5f);
            Step(Stage.s4a, MatchPanel + "Continue");
            Step(Stage.s4b, MatchPanel + "Continue");
            Step(Stage.s4c, MatchPanel + "Continue");
            FinishMatch();
            ContinueUntilTutorial();
            Step(Stage.s5a);
            OpenTab("Facilities", "FacilitiesTabs/Overview");
            Step(Stage.s5b);
            Step(Stage.s5c);
            OpenTab("Facilities", "FacilitiesTabs/Training");
            // No drills in the slots, so no session can run: s5d goes on with Continue.
            Step(Stage.s5d);
            Step(Stage.s5e);
            Step(Stage.s5f);
            Step(Stage.s5g);
            Click("OverlayCanvas/TopBar/Home");
            Step(Stage.s6a);
            OpenTab("Facilities", "FacilitiesTabs/Stadium");
            Step(Stage.s6b);
            Step(Stage.s6c);
            Assert.False(Host.Shown("OverlayCanvas/Tutorial"));
            ContinueUntilTutorial();
            Step(Stage.s7a);
            OpenTab("Facilities", "FacilitiesTabs/Scouting");
            Step(Stage.s7b);
            // s7c waits for a scout's assignment.
            Step(Stage.s7c);
            Click("GameCanvas/scoutScreen/ScoutAssignments/Scouts/ScoutList/Scout-0/AssignBtn");
            Click(Assign + "leftbuttons/Region");
            Click(Modal + "CustomDropdownGridModal(Clone)/BottomPanel/ScrollView/Content/3");
            Click(Modal + "CustomDropdownGridModal(Clone)/BottomPanel/OkButton");
            Click(Assign + "leftbuttons/SelectSquadStatus");
            Click(Modal + "CustomDropdownVerticalModal(Clone)/BottomPanel/ScrollView/Content/Btn(Clone)");
            Click(Modal + "CustomDropdownVerticalModal(Clone)/BottomPanel/OkButton");
            Click(Assign + "leftbuttons/Select Position");
            Click(Modal + "SelectScoutPositionModal(Clone)/BottomPanel/Pitch/POS-1");
            Click(Modal + "SelectScoutPositionModal(Clone)/BottomPanel/OkButton");
            Click(Assign + "CreateButton");
            Step(Stage.s7d);
            Step(Stage.s7e);
            OpenTab("Facilities", "FacilitiesTabs/Youth");
            Step(Stage.s7f);
            // s7g has the next match simulated; the tutorial goes on when the overview shows after it.
            Step(Stage.s7g);
            ContinueUntilTutorial();
            Step(Stage.s8a);
            OpenTab("Transfers", "TransfersTabs/TransferList");
            Step(Stage.s8b);
            Step(Stage.s8c);
            Step(Stage.s8d);
            Step(Stage.s8e);
            Click("OverlayCanvas/TopBar/Home");
            Step(Stage.s9a);
            OpenTab("Search", "SearchTabs/SearchPlayer");
            Step(Stage.s9b);
            Click("OverlayCanvas/SideBar/SearchTabs/SearchWorld");
            Step(Stage.s9c);
            Click("OverlayCanvas/TopBar/Home");
            Step(Stage.s10a);
            OpenTab("Shop", "ShopTabs/Overview");
            Step(Stage.s10b);
            Step(Stage.s10c);
            Step(Stage.s10d);
            Step(Stage.s10e);
            OpenTab("Competitions", "CompetitionTabs/LeagueTab");
            // The last stage ends the tutorial, once for the install.
            Step(Stage.s10f);
            Assert.False(Host.Shown("OverlayCanvas/Tutorial"));
            Assert.Equal(0, PlayerPrefs.GetInt("showtutorial"));
            Assert.Equal(1, PlayerPrefs.GetInt("prefanalyticstutorialcomplete"));
            Assert.DoesNotContain(Host.Errors, e => e.Contains("Tutorial"));
        }

        [Fact]
        public void ACareerSavedInTheTutorialLoadsAtItsStageAndGoesOn()
        {
            Tutorial.currentStage = Stage.s1a;
            Tutorial.waitForMatch = false;
            StartCareer();
            Step(Stage.s1a, Panel + "Buttons/Button1");
            foreach (Stage stage in new[] { Stage.s1b, Stage.s1c, Stage.s1d, Stage.s1e, Stage.s1g })
                Step(stage);
            ContinueUntilTutorial();
            Step(Stage.s2a);
            Click("OverlayCanvas/SideBar/Menu/Settings");
            Click(Modal + "SettingsModal/BottomPanel/SettingsContents/Save/Button");
            Click(Modal + "SaveLoadModal(Clone)/BottomPanel/ScrollView/Content/Slot0/Button");

            // A new process starts at the first stage; the start screen's Continue loads the save.
            Tutorial.currentStage = Stage.s1a;
            Tutorial.waitForScreen = false;
            Tutorial.screenIDForNextStage = -1;
            Host.Boot();
            Click(StartScreen + "ContinuePanel/ContinueGameButton");
            for (int i = 0; i < 60 && !Host.Shown("GameCanvas/overviewScreen/OverviewContainer2/Position"); i++) Host.Wait(0.5f);
            OpenTab("Club", "ClubTabs/SquadTab");
            Step(Stage.s2b);
            Step(Stage.s2c);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ACareerSavedAtAnActionStageLoadsShowingItsPanelAndTheActionMovesItOn()
        {
            Tutorial.currentStage = Stage.s1a;
            StartCareer();
            Step(Stage.s1a, Panel + "Buttons/Button1");
            // The career saved at s2f, the stage that waits for a formation to be chosen.
            Tutorial.currentStage = Stage.s2f;
            Click("OverlayCanvas/SideBar/Menu/Settings");
            Click(Modal + "SettingsModal/BottomPanel/SettingsContents/Save/Button");
            Click(Modal + "SaveLoadModal(Clone)/BottomPanel/ScrollView/Content/Slot0/Button");

            Tutorial.currentStage = Stage.s1a;
            Host.Boot();
            Click(StartScreen + "ContinuePanel/ContinueGameButton");
            for (int i = 0; i < 60 && !Host.Shown(Panel + "MainBody"); i++) Host.Wait(0.5f);
            Assert.Contains(Panel + "MainBody  \"Choose a formation", Host.Show());
            Step(Stage.s2f);
            Click("OverlayCanvas/SideBar/Menu/Panel/Tactics");
            Click("GameCanvas/tacticsScreen/TacticsSideTabs/FormationsButton");
            Click("GameCanvas/tacticsScreen/RightPanel/Formations/FormationContent/ScrollView/FormationPanel/Formation 3");
            Step(Stage.s2g);
            Assert.Empty(Host.Errors);
        }
    }
}
