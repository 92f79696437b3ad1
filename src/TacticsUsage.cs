namespace cyberio
{
    /// <summary>
    /// Where a TacticsPlayer is shown: on the pitch, on the bench, in the squad list or in a role box.
    /// </summary>
    public enum TacticsUsage
    {
        LINEUP,
        SUB,
        SQUAD,
        ROLES
    }
}
