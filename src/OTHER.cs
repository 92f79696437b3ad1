namespace cyberio
{
    public class OTHER
    {
        public const int SECONDS_IN_A_WEEK = 7 * 24 * 60 * 60;

        /// <summary>
        /// Years a player must have left before his retirement age (Transfers.ManagedClub.cs): two, as
        /// processTransferBids asks of a loan out.
        /// </summary>
        public const int MIN_RETIREMENT_REMAINING = 2;
    }
}
