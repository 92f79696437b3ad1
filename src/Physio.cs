using System;

namespace cyberio
{
    public class Physio
    {
        /// <summary>
        /// Daily physio job (hour 8 of Game.Continue); true asks the loop to stop.
        /// </summary>
        public static bool Process()
        {
            throw new NotImplementedException();
        }
    }
}
