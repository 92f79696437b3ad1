/*
 * A class that declares no members, so its instances hold no data of their own.
 */
namespace cyberio
{
    public class FacebookRewardData
    {
    }
}
