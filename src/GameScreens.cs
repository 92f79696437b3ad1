/*
 * Enum with explicitly fixed integer values, so casts to and from int stay stable.
 */
namespace cyberio
{
    public enum GameScreens
    {
        SHOP = 8,
        BUY_FACILITIES = 45
    }
}
