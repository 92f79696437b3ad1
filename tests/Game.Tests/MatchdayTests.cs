// A matchday through the top bar's Continue (UI.ContinueButtonClick → Game.Continue → Matchday), with the
// managed club's match skipped to the quick simulation; and the quick simulation's rules: the stronger
// side wins more often, a cup tie always has a winner. The match engine's matchday: its live events,
// views and ratings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MatchdayTests : EngineTest
    {
        static void NoErrors()
        {
            Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Select(e => string.Join("\n", e.Split('\n').Take(4))).Distinct()));
        }

        // The Continue on show: the top bar's, or that of a screen that hides the bar (a draw, the match report).
        static readonly string[] ContinueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn", "GameCanvas/matchReportScreen/TopPanel/ContinueBtn" };

        internal static void Continue()
        {
            string button = ContinueBtns.FirstOrDefault(Host.Shown);
            Assert.True(button != null, Host.Show());
            Click(button);
            for (int i = 0; i < 60 && EngineHost.Find(button) != null && !EngineHost.Find(button).GetComponent<UnityEngine.UI.Button>().interactable; i++) Host.Wait(0.5f);
        }

        [Fact]
        public void ContinuePlaysAMatchday()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            // The matchday type other than the match engine's: the managed club's match is simulated.
            game.ManagedClub[game.g_currUser].MatchdayType = 0;
            System.DateTime start = game.CurrentDate;

            // Matchdays until the club's first league match has been played.
            for (int matchday = 0; matchday < 4 && Club.GetNumberOfLeagueGamesPlayed(clubID) == 0; matchday++)
            {
                Fixture own = game.GetNextFixture(clubID).fixture;

                // Continue runs the days up to the kick-off of the club's fixture, with the preview in the inbox.
                for (int i = 0; i < 10 && game.g_matchday_flowpos == MatchDay.FLOW_POS_OFF; i++) Continue();
                NoErrors();
                Assert.Equal(own.Time, game.CurrentDate);
                Assert.True(game.CurrentDate > start);
                Assert.Equal(MatchDay.FLOW_POS_FIXTURES, game.g_matchday_flowpos);
                // The preview names the opponent, and the overview's inbox shows it.
                Message preview = game.ManagedClub[game.g_currUser].messages.Single(m => m.Type == MessageType.MATCH_PREVIEW);
                Assert.Contains(Club.GetName(own.clubid[own.clubid[0] == clubID ? 1 : 0]), preview.Text);
                Assert.Contains("/Text  \"" + preview.Text + "\"\n", Host.Show());

                // Preview, tactics, the day's fixtures, then the match and its report.
                Continue();
                Assert.True(Host.Shown("GameCanvas/matchPreviewScreen"));
                Continue();
                Continue();
                Continue();
                NoErrors();
                Assert.Equal(MatchDay.FLOW_POS_BRINGUPTODATE, game.g_matchday_flowpos);
                Assert.True(Host.Shown("GameCanvas/matchReportScreen"));
                Assert.NotEqual(0, own.possession[0]);
                Assert.DoesNotContain(game.ManagedClub[game.g_currUser].messages, m => m.Type == MessageType.MATCH_PREVIEW);

                // Every fixture due by the kick-off was played.
                List<Fixture> due = game.g_season.Schedule.schedule.List.Where(s => s.Date <= game.CurrentDate).SelectMany(s => s.Fixtures).ToList();
                Assert.All(due, f => Assert.NotEqual(0, f.possession[0]));

                // The report's Continue, the day's results, then time runs again.
                Continue();
                Continue();
                NoErrors();
                Assert.Equal(MatchDay.FLOW_POS_OFF, game.g_matchday_flowpos);
                Assert.True(game.CurrentDate > own.Time);
            }

            // The tables count the league fixtures played: the club's round, and the other leagues'.
            List<Fixture> league = game.g_season.Schedule.schedule.List.SelectMany(s => s.Fixtures)
                .Where(f => f.competitiontype == Constants.CONST_LTYPE_LEAGUE && f.possession[0] != 0).ToList();
            Assert.Equal(1, Club.GetNumberOfLeagueGamesPlayed(clubID));
            Assert.True(league.Count > 1);
            Assert.Equal(2 * league.Count, game.g_season.Leagues.Sum(l => l.GamesPld.Take(l.NumClubs).Sum(g => g)));
        }

        [Fact]
        public void QuickSimulationFavoursTheStrongerSideAndSettlesCupTies()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            // Two other clubs of the managed club's league, the weakest and the strongest.
            List<short> clubs = game.g_LeagueData[Club.GetLeagueDataId(clubID)].ClubIDs.Where(c => c != clubID).OrderBy(Team.GetStrength).ToList();
            short weak = clubs.First(), strong = clubs.Last();
            Assert.True(Team.GetStrength(strong) > Team.GetStrength(weak) + 60);

            // Sixty seeded matches, the strong side at home in half of them.
            game.Random.SetSeed(1234);
            int[] wins = new int[2];
            for (int i = 0; i < 60; i++)
            {
                Fixture fixture = new Fixture();
                fixture.Time = game.CurrentDate.AddDays(i);
                fixture.clubid[0] = i % 2 == 0 ? strong : weak;
                fixture.clubid[1] = i % 2 == 0 ? weak : strong;
                fixture.competitiontype = Constants.CONST_LTYPE_LEAGUE;
                fixture.countryid = Club.GetAssociationID(strong);
                cyberio.Game.PreFixture(fixture, fixture.Time);
                EngineQuick.PlayFixture(fixture);

                // A played fixture: both sides have the ball, the goals have scorers of the sides.
                Assert.True(fixture.possession[0] > 0 && fixture.possession[1] > 0);
                Assert.Equal(fixture.score[0] + fixture.score[1], fixture.goal.Count);
                Assert.All(fixture.goal, g => Assert.Contains(Player.GetClubID(g.playerid), fixture.clubid));
                int strongSide = fixture.clubid[0] == strong ? 0 : 1;
                if (fixture.score[strongSide] > fixture.score[1 - strongSide]) wins[0]++;
                else if (fixture.score[strongSide] < fixture.score[1 - strongSide]) wins[1]++;
            }
            Assert.True(2 * wins[0] > 3 * wins[1], "strong " + wins[0] + ", weak " + wins[1]);

            // A cup tie always has a winner: a level score goes to a shoot-out that one side wins.
            short a = clubs[clubs.Count / 2], b = clubs[clubs.Count / 2 + 1];
            int shootOuts = 0;
            for (int i = 0; i < 30; i++)
            {
                Fixture tie = new Fixture();
                tie.Time = game.CurrentDate.AddDays(i);
                tie.clubid[0] = a;
                tie.clubid[1] = b;
                tie.competitiontype = Constants.CONST_LTYPE_CUP;
                tie.countryid = Club.GetAssociationID(a);
                tie.stadiumid = Club.GetStadiumDataID(a);
                cyberio.Game.PreFixture(tie, tie.Time);
                EngineQuick.PlayFixture(tie);
                if (tie.score[0] == tie.score[1])
                {
                    shootOuts++;
                    Assert.NotEqual(tie.pen[0], tie.pen[1]);
                }
                else
                {
                    Assert.Equal(-2, tie.pen[0] + tie.pen[1]);
                }
            }
            Assert.True(shootOuts > 0);
            NoErrors();
        }

        [Fact]
        public void EngineMatchListsItsEventsAndRatesThePlayersFromTheirPlay()
        {
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            Fixture own = game.GetNextFixture(clubID).fixture;
            game.Random.SetSeed(4);    // a match whose scorer scores again after another's goal
            for (int i = 0; i < 20 && SeController.instance == null; i++) Continue();
            for (int i = 0; i < 10 && SeController.instance.sm == null; i++) Host.Wait(0.5f);
            SeController se = SeController.instance;
            cMatch match = se.sm.match;
            const string Overlay = "OverlayCanvasMatch/MatchOverlay/";

            // The match view's 2D toggle switches to the 2D camera, 3D back to the TV camera.
            Click(Overlay + "MatchDayTopPanel/MatchControls/Controls");
            Click("OverlayCanvasMatch/MatchControls/Panel/Contents/MatchView/Buttons/2D");
            Assert.Equal(CameraTypes.TWO_D, MatchCameraController.instance.currentCamType);
            Click("OverlayCanvasMatch/MatchControls/Panel/Contents/MatchView/Buttons/3D");
            Assert.Equal(CameraTypes.TV_CAM, MatchCameraController.instance.currentCamType);
            Click(Overlay + "MatchDayTopPanel/MatchControls/Controls");

            // The match, fast, on the overview, to the last minutes; then the live list holds a row per goal and one
            // per booked or sent off player, each of the player that the engine's record (the report's source) names.
            Click(Overlay + "SideBarMatch/Menu/Panel/Overview");
            se.debugGameSpeed = 40;
            for (int i = 0; i < 400 && !(match.periodStart > 0 && match.time - match.periodStart > 40 * 60); i++)
            {
                if (se.tacticsOpen) Click(Overlay + "MatchDayTopPanel/TacticsControls/ConfirmBtn");    // half time, a sending off
                Host.Wait(1f);
            }
            NoErrors();
            string[] sides = { "home", "away" };
            for (int s = 0; s < 2; s++)
            {
                cTeamStats ts = se.sm.matchStats.teams[sides[s]];
                Func<int, string> name = id => Player.GetShortName(match.teams[sides[s]].teamInfo.players[id].id);
                List<string> events = ts.scorerIDs.SelectMany(id => ts.scorerInfo[id].Select(g => "goal" + id + " " + name(id)))
                    .Concat(ts.ycIDs.Select(id => "yellow" + id + " " + name(id))).Concat(ts.rcIDs.Select(id => "red" + id + " " + name(id))).ToList();
                Transform rows = EngineHost.Find("OverlayCanvasMatch/OverviewMode/Goalscorers/ScrollView" + (s == 0 ? "Home/HomeScorers" : "Away/AwayScorers")).transform;
                List<string> live = rows.Cast<Transform>().Where(r => r.name != "Scorer1")
                    .Select(r => r.name + " " + Regex.Match(r.Find("Player").GetComponent<UnityEngine.UI.Text>().text, @"^(.*?) \d").Groups[1].Value).ToList();
                Assert.Equal(events.OrderBy(e => e), live.OrderBy(e => e));
            }

            // The Players view shows the engine's ratings.
            Click(Overlay + "SideBarMatch/Menu/Panel/PlayerStats");
            cPlayerStats[] rated = se.sm.matchStats.teams["home"].playerStats;
            for (int i = 1; i <= 11; i++)
                Assert.Contains("/HomePlayers/Player " + i + "/Rating  \"" + rated[i].perf + "\"", Host.Show());

            // Full time: the report's ratings are the engine's, they differ with the play, and the man of the match
            // is the best rated of those who played half an hour.
            se.debugSpeedThrough = true;
            for (int i = 0; i < 60 && !Host.Shown("GameCanvas/matchReportScreen"); i++) Host.Wait(0.5f);
            NoErrors();
            int side = own.clubid[0] == clubID ? 0 : 1;
            byte[] performance = side == 0 ? own.tm1_performance : own.tm2_performance;
            Assert.Equal(11, Enumerable.Range(1, 11).Count(i => performance[i - 1] == (byte)se.sm.matchStats.teams[sides[side]].playerStats[i].perf));
            Assert.True(performance.Take(11).Distinct().Count() > 2, string.Join(" ", performance));
            List<int> played = new List<int>();
            for (int i = 0; i < own.tm1_playerid.Length; i++)
            {
                if (own.tm1_timefinished[i] - own.tm1_timestarted[i] >= 30) played.Add(own.tm1_performance[i]);
                if (own.tm2_timefinished[i] - own.tm2_timestarted[i] >= 30) played.Add(own.tm2_performance[i]);
            }
            int mom = Array.IndexOf(own.tm1_playerid, own.manofmatch);
            Assert.Equal(played.Max(), mom >= 0 ? own.tm1_performance[mom] : own.tm2_performance[Array.IndexOf(own.tm2_playerid, own.manofmatch)]);
        }
    }
}
