namespace cyberio
{
    /// <summary>
    /// Named message types for Messages.Add (Transfers.ManagedClub.cs), numbered after the transfer
    /// messages that the callers pass as bare numbers.
    /// </summary>
    public class MSGTYPE
    {
        public const int UNPICKEDRESPAWN = 253;
        public const int CANCELCLAUSE = 254;
        public const int CONTRACTOFFERWITHDRAWN = 255;
        public const int WITHDRAWPROPOSEWAGECONTRACT = 256;
        public const int RELEASEPLAYERFROMCLUB = 257;
        public const int RECALLFROMLOAN = 258;
        // The managed club's players who retire at the end of the season
        // (Transfers.SendPlayerRetirementWarningMessages).
        public const int RETIREMENTWARNING = 259;
        // The managed club's players whose contracts end at the next season end
        // (Player.CreatePlayerContractWarnings).
        public const int CONTRACTEXPIRYWARNING = 260;
    }
}
