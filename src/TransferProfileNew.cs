using System;

namespace cyberio
{
    public class TransferProfileNew
    {
        public static void Init()
        {
            throw new NotImplementedException();
        }
    }
}
