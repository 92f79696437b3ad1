using System;

namespace cyberio
{
    public class Achievements
    {
        public static void SetUpradeStadium()
        {
            throw new NotImplementedException();
        }
    }
}
