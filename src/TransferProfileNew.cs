using System.Collections.Generic;

namespace cyberio
{
    public class TransferProfileNew
    {
        /// <summary>
        /// Drops the clubs' transfer profiles, which Transfers.updateTransferProfile builds again.
        /// </summary>
        public static void Init()
        {
            Game.instance.g_clubdata_transferprofile = new Dictionary<int, TransferProfile>();
        }
    }
}
