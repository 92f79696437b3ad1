using System;

namespace cyberio
{
    /// <summary>
    /// Club size passed to Player.GenerateNewContractLengthForUnmanagedClub (Transfers.5.cs); the
    /// value is not in src.
    /// </summary>
    public class CLUB_TYPE
    {
        public static int SMALL { get { throw new NotImplementedException(); } }
    }
}
