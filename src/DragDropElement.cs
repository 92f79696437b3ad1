/*
 * Holds the drill ID that DragDropController reads on tap and drop.
 */
using UnityEngine;

namespace cyberio
{
    public class DragDropElement : MonoBehaviour
    {
        public bool swapped = false;
        public bool subbedOff = false;
        public int TrainingDrillID = 0;
    }
}
