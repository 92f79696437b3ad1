using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A league table of the current season. ClubID, ClubIX, the game counts, the goal totals
    /// and Form are parallel per-club arrays; ClubIX holds the table order as indices into them.
    /// </summary>
    public class League
    {
        public short Round;
        public byte NumClubs;
        public short[] ClubID;
        public byte[] ClubIX;
        public byte[] GamesPld;
        public byte[] GamesWon;
        public byte[] GamesDrawn;
        public short[] GoalsFor;
        public short[] GoalsAgainst;
        public string[] Form;
        public short AssocID;
        public short LeagueDataID;
        public byte Division;

        public class ClubValue
        {
            public int Value;
        }

        /// <summary>
        /// Puts ClubIX in table order (Helpers.SortLeagueTables compares two positions), one pass
        /// of adjacent swaps per club; the per-club arrays keep their slots.
        /// </summary>
        public static void SortLeagueTables(League league)
        {
            int numClubs = league.NumClubs;
            for (int pass = 0; pass < numClubs; pass++)
            {
                for (int i = 0; i < numClubs - 1; i++)
                {
                    if (Helpers.SortLeagueTables(league, i + 1, i))
                    {
                        byte tempClubix = league.ClubIX[i + 1];
                        league.ClubIX[i + 1] = league.ClubIX[i];
                        league.ClubIX[i] = tempClubix;
                    }
                }
            }
        }

        public static LeagueFinances GetClubsByProfits(int leagueID)
        {
            throw new NotImplementedException();
        }

        public static List<short> GetClubsByValue(int leagueID)
        {
            throw new NotImplementedException();
        }

        public static short GetCurrentTopClub(int leagueID)
        {
            throw new NotImplementedException();
        }

        public static short GetPromotionPlayoffAggWinner(int competitionID, short[] clubIDs)
        {
            throw new NotImplementedException();
        }

        public static short GetRelegationPlayoffAggLoser(int competitionID, short[] clubIDs)
        {
            throw new NotImplementedException();
        }
    }
}
