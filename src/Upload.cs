using System;
using UnityEngine;

namespace cyberio
{
    // Type of Game.upload: moves save files to and from the cloud.
    public class Upload : MonoBehaviour
    {
        public void StartUpload(string localSaveFileName, int cloudSlotNumber, int localSlotNumber)
        {
            throw new NotImplementedException();
        }

        public void DownloadForWeb(int cloudSlotNumber)
        {
            throw new NotImplementedException();
        }

        public void StartTicketFileUpload(string saveName, int saveSlot, int ticketId)
        {
            throw new NotImplementedException();
        }
    }
}
