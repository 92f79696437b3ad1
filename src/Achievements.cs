namespace cyberio
{
    public class Achievements
    {
        /// <summary>
        /// The stadium has been upgraded (a stand finished building).
        /// </summary>
        public static void SetUpradeStadium()
        {
            FacebookManager.SetAchievement(AchievementType.UpgradeStadium);
        }
    }
}
