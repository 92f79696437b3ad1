/*
 * A field holder for a loan bid: two club ids, player, date, monthly fee, duration, contract and
 * processed.
 */
using System;

namespace cyberio
{
    public class LoanBid
    {
        public short clubidfrom;
        public short clubidto;
        public int playerid;
        public DateTime date;
        public int monthlyfee;
        public short duration;
        public ContractInfo contract;
        public int processed;
    }
}
