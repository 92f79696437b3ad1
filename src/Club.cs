using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// One club record of the data file (section 2), kept in Game.g_ClubData under its key, plus
    /// the static helpers that look clubs up by that key.
    /// </summary>
    public class Club
    {
        // Clubless: the managed club id of a sacked manager and the selling side of a free agent.
        public const short NOCLUB = 0;

        public short ClubDataID;
        public string Name;
        public string LogoFilename;
        public short LeagueID;
        public byte AverageRating;
        public byte transferTier;
        public string HomeColour1;
        public string HomeColour2;
        public string AwayColour1;
        public string AwayColour2;
        public int KitID;
        public int AwayKitID;
        public DateTime LastTransferInDate;
        public DateTime LastTransferOutDate;
        public List<short> Rivals = new List<short>();

        public class ClubMinMaxRating
        {
            public int Min;
            public int Max;
        }

        public Club(string[] fields)
        {
            throw new NotImplementedException();
        }

        public void LoadNamePack(string[] fields)
        {
            throw new NotImplementedException();
        }

        public static bool Exists(short clubID)
        {
            return Game.instance.g_ClubData.ContainsKey(clubID);
        }

        public static string GetName(short clubID)
        {
            return Game.instance.g_ClubData[clubID].Name;
        }

        public static string GetShortName(short clubID)
        {
            throw new NotImplementedException();
        }

        public static string GetLink(short clubID)
        {
            return Helpers.GetLinkText(GetName(clubID), Helpers.LinkTextType.Club, clubID);
        }

        public static short GetClubDataID(short clubID)
        {
            return Game.instance.g_ClubData[clubID].ClubDataID;
        }

        public static bool AreRivals(short clubA, short clubB)
        {
            return Game.instance.g_ClubData[clubA].Rivals.Contains(clubB);
        }

        public static ClubKitStyle GetKitStyle(int kitID)
        {
            throw new NotImplementedException();
        }

        public static short GetAssociationID(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetCountryDataID(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetLeagueDataId(short clubID)
        {
            throw new NotImplementedException();
        }

        public static byte GetDivision(short clubID)
        {
            throw new NotImplementedException();
        }

        public static byte GetDivision(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static byte GetLeaguePosition(short clubID)
        {
            throw new NotImplementedException();
        }

        public static short GetNumberOfLeagueGamesPlayed(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetNumberOfGames(short clubID, DateTime startDate, DateTime endDate)
        {
            throw new NotImplementedException();
        }

        public static List<ClubScheduleInfo> GetSchedule(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetStadiumDataID(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetManagerID(short clubID)
        {
            throw new NotImplementedException();
        }

        public static List<int> GetStaff(int clubID)
        {
            throw new NotImplementedException();
        }

        public static List<int> GetStaff(int clubID, int staffType)
        {
            throw new NotImplementedException();
        }

        public static List<int> GetPlayers(short clubID)
        {
            throw new NotImplementedException();
        }

        public static List<int> GetPlayers(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int GetNumPlayers(short clubID)
        {
            throw new NotImplementedException();
        }

        public static bool HasGoalKeeper(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetCurrentInjuryCount(short clubID)
        {
            throw new NotImplementedException();
        }

        public static Dictionary<int, PlayerStats> GetCurrentSeasonStats(short clubID, DateTime startDate, DateTime endDate)
        {
            throw new NotImplementedException();
        }

        public static ClubMinMaxRating GetPlayersMaxMinRating(short clubID, int firstIndex, int lastIndex)
        {
            throw new NotImplementedException();
        }

        public static byte GetAverageRating(short clubID)
        {
            throw new NotImplementedException();
        }

        public static float GetAverageRatingPrecise(short clubID)
        {
            throw new NotImplementedException();
        }

        public static float GetAveragePotenial(short clubID)
        {
            throw new NotImplementedException();
        }

        public static byte GetTopFifteenTeamRating(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetReputation(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetClubsLeagueReputation(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetSizeOfClub(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetAttendance(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int GetWages(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetPlayerWages(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetTakeoverPrice(short clubID)
        {
            throw new NotImplementedException();
        }

        public static int GetExpectedLeagueObjective(short clubID, int leagueDataID)
        {
            throw new NotImplementedException();
        }

        public static int GetExpectedLeaguePosition(int objective, int leagueDataID)
        {
            throw new NotImplementedException();
        }

        public static short GetExpectedCupPosition(short clubID, Cup cup)
        {
            throw new NotImplementedException();
        }

        public static void CalculateExpectedNumGames(short clubID)
        {
            throw new NotImplementedException();
        }

        public static void ProcessClubMorale(short clubID, List<int> players)
        {
            throw new NotImplementedException();
        }

        public static void CreatePreviewMatchMessage(Fixture fixture)
        {
            throw new NotImplementedException();
        }
    }
}
