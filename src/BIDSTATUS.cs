using System;

namespace cyberio
{
    /// <summary>
    /// Named values of TransferBid.processed and LoanBid.processed (Transfers.5.cs).
    /// </summary>
    public class BIDSTATUS
    {
        // A new bid: the state a bid is created in, which the other files test as 0.
        public const int NONE = 0;
        // A contract offer awaiting its answer: a free-agent bid with a contract starts at 1
        // (Transfers.4.cs placeTransferBid), and 1 is the state Transfers.4.cs negotiates.
        public const int PENDING = 1;
        // The other states are not tied to a number in src.
        public static int ACCEPTED { get { throw new NotImplementedException(); } }
        public static int COUNTEROFFER { get { throw new NotImplementedException(); } }
        public static int UNPROCESSOFFERS { get { throw new NotImplementedException(); } }
        public static int CONFIRMTRANSFER_announcebid { get { throw new NotImplementedException(); } }
    }
}
