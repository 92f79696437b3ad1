using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// The fixtures of the season (Season.Schedule), one FixtureSet per date.
    /// </summary>
    public class Schedule
    {
        public FixtureSetList schedule = new FixtureSetList();
        /// <summary>
        /// Date from which BringUpToDate fills the schedule; DateTime.MinValue makes it start over.
        /// </summary>
        public DateTime UnplayedScheduleDate;

        /// <summary>
        /// Glues the drawn fixtures of the cups' rounds (Cup.Turn of the domestic cups and of the
        /// continental competitions, and the latter's group matchdays) that are not in the schedule yet onto it, from
        /// UnplayedScheduleDate on, and moves that date to now.
        /// </summary>
        public void BringUpToDate()
        {
            Game game = Game.instance;
            List<Turn> turns = new List<Turn>();
            foreach (Cup cup in game.g_season.Cups)
            {
                turns.AddRange(cup.Turn);
            }
            foreach (ContinentalComp comp in game.g_continentalCompetitions.Values)
            {
                turns.AddRange(comp.qualifiers.Turn);
                turns.AddRange(comp.groupMatchdays);
                turns.AddRange(comp.cup.Turn);
            }

            HashSet<Fixture> scheduled = new HashSet<Fixture>();
            foreach (FixtureSet fixtureSet in schedule.List)
            {
                scheduled.UnionWith(fixtureSet.Fixtures);
            }
            foreach (Turn turn in turns)
            {
                foreach (Fixture fixture in turn.Fixture)
                {
                    if (fixture.Time >= UnplayedScheduleDate && !scheduled.Contains(fixture))
                    {
                        Season.AddFixture(this, fixture);
                    }
                }
            }
            UnplayedScheduleDate = game.CurrentDate;
        }

        /// <summary>
        /// Takes the unplayed domestic cup and continental fixtures off the schedule (a loaded
        /// game puts back those of the cups' rounds with RefreshScheduleAfterGameLoad).
        /// </summary>
        public void RemoveUnplayedCupGames()
        {
            foreach (FixtureSet fixtureSet in schedule.List)
            {
                fixtureSet.Fixtures.RemoveAll(f => f.possession[0] == 0 && (f.competitiontype == Constants.CONST_LTYPE_CUP || f.competitiontype == Constants.CONST_LTYPE_CONTINENTAL));
            }
            schedule.List.RemoveAll(s => s.Fixtures.Count == 0);
        }

        /// <summary>
        /// The kick-off time of the association's last league fixture of the season, or
        /// DateTime.MinValue when it has none.
        /// </summary>
        public DateTime GetLastMatchDateForCountry(int associd)
        {
            for (int i = schedule.List.Count - 1; i >= 0; i--)
            {
                if (schedule.List[i].Fixtures.Exists(f => f.countryid == associd && f.competitiontype == Constants.CONST_LTYPE_LEAGUE))
                {
                    return schedule.List[i].Date;
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// The fixture sets from one date up to another, both included.
        /// </summary>
        public List<FixtureSet> GetFixtureSetsInDateRange(DateTime from, DateTime to)
        {
            return schedule.List.FindAll(s => s.Date >= from && s.Date <= to);
        }

        /// <summary>
        /// The league fixtures of the league in date order that have been played (possession[0] is
        /// 0 until a fixture is played).
        /// </summary>
        public List<Fixture> GetAllPlayedFixturesForLeague(int leagueDataID)
        {
            List<Fixture> fixtures = new List<Fixture>();
            foreach (FixtureSet fixtureSet in schedule.List)
            {
                foreach (Fixture fixture in fixtureSet.Fixtures)
                {
                    if (fixture.competitiontype == Constants.CONST_LTYPE_LEAGUE && fixture.competitionid == leagueDataID && fixture.possession[0] != 0)
                    {
                        fixtures.Add(fixture);
                    }
                }
            }
            return fixtures;
        }

        /// <summary>
        /// The promotion play-off legs of the league (competition id) that the club has played.
        /// </summary>
        public List<Fixture> GetPromotionPlayoffPlayedLegs(int competitionid, short clubid)
        {
            return GetPlayoffFixtures(Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI, competitionid, f => f.possession[0] != 0 && Fixture.IsFixtureForClub(f, clubid));
        }

        public List<Fixture> GetRelegationPlayoffPlayedLegs(int competitionid, short clubid)
        {
            return GetPlayoffFixtures(Constants.CONST_LTYPE_RELEGATION_PLAYOFF_SEMI, competitionid, f => f.possession[0] != 0 && Fixture.IsFixtureForClub(f, clubid));
        }

        /// <summary>
        /// The league's promotion play-off fixtures still to play from now on, in date order (the
        /// final, whose clubs the semi-finals fill, last).
        /// </summary>
        public List<Fixture> GetPromotionPlayoffUnplayedFixtures(int competitionid)
        {
            DateTime now = Game.instance.CurrentDate;
            return GetPlayoffFixtures(Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI, competitionid, f => f.possession[0] == 0 && f.Time >= now);
        }

        /// <summary>
        /// All of the league's unplayed promotion play-off fixtures, whatever their date (the
        /// health check after loading a game replays what was missed).
        /// </summary>
        public List<Fixture> GetAllPromotionPlayoffUnplayedFixtures(int competitionid)
        {
            return GetPlayoffFixtures(Constants.CONST_LTYPE_PROMOTION_PLAYOFF_SEMI, competitionid, f => f.possession[0] == 0);
        }

        public List<Fixture> GetRelegationPlayoffUnplayedFixtures(int competitionid)
        {
            return GetPlayoffFixtures(Constants.CONST_LTYPE_RELEGATION_PLAYOFF_SEMI, competitionid, f => f.possession[0] == 0);
        }

        List<Fixture> GetPlayoffFixtures(int competitiontype, int competitionid, Predicate<Fixture> match)
        {
            List<Fixture> fixtures = new List<Fixture>();
            foreach (FixtureSet fixtureSet in schedule.List)
            {
                foreach (Fixture fixture in fixtureSet.Fixtures)
                {
                    if (fixture.competitiontype == competitiontype && fixture.competitionid == competitionid && match(fixture))
                    {
                        fixtures.Add(fixture);
                    }
                }
            }
            return fixtures;
        }
    }
}
