using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Marks a stand mesh; the slots index its shared materials for seats and crowd.
    /// </summary>
    public class StadiumPieceModel : MonoBehaviour
    {
        public int seatsMaterialSlot;
        public int crowdMaterialSlot;
    }
}
