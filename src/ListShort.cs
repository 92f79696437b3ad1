/*
 * A public list of short values whose only helper appends to it.
 */
using System.Collections.Generic;

namespace cyberio
{
    public class ListShort
    {
        public List<short> List = new List<short>();

        public void Add(short value)
        {
            this.List.Add(value);
        }
    }
}
