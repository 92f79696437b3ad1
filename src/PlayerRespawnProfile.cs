using System;

namespace cyberio
{
    // Type of Game.g_player_respawnprofile.
    public class PlayerRespawnProfile
    {
        public int firstRespawnPlayerId;

        /// <summary>
        /// Notes, before a month's retirements, the id that the first of its respawns takes.
        /// </summary>
        public void FillRespawnProfile()
        {
            firstRespawnPlayerId = Game.instance.g_PlayerData_NextPlayerID;
        }
    }
}
