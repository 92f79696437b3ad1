using System;
using UnityEngine;

namespace cyberio
{
    public class YouthScreen : MonoBehaviour
    {
        public void RedrawAllUnlockedUnlockables()
        {
            throw new NotImplementedException();
        }

        public void SwitchScreens(int forceScreen)
        {
            throw new NotImplementedException();
        }
    }
}
