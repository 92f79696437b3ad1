/*
 * A class in the cyberio namespace with no fields or methods.
 */
namespace cyberio
{
    public class MatchBanHistoryArray
    {
    }
}
