/*
 * Wraps a public List<string>, adding only an append helper and a Count method.
 */
using System.Collections.Generic;

namespace cyberio
{
    public class ListString
    {
        public List<string> List = new List<string>();

        public void Add(string value)
        {
            this.List.Add(value);
        }

        public int Count()
        {
            return this.List.Count;
        }
    }
}
