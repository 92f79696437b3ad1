using System;
using UnityEngine;

namespace cyberio
{
    public class TrainingScreen : MonoBehaviour
    {
        public GameObject trainingScreen;

        public static string getDrillAttributesString(int trainingDrillID)
        {
            throw new NotImplementedException();
        }

        public void RedrawAllUnlockedUnlockables()
        {
            throw new NotImplementedException();
        }

        public void switchScreens(int forceScreen)
        {
            throw new NotImplementedException();
        }

        public void showTechTree()
        {
            throw new NotImplementedException();
        }

        public GameObject findDrillGameObject(int trainingDrillID)
        {
            throw new NotImplementedException();
        }

        public void addDrillToSlot(int trainingDrillID, int slotNum)
        {
            throw new NotImplementedException();
        }

        public void updateSelectedDrillCounts()
        {
            throw new NotImplementedException();
        }
    }
}
