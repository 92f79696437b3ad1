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
            // A fresh entry replaces any earlier one: out of the first team, fully fit, average
            // morale, the player's contract wages and the date he last moved.
            PlayerStatusInfo info = new PlayerStatusInfo();
            info.firstTeam = false;
            info.fitness = Player.MAX_FITNESS;
            info.morale = Player.DEFAULT_MORALE;
            info.wages = Game.instance.g_PlayerData[playerID].Wages;
            info.transferDate = Game.instance.g_PlayerData[playerID].LastTransferDate;
            info.lastBidDate = DateTime.MinValue;
            status[playerID] = info;
        }
    }
}
