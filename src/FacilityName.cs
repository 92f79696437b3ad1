namespace cyberio
{
    public class FacilityName
    {
        // Facility id of the youth academy's elite placement (see Facilities.FacilityType).
        public const int ElitePlacement = 11;
    }
}
