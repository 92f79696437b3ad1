using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Carried by each cloned squad row, so sorting and filtering can read the player without a lookup.
    /// </summary>
    public class PlayerRow : MonoBehaviour
    {
        public int playerID;
        public int playerPosition;
        public bool firstTeam;
        public bool onLoan;
    }
}
