/*
 * Holds a single short field, HomeClubID, with no behaviour.
 */
namespace cyberio
{
    public class ClubScheduleInfo
    {
        public short HomeClubID;
    }
}
