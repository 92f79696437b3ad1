using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace cyberio
{
    public class Scouting
    {
        // Staff type of a scout (Staff.GetStaffFacilityType).
        const int STAFF_TYPE_SCOUT = 1;
        // Players a country assignment reports at most.
        const int MAX_COUNTRY_REPORT_RESULTS = 10;
        // Credits that finish an assignment at once.
        const int INSTANT_REPORT_COST = 10;
        // Message of a finished assignment: { scout id, searchid }.
        public const int MESSAGE_SCOUT_REPORT_COMPLETE = 701;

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
        /// Daily scouting job (hour 8 of Game.Continue): the assignments whose days are up come
        /// back with their report; true asks the loop to stop.
        /// </summary>
        public static bool Process()
        {
            bool stop = false;
            foreach (ScoutSearch search in Game.instance.g_ScoutingSearch.ToList())
            {
                if (search.dateend != DateTime.MaxValue)
                {
                    continue;
                }
                float duration = Scout.GetTotalAssignmentDuration(search.staffid, search.id, (ScoutAssignmentTypes)search.type);
                if ((Game.instance.CurrentDate.Date - search.datestart.Date).Days >= (int)duration)
                {
                    CompleteAssignment(search);
                    stop = true;
                }
            }
            return stop;
        }

        /// <summary>
        /// Ends an assignment with its report: the players found, each with the scout's prediction,
        /// and tells the manager.
        /// </summary>
        static void CompleteAssignment(ScoutSearch search)
        {
            int accuracy = Staff.GetRating(search.staffid);
            search.results = new List<ScoutSearchPlayer>();
            if (search.type == (int)ScoutAssignmentTypes.Player)
            {
                int playerID = search.id[0];
                int status = Player.GetAge(playerID) <= 21 ? Constants.CONST_SCOUTING_FOR_YOUTH : Constants.CONST_SCOUTING_FOR_STARTING;
                search.results.Add(EvaluatePlayer(playerID, accuracy, status));
                Game.instance.g_PlayersScouted[playerID] = true;
            }
            else
            {
                search.results = SearchCountries(search, accuracy);
            }
            search.dateend = Game.instance.CurrentDate;
            search.viewed = false;

            Messages.Add(MESSAGE_SCOUT_REPORT_COMPLETE, new object[] { Staff.GetName(search.staffid), search.searchid });

            ScoutScreen screen = DrawnScoutScreen();
            if (screen != null)
            {
                screen.CompleteScoutReport(search.searchid, (ScoutAssignmentTypes)search.type);
                SetScoutAvailableOnScreen(screen, search.staffid);
                screen.UpdateScoutBlobs();
            }
        }

        /// <summary>
        /// The players of the clubs in the searched countries who play a searched position and suit
        /// one of the searched squad roles, best first (and, with attributes asked for, the
        /// strongest in those first).
        /// </summary>
        static List<ScoutSearchPlayer> SearchCountries(ScoutSearch search, int accuracy)
        {
            short managedClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            List<KeyValuePair<ScoutSearchPlayer, int>> found = new List<KeyValuePair<ScoutSearchPlayer, int>>();
            foreach (int playerID in Game.instance.g_PlayerData.Keys)
            {
                short clubID = Player.GetClubID(playerID);
                if (clubID == 0 || clubID == managedClubID || !search.id.Contains(Club.GetCountryDataID(clubID)))
                {
                    continue;
                }
                if ((Player.GetPosition(playerID, true) & search.positions) == 0)
                {
                    continue;
                }
                for (int status = 0; status < search.scoutfor.Length; status++)
                {
                    if (!search.scoutfor[status] || (status == Constants.CONST_SCOUTING_FOR_YOUTH && Player.GetAge(playerID) > 21))
                    {
                        continue;
                    }
                    ScoutSearchPlayer result = EvaluatePlayer(playerID, accuracy, status);
                    int[] descriptions = DecodeRatingAndPotentialDescriptions(result.prediction);
                    if (result.recommendation == -1 || (descriptions[0] == 0 && descriptions[1] == 0))
                    {
                        continue;
                    }
                    // Lower levels are better; a found level counts before a missing (0) one.
                    int rank = Math.Min(descriptions[0] == 0 ? 9 : descriptions[0], descriptions[1] == 0 ? 9 : descriptions[1]);
                    if (search.attributes.Length > 0)
                    {
                        PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerID);
                        rank = rank * 1000 - search.attributes.Sum(a => attributes.attrsDisplay[a]);
                    }
                    found.Add(new KeyValuePair<ScoutSearchPlayer, int>(result, rank));
                    break;
                }
            }
            return found.OrderBy(f => f.Value).Take(MAX_COUNTRY_REPORT_RESULTS).Select(f => f.Key).ToList();
        }

        /// <summary>
        /// A scout's (or coach's) view of a player for a squad role of the managed club, worked out
        /// as ScoutScreen.TestPlayerReport does: rating and potential estimated within an error
        /// that shrinks with the accuracy (staff rating 1-5), set against the ratings of the starting
        /// eleven and the rest of the squad. The recommendation is the role, -1 when he is not good
        /// enough for the club and -2 when he is likely too good to join.
        /// </summary>
        public static ScoutSearchPlayer EvaluatePlayer(int playerID, int accuracy, int squadStatus)
        {
            short clubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            Club.ClubMinMaxRating starting = Club.GetPlayersMaxMinRating(clubID, 0, 10);
            Club.ClubMinMaxRating squad = Club.GetPlayersMaxMinRating(clubID, 11, 17);
            int error = Math.Max(0, 5 - accuracy);
            int ratingEstimate = Player.GetRating(playerID) + Game.instance.Random.GetRand(-error, error);
            int potentialEstimate = Player.GetPotential(playerID) + Game.instance.Random.GetRand(-error, error);

            int ratingDesc = 0;
            int potentialDesc = 0;
            if (squadStatus == Constants.CONST_SCOUTING_FOR_YOUTH || Player.GetAge(playerID) <= 26)
            {
                if (potentialEstimate >= starting.Min)
                {
                    potentialDesc = Scout.GetPlayerRatingRelativeStrength(potentialEstimate, starting.Min, starting.Max);
                }
            }
            if (squadStatus == Constants.CONST_SCOUTING_FOR_STARTING)
            {
                ratingDesc = Scout.GetPlayerRatingRelativeStrength(ratingEstimate, starting.Min, starting.Max);
                if (ratingDesc <= potentialDesc)
                {
                    potentialDesc = 0;
                }
            }
            else if (squadStatus == Constants.CONST_SCOUTING_FOR_BACKUP)
            {
                ratingDesc = Scout.GetPlayerRatingRelativeStrength(ratingEstimate, squad.Min, squad.Max);
            }

            int recommendation = squadStatus;
            if (ratingDesc == 0 && potentialDesc == 0)
            {
                recommendation = -1;
            }
            else if (ratingEstimate >= starting.Max + 5)
            {
                recommendation = -2;
            }

            return new ScoutSearchPlayer
            {
                playerid = playerID,
                prediction = (ratingDesc & 0xFF) | ((potentialDesc & 0xFF) << 8),
                recommendation = recommendation
            };
        }

        /// <summary>
        /// Fills the scout screen: a row for each scout and each assignment (InitScoutScreen runs
        /// from ScoutScreen.drawScoutScreen, after the report panels are found).
        /// </summary>
        public static void InitScoutScreen()
        {
            RefreshScouts();
            RefreshScoutReports();
        }

        /// <summary>
        /// The scouts are the managed club's scouting staff; the screen's rows follow them.
        /// </summary>
        public static void RefreshScouts()
        {
            short clubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            List<int> staff = Club.GetStaff(clubID, STAFF_TYPE_SCOUT);
            foreach (int scoutId in Game.instance.g_Scouts.Keys.ToList())
            {
                if (!staff.Contains(scoutId))
                {
                    Game.instance.g_Scouts.Remove(scoutId);
                }
            }
            foreach (int staffID in staff)
            {
                if (!Game.instance.g_Scouts.ContainsKey(staffID))
                {
                    Game.instance.g_Scouts.Add(staffID, new Scout(staffID));
                }
            }

            ScoutScreen screen = DrawnScoutScreen();
            if (screen == null)
            {
                return;
            }
            screen.RemoveScouts();
            foreach (Scout scout in Game.instance.g_Scouts.Values)
            {
                if (ScoutRow(screen, scout.id) == null)
                {
                    screen.AddScout(scout.id);
                }
                else if (scout.GetCurrentAssignmentIndex() > -1)
                {
                    screen.SetScoutOnAssignment(scout.id, scout.GetCurrentAssignmentIndex());
                }
                else
                {
                    screen.SetScoutAvailable(scout.id);
                }
            }
        }

        /// <summary>
        /// A row for each assignment on the screen, finished ones showing their report button.
        /// </summary>
        public static void RefreshScoutReports()
        {
            ScoutScreen screen = DrawnScoutScreen();
            if (screen == null)
            {
                return;
            }
            screen.RemoveScoutReports();
            for (int i = 0; i < Game.instance.g_ScoutingSearch.Count; i++)
            {
                ScoutSearch search = Game.instance.g_ScoutingSearch[i];
                screen.AddScoutReport(i, (ScoutAssignmentTypes)search.type);
                if (search.dateend != DateTime.MaxValue)
                {
                    screen.CompleteScoutReport(search.searchid, (ScoutAssignmentTypes)search.type);
                }
            }
        }

        /// <summary>
        /// Clears the assignments and scouted players; a new game (newGame) also clears the scouts
        /// and the coach reports, which the scouting screen and the club then fill again.
        /// </summary>
        public static void ResetScouts(bool newGame)
        {
            Game.instance.g_ScoutingSearch = new List<ScoutSearch>();
            Game.instance.g_PlayersScouted = new Dictionary<int, bool>();
            if (newGame)
            {
                Game.instance.g_Scouts = new Dictionary<int, Scout>();
                Game.instance.g_coachReports = new Dictionary<int, CoachReport>();
            }
            RefreshScouts();
            RefreshScoutReports();
        }

        /// <summary>
        /// Id of a scout without an assignment, or -1.
        /// </summary>
        public static int GetAvailableScoutId()
        {
            RefreshScouts();
            foreach (Scout scout in Game.instance.g_Scouts.Values)
            {
                if (scout.GetCurrentAssignmentIndex() == -1)
                {
                    return scout.id;
                }
            }
            return -1;
        }

        public static bool CreateScoutCountryReport(int scoutId, List<int> countries, bool[] scoutFor, List<int> positions, List<int> attributes)
        {
            if (!Game.instance.g_Scouts.ContainsKey(scoutId) || Game.instance.g_Scouts[scoutId].GetCurrentAssignmentIndex() > -1)
            {
                return false;
            }
            StartAssignment(new ScoutSearch
            {
                staffid = scoutId,
                type = (int)ScoutAssignmentTypes.Country,
                id = new List<int>(countries),
                scoutfor = (bool[])scoutFor.Clone(),
                positions = positions.Aggregate(0, (mask, position) => mask | position),
                attributes = attributes.ToArray()
            });
            return true;
        }

        /// <summary>
        /// Sends a free scout to watch one player; a player of the managed club, one already
        /// scouted or being scouted, or no free scout, refuse it with the reason shown.
        /// </summary>
        public static bool CreateScoutPlayerReport(int playerID)
        {
            ScoutScreen screen = UI.GetInstance().scoutScreen;
            if (Player.GetClubID(playerID) == Game.instance.ManagedClub[Game.instance.g_currUser].ClubID
                || IsPlayerBeingScouted(playerID) > -1 || Game.instance.g_PlayersScouted.ContainsKey(playerID))
            {
                Helpers.ShowToast(Translation.GetText("scout-player-invalid"));
                return false;
            }
            int scoutId = GetAvailableScoutId();
            if (scoutId == -1)
            {
                Helpers.ShowToast(Translation.GetText("no-available-scouts"));
                return false;
            }
            StartAssignment(new ScoutSearch
            {
                staffid = scoutId,
                type = (int)ScoutAssignmentTypes.Player,
                id = new List<int> { playerID },
                scoutfor = new bool[3],
                positions = Player.GetPosition(playerID, true),
                attributes = new int[0]
            });
            return true;
        }

        static void StartAssignment(ScoutSearch search)
        {
            search.searchid = (++Game.instance.g_ScoutingSearchNextID).ToString();
            search.datestart = Game.instance.CurrentDate;
            search.dateend = DateTime.MaxValue;
            search.results = new List<ScoutSearchPlayer>();
            Game.instance.g_ScoutingSearch.Add(search);

            ScoutScreen screen = DrawnScoutScreen();
            if (screen != null)
            {
                int idx = Game.instance.g_ScoutingSearch.Count - 1;
                screen.AddScoutReport(idx, (ScoutAssignmentTypes)search.type);
                if (ScoutRow(screen, search.staffid) != null)
                {
                    screen.SetScoutOnAssignment(search.staffid, idx);
                }
            }
        }

        /// <summary>
        /// Calls the scout back: his running assignment is dropped without a report.
        /// </summary>
        public static void RecallScout(int scoutId)
        {
            int idx = Game.instance.g_Scouts[scoutId].GetCurrentAssignmentIndex();
            if (idx == -1)
            {
                return;
            }
            ScoutSearch search = Game.instance.g_ScoutingSearch[idx];
            Game.instance.g_ScoutingSearch.RemoveAt(idx);

            ScoutScreen screen = DrawnScoutScreen();
            if (screen != null)
            {
                screen.RemoveScoutReport(search.searchid, (ScoutAssignmentTypes)search.type);
                SetScoutAvailableOnScreen(screen, scoutId);
            }
        }

        /// <summary>
        /// Finishes an assignment at once for credits.
        /// </summary>
        public static void BuyFinishReport(string searchid, int playerID)
        {
            if (Game.instance.SMCredits < GetInstantReportCost())
            {
                Helpers.ShowToast(Translation.GetText("not-enough-credits"));
                return;
            }
            UI.GetInstance().ShowGenericLoading();
            AjaxRequest ajax = new AjaxRequest();
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("action", "sync");
            data.Add("productname", "finishscoutreport");
            data.Add("credits", GetInstantReportCost().ToString());
            data.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID).ToString());
            ajax.Post(data, (WWW response) =>
            {
                UI.GetInstance().HideGenericLoading();
                JSONNode node = string.IsNullOrEmpty(response.error) ? JSON.Parse(response.text) : null;
                if (node == null || !node["success"].AsBool)
                {
                    Helpers.ShowToast(Translation.GetText("error-server"));
                    return;
                }
                Game.instance.SaveSMCreditValue(node["balance"].AsInt);
                int idx = Scout.FindScoutReportById(searchid);
                if (idx > -1 && Game.instance.g_ScoutingSearch[idx].dateend == DateTime.MaxValue)
                {
                    CompleteAssignment(Game.instance.g_ScoutingSearch[idx]);
                }
                UI.GetInstance().UpdateTopBar();
            });
        }

        public static int GetInstantReportCost()
        {
            return INSTANT_REPORT_COST;
        }

        /// <summary>
        /// Index in Game.g_ScoutingSearch of the assignment scouting the player, or -1.
        /// </summary>
        public static int IsPlayerBeingScouted(int playerID)
        {
            return Game.instance.g_ScoutingSearch.FindIndex(s => s.type == (int)ScoutAssignmentTypes.Player && s.dateend == DateTime.MaxValue && s.id[0] == playerID);
        }

        /// <summary>
        /// The player's entry in the finished scout reports, or null.
        /// </summary>
        public static ScoutSearchPlayer FindPlayerReportWithinScoutReports(int playerID)
        {
            for (int i = Game.instance.g_ScoutingSearch.Count - 1; i >= 0; i--)
            {
                ScoutSearch search = Game.instance.g_ScoutingSearch[i];
                if (search.dateend == DateTime.MaxValue)
                {
                    continue;
                }
                ScoutSearchPlayer report = search.results.Find(r => r.playerid == playerID);
                if (report != null)
                {
                    return report;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits ScoutSearchPlayer.prediction into { rating description, potential description }.
        /// </summary>
        public static int[] DecodeRatingAndPotentialDescriptions(int prediction)
        {
            return new int[] { prediction & 0xFF, (prediction >> 8) & 0xFF };
        }

        public static void SetScoutReportViewed(int reportIdx, bool viewed)
        {
            Game.instance.g_ScoutingSearch[reportIdx].viewed = viewed;
            ScoutScreen screen = DrawnScoutScreen();
            if (screen != null)
            {
                screen.UpdateScoutBlobs();
            }
            UI.GetInstance().UpdateFacilitiesSideBarBlobs();
        }

        public static int GetNumScoutingBlobs()
        {
            return GetNumUnviewedCountryScoutReports() + GetNumUnviewedPlayerScoutReports();
        }

        public static int GetNumUnviewedCountryScoutReports()
        {
            return Game.instance.g_ScoutingSearch.Count(s => s.type == (int)ScoutAssignmentTypes.Country && s.dateend != DateTime.MaxValue && !s.viewed);
        }

        public static int GetNumUnviewedPlayerScoutReports()
        {
            return Game.instance.g_ScoutingSearch.Count(s => s.type == (int)ScoutAssignmentTypes.Player && s.dateend != DateTime.MaxValue && !s.viewed);
        }

        // The scout screen once drawn (its rows are there to update), else null.
        static ScoutScreen DrawnScoutScreen()
        {
            ScoutScreen screen = UI.GetInstance() != null ? UI.GetInstance().scoutScreen : null;
            return screen != null && screen.IsDrawn() ? screen : null;
        }

        static Transform ScoutRow(ScoutScreen screen, int scoutId)
        {
            return screen.transform.Find("ScoutAssignments/Scouts/ScoutList/Scout-" + scoutId);
        }

        static void SetScoutAvailableOnScreen(ScoutScreen screen, int scoutId)
        {
            if (ScoutRow(screen, scoutId) != null)
            {
                screen.SetScoutAvailable(scoutId);
            }
        }
    }
}
