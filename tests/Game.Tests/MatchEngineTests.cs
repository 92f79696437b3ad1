// The managed club's fixture played in the match engine (scene 2: SeController and cMatch), from the matchday's
// Continue to the match report, and rule tests of the engine's pieces.
using System;
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MatchEngineTests : EngineTest
    {
        static readonly string[] ContinueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn", "GameCanvas/matchReportScreen/TopPanel/ContinueBtn" };

        static void Continue()
        {
            string button = ContinueBtns.FirstOrDefault(Host.Shown);
            Assert.True(button != null, Host.Show());
            Click(button);
            for (int i = 0; i < 60 && EngineHost.Find(button) != null && !EngineHost.Find(button).GetComponent<UnityEngine.UI.Button>().interactable; i++) Host.Wait(0.5f);
        }

        [Fact]
        public void MatchEnginePlaysTheFixtureAndSavesItsResult()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            game.ManagedClub[game.g_currUser].MatchdayType = 1;
            Fixture own = game.GetNextFixture(clubID).fixture;

            // Continue to the kick-off, then through the preview, tactics and the day's fixtures into the match scene.
            for (int i = 0; i < 10 && game.g_matchday_flowpos == MatchDay.FLOW_POS_OFF; i++) Continue();
            for (int i = 0; i < 4 && SeController.instance == null; i++) Continue();
            for (int i = 0; i < 10 && (SeController.instance == null || SeController.instance.sm == null); i++) Host.Wait(0.5f);
            SeController se = SeController.instance;
            Assert.NotNull(se);
            cMatch match = se.sm.match;
            cMatchStats stats = se.sm.matchStats;
            string side = se.homeAway;
            Assert.Equal(clubID, match.teams[side].teamInfo.clubDataID);

            // A substitution in the tactics screen: the first substitute for the number 11, confirmed.
            Click("OverlayCanvasMatch/MatchOverlay/MatchDayTopPanel/MatchControls/Tactics");
            TacticsScreen tactics = se.tacticsScreen;
            int off = Array.IndexOf(tactics.tacticsMatch.lineUp, 10), on = Array.IndexOf(tactics.tacticsMatch.lineUp, 11);
            tactics.tacticsMatch.lineUp[off] = 11;
            tactics.tacticsMatch.lineUp[on] = 10;
            tactics.subsPending.Add(match.teams[side].teamInfo.players[11].id);
            Click("OverlayCanvasMatch/MatchOverlay/MatchDayTopPanel/TacticsControls/ConfirmBtn");

            // The rest at once (the speed-through of the match's debug options), to full time and back.
            se.debugSpeedThrough = true;
            for (int i = 0; i < 200 && !se.HasFinishedMatch; i++) Host.Wait(0.5f);
            Assert.True(match.finished);
            for (int i = 0; i < 30 && !Host.Shown("GameCanvas/matchReportScreen"); i++) Host.Wait(0.5f);
            Assert.True(Host.Shown("GameCanvas/matchReportScreen"), Host.Show());

            // The saved fixture holds the engine's goals, scorers and substitution.
            Assert.Equal(stats.teams["home"].score, own.score[0]);
            Assert.Equal(stats.teams["away"].score, own.score[1]);
            Assert.Equal(own.score[0] + own.score[1], own.goal.Count);
            Assert.Contains(stats.teams[side].sub, s => s.playerOff == 11 && s.playerOn == 12);
            Assert.NotEmpty(own.sub);
            Assert.True(match.time - match.periodStart >= cMatch.HALF_LENGTH && match.period == 1);
        }
    }
}
