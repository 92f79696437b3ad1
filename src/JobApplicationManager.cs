using System;
using System.Collections.Generic;

namespace cyberio
{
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
            throw new NotImplementedException();
        }

        public void GenerateVacancies(List<int> chosenCountries)
        {
            throw new NotImplementedException();
        }

        public List<int> GetRandomOffer(int rating)
        {
            throw new NotImplementedException();
        }

        public void AddRandomOffer(short clubID, DateTime date)
        {
            throw new NotImplementedException();
        }

        public void TakeJob(short clubID)
        {
            throw new NotImplementedException();
        }
    }
}
