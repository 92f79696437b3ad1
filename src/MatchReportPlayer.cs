/*
 * One player's match report data: id, performance, start and finish times, and lists of goals,
 * assists, yellow and red events, injuries and subs, all created empty.
 */
using System.Collections.Generic;

namespace cyberio
{
    public class MatchReportPlayer
    {
        public int playerID;
        public int performance;
        public int timeStarted;
        public int timeFinished;
        public List<Goal> goals = new List<Goal>();
        public List<Assist> assists = new List<Assist>();
        public List<GameEvent> yellow = new List<GameEvent>();
        public List<GameEvent> red = new List<GameEvent>();
        public List<Injury> injuries = new List<Injury>();
        public List<Sub> sub = new List<Sub>();
    }
}
