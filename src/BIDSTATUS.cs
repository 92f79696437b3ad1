namespace cyberio
{
    /// <summary>
    /// Named values of TransferBid.processed and LoanBid.processed (Transfers.ManagedClub.cs).
    /// </summary>
    public class BIDSTATUS
    {
        // A new bid: the state a bid is created in, which the other files test as 0.
        public const int NONE = 0;
        // A contract offer awaiting its answer: a free-agent bid with a contract starts at 1
        // (Transfers.PlacingBids.cs placeTransferBid), and 1 is the state Transfers.PlacingBids.cs negotiates.
        public const int PENDING = 1;
        // The selling club has accepted the bid (acceptTransferBid between other clubs, and the
        // "Sending club has accepted our bid" state of processTransferBids).
        public const int ACCEPTED = 3;
        // Accepted by the club, the contract still to be confirmed (processTransferBids case 4).
        public const int CONFIRMTRANSFER_announcebid = 4;
        // Too low, with a suggested amount (rejectTransferBid reason 6).
        public const int COUNTEROFFER = 6;
        // Offers left open while rival bids arrive (processTransferBids case 15).
        public const int UNPROCESSOFFERS = 15;
    }
}
