namespace cyberio
{
    /// <summary>
    /// One group table of a continental competition; the per-club arrays are read through clubix,
    /// like League.
    /// </summary>
    public class CupGroup
    {
        public int numclubs;
        public short[] clubid;
        public byte[] clubix;
        public byte[] gameswon;
        public byte[] gamesdrawn;
        public short[] goalsfor;
        public short[] goalsagainst;
    }
}
