/*
 * Holds one integer alongside a DateTime, both as public fields.
 */
using System;

namespace cyberio
{
    public class IntValueCache
    {
        public DateTime date;
        public int value;
    }
}
