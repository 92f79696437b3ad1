using System;
using UnityEngine;
using UnityEngine.UI;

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

        /// <summary>
        /// A new shirt from the prefab under parent. The shirt itself (PlayerShirt, with its
        /// DragDropElement) is what a drag moves.
        /// </summary>
        public static TacticsPlayer CreateNew(int playerID, Transform parent, TacticsUsage usage)
        {
            GameObject playerObject = (GameObject)Instantiate(Resources.Load("Tactics/TacticsPlayer"), parent, false);
            playerObject.name = "Player" + playerID;

            TacticsPlayer tacticsPlayer = playerObject.GetComponent<TacticsPlayer>();
            tacticsPlayer.playerID = playerID;
            tacticsPlayer.usedFor = usage;
            tacticsPlayer.dragDropElement = playerObject.transform.Find("PlayerShirt").gameObject;
            return tacticsPlayer;
        }

        public void HideRoleArrow()
        {
            transform.Find("RoleArrow").gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the arrow of the role's movement; no role, no arrow.
        /// </summary>
        public void SetRoleArrowSprite(Tactics.PlayerRoles role)
        {
            if (role == Tactics.PlayerRoles.EMPTY)
            {
                HideRoleArrow();
                return;
            }
            GameObject roleArrow = transform.Find("RoleArrow").gameObject;
            roleArrow.GetComponent<Image>().sprite = Resources.Load<Sprite>("Tactics/RoleArrows/" + role);
            roleArrow.SetActive(true);
        }
    }
}
