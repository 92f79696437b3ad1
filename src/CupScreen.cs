using System;
using UnityEngine;

namespace cyberio
{
    public class CupScreen : MonoBehaviour
    {
        public void drawCupScreen(Cup cup)
        {
            throw new NotImplementedException();
        }
    }
}
