namespace cyberio
{
    public class UNMANAGEDID
    {
        /// <summary>
        /// No index / any club: Transfers.getUnprocessedBidIndex takes -1 as any club and returns -1
        /// when no bid matches (Transfers.ManagedClub.cs unmanagedClubMakeLoanApproach).
        /// </summary>
        public const int INDEX = -1;
    }
}
