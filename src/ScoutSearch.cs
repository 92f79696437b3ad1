using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A scout assignment (Game.g_ScoutingSearch).
    /// </summary>
    public class ScoutSearch
    {
        public string searchid;
        /// <summary>
        /// Key of the scout in Game.g_Scouts.
        /// </summary>
        public int staffid;
        /// <summary>
        /// A ScoutAssignmentTypes value.
        /// </summary>
        public int type;
        /// <summary>
        /// Country ids for a country assignment; the scouted player first for a player assignment.
        /// </summary>
        public List<int> id;
        /// <summary>
        /// One flag per squad status (Helpers.GetScoutForString index).
        /// </summary>
        public bool[] scoutfor;
        /// <summary>
        /// Position bits.
        /// </summary>
        public int positions;
        public int[] attributes;
        public DateTime datestart;
        /// <summary>
        /// DateTime.MaxValue while the assignment is running (ScoutScreen).
        /// </summary>
        public DateTime dateend;
        public List<ScoutSearchPlayer> results;
        /// <summary>
        /// The finished report has been looked at (Scouting.SetScoutReportViewed).
        /// </summary>
        public bool viewed;
    }
}
