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

        // Continue to the kick-off, then through the preview, tactics and the day's fixtures into the match scene.
        static SeController KickOff()
        {
            cyberio.Game game = cyberio.Game.instance;
            for (int i = 0; i < 10 && game.g_matchday_flowpos == MatchDay.FLOW_POS_OFF; i++) Continue();
            for (int i = 0; i < 4 && SeController.instance == null; i++) Continue();
            for (int i = 0; i < 10 && (SeController.instance == null || SeController.instance.sm == null); i++) Host.Wait(0.5f);
            Assert.NotNull(SeController.instance);
            return SeController.instance;
        }

        // The rest of the match at once (the speed-through of the match's debug options), to full time and the report.
        static void SpeedThrough(SeController se)
        {
            se.debugSpeedThrough = true;
            for (int i = 0; i < 200 && !se.HasFinishedMatch; i++) Host.Wait(0.5f);
            Assert.True(se.sm.match.finished, "engine state " + se.sm.match.engineState + " at " + se.sm.match.time + " " + string.Join("\n", Host.Errors.Take(1)));
            Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Take(1)));
            for (int i = 0; i < 30 && !Host.Shown("GameCanvas/matchReportScreen"); i++) Host.Wait(0.5f);
            Assert.True(Host.Shown("GameCanvas/matchReportScreen"), Host.Show());
        }

        [Fact]
        public void MatchEnginePlaysTheFixtureAndSavesItsResult()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            game.ManagedClub[game.g_currUser].MatchdayType = 1;
            Fixture own = game.GetNextFixture(clubID).fixture;

            SeController se = KickOff();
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

            SpeedThrough(se);

            // The saved fixture holds the engine's goals, scorers and substitution.
            Assert.Equal(stats.teams["home"].score, own.score[0]);
            Assert.Equal(stats.teams["away"].score, own.score[1]);
            Assert.Equal(own.score[0] + own.score[1], own.goal.Count);
            Assert.Contains(stats.teams[side].sub, s => s.playerOff == 11 && s.playerOn == 12);
            Assert.NotEmpty(own.sub);
            Assert.True(match.simTimeToMatchTime(match.time) >= 2 * cMatch.HALF_LENGTH);
            // The Shield final: the report's shoot-out line only where the tie was level after extra time.
            Assert.Equal(own.score[0] == own.score[1], Host.Shown("GameCanvas/matchReportScreen/TopPanel/ScorePanel/pen"));
        }

        // A cup tie level at full time: the career's first match, the Shield final, played in a new engine from a seed
        // whose match is 2-2 after 90 minutes and after extra time (the debug tools' next match, debugMatchEnd; the
        // career's seed fixes the sides), goes to extra time and the shoot-out, which the away side wins 3-4 and so
        // takes the Shield; the report shows the shoot-out.
        [Fact]
        public void ALevelCupTieGoesToExtraTimeAndPenalties()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            game.Seed = 1;
            game.Random.SetSeed(1);
            Fixture final = game.GetNextFixture(clubID).fixture;
            Cup shield = game.g_season.Cups.Single(c => c.Turn[0].Fixture.Contains(final));
            SeController se = KickOff();
            se.seed = 124;
            se.debugMatchEnd();
            SpeedThrough(se);

            Assert.Equal(3, se.sm.match.period);
            Assert.Equal(new byte[] { 2, 2 }, final.score);
            Assert.Equal(new short[] { 3, 4 }, final.pen);
            Assert.Equal(final.clubid[1], Assert.Single(shield.InCup));
            Assert.Contains("GameCanvas/matchReportScreen/TopPanel/ScorePanel/pen/penscore  \"(3 - 4)\"\n", Host.Show());
        }

        // Injuries from the engine's table: with the match debug options' "Lots" every injury check of a foul is at
        // the worst severity; the saved injuries keep the players out for its days, and the club counts them.
        [Fact]
        public void InjuriesInTheMatchKeepThePlayersOut()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            Fixture own = game.GetNextFixture(clubID).fixture;
            SeController se = KickOff();
            se.debugForceInjuries = 2;
            SpeedThrough(se);

            Assert.NotEmpty(own.injury);
            foreach (Injury injury in own.injury)
            {
                Assert.Equal(5, se.sm.injuries.data[injury.type].severity);
                Assert.InRange(injury.length, 90, 270);
                Assert.True(Player.IsInjured(injury.playerid, game.CurrentDate));
            }
            Assert.True(Club.GetCurrentInjuryCount(clubID) >= own.injury.Count(i => Player.GetClubID(i.playerid) == clubID));
            // A long injury takes the club's player's fitness down to 50 or below.
            foreach (Injury injury in own.injury.Where(i => Player.GetClubID(i.playerid) == clubID))
                Assert.InRange(Player.GetStatus(injury.playerid).fitness, 0, 50);
        }

        // The debug tools' engine state: saved mid-match, restored after play has moved on (the same state again),
        // rolled back two seconds and played on to full time.
        [Fact]
        public void EngineStateSavedAndRestored()
        {
            short clubID = StartCareer();
            Fixture own = cyberio.Game.instance.GetNextFixture(clubID).fixture;
            SeController se = KickOff();
            Host.Wait(30f);
            cMatch saved = se.sm.match;
            float time = se.time;
            saved.saveStatetoDisc();
            int state = saved.engineState;
            float stateTime = saved.time;
            v3d ball = saved.ball.getPosition(time - saved.time);
            Host.Wait(30f);
            Assert.True(se.sm.match.time > time);

            se.sm.match.loadStateFromDisc();
            cMatch restored = se.sm.match;
            Assert.NotSame(saved, restored);
            Assert.Equal(time, se.time);
            Assert.Equal(stateTime, restored.time);
            Assert.Equal(state, restored.engineState);
            v3d ball2 = restored.ball.getPosition(time - restored.time);
            Assert.Equal(new[] { ball.vx, ball.vy, ball.vz }, new[] { ball2.vx, ball2.vy, ball2.vz });

            restored.debugBack(2f);
            Assert.Equal(time - 2f, se.time);
            Assert.True(se.sm.match.time <= se.time);
            SpeedThrough(se);
            Assert.Equal(se.sm.matchStats.teams["home"].score, own.score[0]);
            Assert.Equal(se.sm.matchStats.teams["away"].score, own.score[1]);
        }
    }
}
