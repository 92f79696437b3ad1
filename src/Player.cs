using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Rules over the player records (Game.g_PlayerData, keyed by player id) and the managed club's
    /// player status.
    /// </summary>
    public class Player
    {
        public static string GetName(int playerID)
        {
            throw new NotImplementedException();
        }

        public static string GetName(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static string GetShortName(int playerID)
        {
            throw new NotImplementedException();
        }

        public static string GetSurname(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Link text to the player's profile (Helpers.GetLinkText).
        /// </summary>
        public static string GetLink(int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetAge(int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetAgeInMonths(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static byte GetApproxAge(int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetRetirementAge(int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetAssociationID(int playerID)
        {
            throw new NotImplementedException();
        }

        public static short GetClubID(int playerID)
        {
            throw new NotImplementedException();
        }

        public static short GetClubID(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Position bits (bit 0 the goalkeeper).
        /// </summary>
        public static int GetPosition(int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetPosition(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The position-group mask of the given position bits.
        /// </summary>
        public static int GetGenericPositionMask(int position)
        {
            throw new NotImplementedException();
        }

        public static Color GetPositionColour(int playerID)
        {
            throw new NotImplementedException();
        }

        public static byte GetRating(int playerID)
        {
            throw new NotImplementedException();
        }

        public static byte GetRating(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Helpers.getPlayerRatingHistory passes (date, true, false).
        /// </summary>
        public static byte GetRating(int playerID, DateTime date, bool flag1, bool flag2)
        {
            throw new NotImplementedException();
        }

        public static byte GetRatingQuick(int playerID)
        {
            throw new NotImplementedException();
        }

        public static byte GetRatingQuick(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Day of the month on which the player's rating changes.
        /// </summary>
        public static int GetRatingChangeDate(int playerID, int year, int month)
        {
            throw new NotImplementedException();
        }

        public static int GetOverallRating(int playerID)
        {
            throw new NotImplementedException();
        }

        public static byte GetMatchDayRating(int playerID)
        {
            throw new NotImplementedException();
        }

        public static byte GetMatchDayRating(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static byte GetPotential(int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetPotentialAge(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates PlayerData.CacheRating of the player.
        /// </summary>
        public static void RefreshPlayerCachedRating(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void RefreshPlayerCachedRatings()
        {
            throw new NotImplementedException();
        }

        public static void GenerateAllPlayersPotential()
        {
            throw new NotImplementedException();
        }

        public static void InitPlayerProfiles()
        {
            throw new NotImplementedException();
        }

        public static List<byte> GetPlayerForm(int playerID)
        {
            throw new NotImplementedException();
        }

        public static List<PlayerStats> GetStats(int playerID)
        {
            throw new NotImplementedException();
        }

        public static List<int> GetFavouriteTeamMates(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fills the info column of a squad row.
        /// </summary>
        public static string GetPlayerInfoString(int playerID, int clubID, GameObject row)
        {
            throw new NotImplementedException();
        }

        public static byte GetFitness(int playerID)
        {
            throw new NotImplementedException();
        }

        public static byte GetFitness(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static byte GetMorale(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static string GetMoraleName(int morale)
        {
            throw new NotImplementedException();
        }

        public static void SetMorale(int playerID, int morale)
        {
            throw new NotImplementedException();
        }

        public static void ChangeMorale(int playerID, int change)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// game.5.cs passes true after a match.
        /// </summary>
        public static void ChangeMorale(int playerID, int change, bool afterMatch)
        {
            throw new NotImplementedException();
        }

        public static void RefreshPlayerHappiness()
        {
            throw new NotImplementedException();
        }

        public static bool IsInjured(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static string getInjuryName(int playerID)
        {
            throw new NotImplementedException();
        }

        public static DateTime getInjuryReturnDate(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Credits to heal the player's injury at once.
        /// </summary>
        public static int getHealCost(int playerID)
        {
            throw new NotImplementedException();
        }

        public static bool IsSuspended(int playerID, int associationID, int competitionType, int competitionID)
        {
            throw new NotImplementedException();
        }

        public static int getSuspendedNumGames(int playerID, int associationID, int competitionType, int competitionID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The player's entry in ManagedClub.PlayerStatus.
        /// </summary>
        public static PlayerStatusInfo GetStatus(int playerID)
        {
            throw new NotImplementedException();
        }

        public static bool GetFirstTeam(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Moves the player into the first team; false when it is full.
        /// </summary>
        public static bool SetFirstTeam(int playerID)
        {
            throw new NotImplementedException();
        }

        public static bool SetFirstTeam(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static bool SetReserveTeam(int playerID)
        {
            throw new NotImplementedException();
        }

        public static bool SetReserveTeam(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// True when the club has the minimum number of first-team players.
        /// </summary>
        public static bool checkMinFirstTeam(int clubID)
        {
            throw new NotImplementedException();
        }

        public static bool MoveToReserveTeamNewPlayer(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static void MoveToFirstTeamNewPlayer(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void SwapDepartingPlayerFromLineup(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void SwapDepartingPlayerFromLineup(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static void RemoveInvalidPlayersFromLineup(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static bool IsOnShortList(int playerID)
        {
            throw new NotImplementedException();
        }

        public static void AddToShortList(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static void RemoveFromShortList(int playerID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static void SetTransferDate(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static void SignPlayer(int playerID, int clubID, bool flag)
        {
            throw new NotImplementedException();
        }

        public static void ReleasePlayer(int playerID)
        {
            throw new NotImplementedException();
        }

        public static int GetValue(int playerID, bool flag, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int GetValueForShop(int playerID, DateTime date)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Credits for a value from GetValueForShop.
        /// </summary>
        public static int GetCreditPlayerValue(int value)
        {
            throw new NotImplementedException();
        }

        public static int GetWages(int playerID, int clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetWages(int playerID, int clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int CalcWages(int playerID, int clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetContractExpiryDate(int playerID)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetNextContractExpiryWarningDate()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// True asks Game.Continue to stop.
        /// </summary>
        public static bool CreatePlayerContractWarnings()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Wages 0 and DateTime.MinValue clear the contract (Transfers.transferPlayer).
        /// </summary>
        public static void CreateNewContract(int playerID, int wages, DateTime contractExpiry)
        {
            throw new NotImplementedException();
        }

        public static void GeneratePlayerContracts()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Contract length in years.
        /// </summary>
        public static int GenerateNewContractLengthForUnmanagedClub(int playerID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// clubType is a CLUB_TYPE value.
        /// </summary>
        public static int GenerateNewContractLengthForUnmanagedClub(int playerID, int clubType)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Weekly wages for a contract of the given years.
        /// </summary>
        public static int GenerateNewContractWages(int playerID, int clubID, byte years)
        {
            throw new NotImplementedException();
        }

        public static DateTime ConvertContractYearsToDate(int years, DateTime date, int leagueID)
        {
            throw new NotImplementedException();
        }

        public static void ProcessUnmanagedClubsPlayerContracts()
        {
            throw new NotImplementedException();
        }

        public static void ProcessFreeAgents()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Daily player job (hour 7 of Game.Continue); true asks the loop to stop.
        /// </summary>
        public static bool Process()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Retires the association's players due this month and adds them to playersToRespawn.
        /// </summary>
        public static void RetireAssoc(int associd, List<int> playersToRespawn)
        {
            throw new NotImplementedException();
        }

        public static void Respawn(List<int> playersToRespawn)
        {
            throw new NotImplementedException();
        }
    }
}
