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
    }
}
