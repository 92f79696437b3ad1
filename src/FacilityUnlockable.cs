using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// One facility of a tech tree; it sits on the facility's button in the tree.
    /// </summary>
    public class FacilityUnlockable : MonoBehaviour
    {
        public int ID;
        public int Tier;
        public int Cost;
        // Translation keys.
        public string Name;
        public string Description;
        public string imagePath;
        public List<FacilityBenefit> Benefits;
        public int NumLevels;
        // What each level adds to the facility's boost (Facilities.GetFacilityBoost).
        public float BoostPerLevel;
    }
}
