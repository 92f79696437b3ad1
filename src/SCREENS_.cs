/*
 * An enum whose only member, SEARCH_CLUB, has the fixed value 50.
 */
namespace cyberio
{
    public enum SCREENS
    {
        SEARCH_CLUB = 50
    }
}
