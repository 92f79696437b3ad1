using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// A domestic cup of the current season (Season.Cups). InCup holds the clubs still in it and
    /// Turn its rounds: each has its date from the start, and its fixtures once drawn.
    /// </summary>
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

        /// <summary>
        /// The strength of the cup's current round: the average rating of the clubs still in it.
        /// </summary>
        public float GetRoundRating()
        {
            float total = 0;
            foreach (short clubID in InCup)
            {
                total += Club.GetAverageRatingPrecise(clubID);
            }
            return total / InCup.Count;
        }

        /// <summary>
        /// Draws the cup's current round at random from the clubs still in it, onto the round's
        /// date at the home club's stadium. The first round plays only as many ties as bring
        /// the clubs down to a power of two; the others go through on a bye.
        /// </summary>
        public static void DrawNextRound(int assocID, Season season, Cup cup)
        {
            Turn turn = cup.Turn[cup.CurrentRound];
            List<short> clubs = new List<short>(cup.InCup);
            clubs.Shuffle();

            int numTies = clubs.Count - (1 << (cup.NumRounds - cup.CurrentRound - 1));
            for (int i = 0; i < numTies; i++)
            {
                short home = clubs[2 * i];
                short away = clubs[2 * i + 1];
                Fixture fixture = Season.NewFixture(turn.Date, home, away, Constants.CONST_LTYPE_CUP, cup.CompetitionID, assocID, Club.GetStadiumDataID(home));
                turn.Fixture.Add(fixture);
                Season.AddFixture(season.Schedule, fixture);
            }
            cup.DrawIsDue = false;
        }

        /// <summary>
        /// After a cup fixture: its loser goes out (a level score after penalties goes to the home
        /// club). When the round is over the next is due to be drawn; after the final, the winner
        /// is the only club left in the cup and the trophy is recorded.
        /// </summary>
        public static void PostFixture(Fixture fixture, DateTime fixturetime, bool replay)
        {
            Cup cup = Game.instance.g_season.Cups.Find(c => c.AssocID == fixture.countryid && c.CompetitionID == fixture.competitionid);
            if (cup == null)
            {
                return;
            }

            bool awayWins = fixture.score[1] + fixture.pen[1] > fixture.score[0] + fixture.pen[0];
            cup.InCup.Remove(fixture.clubid[awayWins ? 0 : 1]);

            Turn turn = cup.Turn[cup.CurrentRound];
            if (turn.Fixture.Exists(f => f.possession[0] == 0))
            {
                return;
            }

            cup.CurrentRound++;
            if (cup.CurrentRound < cup.NumRounds)
            {
                cup.DrawIsDue = true;
            }
            else
            {
                Trophy.AddToTrophyWinList(cup.InCup[0], fixturetime.Year, cup.Name, cup.CompetitionID);
            }
        }

        /// <summary>
        /// After a game is loaded (the schedule's unplayed cup fixtures taken off): puts the drawn
        /// fixtures of the cups' rounds back on the schedule, so that the rounds and the schedule
        /// share them again.
        /// </summary>
        public static void RefreshScheduleAfterGameLoad()
        {
            Season season = Game.instance.g_season;
            foreach (Cup cup in season.Cups)
            {
                foreach (Turn turn in cup.Turn)
                {
                    foreach (Fixture fixture in turn.Fixture)
                    {
                        if (fixture.possession[0] == 0)
                        {
                            Season.AddFixture(season.Schedule, fixture);
                        }
                    }
                }
            }
        }
    }
}
