using System;
using System.Collections.Generic;

namespace cyberio
{
    public class Cup
    {
        public string Name;
        public int AssocID;
        public int CompetitionID;
        public int NumRounds;
        public int CurrentRound;
        public bool DrawIsDue;
        public List<short> InCup = new List<short>();
        public List<Turn> Turn = new List<Turn>();

        public float GetRoundRating()
        {
            throw new NotImplementedException();
        }

        public static void DrawNextRound(int assocID, Season season, Cup cup)
        {
            throw new NotImplementedException();
        }

        public static void PostFixture(Fixture fixture, DateTime fixturetime, bool replay)
        {
            throw new NotImplementedException();
        }

        public static void RefreshScheduleAfterGameLoad()
        {
            throw new NotImplementedException();
        }
    }
}
