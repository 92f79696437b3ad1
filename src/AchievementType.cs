namespace cyberio
{
    public enum AchievementType
    {
    }
}
