using System;
using UnityEngine;

namespace cyberio
{
    public class ContinentalCompScreen : MonoBehaviour
    {
        public void drawContinentalCompScreen(int compID)
        {
            throw new NotImplementedException();
        }
    }
}
