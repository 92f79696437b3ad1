/*
 * Three values for a save's cloud state, numbered 0 to 2 in declaration order.
 */
namespace cyberio
{
    public enum SaveCloudStatus
    {
        UpToDate,
        OutOfDate,
        Offline
    }
}
