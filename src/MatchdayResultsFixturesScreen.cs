using System;
using UnityEngine;

namespace cyberio
{
    public class MatchdayResultsFixturesScreen : MonoBehaviour
    {
        public void drawMatchdayFixtures(MatchdayResultsFixturesScreenStackOpts opts)
        {
            throw new NotImplementedException();
        }
    }
}
