using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
    /// <summary>
    /// A scout of the managed club (Game.g_Scouts, keyed by staff id). An id of -1 stands for the
    /// coaching staff that write coach reports.
    /// </summary>
    public class Scout
    {
        public int id;

        // Days of an assignment before the scouting facilities speed it up: a country, each
        // country after the first, a single player.
        const int COUNTRY_ASSIGNMENT_DAYS = 21;
        const int EXTRA_COUNTRY_DAYS = 3;
        const int PLAYER_ASSIGNMENT_DAYS = 7;

        public Scout(int id)
        {
            this.id = id;
        }

        public string GetName()
        {
            return Staff.GetName(id);
        }

        /// <summary>
        /// Index of the scout's running assignment in Game.g_ScoutingSearch, or -1.
        /// </summary>
        public int GetCurrentAssignmentIndex()
        {
            return Game.instance.g_ScoutingSearch.FindIndex(s => s.staffid == id && s.dateend == DateTime.MaxValue);
        }

        /// <summary>
        /// Days an assignment of the given type takes this scout.
        /// </summary>
        public int GetAssignmentDuration(ScoutAssignmentTypes type)
        {
            int speed = Facilities.GetFacilityLevel(Facilities.SCOUT_SPEED);
            if (type == ScoutAssignmentTypes.Player)
            {
                return PLAYER_ASSIGNMENT_DAYS - speed;
            }
            return COUNTRY_ASSIGNMENT_DAYS - 3 * speed;
        }

        /// <summary>
        /// The continents the scout may be sent to: none (only the club's own country) until the
        /// scouting network is built, then the club's continent and one more for each level after.
        /// </summary>
        public int[] GetAvailableSearchContinents()
        {
            int level = Facilities.GetFacilityLevel(Facilities.SCOUT_CONTINENTS);
            if (level <= 0)
            {
                return new int[0];
            }
            int home = CountryData.GetContinent(Club.GetCountryDataID(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID));
            List<int> continents = new List<int> { home };
            continents.AddRange(Helpers.GetAllContinents().Where(c => c != home).Take(level - 1));
            return continents.ToArray();
        }

        public int GetAvailableNumSearchableCountries()
        {
            return 1 + Facilities.GetFacilityLevel(Facilities.SCOUT_COUNTRIES);
        }

        public int GetAvailableNumSearchableRoles()
        {
            return 1 + Facilities.GetFacilityLevel(Facilities.SCOUT_ROLES);
        }

        public int GetAvailableNumSearchablePositions()
        {
            return 2 + 3 * Facilities.GetFacilityLevel(Facilities.SCOUT_POSITIONS);
        }

        public int GetAvailableNumSearchableAttributes()
        {
            return Facilities.GetFacilityLevel(Facilities.SCOUT_ATTRIBUTES);
        }

        /// <summary>
        /// Coach reports still being written.
        /// </summary>
        public int GetNumberOfActiveCoachAssignments()
        {
            return Game.instance.g_coachReports.Values.Count(r => Game.instance.CurrentDate < r.dateend);
        }

        /// <summary>
        /// The coaching staff's verdict on one of the club's players: how he rates against the
        /// starting eleven now and what he may become. The better the coaching facilities, the
        /// closer the estimates.
        /// </summary>
        public ScoutSearchPlayer ProcessCoachAssignment(int playerID)
        {
            int accuracy = Math.Min(5, Facilities.GetFacilityLevelsUpgraded(Facilities.TREE_TRAINING) / 3 + 1);
            return Scouting.EvaluatePlayer(playerID, accuracy, Constants.CONST_SCOUTING_FOR_STARTING);
        }

        /// <summary>
        /// Drops the coach reports on players who have left the managed club.
        /// </summary>
        public static void DeleteCoachReports()
        {
            List<int> players = Club.GetPlayers(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
            foreach (int playerID in Game.instance.g_coachReports.Keys.ToList())
            {
                if (!players.Contains(playerID))
                {
                    Game.instance.g_coachReports.Remove(playerID);
                }
            }
        }

        /// <summary>
        /// Index of the assignment with the given searchid in Game.g_ScoutingSearch, or -1.
        /// </summary>
        public static int FindScoutReportById(string searchid)
        {
            return Game.instance.g_ScoutingSearch.FindIndex(s => s.searchid == searchid);
        }

        /// <summary>
        /// Level of an estimate within the range min..max (ScoutScreen.TestPlayerReport): 1 (world
        /// class) well above the top of the range, down to 5 a little below its bottom; 0 further
        /// below.
        /// </summary>
        public static int GetPlayerRatingRelativeStrength(int estimate, int min, int max)
        {
            if (estimate >= max + 3)
            {
                return 1;
            }
            if (estimate >= max)
            {
                return 2;
            }
            if (estimate >= (min + max) / 2)
            {
                return 3;
            }
            if (estimate >= min)
            {
                return 4;
            }
            if (estimate >= min - 3)
            {
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// Days the scout needs for an assignment over the given ids (countries or a player).
        /// </summary>
        public static float GetTotalAssignmentDuration(int scoutId, IList<int> ids, ScoutAssignmentTypes type)
        {
            Scout scout = new Scout(scoutId);
            int days = scout.GetAssignmentDuration(type);
            if (type == ScoutAssignmentTypes.Country && ids.Count > 1)
            {
                days += EXTRA_COUNTRY_DAYS * (ids.Count - 1);
            }
            return days;
        }
    }
}
