using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// Rules over the player records (Game.g_PlayerData, keyed by player id) and the managed club's
    /// player status.
    /// </summary>
    public class Player
    {
        // Morale runs 0..10 (UI.GetMoralSprite); a player the managed club does not hold sits in
        // the middle of "average".
        public const byte DEFAULT_MORALE = 6;
        // Morale runs from 0 to 10 (LoadTeamToSE).
        public const byte MAX_MORALE = 10;
        public const byte MAX_FITNESS = 100;
        // Outfield players peak from 26 to 28 and keepers two years later; the decline starts
        // four years after the peak.
        const int PEAK_AGE = 26;
        const int KEEPER_EXTRA_YEARS = 2;
        const int DECLINE_AFTER_PEAK_YEARS = 4;
        // The age of a respawned player (as Transfers gives one to a club).
        const int RESPAWN_AGE = 18;
        // Months before a contract ends that the managed club is warned.
        const int CONTRACT_WARNING_MONTHS = 4;

        static PlayerData Data(int playerID)
        {
            return Game.instance.g_PlayerData[playerID];
        }

        static int MonthsBetween(DateTime from, DateTime to)
        {
            return (to.Year - from.Year) * 12 + to.Month - from.Month;
        }

        /// <summary>
        /// The date from which the player's rating is the recorded one: a respawn's date, or the
        /// start of the career.
        /// </summary>
        static DateTime GetRatingBaseDate(PlayerData data)
        {
            if (data.RespawnDate != DateTime.MinValue)
            {
                return data.RespawnDate;
            }
            return Game.instance.StartDate != DateTime.MinValue ? Game.instance.StartDate : Game.instance.CurrentDate;
        }

        /// <summary>
        /// Rating changes between the base date and the date: one for each month whose change day
        /// (GetRatingChangeDate) has been reached.
        /// </summary>
        static int GetRatingSteps(int playerID, DateTime baseDate, DateTime date)
        {
            if (date <= baseDate)
            {
                return 0;
            }
            int steps = MonthsBetween(baseDate, date);
            if (steps > 0 && date.Day < GetRatingChangeDate(playerID, date.Year, date.Month))
            {
                steps--;
            }
            return steps;
        }

        public static string GetName(int playerID)
        {
            return GetName(playerID, true);
        }

        public static string GetName(int playerID, bool fullName)
        {
            // fullName: the full name; otherwise the initial and surname, as the lists show it.
            return fullName ? (PlayerData.GetForename(playerID) + " " + PlayerData.GetSurname(playerID)).Trim() : GetShortName(playerID);
        }

        public static string GetShortName(int playerID)
        {
            string forename = PlayerData.GetForename(playerID);
            string surname = PlayerData.GetSurname(playerID);
            if (string.IsNullOrEmpty(forename))
            {
                return surname;
            }
            return forename.Substring(0, 1) + ". " + surname;
        }

        public static string GetSurname(int playerID)
        {
            return PlayerData.GetSurname(playerID);
        }

        /// <summary>
        /// Link text to the player's profile (Helpers.GetLinkText).
        /// </summary>
        public static string GetLink(int playerID)
        {
            return Helpers.GetLinkText(GetName(playerID), Helpers.LinkTextType.Player, playerID);
        }

        public static int GetAge(int playerID)
        {
            return GetAgeInMonths(playerID, Game.instance.CurrentDate) / 12;
        }

        public static int GetAgeInMonths(int playerID, DateTime date)
        {
            DateTime dob = Data(playerID).DateOfBirth;
            int months = MonthsBetween(dob, date);
            if (date.Day < dob.Day)
            {
                months--;
            }
            return months;
        }

        public static byte GetApproxAge(int playerID)
        {
            return (byte)GetAge(playerID);
        }

        public static int GetRetirementAge(int playerID)
        {
            // Between 34 and 36 for outfield players (keepers two years later), fixed per player.
            int age = 34 + playerID % 3;
            if (PlayerData.IsGoalKeeper(playerID))
            {
                age += KEEPER_EXTRA_YEARS;
            }
            return age;
        }

        public static int GetAssociationID(int playerID)
        {
            // The association the player plays in: his club's, or his country's without a club.
            short clubID = GetClubID(playerID);
            return clubID != Club.NOCLUB && Club.Exists(clubID) ? Club.GetAssociationID(clubID) : Data(playerID).CountryDataID;
        }

        public static short GetClubID(int playerID)
        {
            short clubID;
            return Game.instance.g_playerclub.TryGetValue(playerID, out clubID) ? clubID : Club.NOCLUB;
        }

        public static short GetClubID(int playerID, DateTime date)
        {
            // The club now, taken back through the transfers made after the date.
            short clubID = GetClubID(playerID);
            List<Transfer> history = Game.instance.g_transferhistory;
            for (int i = history.Count - 1; i >= 0; i--)
            {
                if (history[i].Date <= date)
                {
                    break;
                }
                if (history[i].PlayersIn[0] == playerID)
                {
                    clubID = history[i].ClubIDOld;
                }
            }
            return clubID;
        }

        /// <summary>
        /// Position bits (bit 0 the goalkeeper).
        /// </summary>
        public static int GetPosition(int playerID)
        {
            return Data(playerID).Position;
        }

        public static int GetPosition(int playerID, bool keyPositionOnly)
        {
            // keyPositionOnly: the key (preferred) position; otherwise every position the player plays.
            if (keyPositionOnly)
            {
                int preferred = Data(playerID).PreferredPosition;
                return preferred != 0 ? preferred : CustomSort.GetBasePosition(Data(playerID).Position);
            }
            return Data(playerID).Position;
        }

        /// <summary>
        /// The position-group mask of the given position bits.
        /// </summary>
        public static int GetGenericPositionMask(int position)
        {
            return Helpers.GetPlayerBasicPositionMask(position);
        }

        public static Color GetPositionColour(int playerID)
        {
            // The colour of the line of his key position: keeper, defence, midfield, attack.
            int position = GetPosition(playerID, true);
            if ((position & Constants.CONST_POSITION_MASK_GK) != 0)
                return Helpers.HexToColour("F2C12EFF");
            if ((position & Constants.CONST_POSITION_MASK_FWD) != 0)
                return Helpers.HexToColour("E8463AFF");
            if ((position & Constants.CONST_POSITION_MASK_MID) != 0)
                return Helpers.HexToColour("3CB44BFF");
            return Helpers.HexToColour("2F8FE0FF");
        }

        public static byte GetRating(int playerID)
        {
            return GetRating(playerID, Game.instance.CurrentDate);
        }

        public static byte GetRating(int playerID, DateTime date)
        {
            return GetRating(playerID, date, false, false);
        }

        /// <summary>
        /// Helpers.getPlayerRatingHistory passes (date, true, false).
        /// </summary>
        public static byte GetRating(int playerID, DateTime date, bool withoutRecordedChanges, bool useCachedRating)
        {
            // withoutRecordedChanges leaves out the managed club's recorded changes (training), which the rating
            // history adds on its own; useCachedRating takes today's cached rating where it applies.
            PlayerData data = Data(playerID);
            if (useCachedRating && date.Date == Game.instance.CurrentDate.Date && data.CacheRating != 0)
            {
                return data.CacheRating;
            }

            int baseRating = data.Rating;
            int potential = Math.Max(GetPotential(playerID), baseRating);
            DateTime baseDate = GetRatingBaseDate(data);
            int steps = GetRatingSteps(playerID, baseDate, date);
            int rating = baseRating;

            if (steps > 0)
            {
                // Growth: the gap to the potential closes evenly until the peak age.
                int ageAtBase = GetAgeInMonths(playerID, baseDate);
                int peakAgeMonths = GetPotentialAge(playerID) * 12;
                int growthMonths = peakAgeMonths - ageAtBase;
                if (growthMonths > 0)
                {
                    rating += (potential - baseRating) * Math.Min(steps, growthMonths) / growthMonths;
                }

                // Decline: from four years after the peak, faster the longer it goes on.
                int declineStartMonths = peakAgeMonths + DECLINE_AFTER_PEAK_YEARS * 12;
                int declineSteps = steps - Math.Max(0, declineStartMonths - ageAtBase);
                if (declineSteps > 0)
                {
                    rating -= (int)(Math.Pow(declineSteps, 1.25) / 5);
                }
            }

            if (!withoutRecordedChanges)
            {
                ManagedRatingList changes;
                if (Game.instance.g_PlayerData_ManagedRating.TryGetValue(playerID, out changes) && changes != null)
                {
                    for (int i = 0; i < changes.Count(); i++)
                    {
                        if (changes[i].timestamp <= date)
                        {
                            rating += (sbyte)changes[i].rating;
                        }
                    }
                }
            }

            return (byte)Math.Max(1, Math.Min(99, rating));
        }

        public static byte GetRatingQuick(int playerID)
        {
            return GetRatingQuick(playerID, Game.instance.CurrentDate);
        }

        public static byte GetRatingQuick(int playerID, DateTime date)
        {
            return GetRating(playerID, date, false, true);
        }

        /// <summary>
        /// Day of the month on which the player's rating changes.
        /// </summary>
        public static int GetRatingChangeDate(int playerID, int year, int month)
        {
            // A day from 1 to 28, fixed per player and month.
            return 1 + (playerID * 7 + year * 13 + month * 3) % 28;
        }

        public static int GetOverallRating(int playerID)
        {
            // The overall rating that the player cards show (Attributes' groupedAttrs[0]).
            return GetRating(playerID);
        }

        public static byte GetMatchDayRating(int playerID)
        {
            return GetMatchDayRating(playerID, Game.instance.CurrentDate);
        }

        public static byte GetMatchDayRating(int playerID, DateTime date)
        {
            // The rating the player brings on the day: none when injured, scaled by his fitness.
            if (IsInjured(playerID, date))
            {
                return 0;
            }
            return (byte)(GetRatingQuick(playerID, date) * GetFitness(playerID, date) / MAX_FITNESS);
        }

        public static byte GetPotential(int playerID)
        {
            PlayerData data = Data(playerID);
            return data.GeneratedPotential != 0 ? data.GeneratedPotential : data.Potential;
        }

        public static int GetPotentialAge(int playerID)
        {
            // The age at which the player reaches his potential: 26 to 28, keepers two years later.
            int age = PEAK_AGE + playerID % 3;
            if (PlayerData.IsGoalKeeper(playerID))
            {
                age += KEEPER_EXTRA_YEARS;
            }
            return age;
        }

        /// <summary>
        /// Updates PlayerData.CacheRating of the player.
        /// </summary>
        public static void RefreshPlayerCachedRating(int playerID)
        {
            Data(playerID).CacheRating = GetRating(playerID, Game.instance.CurrentDate);
        }

        public static void RefreshPlayerCachedRatings()
        {
            foreach (int playerID in Game.instance.g_PlayerData.Keys)
            {
                RefreshPlayerCachedRating(playerID);
            }
        }

        public static void GenerateAllPlayersPotential()
        {
            // The data file's potential varies by up to 3 either way for players still growing; a
            // player past his peak age keeps the data value. Never below the rating.
            foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
            {
                PlayerData data = kvp.Value;
                int potential = data.Potential;
                if (GetAgeInMonths(kvp.Key, Game.instance.CurrentDate) < GetPotentialAge(kvp.Key) * 12)
                {
                    potential += Game.instance.Random.GetRand(-3, 3);
                }
                data.GeneratedPotential = (byte)Math.Max(data.Rating, Math.Min(99, potential));
            }
        }

        public static void InitPlayerProfiles()
        {
            // The career state of every player record at the start: no retirement, respawn, loan
            // or pending move; in decline from four years after his peak age.
            foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
            {
                PlayerData data = kvp.Value;
                data.Status = 0;
                data.IsRespawned = false;
                data.RespawnDate = DateTime.MinValue;
                data.PendingTransferExists = false;
                data.InDecline = GetAgeInMonths(kvp.Key, Game.instance.CurrentDate) >= (GetPotentialAge(kvp.Key) + DECLINE_AFTER_PEAK_YEARS) * 12;
            }
        }

        public static List<byte> GetPlayerForm(int playerID)
        {
            // His performances in the last five fixtures he played in, the latest first.
            List<byte> form = new List<byte>();
            List<FixtureSet> sets = Game.instance.g_season.Schedule.schedule.List;
            for (int s = sets.Count - 1; s >= 0 && form.Count < 5; s--)
            {
                for (int f = sets[s].Fixtures.Count - 1; f >= 0 && form.Count < 5; f--)
                {
                    Fixture fixture = sets[s].Fixtures[f];
                    if (fixture.possession[0] == 0)
                    {
                        continue;
                    }
                    int home = Array.IndexOf(fixture.tm1_playerid, playerID);
                    int away = Array.IndexOf(fixture.tm2_playerid, playerID);
                    if (home != -1 && fixture.tm1_timestarted[home] >= 0)
                    {
                        form.Add(fixture.tm1_performance[home]);
                    }
                    else if (away != -1 && fixture.tm2_timestarted[away] >= 0)
                    {
                        form.Add(fixture.tm2_performance[away]);
                    }
                }
            }
            return form;
        }

        public static List<PlayerStats> GetStats(int playerID)
        {
            // This season at his club, over all competitions (Club.GetCurrentSeasonStats); none
            // when he has not played.
            List<PlayerStats> stats = new List<PlayerStats>();
            short clubID = GetClubID(playerID);
            if (clubID == Club.NOCLUB)
            {
                return stats;
            }
            int associationID = Club.GetAssociationID(clubID);
            DateTime seasonStart = Association.GetSeasonStartDate(associationID, Association.GetCurrentSeasonID(associationID));
            PlayerStats season;
            if (Club.GetCurrentSeasonStats(clubID, seasonStart, DateTime.MaxValue).TryGetValue(playerID, out season))
            {
                season.associationid = associationID;
                stats.Add(season);
            }
            return stats;
        }

        public static List<int> GetFavouriteTeamMates(int playerID)
        {
            // The team mates from his own country, the best rated first.
            List<int> mates = Club.GetPlayers(GetClubID(playerID)).FindAll(id => id != playerID && PlayerData.GetCountryDataID(id) == PlayerData.GetCountryDataID(playerID));
            mates.Sort((a, b) => GetRatingQuick(b).CompareTo(GetRatingQuick(a)));
            return mates;
        }

        /// <summary>
        /// Fills the info column of a squad row.
        /// </summary>
        public static string GetPlayerInfoString(int playerID, int clubID, GameObject row)
        {
            // Injured, banned for the next fixture, out on loan, or listed for a transfer or a
            // loan; the first that holds, else nothing.
            string info = string.Empty;
            NextFixtureInfo nextFixture = Game.instance.GetNextFixture((short)clubID);
            if (IsInjured(playerID, Game.instance.CurrentDate))
                info = Translation.GetText("injured");
            else if (nextFixture != null && IsSuspended(playerID, GetAssociationID(playerID), nextFixture.fixture.competitiontype, nextFixture.fixture.competitionid))
                info = Translation.GetText("suspended");
            else if (GetClubID(playerID) != clubID)
                info = Translation.GetText("on-loan");
            else if (Transfers.IsOnTransferList(playerID))
                info = Translation.GetText("transfer-listed");
            else if (Transfers.IsOnLoanList(playerID))
                info = Translation.GetText("loan-listed");
            row.transform.Find("PlayerContent/PlayerInfo").GetComponent<Text>().text = info;
            return info;
        }

        public static byte GetFitness(int playerID)
        {
            return GetFitness(playerID, Game.instance.CurrentDate);
        }

        public static byte GetFitness(int playerID, DateTime date)
        {
            // Fitness is kept for the managed club's players only; others are fully fit.
            PlayerStatusInfo status = GetStatus(playerID);
            return status != null && GetClubID(playerID) == Game.GetCurrentUserClubID() ? status.fitness : MAX_FITNESS;
        }

        public static byte GetMorale(int playerID, DateTime date)
        {
            PlayerStatusInfo status = GetStatus(playerID);
            return status != null && GetClubID(playerID) == Game.GetCurrentUserClubID() ? status.morale : DEFAULT_MORALE;
        }

        /// <summary>
        /// The text of a morale value 0 to 10 ("morale-" and the value).
        /// </summary>
        public static string GetMoraleName(int morale)
        {
            return Translation.GetText("morale-" + Math.Max(0, Math.Min(MAX_MORALE, morale)));
        }

        /// <summary>
        /// Morale is kept for the managed club's players, from 0 to MAX_MORALE.
        /// </summary>
        public static void SetMorale(int playerID, int morale)
        {
            PlayerStatusInfo status = GetStatus(playerID);
            if (status != null)
            {
                status.morale = (byte)Math.Max(0, Math.Min(MAX_MORALE, morale));
            }
        }

        public static void ChangeMorale(int playerID, int change)
        {
            ChangeMorale(playerID, change, false);
        }

        /// <summary>
        /// Game.PostFixture.cs passes true after a match.
        /// </summary>
        public static void ChangeMorale(int playerID, int change, bool afterMatch)
        {
            PlayerStatusInfo status = GetStatus(playerID);
            if (status != null)
            {
                SetMorale(playerID, status.morale + change);
            }
        }

        public static void RefreshPlayerHappiness()
        {
            // The managed club's players: one left out of the first team while rated at least as
            // well as its average loses a point of morale; a first-team player below average
            // morale gains one.
            ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
            if (managedClub == null || managedClub.ClubID == Club.NOCLUB)
            {
                return;
            }

            List<int> players = Club.GetPlayers(managedClub.ClubID);
            int firstTeamRating = 0;
            int firstTeamCount = 0;
            foreach (int playerID in players)
            {
                if (GetFirstTeam(playerID))
                {
                    firstTeamRating += GetRatingQuick(playerID);
                    firstTeamCount++;
                }
            }
            int average = firstTeamCount > 0 ? firstTeamRating / firstTeamCount : 0;

            foreach (int playerID in players)
            {
                PlayerStatusInfo status = GetStatus(playerID);
                if (status == null)
                {
                    continue;
                }
                if (!status.firstTeam && GetRatingQuick(playerID) >= average && status.morale > 0)
                {
                    status.morale--;
                }
                else if (status.firstTeam && status.morale < 5)
                {
                    status.morale++;
                }
            }
        }

        public static bool IsInjured(int playerID, DateTime date)
        {
            InjuredPlayers injured = Game.instance.g_injuredPlayers;
            ListDate starts;
            if (!injured.InjuryStart.TryGetValue(playerID, out starts))
            {
                return false;
            }
            ListDate ends = injured.InjuryEnd[playerID];
            for (int i = 0; i < starts.Count(); i++)
            {
                if (starts[i] <= date && date < ends[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The name of the player's current injury (text "injury-type-" and its type).
        /// </summary>
        public static string getInjuryName(int playerID)
        {
            int idx = CurrentInjuryIndex(playerID);
            return idx == -1 ? string.Empty : Translation.GetText("injury-type-" + Game.instance.g_injuredPlayers.InjuryType[playerID][idx]);
        }

        /// <summary>
        /// The day the player is fit again: the end of his current injury, today when he is fit.
        /// </summary>
        public static DateTime getInjuryReturnDate(int playerID)
        {
            int idx = CurrentInjuryIndex(playerID);
            return idx == -1 ? Game.instance.CurrentDate : Game.instance.g_injuredPlayers.InjuryEnd[playerID][idx];
        }

        // The injury of the three parallel lists that keeps the player out today and the longest,
        // or -1.
        static int CurrentInjuryIndex(int playerID)
        {
            InjuredPlayers injured = Game.instance.g_injuredPlayers;
            ListDate starts;
            if (!injured.InjuryStart.TryGetValue(playerID, out starts))
            {
                return -1;
            }
            DateTime date = Game.instance.CurrentDate;
            int found = -1;
            for (int i = 0; i < starts.Count(); i++)
            {
                if (starts[i] <= date && date < injured.InjuryEnd[playerID][i] && (found == -1 || injured.InjuryEnd[playerID][i] > injured.InjuryEnd[playerID][found]))
                {
                    found = i;
                }
            }
            return found;
        }

        /// <summary>
        /// Credits to heal the player's injury at once: HEAL_COST_PER_WEEK for each week, or part
        /// of one, that he has still to miss.
        /// </summary>
        public static int getHealCost(int playerID)
        {
            double days = (getInjuryReturnDate(playerID) - Game.instance.CurrentDate).TotalDays;
            return HEAL_COST_PER_WEEK * Math.Max(1, (int)Math.Ceiling(days / 7));
        }

        const int HEAL_COST_PER_WEEK = 5;

        public static bool IsSuspended(int playerID, int associationID, int competitionType, int competitionID)
        {
            return getSuspendedNumGames(playerID, associationID, competitionType, competitionID) > 0;
        }

        public static int getSuspendedNumGames(int playerID, int associationID, int competitionType, int competitionID)
        {
            // Games still to serve: continental bans are kept by the competition, friendlies have
            // none, every other ban by the association (Game.PostFixture).
            Dictionary<int, int> bans = null;
            if (competitionType == Constants.CONST_LTYPE_CONTINENTAL)
            {
                if (Game.instance.g_continentalCompetitions.ContainsKey(competitionID))
                {
                    bans = Game.instance.g_continentalCompetitions[competitionID].matchban;
                }
            }
            else if (competitionType != Constants.CONST_LTYPE_FRIENDLY && Game.instance.g_association.ContainsKey(associationID))
            {
                bans = Game.instance.g_association[associationID].MatchBan;
            }
            int games;
            return bans != null && bans.TryGetValue(playerID, out games) ? games : 0;
        }

        /// <summary>
        /// The player's entry in ManagedClub.PlayerStatus.
        /// </summary>
        public static PlayerStatusInfo GetStatus(int playerID)
        {
            ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
            PlayerStatusInfo status = null;
            if (managedClub != null && managedClub.PlayerStatus != null)
            {
                managedClub.PlayerStatus.TryGetValue(playerID, out status);
            }
            return status;
        }

        public static bool GetFirstTeam(int playerID)
        {
            // The managed club keeps its first team in PlayerStatus; a computer club's is the
            // line-up that it picks for its fixtures (Team.PickTeam), the rest are its reserves.
            short clubID = GetClubID(playerID);
            if (clubID != Game.GetCurrentUserClubID())
            {
                Team team = new Team();
                team.clubid = clubID;
                Team.PickTeam(team, Team.PickFormation(clubID), Game.instance.CurrentDate, 0, -1, -1);
                return Array.IndexOf(team.lineup, playerID) != -1;
            }
            PlayerStatusInfo status = GetStatus(playerID);
            return status != null && status.firstTeam;
        }

        /// <summary>
        /// Moves the player into the first team; false when it is full.
        /// </summary>
        public static bool SetFirstTeam(int playerID)
        {
            return SetFirstTeam(playerID, true);
        }

        public static bool SetFirstTeam(int playerID, bool enforceLimit)
        {
            // Moves the player into the first team. enforceLimit keeps to its limit of 25 players (as
            // ManagedClub.Init fills it): false, and nothing moved, when it is full. The game's own
            // moves (squad checks, signings, respawns) pass false and always move him.
            PlayerStatusInfo status = GetStatus(playerID);
            if (status == null)
            {
                return false;
            }
            if (enforceLimit && !status.firstTeam)
            {
                int firstTeamCount = 0;
                foreach (int id in Club.GetPlayers(Game.GetCurrentUserClubID()))
                {
                    if (GetFirstTeam(id))
                    {
                        firstTeamCount++;
                    }
                }
                if (firstTeamCount >= 25)
                {
                    return false;
                }
            }
            status.firstTeam = true;
            return true;
        }

        public static bool SetReserveTeam(int playerID)
        {
            return SetReserveTeam(playerID, true);
        }

        public static bool SetReserveTeam(int playerID, bool keepFirstTeamMinimum)
        {
            // Moves the player into the reserves. keepFirstTeamMinimum keeps the first team at its minimum
            // (checkMinFirstTeam): false, and nothing moved, when he is needed there. The game's
            // own moves pass false and always move him.
            PlayerStatusInfo status = GetStatus(playerID);
            if (status == null)
            {
                return false;
            }
            if (keepFirstTeamMinimum && status.firstTeam && CountFirstTeam(GetClubID(playerID)) <= Team.LINEUP_SIZE)
            {
                return false;
            }
            status.firstTeam = false;
            return true;
        }

        static int CountFirstTeam(int clubID)
        {
            int count = 0;
            foreach (int id in Club.GetPlayers((short)clubID))
            {
                if (GetFirstTeam(id))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// True when the club has the minimum number of first-team players.
        /// </summary>
        public static bool checkMinFirstTeam(int clubID)
        {
            // The minimum is a full line-up: eleven and the bench.
            return CountFirstTeam(clubID) >= Team.LINEUP_SIZE;
        }

        public static bool MoveToReserveTeamNewPlayer(int playerID, bool keepFirstTeamMinimum)
        {
            // Makes room in a full first team for a new player (ModalController's squad modal):
            // the player goes to the reserves (keepFirstTeamMinimum as in SetReserveTeam) and leaves the line-up.
            if (!SetReserveTeam(playerID, keepFirstTeamMinimum))
            {
                return false;
            }
            if (Array.IndexOf(Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.lineUp, playerID) != -1)
            {
                SwapDepartingPlayerFromLineup(playerID);
            }
            return true;
        }

        public static void MoveToFirstTeamNewPlayer(int playerID)
        {
            // The room was made by MoveToReserveTeamNewPlayer.
            SetFirstTeam(playerID, false);
        }

        public static void SwapDepartingPlayerFromLineup(int playerID)
        {
            SwapDepartingPlayerFromLineup(playerID, false);
        }

        public static void SwapDepartingPlayerFromLineup(int playerID, bool hasLeftClub)
        {
            // The player leaves the managed club's line-up: his slot goes to the best rated fit
            // first-team player outside it, a keeper for a keeper where there is one, and the
            // set-piece roles he held go with the slot. hasLeftClub: he has left the club, so a reserve
            // may come in when no first-team player is free. With nobody free the slot is left
            // empty (0), which the tactics screen fills by an auto-pick.
            cTactics tactics = Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics;
            int slot = Array.IndexOf(tactics.lineUp, playerID);
            if (slot == -1)
            {
                return;
            }
            bool keeper = PlayerData.IsGoalKeeper(playerID);
            int best = 0;
            int bestScore = -1;
            foreach (int id in Club.GetPlayers(Game.GetCurrentUserClubID()))
            {
                if (id == playerID || Array.IndexOf(tactics.lineUp, id) != -1 || IsInjured(id, Game.instance.CurrentDate))
                {
                    continue;
                }
                if (!GetFirstTeam(id) && !hasLeftClub)
                {
                    continue;
                }
                int score = (GetFirstTeam(id) ? 200 : 0) + (PlayerData.IsGoalKeeper(id) == keeper ? 100 : 0) + GetRatingQuick(id);
                if (score > bestScore)
                {
                    best = id;
                    bestScore = score;
                }
            }
            tactics.lineUp[slot] = best;

            cInstructions inst = tactics.inst;
            if (inst.captainid == playerID) inst.captainid = best;
            if (inst.penaltytakerid == playerID) inst.penaltytakerid = best;
            if (inst.deadballtakerleftid == playerID) inst.deadballtakerleftid = best;
            if (inst.deadballtakerrightid == playerID) inst.deadballtakerrightid = best;
            if (inst.cornertakerleftid == playerID) inst.cornertakerleftid = best;
            if (inst.cornertakerrightid == playerID) inst.cornertakerrightid = best;
        }

        public static void RemoveInvalidPlayersFromLineup(int playerID, bool hasLeftClub)
        {
            // The player has left (or is leaving) the managed club: out of its line-up.
            SwapDepartingPlayerFromLineup(playerID, hasLeftClub);
        }

        public static bool IsOnShortList(int playerID)
        {
            return Game.instance.ManagedClub[Game.instance.g_currUser].PlayerShortlist.ContainsKey(playerID);
        }

        public static void AddToShortList(int playerID, bool flag)
        {
            // The managed club's shortlist, kept by player id.
            Dictionary<int, PlayerShortlist> shortlist = Game.instance.ManagedClub[Game.instance.g_currUser].PlayerShortlist;
            if (!shortlist.ContainsKey(playerID))
            {
                shortlist.Add(playerID, new PlayerShortlist());
            }
        }

        public static void RemoveFromShortList(int playerID, bool flag)
        {
            Game.instance.ManagedClub[Game.instance.g_currUser].PlayerShortlist.Remove(playerID);
        }

        public static void SetTransferDate(int playerID, DateTime date)
        {
            PlayerStatusInfo status = GetStatus(playerID);
            if (status != null)
            {
                status.transferDate = date;
            }
        }

        /// <summary>
        /// The shop's signing (the profile's "Buy Player" and the shop's Spotlight): he joins the managed club at
        /// once from clubID, paid in credits, his shop value at GetCreditPlayerValue, which the server takes from
        /// the balance it keeps. flag false asks first (ModalController.ShowConfirmModalToConfirmPurchase, which
        /// looks his club up from the player and signs with flag true).
        /// </summary>
        public static void SignPlayer(int playerID, int clubID, bool flag)
        {
            if (!flag)
            {
                ModalController.ShowConfirmModalToConfirmPurchase(playerID, playerID, 4);
                return;
            }
            int credits = GetCreditPlayerValue(GetValueForShop(playerID, Game.instance.CurrentDate));
            if (Game.instance.SMCredits < credits)
            {
                Shop.ShowNotEnoughCreditsModal();
                return;
            }
            UI.GetInstance().ShowGenericLoading();
            AjaxRequest ajax = new AjaxRequest();
            var data = new Dictionary<string, string>();
            data.Add("action", "sync");
            data.Add("productname", "signplayer");
            data.Add("credits", credits.ToString());
            data.Add("playerdataid", PlayerData.GetPlayerDataID(playerID).ToString());
            data.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());
            ajax.Post(data, response => SignPlayerCallback(response, playerID, (short)clubID));
        }

        static void SignPlayerCallback(WWW response, int playerID, short clubID)
        {
            UI.GetInstance().HideGenericLoading();
            SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(response.text);
            if (node == null || !node["success"].AsBool)
            {
                Shop.ShowNotEnoughCreditsModal();
                return;
            }
            Game.instance.SaveSMCreditValue(node["balance"].AsInt);

            // Signed as a club signs a player whose contract it agreed (Transfers.acceptContractOffer): the
            // contract the club would offer, at the club's status, off the shortlist and the lists in progress.
            ManagedClub manclub = Game.instance.ManagedClub[Game.instance.g_currUser];
            short clubToID = manclub.ClubID;
            int years = GenerateNewContractLengthForUnmanagedClub(playerID, 1);
            Transfer transfer = Transfers.transferPlayer(playerID, clubID, clubToID, GetValueForShop(playerID, Game.instance.CurrentDate),
                GenerateNewContractWages(playerID, clubToID, (byte)years), ConvertContractYearsToDate(years, Game.instance.CurrentDate, Game.instance.g_ClubData[clubToID].LeagueID));
            if (transfer == null)
            {
                return;
            }
            PlayerStatusInfo.Init(manclub.PlayerStatus, playerID, 0);
            SetTransferDate(playerID, Game.instance.CurrentDate);
            SetFirstTeam(playerID, false);
            RemoveFromShortList(playerID, false);
            Transfers.removePlayerFromInProgressList(playerID);

            UI.GetInstance().UpdateTopBar();
            UI.GetInstance().updateBottomBar();
            // The spotlight on show no longer offers him.
            ShopScreen shopScreen = UI.GetInstance().shopScreen;
            if (shopScreen != null && shopScreen.transform.Find("Spotlight").gameObject.activeInHierarchy)
            {
                shopScreen.DrawShopScreen(ShopScreen.ScreenTypes.Spotlight);
            }
            Save.SaveData(Save.currentSlot, true);
            Helpers.ShowToast(Translation.GetText("cheat-buy-player-title") + ": " + GetName(playerID, false));
        }

        public static void ReleasePlayer(int playerID)
        {
            // The profile's release button: asked first, then the player leaves as a free agent
            // (Transfers.ReleasePlayer) unless the squad would fall short without him.
            string title = Translation.GetText("msg-player-release-title");
            ModalController.Instance().ShowConfirmModal(title, GetName(playerID, false), () =>
            {
                ModalController.Instance().CloseAllModals();
                if (Transfers.ReleasePlayer(playerID))
                {
                    Helpers.ShowToast(title + ": " + GetName(playerID, false));
                }
            });
        }

        public static int GetValue(int playerID, bool flag, DateTime date)
        {
            // What a club would take for him: two years of the wages his rating earns at his club's
            // level, more for a young player who will grow past his rating, less for one past 30.
            if (date == DateTime.MinValue)
            {
                date = Game.instance.CurrentDate;
            }
            double value = CalcWages(playerID, GetClubID(playerID), date) * 52.0 * 2;
            int age = GetAge(playerID);
            int growth = GetPotential(playerID) - GetRating(playerID, date);
            if (age < 24 && growth > 0)
            {
                value *= 1 + growth / 20.0;
            }
            else if (age > 30)
            {
                value *= Math.Max(0.2, 1 - (age - 30) * 0.15);
            }
            return Helpers.RoundMonetaryValue(value);
        }

        public static int GetValueForShop(int playerID, DateTime date)
        {
            // What signing him outright in the shop is worth: his value.
            return GetValue(playerID, false, date);
        }

        /// <summary>
        /// Credits for a value from GetValueForShop.
        /// </summary>
        public static int GetCreditPlayerValue(int value)
        {
            // At the rate of the shop's smallest cash injection: 250 credits for its cash amount
            // (Game.GetCashAmount of 100,000,000), at least one credit.
            return Math.Max(1, (int)Math.Ceiling(value * 250.0 / Game.instance.GetCashAmount(100000000)));
        }

        public static int GetWages(int playerID, int clubID)
        {
            return GetWages(playerID, clubID, Game.instance.CurrentDate);
        }

        public static int GetWages(int playerID, int clubID, DateTime date)
        {
            // The contract's wages at his club; what the club would have to pay anywhere else.
            if (clubID == GetClubID(playerID) && Data(playerID).Wages != 0)
            {
                return Data(playerID).Wages;
            }
            return CalcWages(playerID, clubID, date);
        }

        public static int CalcWages(int playerID, int clubID, DateTime date)
        {
            // Weekly wages that rise steeply with the rating, scaled by the club's economy and
            // division like the staff's (Staff.CalcWages), varied by up to 10% per player.
            double wages = 2500 * Math.Exp((GetRating(playerID, date) - 50) * 0.11);
            short club = (short)clubID;
            if (Club.Exists(club))
            {
                double[] economyMultiplier = { 0.1, 0.2, 0.4, 0.8, 1 };
                double[] divisionMultiplier = { 1, 0.5, 0.3, 0.2, 0.1 };
                int economy = CountryData.GetEconomy(Club.GetAssociationID(club));
                wages *= economyMultiplier[Math.Max(1, Math.Min(5, economy)) - 1];
                wages *= divisionMultiplier[Math.Min(divisionMultiplier.Length - 1, (int)Club.GetDivision(club, date))];
            }
            wages *= 0.9 + (playerID % 21) / 100.0;
            return Math.Max(100, Helpers.RoundMonetaryValue(wages));
        }

        public static DateTime GetContractExpiryDate(int playerID)
        {
            return Data(playerID).ContractExpiry;
        }

        public static DateTime GetNextContractExpiryWarningDate()
        {
            // The first of the month, CONTRACT_WARNING_MONTHS before the next season end of the
            // managed club's league, when its contracts run out.
            short clubID = Game.GetCurrentUserClubID();
            DateTime expiry = ConvertContractYearsToDate(1, Game.instance.CurrentDate, Club.GetLeagueDataId(clubID));
            return new DateTime(expiry.Year, expiry.Month, 1).AddMonths(-CONTRACT_WARNING_MONTHS);
        }

        /// <summary>
        /// True asks Game.Continue to stop.
        /// </summary>
        public static bool CreatePlayerContractWarnings()
        {
            // One message naming the managed club's players whose contracts end at the next season
            // end; true when it was sent.
            short clubID = Game.GetCurrentUserClubID();
            if (clubID == Club.NOCLUB)
            {
                return false;
            }
            DateTime seasonEnd = ConvertContractYearsToDate(1, Game.instance.CurrentDate, Club.GetLeagueDataId(clubID));
            ListString expiring = new ListString();
            foreach (int playerID in Club.GetPlayers(clubID))
            {
                DateTime expiry = GetContractExpiryDate(playerID);
                if (expiry != DateTime.MinValue && expiry <= seasonEnd && !PlayerData.GetOnLoan(playerID))
                {
                    expiring.Add(GetLink(playerID));
                }
            }
            if (expiring.Count() == 0)
            {
                return false;
            }
            Messages.Add(MSGTYPE.CONTRACTEXPIRYWARNING, clubID, seasonEnd, expiring);
            return true;
        }

        /// <summary>
        /// Wages 0 and DateTime.MinValue clear the contract (Transfers.transferPlayer).
        /// </summary>
        public static void CreateNewContract(int playerID, int wages, DateTime contractExpiry)
        {
            PlayerData data = Data(playerID);
            data.Wages = wages;
            data.ContractExpiry = contractExpiry;
            PlayerStatusInfo status = GetStatus(playerID);
            if (status != null)
            {
                status.wages = wages;
            }
        }

        public static void GeneratePlayerContracts()
        {
            // Every player at a club without a contract gets one, of the length a club would offer
            // him less a random part already served, so the contracts do not all end together.
            foreach (KeyValuePair<int, short> kvp in Game.instance.g_playerclub)
            {
                int playerID = kvp.Key;
                short clubID = kvp.Value;
                if (clubID == Club.NOCLUB || !Club.Exists(clubID) || Data(playerID).Wages != 0)
                {
                    continue;
                }
                int years = GenerateNewContractLengthForUnmanagedClub(playerID);
                int yearsLeft = 1 + Game.instance.Random.GetRand(years);
                CreateNewContract(playerID, GenerateNewContractWages(playerID, clubID, (byte)years), ConvertContractYearsToDate(yearsLeft, Game.instance.CurrentDate, Game.instance.g_ClubData[clubID].LeagueID));
            }
        }

        /// <summary>
        /// Contract length in years.
        /// </summary>
        public static int GenerateNewContractLengthForUnmanagedClub(int playerID)
        {
            return GenerateNewContractLengthForUnmanagedClub(playerID, 1);
        }

        /// <summary>
        /// clubType is a CLUB_TYPE value.
        /// </summary>
        public static int GenerateNewContractLengthForUnmanagedClub(int playerID, int clubType)
        {
            // Young players sign for longer; none beyond his retirement age. A small club
            // (CLUB_TYPE.SMALL) offers a year less.
            int age = GetApproxAge(playerID);
            int years;
            if (age < 22) years = 3 + Game.instance.Random.GetRand(3);
            else if (age < 30) years = 2 + Game.instance.Random.GetRand(3);
            else if (age < 33) years = 1 + Game.instance.Random.GetRand(2);
            else years = 1;
            if (clubType == CLUB_TYPE.SMALL)
            {
                years--;
            }
            years = Math.Min(years, GetRetirementAge(playerID) - age);
            return Math.Max(1, years);
        }

        /// <summary>
        /// Weekly wages for a contract of the given years.
        /// </summary>
        public static int GenerateNewContractWages(int playerID, int clubID, byte years)
        {
            // A longer contract pays a little more: 2% for each year beyond the first.
            int wages = CalcWages(playerID, clubID, Game.instance.CurrentDate);
            return Helpers.RoundMonetaryValue(wages * (1 + 0.02 * Math.Max(0, years - 1)));
        }

        public static DateTime ConvertContractYearsToDate(int years, DateTime date, int leagueID)
        {
            // Contracts run to the last day of the league's season-end month: the first one after
            // the date, then one more each year.
            int endMonth = 6;
            if (Game.instance.g_LeagueData.ContainsKey(leagueID))
            {
                LeagueData league = Game.instance.g_LeagueData[leagueID];
                endMonth = league.SeasonTwoEnd != 0 ? league.SeasonTwoEnd : league.SeasonOneEnd;
            }
            endMonth = Math.Max(1, Math.Min(12, endMonth));
            DateTime expiry = new DateTime(date.Year, endMonth, DateTime.DaysInMonth(date.Year, endMonth));
            if (expiry <= date)
            {
                expiry = expiry.AddYears(1);
            }
            expiry = expiry.AddYears(Math.Max(1, years) - 1);
            return new DateTime(expiry.Year, endMonth, DateTime.DaysInMonth(expiry.Year, endMonth));
        }

        /// <summary>
        /// The clubs the computer runs renew the contracts that have run out, for the length and
        /// wages such a club offers.
        /// </summary>
        public static void ProcessUnmanagedClubsPlayerContracts()
        {
            short managedClubID = Game.GetCurrentUserClubID();
            foreach (KeyValuePair<int, short> kvp in Game.instance.g_playerclub)
            {
                int playerID = kvp.Key;
                short clubID = kvp.Value;
                if (clubID == Club.NOCLUB || clubID == managedClubID || !Club.Exists(clubID) || Data(playerID).ContractExpiry > Game.instance.CurrentDate)
                {
                    continue;
                }
                int years = GenerateNewContractLengthForUnmanagedClub(playerID);
                CreateNewContract(playerID, GenerateNewContractWages(playerID, clubID, (byte)years), ConvertContractYearsToDate(years, Game.instance.CurrentDate, Game.instance.g_ClubData[clubID].LeagueID));
            }
        }

        /// <summary>
        /// A club the computer runs with fewer players than a match line-up signs the best free
        /// agent (no club, not retired) of its association, on the contract such a club offers.
        /// </summary>
        public static void ProcessFreeAgents()
        {
            List<int> freeAgents = new List<int>();
            foreach (int playerID in Game.instance.g_PlayerData.Keys)
            {
                if (GetClubID(playerID) == Club.NOCLUB && !PlayerData.GetRetired(playerID))
                {
                    freeAgents.Add(playerID);
                }
            }
            if (freeAgents.Count == 0)
            {
                return;
            }
            freeAgents.Sort(CustomSort.SortByRatingDesc);
            short managedClubID = Game.GetCurrentUserClubID();
            foreach (short clubID in Game.instance.g_ClubPlayer.Keys.ToList())
            {
                if (clubID == Club.NOCLUB || clubID == managedClubID || !Club.Exists(clubID) || Club.GetPlayers(clubID).Count >= Team.LINEUP_SIZE)
                {
                    continue;
                }
                int signing = freeAgents.Find(p => PlayerData.GetCountryDataID(p) == Club.GetAssociationID(clubID));
                if (signing == 0)
                {
                    continue;
                }
                freeAgents.Remove(signing);
                Game.instance.g_playerclub[signing] = clubID;
                ClubPlayer.AddPlayer(clubID, signing, Game.instance.CurrentDate);
                int years = GenerateNewContractLengthForUnmanagedClub(signing);
                CreateNewContract(signing, GenerateNewContractWages(signing, clubID, (byte)years), ConvertContractYearsToDate(years, Game.instance.CurrentDate, Game.instance.g_ClubData[clubID].LeagueID));
            }
        }

        /// <summary>
        /// Daily player job (hour 7 of Game.Continue); true asks the loop to stop.
        /// </summary>
        public static bool Process()
        {
            // The managed club's players who are fit to play get back some of the fitness a
            // match or an injury took: a tenth a day.
            ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
            if (managedClub == null || managedClub.ClubID == Club.NOCLUB)
            {
                return false;
            }
            foreach (int playerID in Club.GetPlayers(managedClub.ClubID))
            {
                PlayerStatusInfo status = GetStatus(playerID);
                if (status != null && !IsInjured(playerID, Game.instance.CurrentDate))
                {
                    status.fitness = (byte)Math.Min(MAX_FITNESS, status.fitness + MAX_FITNESS / 10);
                }
            }
            return false;
        }

        /// <summary>
        /// Retires the association's players due this month and adds them to playersToRespawn.
        /// </summary>
        public static void RetireAssoc(int associd, List<int> playersToRespawn)
        {
            // Those who have reached their retirement age retire (status 1) and leave their club.
            foreach (int playerID in Association.GetPlayerList(associd))
            {
                if (PlayerData.GetRetired(playerID) || GetAge(playerID) < GetRetirementAge(playerID))
                {
                    continue;
                }

                short clubID = GetClubID(playerID);
                if (clubID != Club.NOCLUB)
                {
                    ClubPlayer.RemovePlayer(clubID, playerID);
                    Game.instance.g_playerclub[playerID] = Club.NOCLUB;
                }
                Game.instance.g_PlayerData[playerID].Status = 1;
                playersToRespawn.Add(playerID);
            }
        }

        /// <summary>
        /// A new player of the same nationality and type (Generator.RespawnPlayer) enters the game
        /// unsigned for each retired one, at the age a youth player turns professional.
        /// </summary>
        public static void Respawn(List<int> playersToRespawn)
        {
            foreach (int playerID in playersToRespawn)
            {
                Generator.RespawnPlayer(playerID, Game.instance.CurrentDate, RESPAWN_AGE, PlayerData.GetCountryDataID(playerID));
            }
        }
    }
}
