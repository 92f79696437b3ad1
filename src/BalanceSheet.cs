/*
 * Holds one set of club income and outgoing totals as public fields; transfers and wages are ints
 * and the rest doubles, so a sum over both mixes int and double.
 */
namespace cyberio
{
    public class BalanceSheet
    {
        // Income
        public double GateReceipts;
        public double SeasonTicketReceipts;
        public double Sponsor;
        public double Merchandise;
        public double TVRevenue;
        public double OtherIncome;
        public double CashInjection;
        public double PrizeMoney;
        public int TransfersIn;

        // Outgoings
        public int PlayerWages;
        public int StaffWages;
        public double GroundMaintenance;
        public double TrainingGround;
        public double YouthAcademy;
        public double Administration;
        public double Overheads;
        public double OtherOutgoings;
        public int TransfersOut;
    }
}
