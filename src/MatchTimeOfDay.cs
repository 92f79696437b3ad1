using System;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Sits on the match scene's sun ("PitchExtras/Sun").
    /// </summary>
    public class MatchTimeOfDay : MonoBehaviour
    {
        /// <summary>
        /// Evening kick-offs (from 18:00) are played at night under the floodlights; by day the
        /// sun stands at a height drawn at random.
        /// </summary>
        public void RandomiseTimeOfDay(short homeClubID)
        {
            SeController se = SeController.instance;
            DateTime kickOff = DateTime.Parse(se.seFixInfo.fixtureInfo.date);
            se.nightMatch = kickOff.Hour >= 18;
            float height = se.nightMatch ? -10f : 20f + se.Random.GetRand(41);
            transform.rotation = Quaternion.Euler(height, transform.eulerAngles.y, 0f);
        }
    }
}
