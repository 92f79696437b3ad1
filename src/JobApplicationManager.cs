using System;
using System.Collections.Generic;

namespace cyberio
{
    /// <summary>
    /// The clubs of the chosen countries whose manager's job is open (currentClubs: club id and the
    /// club's average rating when the job opened), drawn again each month, and the clubs already
    /// offered to the manager (prevClubs: club id and the date of the offer), which are not offered
    /// again within a year.
    /// </summary>
    public class JobApplicationManager
    {
        public Dictionary<int, DateTime> prevClubs = new Dictionary<int, DateTime>();
        public Dictionary<int, int> currentClubs = new Dictionary<int, int>();
        public List<int> appliedClubs = new List<int>();
        public DateTime nextVacancies;
        public DateTime applicationLimit;
        public bool midSeasonTakeover;

        public bool ShouldGenerateVacancies()
        {
            return Game.instance.CurrentDate >= nextVacancies;
        }

        public void GenerateVacancies(List<int> chosenCountries)
        {
            DateTime now = Game.instance.CurrentDate;
            nextVacancies = now.AddMonths(1);
            // The jobs stay open until the next ones are drawn.
            applicationLimit = nextVacancies;
            currentClubs.Clear();
            appliedClubs.Clear();

            foreach (int clubID in new List<int>(prevClubs.Keys))
            {
                if (prevClubs[clubID].AddYears(1) <= now)
                {
                    prevClubs.Remove(clubID);
                }
            }

            short managedClubID = Game.GetCurrentUserClubID();
            foreach (int country in chosenCountries)
            {
                foreach (short clubID in Association.GetClubList(country))
                {
                    // One club in four has an open job.
                    if (clubID != managedClubID && !prevClubs.ContainsKey(clubID) && Game.instance.Random.GetRand() % 4 == 0)
                    {
                        currentClubs[clubID] = Club.GetAverageRating(clubID);
                    }
                }
            }
        }

        public List<int> GetRandomOffer(int rating)
        {
            // The open jobs at clubs of the given average rating.
            List<int> clubs = new List<int>();
            foreach (KeyValuePair<int, int> kvp in currentClubs)
            {
                if (kvp.Value == rating && !prevClubs.ContainsKey(kvp.Key))
                {
                    clubs.Add(kvp.Key);
                }
            }
            return clubs;
        }

        public void AddRandomOffer(short clubID, DateTime date)
        {
            prevClubs[clubID] = date;
            currentClubs.Remove(clubID);
        }

        public void TakeJob(short clubID)
        {
            // A takeover during the season: the board judges the new manager gently until the
            // season ends (ManagerProfile's confidence floors; ManagedClub.NewSeason clears it).
            midSeasonTakeover = true;
            currentClubs.Remove(clubID);
            prevClubs[clubID] = Game.instance.CurrentDate;
            Game.instance.TakeJobOffer(clubID, Game.GetCurrentUserClubID());
        }
    }
}
