using System;
using UnityEngine;

namespace cyberio
{
    public class OverviewScreen : MonoBehaviour
    {
        public void DrawOverviewScreen()
        {
            throw new NotImplementedException();
        }

        public void DrawOverviewScreen(short clubID)
        {
            throw new NotImplementedException();
        }

        public void UpdateFacilitiesBlobs()
        {
            throw new NotImplementedException();
        }
    }
}
