using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// A button that flips between two states; onClick passes the change.
    /// </summary>
    public class ToggleButton : MonoBehaviour, IPointerClickHandler
    {
        public bool isToggled;
        public Toggle.ToggleEvent onClick = new Toggle.ToggleEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            isToggled = !isToggled;
            onClick.Invoke(isToggled);
        }
    }
}
