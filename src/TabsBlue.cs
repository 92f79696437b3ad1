using System;
using UnityEngine;

namespace cyberio
{
    public class TabsBlue : MonoBehaviour
    {
        public void SelectTab(GameObject tab)
        {
            throw new NotImplementedException();
        }

        public void UnselectTab(GameObject tab)
        {
            throw new NotImplementedException();
        }

        public void TabSelected(GameObject tab)
        {
            throw new NotImplementedException();
        }

        public void TabSelectedIndex(int index)
        {
            throw new NotImplementedException();
        }

        public void SetToDefaultTab()
        {
            throw new NotImplementedException();
        }
    }
}
