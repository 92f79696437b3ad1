using System;

namespace cyberio
{
    /// <summary>
    /// Named message types for Messages.Add (Transfers.5.cs); the numeric ids are not in src.
    /// </summary>
    public class MSGTYPE
    {
        public static int UNPICKEDRESPAWN { get { throw new NotImplementedException(); } }
        public static int CANCELCLAUSE { get { throw new NotImplementedException(); } }
        public static int CONTRACTOFFERWITHDRAWN { get { throw new NotImplementedException(); } }
        public static int WITHDRAWPROPOSEWAGECONTRACT { get { throw new NotImplementedException(); } }
        public static int RELEASEPLAYERFROMCLUB { get { throw new NotImplementedException(); } }
        public static int RECALLFROMLOAN { get { throw new NotImplementedException(); } }
    }
}
