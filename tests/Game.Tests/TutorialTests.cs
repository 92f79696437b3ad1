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
        static readonly string[] ContinueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn" };

        protected override bool FirstRun { get { return true; } }

        // The stage shown, then the panel's Continue (or the click that the stage waits for).
        static void Step(Stage stage, string click = Panel + "Continue")
        {
            Assert.Equal(stage, Tutorial.currentStage);
            Assert.True(Host.Shown(Panel + "MainBody"), Host.Show());
            Click(click);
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
            StartCareer();
            Assert.Equal(1, PlayerPrefs.GetInt("showtutorial"));
            Assert.Contains(Panel + "MainBody  \"Welcome to " + Club.GetName(cyberio.Game.GetCurrentUserClubID()) + "!", Host.Show());
            Step(Stage.s1a, Panel + "Buttons/Button1");
            foreach (Stage stage in new[] { Stage.s1b, Stage.s1c, Stage.s1d, Stage.s1e, Stage.s1g })
                Step(stage);
            // The section ends: the panel hides until the calendar reaches the match day.
            Assert.False(Host.Shown("OverlayCanvas/Tutorial"));
            for (int i = 0; i < 20 && !Host.Shown("OverlayCanvas/Tutorial"); i++)
            {
                string button = ContinueBtns.FirstOrDefault(Host.Shown);
                if (button != null) Click(button); else Host.Wait(1f);
            }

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
            Assert.Empty(Host.Errors);
        }
    }
}
