/*
 * Reasons a scout assignment can fail, numbered from 0 in declaration order.
 */
namespace cyberio
{
    public enum ScoutAssignmentError
    {
        InvalidPlayer,
        PlayerCountryLocked,
        ScoutUnavailable
    }
}
