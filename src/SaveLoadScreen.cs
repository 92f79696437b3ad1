using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public class SaveLoadScreen : MonoBehaviour
    {
        public static SaveLoadScreen instance;

        public static void init(bool isNewGame, bool isLoadGame)
        {
            throw new NotImplementedException();
        }

        public static void disableCloudSlotButtons()
        {
            throw new NotImplementedException();
        }

        public void drawSaveSlots()
        {
            throw new NotImplementedException();
        }

        public void drawCloudSaveSlots(Dictionary<int, SaveMetadata> slotToMetaData)
        {
            throw new NotImplementedException();
        }
    }
}
