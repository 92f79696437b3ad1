using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// A bar of tab buttons (its children): the selected tab is shown in the selected colour and
    /// the others in the unselected one.
    /// </summary>
    public class TabsBlue : MonoBehaviour
    {
        public Color selectedColour = new Color(0.17f, 0.5f, 0.86f, 1f);
        public Color unselectedColour = new Color(1f, 1f, 1f, 0.25f);

        public void SelectTab(GameObject tab)
        {
            tab.GetComponent<Image>().color = selectedColour;
        }

        public void UnselectTab(GameObject tab)
        {
            tab.GetComponent<Image>().color = unselectedColour;
        }

        public void TabSelected(GameObject tab)
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject == tab)
                    SelectTab(child.gameObject);
                else
                    UnselectTab(child.gameObject);
            }
        }

        public void TabSelectedIndex(int index)
        {
            foreach (Transform child in transform)
            {
                if (child.GetSiblingIndex() == index)
                    SelectTab(child.gameObject);
                else
                    UnselectTab(child.gameObject);
            }
        }

        /// <summary>
        /// The first tab is the default.
        /// </summary>
        public void SetToDefaultTab()
        {
            TabSelectedIndex(0);
        }
    }
}
