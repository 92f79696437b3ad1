/*
 * Plain record of an assist: three public ints with no behaviour.
 */
namespace cyberio
{
    public class Assist
    {
        public int type;
        public int playerid;
        public int time;
    }
}
