using System;

namespace cyberio
{
    public class ShareController
    {
        public static void ShareLink(string language)
        {
            throw new NotImplementedException();
        }
    }
}
