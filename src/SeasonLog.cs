using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// What a season of one association settled (Season.CreateOrGetSeasonLog).
    /// </summary>
    public class SeasonLog
    {
        public string SeasonID;
        /// <summary>
        /// One entry per division, the top division first (index Division - 1).
        /// </summary>
        public List<LeagueLog> Leagues;

        public class LeagueLog
        {
            /// <summary>
            /// Promotion places in order; a play-off winner goes into the last one.
            /// </summary>
            public short[] PromotedClubs;
            /// <summary>
            /// Relegation places in order; a play-off loser goes into the last one.
            /// </summary>
            public short[] RelegatedClubs;
        }
    }
}
