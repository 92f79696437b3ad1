using System;
using UnityEngine;

namespace cyberio
{
    public class FacilitiesOverviewScreen : MonoBehaviour
    {
        public void DrawFacilitiesOverviewScreen()
        {
            throw new NotImplementedException();
        }
    }
}
