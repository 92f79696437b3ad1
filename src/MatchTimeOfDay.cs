using System;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Sits on the match scene's sun ("PitchExtras/Sun").
    /// </summary>
    public class MatchTimeOfDay : MonoBehaviour
    {
        public void RandomiseTimeOfDay(short homeClubID)
        {
            throw new NotImplementedException();
        }
    }
}
