using System;

namespace cyberio
{
    public class Economy
    {
        public static int CalcClubAttendance(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int CalcClubPotentialAttendance(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int CalcMatchAttendance(short homeClubID, short awayClubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int CalcLeagueAveAttendance(int leagueDataID)
        {
            throw new NotImplementedException();
        }

        public static int CalcClubTicketPrice(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static double CalcSeasonTicketSales(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static int CalcWeeklyTvMoney(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static double CalcSponsorshipMoney(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static double CalcChairmanInjection(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static double CalcStartBalance(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public static double GetTransferBudget(short clubID)
        {
            throw new NotImplementedException();
        }

        public static double GetWageBudget(short clubID, bool newBudget)
        {
            throw new NotImplementedException();
        }
    }
}
