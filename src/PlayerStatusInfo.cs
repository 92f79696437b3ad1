using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// Per-player state kept by the managed club (ManagedClub.PlayerStatus, keyed by player id).
    /// </summary>
    public class PlayerStatusInfo
    {
        public bool firstTeam;
        public byte fitness;
        public byte morale;
        public int wages;
        public DateTime transferDate;
        public DateTime lastBidDate;

        /// <summary>
        /// Adds the starting status of a player to the given table; ManagedClub.Init passes the
        /// player's place in the squad list counted from 1, the other callers 0 or nothing.
        /// </summary>
        public static void Init(Dictionary<int, PlayerStatusInfo> status, int playerID, byte order = 0)
        {
            throw new NotImplementedException();
        }
    }
}
