using System;

namespace cyberio
{
    public class ManagerTraits
    {
        public static void fillLevelManagerTraits()
        {
            throw new NotImplementedException();
        }
    }
}
