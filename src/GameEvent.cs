/*
 * Plain data holder pairing a player id with an integer time.
 */
namespace cyberio
{
    public class GameEvent
    {
        public int playerid;
        public int time;
    }
}
