/*
 * One dated record of two byte ratings and a signed change.
 */
using System;

namespace cyberio
{
    public class PlayerRatingHistory
    {
        public DateTime date;
        public byte oldRating;
        public byte newRating;
        public short change;
    }
}
