using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// The running season of all chosen associations (Game.g_season).
    /// </summary>
    public class Season
    {
        public string SeasonID;
        public List<League> Leagues;
        public List<Cup> Cups;
        public Schedule Schedule;
        /// <summary>
        /// Association ids whose season has ended and whose next season has not begun.
        /// </summary>
        public List<int> CountriesBetweenSeasons;

        /// <summary>
        /// Sets up the season seasonID of an association in the given season object.
        /// </summary>
        public static void Init(string seasonID, Season season, int associd, DateTime startDate, bool firstSeason)
        {
            throw new NotImplementedException();
        }

        public static void processNewSeasonManagedClub(string seasonID, Season season, int associd, DateTime startDate)
        {
            throw new NotImplementedException();
        }

        public static string GetNextSeasonID(string seasonID)
        {
            throw new NotImplementedException();
        }

        public static FixtureSet FindFixturesForDate(FixtureSetList schedule, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static void ProcessEndOfSeason(int associd)
        {
            throw new NotImplementedException();
        }

        public static void ProcessLeaguePlayoffs(int associd, bool force)
        {
            throw new NotImplementedException();
        }

        public static bool SeasonLogExists(int associd, string seasonID)
        {
            throw new NotImplementedException();
        }

        public static SeasonLog CreateOrGetSeasonLog(int associd, string seasonID)
        {
            throw new NotImplementedException();
        }

        public static void ProcessSeasonLog(int associd, SeasonLog seasonLog)
        {
            throw new NotImplementedException();
        }
    }
}
