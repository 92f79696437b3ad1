/*
 * Declares ScreenType, whose SHOP value 8 equals UI.UIScreens.StadiumShop.
 */
namespace cyberio
{
    public class UIScreens
    {
        public enum ScreenType
        {
            SHOP = 8
        }
    }
}
