/*
 * Plain record of three integers: a type code, a player id and a time.
 */
namespace cyberio
{
    public class Goal
    {
        public int type;
        public int playerid;
        public int time;
    }
}
