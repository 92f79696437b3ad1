namespace cyberio
{
    public class UNMANAGEDID
    {
        /// <summary>
        /// No index / any club: Transfers.getUnprocessedBidIndex takes -1 as any club and returns -1
        /// when no bid matches (Transfers.5.cs unmanagedClubMakeLoanApproach).
        /// </summary>
        public const int INDEX = -1;
    }
}
