using System;

namespace cyberio
{
    public class OTHER
    {
        public const int SECONDS_IN_A_WEEK = 7 * 24 * 60 * 60;

        /// <summary>
        /// Years a player must have left before his retirement age (Transfers.5.cs); the value is
        /// not in src.
        /// </summary>
        public static int MIN_RETIREMENT_REMAINING { get { throw new NotImplementedException(); } }
    }
}
