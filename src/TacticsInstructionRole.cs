namespace cyberio
{
    /// <summary>
    /// The set-piece role box a TacticsPlayer stands in (TacticsPlayer.roleVal).
    /// </summary>
    public enum TacticsInstructionRole
    {
        NONE,
        CAPTAIN,
        PEN_TAKER,
        FK_LEFT,
        FK_RIGHT,
        CORNER_LEFT,
        CORNER_RIGHT
    }
}
