using System;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// The squad screen (UI.squadScreen, UI.unmanagedSquadScreen).
    /// </summary>
    public class Squad : MonoBehaviour
    {
        public void DrawSquad(short clubID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Selects a tab by the name of its button ("FirstTeamButton", "ReserveTeamButton").
        /// </summary>
        public void setSquadTab(string tabName)
        {
            throw new NotImplementedException();
        }
    }
}
