/*
 * Holds one fixture's date, an opponent id and a venue.
 */
using System;

namespace cyberio
{
    public class FirstFixtureDetails
    {
        public DateTime Date;
        public short Opponent;
        public string Venue;
    }
}
