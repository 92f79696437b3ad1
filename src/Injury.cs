/*
 * Record of four integers: length, type code, player id and time.
 */
namespace cyberio
{
    public class Injury
    {
        public int length;
        public int type;
        public int playerid;
        public int time;
    }
}
