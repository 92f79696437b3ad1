using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// The fixtures of the season (Season.Schedule), one FixtureSet per date.
    /// </summary>
    public class Schedule
    {
        public FixtureSetList schedule;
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

        public List<Fixture> GetAllPlayedFixturesForLeague(int leagueDataID)
        {
            throw new NotImplementedException();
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
