/*
 * An enum whose only member, SHOPSCREEN, has the fixed value 8.
 */
namespace cyberio
{
    public enum ScreenNames
    {
        SHOPSCREEN = 8
    }
}
