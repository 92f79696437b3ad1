/*
 * Wraps a public List<DateTime> with an indexer and pass-through helpers. Count is a method rather
 * than a property. Last throws on an empty list, as Enumerable.Last does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
    public class ListDate
    {
        public List<DateTime> List = new List<DateTime>();

        public void Add(DateTime date)
        {
            this.List.Add(date);
        }

        public DateTime this[int index]
        {
            get { return this.List[index]; }
            set { this.List[index] = value; }
        }

        public int Count()
        {
            return this.List.Count;
        }

        public bool Contains(DateTime value)
        {
            return List.Contains(value);
        }

        public DateTime Last()
        {
            return List.Last();
        }
    }
}
