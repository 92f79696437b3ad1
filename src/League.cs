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
            public short ClubID;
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

        /// <summary>
        /// Each club of the league with its expected profit over a season: the gate of its home
        /// league games, season tickets and a year of TV money, less a year of wages.
        /// </summary>
        public static LeagueFinances GetClubsByProfits(int leagueID)
        {
            Game game = Game.instance;
            LeagueData leagueData = game.g_LeagueData[leagueID];
            int homeGames = (leagueData.ClubIDs.Count - 1) * leagueData.NumRounds / 2;
            DateTime date = game.CurrentDate;

            LeagueFinances finances = new LeagueFinances();
            finances.keyValues = new Dictionary<short, double>();
            foreach (short clubID in leagueData.ClubIDs)
            {
                double income = (double)Economy.CalcClubAttendance(clubID, date) * Economy.CalcClubTicketPrice(clubID, date) * homeGames
                    + Economy.CalcSeasonTicketSales(clubID, date)
                    + Economy.CalcWeeklyTvMoney(clubID, date) * 52.0;
                finances.keyValues[clubID] = income - Club.GetWages(clubID) * 52.0;
            }
            return finances;
        }

        /// <summary>
        /// The league's clubs, most valuable first (Helpers.GetClubValue).
        /// </summary>
        public static List<short> GetClubsByValue(int leagueID)
        {
            List<ClubValue> values = new List<ClubValue>();
            foreach (short clubID in Game.instance.g_LeagueData[leagueID].ClubIDs)
            {
                values.Add(new ClubValue() { ClubID = clubID, Value = Helpers.GetClubValue(clubID) });
            }
            values.Sort(CustomSort.ClubSortByValue);
            return values.ConvertAll(v => v.ClubID);
        }

        /// <summary>
        /// The club at the top of the league's table this season.
        /// </summary>
        public static short GetCurrentTopClub(int leagueID)
        {
            League league = Helpers.GetLeagueFromSeason(leagueID);
            return league.ClubID[league.ClubIX[0]];
        }

        /// <summary>
        /// The winner of a two-legged promotion play-off tie between the clubs: the more goals
        /// over the legs played, then the second leg's penalties; a tie level after both goes to
        /// the first club.
        /// </summary>
        public static short GetPromotionPlayoffAggWinner(int competitionID, short[] clubIDs)
        {
            List<Fixture> legs = Game.instance.g_season.Schedule.GetPromotionPlayoffPlayedLegs(competitionID, clubIDs[0]);
            return GetAggregateWinner(legs.FindAll(f => Fixture.IsFixtureForClub(f, clubIDs[1])), clubIDs);
        }

        /// <summary>
        /// The loser of a two-legged relegation play-off tie between the clubs, by the rules of
        /// GetPromotionPlayoffAggWinner.
        /// </summary>
        public static short GetRelegationPlayoffAggLoser(int competitionID, short[] clubIDs)
        {
            List<Fixture> legs = Game.instance.g_season.Schedule.GetRelegationPlayoffPlayedLegs(competitionID, clubIDs[0]);
            short winner = GetAggregateWinner(legs.FindAll(f => Fixture.IsFixtureForClub(f, clubIDs[1])), clubIDs);
            return winner == clubIDs[0] ? clubIDs[1] : clubIDs[0];
        }

        static short GetAggregateWinner(List<Fixture> legs, short[] clubIDs)
        {
            int[] goals = new int[2];
            foreach (Fixture leg in legs)
            {
                for (int side = 0; side < 2; side++)
                {
                    int ix = leg.clubid[side] == clubIDs[0] ? 0 : 1;
                    goals[ix] += leg.score[side] + leg.pen[side];
                }
            }
            return goals[1] > goals[0] ? clubIDs[1] : clubIDs[0];
        }
    }
}
