using System;
using UnityEngine;

namespace cyberio
{
    public class ShopScreen : MonoBehaviour
    {
        /// <summary>
        /// The value is also the index of the tab in the shop side bar (UI.ScreenSpecifics), so
        /// the order is that of the ShopTabs (UI.SetupNavBar); Bundles is 0.
        /// </summary>
        public enum ScreenTypes
        {
            Bundles,
            Cash,
            Front,
            Points,
            Credits,
            Spotlight
        }

        public void DrawShopScreen(ScreenTypes screenType)
        {
            throw new NotImplementedException();
        }
    }
}
