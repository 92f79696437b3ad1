using System;

namespace cyberio
{
    /// <summary>
    /// The matchday steps that Game.Continue runs (g_matchday_flowpos holds the step, see MatchDay).
    /// </summary>
    public class Matchday
    {
        public static bool Process()
        {
            throw new NotImplementedException();
        }

        public static bool BuildUpProcess()
        {
            throw new NotImplementedException();
        }

        public static void ProcessAfterMatchDay()
        {
            throw new NotImplementedException();
        }
    }

    // MatchDay lives in this file too: MatchDay.cs and Matchday.cs differ only in case, which
    // MSBuild counts as the same Compile item.
    /// <summary>
    /// The steps of a matchday, as Game.g_matchday_flowpos holds them. Only OFF = 0 is fixed by
    /// src (a fresh matchday, which Game.Continue moves on to 1). The rest follow the order of
    /// Helpers.MATCHDAY_debug_getFlowPosName, with the two steps that Game.Continue treats apart,
    /// 12 (time unlocked) and 13 (back to 0), taken as BREAKOUT and FINISH.
    /// </summary>
    public class MatchDay
    {
        public const int FLOW_POS_OFF = 0;
        public const int FLOW_POS_FIXTURES = 1;
        public const int FLOW_POS_PREVIEW = 2;
        public const int FLOW_POS_TACTICS = 3;
        public const int FLOW_POS_DAY = 4;
        public const int FLOW_POS_MATCH = 5;
        public const int FLOW_POS_BRINGUPTODATE = 6;
        public const int FLOW_POS_BREAKOUT = 12;
        public const int FLOW_POS_FINISH = 13;
    }
}
