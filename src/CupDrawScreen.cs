using System;
using UnityEngine;

namespace cyberio
{
    public class CupDrawScreen : MonoBehaviour
    {
        /// <summary>
        /// -1 while no continental draw is on show.
        /// </summary>
        public int compid = -1;

        public void drawCupDrawScreen(Cup cup, bool drawNotDue)
        {
            throw new NotImplementedException();
        }

        public void drawGroupDrawScreen(ContinentalComp comp)
        {
            throw new NotImplementedException();
        }

        public void finishContinentalDraw()
        {
            throw new NotImplementedException();
        }
    }
}
