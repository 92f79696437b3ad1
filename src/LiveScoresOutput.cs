namespace cyberio
{
    /// <summary>
    /// A goal or card in another match of the matchday, shown in the live scores while a match
    /// plays.
    /// </summary>
    public class LiveScoresOutput
    {
        public int eventTime;
        public short homeClubID;
        public short awayClubID;
        public string homeClubName;
        public string awayClubName;
        public int homeScore;
        public int awayScore;
        public bool goalEvent;
        public bool HomeEvent;
        public string playerName;
        public int type;
    }
}
