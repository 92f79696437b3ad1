namespace cyberio
{
    public class FacilityBranch
    {
    }
}
