namespace cyberio
{
    /// <summary>
    /// Kinds of withdrawal for Transfers.withdrawTransferBid and withdrawLoanBid.
    /// </summary>
    public class WithdrawType
    {
        public const int SNEAKYBID = 0;
        public const int STANDARDBID = 1;
    }
}
