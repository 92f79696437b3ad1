using System;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Base of the facility screens that carry a tech tree (ScoutScreen, StadiumScreen).
    /// </summary>
    public class FacilitiesTechTree : MonoBehaviour
    {
        public void DrawTechTree(GameObject screen, GameObject treeContainer, int techTreeIndex)
        {
            throw new NotImplementedException();
        }
    }
}
