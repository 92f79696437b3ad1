namespace cyberio
{
    /// <summary>
    /// Stored as an int in ScoutSearch.type.
    /// </summary>
    public enum ScoutAssignmentTypes
    {
        Club,
        Country,
        Player
    }
}
