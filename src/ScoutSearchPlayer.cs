namespace cyberio
{
    /// <summary>
    /// One player found by a scout or coach assignment.
    /// </summary>
    public class ScoutSearchPlayer
    {
        public int playerid;
        /// <summary>
        /// Packed rating and potential descriptions, see Scouting.DecodeRatingAndPotentialDescriptions.
        /// </summary>
        public int prediction;
        /// <summary>
        /// Squad status the player suits (Helpers.GetScoutForString).
        /// </summary>
        public int recommendation;
    }
}
