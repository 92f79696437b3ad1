/*
 * Achievement kinds; UpgradeStadium is the only value, so it equals zero.
 */
namespace cyberio
{
    public enum AchievementType
    {
        UpgradeStadium
    }
}
