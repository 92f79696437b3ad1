using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// A button that flips between two states; onClick passes the change.
    /// </summary>
    public class ToggleButton : MonoBehaviour
    {
        public bool isToggled;
        public Toggle.ToggleEvent onClick = new Toggle.ToggleEvent();
    }
}
