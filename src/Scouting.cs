using System;
using System.Collections.Generic;

namespace cyberio
{
    public class Scouting
    {
        /// <summary>
        /// A new career starts with no scouts, assignments, scouted players or coach reports; the
        /// scouts come with the scouting screen (RefreshScouts).
        /// </summary>
        public static void Init()
        {
            Game.instance.g_Scouts = new Dictionary<int, Scout>();
            Game.instance.g_ScoutingSearch = new List<ScoutSearch>();
            Game.instance.g_PlayersScouted = new Dictionary<int, bool>();
            Game.instance.g_coachReports = new Dictionary<int, CoachReport>();
        }

        /// <summary>
        /// Daily scouting job (hour 8 of Game.Continue); true asks the loop to stop.
        /// </summary>
        public static bool Process()
        {
            throw new NotImplementedException();
        }

        public static void InitScoutScreen()
        {
            throw new NotImplementedException();
        }

        public static void RefreshScouts()
        {
            throw new NotImplementedException();
        }

        public static void RefreshScoutReports()
        {
            throw new NotImplementedException();
        }

        public static void ResetScouts(bool newGame)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Id of a scout without an assignment, or -1.
        /// </summary>
        public static int GetAvailableScoutId()
        {
            throw new NotImplementedException();
        }

        public static bool CreateScoutCountryReport(int scoutId, List<int> countries, bool[] scoutFor, List<int> positions, List<int> attributes)
        {
            throw new NotImplementedException();
        }

        public static bool CreateScoutPlayerReport(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void RecallScout(int scoutId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Finishes an assignment at once for credits.
        /// </summary>
        public static void BuyFinishReport(string searchid, int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetInstantReportCost()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Index in Game.g_ScoutingSearch of the assignment scouting the player, or -1.
        /// </summary>
        public static int IsPlayerBeingScouted(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The player's entry in the finished scout reports, or null.
        /// </summary>
        public static ScoutSearchPlayer FindPlayerReportWithinScoutReports(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Splits ScoutSearchPlayer.prediction into { rating description, potential description }.
        /// </summary>
        public static int[] DecodeRatingAndPotentialDescriptions(int prediction)
        {
            throw new NotImplementedException();
        }

        public static void SetScoutReportViewed(int reportIdx, bool viewed)
        {
            throw new NotImplementedException();
        }

        public static int GetNumScoutingBlobs()
        {
            throw new NotImplementedException();
        }

        public static int GetNumUnviewedCountryScoutReports()
        {
            throw new NotImplementedException();
        }

        public static int GetNumUnviewedPlayerScoutReports()
        {
            throw new NotImplementedException();
        }
    }
}
