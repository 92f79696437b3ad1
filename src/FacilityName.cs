using System;

namespace cyberio
{
    public class FacilityName
    {
        // Facility id; src does not give its value.
        public static int ElitePlacement { get { throw new NotImplementedException(); } }
    }
}
