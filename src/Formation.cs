/*
 * Pairs a club with a formation id and a time.
 */
namespace cyberio
{
    public class Formation
    {
        public short clubid;
        public byte formationid;
        public int time;
    }
}
