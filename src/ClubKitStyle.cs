/*
 * Kit patterns, numbered from Block as 0 up to Hoops as 4.
 */
namespace cyberio
{
    public enum ClubKitStyle
    {
        Block,
        Stripes,
        Sleeves,
        HalfHalf,
        Hoops
    }
}
