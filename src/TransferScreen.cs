using System;
using UnityEngine;

namespace cyberio
{
    public class TransferScreen : MonoBehaviour
    {
        /// <summary>
        /// The value is also the index of the tab in the transfers side bar (UI.ScreenSpecifics),
        /// so the order is that of the TransfersTabs (UI.SetupNavBar).
        /// </summary>
        public enum ScreenTypes
        {
            AllTransfers,
            TransferList,
            LoanList,
            ShortList,
            FreeTransferList
        }

        public void drawScreen(ScreenTypes screenType)
        {
            throw new NotImplementedException();
        }
    }
}
