using System;

namespace cyberio
{
    /// <summary>
    /// Special values of the transfer amount (Transfers.transferPlayer, addTransferToHistory).
    /// </summary>
    public class TRANSFERTYPE
    {
        /// <summary>
        /// Amount -1 is a loan (Transfers.6.cs addTransferToHistory, Transfers.2.cs transferPlayer).
        /// </summary>
        public const int LOAN = -1;
        public static int RECALLFROMLOAN { get { throw new NotImplementedException(); } }
        public static int RESPAWN { get { throw new NotImplementedException(); } }
    }
}
