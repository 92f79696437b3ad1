using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// A drill slot of the training screen (a drop target of DragDropController).
    /// </summary>
    public class Slot : MonoBehaviour
    {
        public int SlotNum;
        public bool isEmpty;
    }
}
