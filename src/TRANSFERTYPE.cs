namespace cyberio
{
    /// <summary>
    /// Special values of the transfer amount (Transfers.transferPlayer, addTransferToHistory).
    /// </summary>
    public class TRANSFERTYPE
    {
        /// <summary>
        /// Amount -1 is a loan (Transfers.Respawns.cs addTransferToHistory, Transfers.AcceptAndReject.cs transferPlayer).
        /// </summary>
        public const int LOAN = -1;
        /// <summary>
        /// A loan ended early: recorded as the loan return -2 (addTransferToHistory).
        /// </summary>
        public const int RECALLFROMLOAN = -2;
        /// <summary>
        /// A respawned player joining from club 0: the contract-expiry/youth code -3, as
        /// Transfers.giveRespawnToClub uses for the same move.
        /// </summary>
        public const int RESPAWN = -3;
    }
}
