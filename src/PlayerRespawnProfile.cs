using System;

namespace cyberio
{
    // Type of Game.g_player_respawnprofile.
    public class PlayerRespawnProfile
    {
        public int firstRespawnPlayerId;

        public void FillRespawnProfile()
        {
            throw new NotImplementedException();
        }
    }
}
