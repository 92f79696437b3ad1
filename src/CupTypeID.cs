/*
 * Cup kinds: DomesticCup is 0 and ContinentalCup is 1.
 */
namespace cyberio
{
    public enum CupTypeID
    {
        DomesticCup,
        ContinentalCup
    }
}
