using System;

namespace cyberio
{
    /// <summary>
    /// Kinds of withdrawal for Transfers.withdrawTransferBid and withdrawLoanBid; the values are
    /// not in src.
    /// </summary>
    public class WithdrawType
    {
        public static int SNEAKYBID { get { throw new NotImplementedException(); } }
        public static int STANDARDBID { get { throw new NotImplementedException(); } }
    }
}
