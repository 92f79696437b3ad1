/*
 * Wraps a public List<ManagedRating> with a get-only indexer and a Count method; items are added
 * through the List field itself.
 */
using System.Collections.Generic;

namespace cyberio
{
    public class ManagedRatingList
    {
        public List<ManagedRating> List = new List<ManagedRating>();

        public ManagedRating this[int index]
        {
            get { return this.List[index]; }
        }

        public int Count()
        {
            return this.List.Count;
        }
    }
}
