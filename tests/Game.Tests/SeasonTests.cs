// The season that a new career makes (Season.Init through Game.Init) and the league table order
// (Helpers.calculateTableEntries, League.SortLeagueTables), on a career started through ClubPickerScreen.PickClub.
using System;
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SeasonTests : EngineTest
    {
        const string CountryPicker = "GameCanvas/countryPickerScreen/";

        // Ticks the first countries of the list, confirms, and takes control of the club the picker shows.
        static short StartCareer(int countries)
        {
            Click(StartScreen + "ClubCareerBackGround/Grid/NewGameBtn");
            for (int i = 0; i < countries; i++)
                Click(CountryPicker + "CountryList/ScrollView/CountryListPanel/CountryBox" + i);
            Assert.Contains(CountryPicker + "CountryList/Heading/Text  \"Select up to 4 countries to play with - [" + countries + " / 4]\"\n", Host.Show());
            Click(CountryPicker + "ConfirmBtn");
            Host.Wait(1f);
            short clubID = ClubPickerScreen.getPickedClubID();
            UI ui = UI.GetInstance();
            EngineHost.Run(() => ui.StartCoroutine(ui.clubPickerScreen.PickClub(clubID)));
            for (int i = 0; i < 120 && !Host.Shown("GameCanvas/overviewScreen/OverviewContainer2/Position"); i++) Host.Wait(0.5f);
            Assert.Empty(Host.Errors);
            return clubID;
        }

        static List<Fixture> AllFixtures()
        {
            return cyberio.Game.instance.g_season.Schedule.schedule.List.SelectMany(s => s.Fixtures).ToList();
        }

        // One kick-off time to a fixture set, the sets in date order, no club twice on a day, and in each league of
        // the association every club meets every other NumRounds times, home and away in turn.
        static void AssertSeasonRules(int associd)
        {
            List<FixtureSet> sets = cyberio.Game.instance.g_season.Schedule.schedule.List;
            for (int i = 0; i < sets.Count; i++)
            {
                Assert.True(i == 0 || sets[i - 1].Date < sets[i].Date, "fixture sets out of date order at " + i);
                Assert.All(sets[i].Fixtures, f => Assert.Equal(sets[i].Date, f.Time));
            }
            var days = AllFixtures().SelectMany(f => f.clubid.Select(c => new { c, day = f.Time.Date })).ToList();
            Assert.Equal(days.Count, days.Distinct().Count());

            foreach (League league in cyberio.Game.instance.g_season.Leagues.Where(l => l.AssocID == associd))
            {
                int rounds = cyberio.Game.instance.g_LeagueData[league.LeagueDataID].NumRounds;
                List<Fixture> fixtures = AllFixtures().Where(f => f.competitiontype == Constants.CONST_LTYPE_LEAGUE && f.competitionid == league.LeagueDataID).ToList();
                Assert.Equal(league.NumClubs * (league.NumClubs - 1) * rounds / 2, fixtures.Count);
                foreach (short a in league.ClubID)
                    foreach (short b in league.ClubID.Where(b => b > a))
                    {
                        int home = fixtures.Count(f => f.clubid[0] == a && f.clubid[1] == b);
                        int away = fixtures.Count(f => f.clubid[0] == b && f.clubid[1] == a);
                        Assert.Equal(rounds, home + away);
                        Assert.InRange(home - away, -1, 1);
                    }
            }
        }

        [Fact]
        public void NewCareerMakesAFullSeason()
        {
            short clubID = StartCareer(2);
            cyberio.Game game = cyberio.Game.instance;
            Season season = game.g_season;
            Assert.Equal(game.ChosenCountries.OrderBy(c => c), season.Leagues.Select(l => (int)l.AssocID).Distinct().OrderBy(c => c));
            foreach (int associd in game.ChosenCountries)
                AssertSeasonRules(associd);

            // The managed club's next fixture is its earliest one from now.
            Fixture earliest = AllFixtures().Where(f => Fixture.IsFixtureForClub(f, clubID) && f.Time >= game.CurrentDate).OrderBy(f => f.Time).First();
            Assert.Same(earliest, game.GetNextFixture(clubID).fixture);
        }

        [Fact]
        public void NextSeasonDropsTheLastAndFitsItsMonths()
        {
            short clubID = StartCareer(2);
            cyberio.Game game = cyberio.Game.instance;
            Season season = game.g_season;
            Fixture next = game.GetNextFixture(clubID).fixture;

            // The other association's next season, a year on, in a season that ends in September: its 10 Saturdays
            // hold 10 of the 18 rounds of each league and the other 8 go midweek, all before October. Its last
            // season's fixtures go, and the Shield pairs the top two of its last top-division table.
            int other = game.ChosenCountries.First(a => a != Club.GetAssociationID(clubID));
            League top = season.Leagues.Single(l => l.AssocID == other && l.Division == 1);
            short[] shield = { top.ClubID[top.ClubIX[0]], top.ClubID[top.ClubIX[1]] };
            DateTime start = Association.GetFirstSeasonDetails(other).StartDate.AddDays(364);
            foreach (LeagueData leagueData in game.g_LeagueData.Values.Where(l => l.AssociationID == other))
                leagueData.SeasonOneEnd = 9;
            Season.Init("next", season, other, start, false);

            AssertSeasonRules(other);
            Assert.Contains(AllFixtures(), f => f.countryid == other && f.Time.DayOfWeek == DayOfWeek.Wednesday);
            Fixture shieldFixture = AllFixtures().Single(f => f.countryid == other && f.competitiontype == Constants.CONST_LTYPE_CUP);
            Assert.Equal(shield, shieldFixture.clubid);
            Assert.Same(next, game.GetNextFixture(clubID).fixture);
            Assert.All(AllFixtures().Where(f => f.countryid == other), f => Assert.InRange(f.Time, start, new DateTime(start.Year, 10, 1)));
        }

        [Fact]
        public void LeagueTableRanksByPointsGoalDifferenceGoalsThenName()
        {
            short clubID = StartCareer(1);
            cyberio.Game game = cyberio.Game.instance;
            League league = Helpers.GetLeagueFromSeason(Club.GetLeagueDataId(clubID));
            Func<List<short>> table = () => league.ClubIX.Take(league.NumClubs).Select(ix => league.ClubID[ix]).ToList();

            // Nothing played: the table is in name order.
            Assert.Equal(league.ClubID.OrderBy(Club.GetName, StringComparer.CurrentCulture), table());

            // The first round played: a 3-0, a 1-0, draws 2-2, 1-1 and 0-0. Replaying twice counts each game once.
            byte[][] scores = { new byte[] { 3, 0 }, new byte[] { 0, 1 }, new byte[] { 2, 2 }, new byte[] { 1, 1 }, new byte[] { 0, 0 } };
            List<Fixture> round = game.g_season.Schedule.schedule.List.Select(s => s.Fixtures.Where(f => f.competitiontype == Constants.CONST_LTYPE_LEAGUE && f.competitionid == league.LeagueDataID).ToList())
                .First(fs => fs.Count > 0);
            Assert.Equal(league.NumClubs / 2, round.Count);
            for (int i = 0; i < round.Count; i++)
            {
                round[i].score = scores[i % scores.Length];
                round[i].possession = new byte[] { 50, 50 };
            }
            Helpers.calculateTableEntries();
            Helpers.calculateTableEntries();

            Func<short, int[]> result = c => round.Where(f => Fixture.IsFixtureForClub(f, c))
                .Select(f => f.clubid[0] == c ? new[] { f.score[0], f.score[1] } : new[] { f.score[1], f.score[0] })
                .Select(s => new[] { s[0] > s[1] ? 3 : s[0] == s[1] ? 1 : 0, s[0] - s[1], s[0] }).Single();
            List<short> expected = league.ClubID.OrderByDescending(c => result(c)[0]).ThenByDescending(c => result(c)[1])
                .ThenByDescending(c => result(c)[2]).ThenBy(Club.GetName, StringComparer.CurrentCulture).ToList();
            Assert.Equal(expected, table());
            Assert.All(Enumerable.Range(0, league.NumClubs), i => Assert.Equal(1, league.GamesPld[i]));
            Assert.Equal(expected.IndexOf(clubID) + 1, Club.GetLeaguePosition(clubID));
        }

        // Runs the calendar hour by hour up to the given time, making the calls that Game.Continue makes at each hour:
        // Matchday.Process at the fixture hours (the quick simulation of the fixtures due, the season's end once an
        // association's last league fixture is played), where the managed club's own match is simulated at once and
        // the others of its kick-off are played in the next hour; the cup draws at 12 on Sundays and Thursdays, the continental draws at 20,
        // the new season at 1 on the 1st.
        static void PlayUntil(DateTime end)
        {
            cyberio.Game game = cyberio.Game.instance;
            Season season = game.g_season;
            while (game.CurrentDate < end)
            {
                game.CurrentDate = game.CurrentDate.AddHours(1);
                DateTime now = game.CurrentDate;
                if (Array.IndexOf(Constants.CONST_FIXTURE_HOURS, (byte)now.Hour) != -1 && Matchday.Process())
                {
                    Fixture own = game.g_matchday_nextfix;
                    cyberio.Game.PreFixture(own, own.Time);
                    EngineQuick.PlayFixture(own);
                    cyberio.Game.PostFixture(own, own.Time);
                    game.timeLocked = false;
                }
                if (now.Hour == 1 && now.Day == 1)
                    game.BringSeasonsUpToDate();
                if (now.Hour == 12)
                    foreach (Cup cup in season.Cups.Where(c => c.DrawIsDue && (c.CompetitionID == 0 && now.DayOfWeek == DayOfWeek.Sunday || c.CompetitionID == 1 && now.DayOfWeek == DayOfWeek.Thursday)))
                        Cup.DrawNextRound(cup.AssocID, season, cup);
                if (now.Hour == 20)
                    foreach (ContinentalComp c in game.g_continentalCompetitions.Values)
                    {
                        if (c.Status == ContinentalCompStatus.NotInitialised) c.Init(season.SeasonID);
                        else if (c.Status == ContinentalCompStatus.GroupStageComplete) ContinentalComp.DrawCupFromGroups(c.competitionid);
                        else if (c.Status == ContinentalCompStatus.AwaitingCupDraw) ContinentalComp.DrawNextRound(c.competitionid, season.SeasonID, c.CurrentCupTurnID);
                    }
            }
        }

        [Fact]
        public void SeasonEndPromotesRelegatesCrownsCupWinnersAndSchedulesTheNext()
        {
            short clubID = StartCareer(1);
            cyberio.Game game = cyberio.Game.instance;
            int associd = Club.GetAssociationID(clubID);
            List<LeagueData> divisions = game.g_LeagueData.Values.Where(l => l.AssociationID == associd).OrderBy(l => l.Division).ToList();
            string seasonID = game.g_association[associd].CurrentSeason;

            // The last day of the season: every league, cup and continental game is played.
            PlayUntil(new DateTime(2019, 6, 30, 23, 0, 0));
            Assert.DoesNotContain(AllFixtures(), f => f.possession[0] == 0);
            Assert.Contains(associd, game.g_season.CountriesBetweenSeasons);
            Func<int, List<short>> table = leagueID =>
            {
                League league = Helpers.GetLeagueFromSeason(leagueID);
                return league.ClubIX.Select(ix => league.ClubID[ix]).ToList();
            };
            List<short> top = table(divisions[0].LeagueID), second = table(divisions[1].LeagueID);
            List<short> relegated = top.Skip(top.Count - divisions[0].NumRelegated).ToList();
            List<short> promoted = second.Take(divisions[1].NumPromoted).ToList();
            Assert.Equal(top[0], divisions[0].Honours[2019]);

            // Each knockout cup and the continental competition ends with one club left, the winner of its final.
            foreach (Cup cup in game.g_season.Cups.Where(c => c.AssocID == associd).Append(game.g_continentalCompetitions[0].cup))
            {
                Fixture final = cup.Turn.Last().Fixture.Single();
                Assert.Equal(final.clubid[final.score[0] + final.pen[0] >= final.score[1] + final.pen[1] ? 0 : 1], Assert.Single(cup.InCup));
            }
            Assert.Equal(game.g_continentalCompetitions[0].cup.InCup[0], game.g_continental_seasonlog[0][seasonID]);

            // The 1st of July: the next season, with the relegated clubs down and the promoted up.
            PlayUntil(new DateTime(2019, 7, 1, 1, 0, 0));
            Assert.Equal("2019/2020", game.g_association[associd].CurrentSeason);
            Assert.Equal("2019/2020", game.g_continentalCompetitions[0].SeasonID);
            Assert.Equal(ContinentalCompStatus.GroupStage, game.g_continentalCompetitions[0].Status);
            // Its entrants from the association are the top of the last top-division table.
            int places = game.g_continentalCompetitions[0].associations.Single(a => a.associd == associd).minteams;
            Assert.Equal(top.Take(places).OrderBy(c => c), game.g_continentalCompetitions[0].clubs.Where(c => Club.GetAssociationID(c) == associd).OrderBy(c => c));
            Assert.DoesNotContain(associd, game.g_season.CountriesBetweenSeasons);
            Assert.All(promoted, c => Assert.Equal(divisions[0].LeagueID, Club.GetLeagueDataId(c)));
            Assert.All(relegated, c => Assert.Equal(divisions[1].LeagueID, Club.GetLeagueDataId(c)));
            Assert.Equal(top.Except(relegated).Concat(promoted).OrderBy(c => c), divisions[0].ClubIDs.OrderBy(c => c));
            AssertSeasonRules(associd);
            DateTime start = Association.GetSeasonStartDate(associd, "2019/2020");
            Assert.All(AllFixtures().Where(f => f.countryid == associd && f.competitiontype != Constants.CONST_LTYPE_CONTINENTAL), f => Assert.True(f.Time >= start));
            Assert.NotNull(game.GetNextFixture(clubID));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void CompetitionScreensShowThePlayedMatchdays()
        {
            short clubID = StartCareer(1);
            cyberio.Game game = cyberio.Game.instance;
            Fixture first = AllFixtures().First(f => f.competitiontype == Constants.CONST_LTYPE_LEAGUE && Fixture.IsFixtureForClub(f, clubID));
            PlayUntil(first.Time.AddHours(1));
            Assert.NotEqual(0, first.possession[0]);

            // Competitions: the club's league table, each club with its game played.
            Click("OverlayCanvas/SideBar/Menu/Panel/Competitions");
            string table = Host.Show();
            Assert.Contains("GameCanvas/leagueTablesScreen/Table/Row" + Club.GetLeaguePosition(clubID) + "/ClubName  \"" + Club.GetName(clubID) + "\"\n", table);
            Assert.Equal(10, table.Split('\n').Count(l => l.EndsWith("/Played  \"1\"") && l.Contains("leagueTablesScreen")));

            // Results: the league's latest kick-off, the club's game with its score.
            Click("GameCanvas/leagueTablesScreen/ResultsBtn");
            string results = Host.Show();
            Assert.Contains("GameCanvas/matchdayResultsFixturesScreen/Date  \"" + first.Time.ToString("ddd dd MMM yyyy HH:mm") + "\"\n", results);
            Assert.Contains("/HomeTeam  \"" + Club.GetName(first.clubid[0]) + "\"\n", results);
            Assert.Contains("/Score  \"" + first.score[0] + " - " + first.score[1] + "\"\n", results);

            // The cup: its first round drawn, with the ties' clubs.
            Click("OverlayCanvas/SideBar/Menu/Panel/Competitions");
            Click("OverlayCanvas/SideBar/CompetitionTabs/Cup0");
            Cup cup = game.g_season.Cups.Single(c => c.CompetitionID == 0 && c.AssocID == Club.GetAssociationID(clubID));
            Assert.Contains("GameCanvas/cupScreen/Rounds/Round1/Tie1/HomeTeam  \"" + Club.GetName(cup.Turn[0].Fixture[0].clubid[0]) + "\"\n", Host.Show());
            Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
        }
    }
}
