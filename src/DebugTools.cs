using System;

namespace cyberio
{
    public class DebugTools
    {
        public static void AddRespawnLogMessage(string message)
        {
            throw new NotImplementedException();
        }
    }
}
