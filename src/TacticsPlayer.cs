using System;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// A player shirt on the tactics screen: on the pitch, on the bench, in the squad list or in
    /// a set-piece role box.
    /// </summary>
    public class TacticsPlayer : MonoBehaviour
    {
        public int playerID;
        public int lineupIndex;
        public TacticsUsage usedFor;
        public TacticsInstructionRole roleVal;
        public bool subbedOff;
        public bool isOnFormationLeft;
        public GameObject dragDropElement;

        public static TacticsPlayer CreateNew(int playerID, Transform parent, TacticsUsage usage)
        {
            throw new NotImplementedException();
        }

        public void HideRoleArrow()
        {
            throw new NotImplementedException();
        }

        public void SetRoleArrowSprite(Tactics.PlayerRoles role)
        {
            throw new NotImplementedException();
        }
    }
}
