namespace cyberio
{
    /// <summary>
    /// Club size passed to Player.GenerateNewContractLengthForUnmanagedClub. The other callers
    /// pass 1, an ordinary club; a small club is the size below it.
    /// </summary>
    public class CLUB_TYPE
    {
        public const int SMALL = 0;
    }
}
