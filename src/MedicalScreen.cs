using System;
using UnityEngine;

namespace cyberio
{
    public class MedicalScreen : MonoBehaviour
    {
        public void RedrawAllUnlockedUnlockables()
        {
            throw new NotImplementedException();
        }
    }
}
