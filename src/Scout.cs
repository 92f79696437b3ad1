using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A scout of the managed club (Game.g_Scouts, keyed by staff id). An id of -1 stands for the
    /// coaching staff that write coach reports.
    /// </summary>
    public class Scout
    {
        public int id;

        public Scout(int id)
        {
            this.id = id;
        }

        public string GetName()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Index of the scout's running assignment in Game.g_ScoutingSearch, or -1.
        /// </summary>
        public int GetCurrentAssignmentIndex()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Days an assignment of the given type takes this scout.
        /// </summary>
        public int GetAssignmentDuration(ScoutAssignmentTypes type)
        {
            throw new NotImplementedException();
        }

        public int[] GetAvailableSearchContinents()
        {
            throw new NotImplementedException();
        }

        public int GetAvailableNumSearchableCountries()
        {
            throw new NotImplementedException();
        }

        public int GetAvailableNumSearchableRoles()
        {
            throw new NotImplementedException();
        }

        public int GetAvailableNumSearchablePositions()
        {
            throw new NotImplementedException();
        }

        public int GetAvailableNumSearchableAttributes()
        {
            throw new NotImplementedException();
        }

        public int GetNumberOfActiveCoachAssignments()
        {
            throw new NotImplementedException();
        }

        public ScoutSearchPlayer ProcessCoachAssignment(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void DeleteCoachReports()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Index of the assignment with the given searchid in Game.g_ScoutingSearch, or -1.
        /// </summary>
        public static int FindScoutReportById(string searchid)
        {
            return Game.instance.g_ScoutingSearch.FindIndex(s => s.searchid == searchid);
        }

        /// <summary>
        /// Level of an estimate within the range min..max (ScoutScreen.TestPlayerReport).
        /// </summary>
        public static int GetPlayerRatingRelativeStrength(int estimate, int min, int max)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Days the scout needs for an assignment over the given ids (countries or a player).
        /// </summary>
        public static float GetTotalAssignmentDuration(int scoutId, IList<int> ids, ScoutAssignmentTypes type)
        {
            throw new NotImplementedException();
        }
    }
}
