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

        public void BringUpToDate()
        {
            throw new NotImplementedException();
        }

        public void RemoveUnplayedCupGames()
        {
            throw new NotImplementedException();
        }

        public DateTime GetLastMatchDateForCountry(int associd)
        {
            throw new NotImplementedException();
        }

        public List<FixtureSet> GetFixtureSetsInDateRange(DateTime from, DateTime to)
        {
            throw new NotImplementedException();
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

        public List<Fixture> GetPromotionPlayoffPlayedLegs(int competitionid, short clubid)
        {
            throw new NotImplementedException();
        }

        public List<Fixture> GetRelegationPlayoffPlayedLegs(int competitionid, short clubid)
        {
            throw new NotImplementedException();
        }

        public List<Fixture> GetPromotionPlayoffUnplayedFixtures(int competitionid)
        {
            throw new NotImplementedException();
        }

        public List<Fixture> GetAllPromotionPlayoffUnplayedFixtures(int competitionid)
        {
            throw new NotImplementedException();
        }

        public List<Fixture> GetRelegationPlayoffUnplayedFixtures(int competitionid)
        {
            throw new NotImplementedException();
        }
    }
}
