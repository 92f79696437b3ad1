/*
 * Holds two ints per entry, associd and minteams, with no behaviour.
 */
namespace cyberio
{
    public class ContinentalCompAssocInfo
    {
        public int associd;
        public int minteams;
    }
}
