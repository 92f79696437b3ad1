using System;

namespace cyberio
{
    /// <summary>
    /// A bid for a player (Transfers.transferBids) or a member of staff (Game.g_stafftransferbids).
    /// </summary>
    public class TransferBid
    {
        public int playerid;
        /// <summary>
        /// The bidding club.
        /// </summary>
        public short clubidfrom;
        /// <summary>
        /// The club that holds the player.
        /// </summary>
        public short clubidto;
        /// <summary>
        /// The fee; negative values mark special bids (Transfers.ManagedClub.cs: -5 a release-clause bid).
        /// </summary>
        public int amount;
        public int previousOffer;
        public int suggestedAmount;
        public short negotiationcount;
        /// <summary>
        /// State of the bid: 0 open, other values the outcome or reason (BIDSTATUS).
        /// </summary>
        public int processed;
        public DateTime date;
        public ContractInfo contract;
    }
}
