// A matchday through the top bar's Continue (UI.ContinueButtonClick → Game.Continue → Matchday), with the
// managed club's match skipped to the quick simulation; and the quick simulation's rules: the stronger
// side wins more often, a cup tie always has a winner.
using System.Collections.Generic;
using System.Linq;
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

        static void Continue()
        {
            string button = ContinueBtns.FirstOrDefault(Host.Shown);
            Assert.True(button != null, Host.Show());
            Click(button);
            for (int i = 0; i < 60 && !EngineHost.Find(button).GetComponent<UnityEngine.UI.Button>().interactable; i++) Host.Wait(0.5f);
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
    }
}
