/*
 * Holds two amounts, Credits and ClubPoints, and has no behaviour.
 */
namespace cyberio
{
    public class ManagerLevelReward
    {
        public int Credits;
        public int ClubPoints;
    }
}
