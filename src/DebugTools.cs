using System;

namespace cyberio
{
    public class DebugTools
    {
        // The respawn log goes to the game's console log.
        public static void AddRespawnLogMessage(string message)
        {
            Game.LogConsole(message);
        }
    }
}
