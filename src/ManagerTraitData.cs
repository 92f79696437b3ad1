/*
 * Declares two static lookups that take an int trait and return its name or its description as a
 * string.
 */
using System;

namespace cyberio
{
    public class ManagerTraitData
    {
        public static string getName(int trait)
        {
            throw new NotImplementedException();
        }

        public static string getDescription(int trait)
        {
            throw new NotImplementedException();
        }
    }
}
