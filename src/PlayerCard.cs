using System;
using UnityEngine;

namespace cyberio
{
    public class PlayerCard : MonoBehaviour
    {
        public void InitAttributesPanel()
        {
            throw new NotImplementedException();
        }

        public void FillPlayerDetails(int playerID, object details = null)
        {
            throw new NotImplementedException();
        }

        public void DrawPlayerMiniAttributes(int playerID)
        {
            throw new NotImplementedException();
        }

        public void DrawPlayerMiniAttributes(int playerID, bool showAll)
        {
            throw new NotImplementedException();
        }

        public void GetPlayerImage(int playerID)
        {
            throw new NotImplementedException();
        }
    }
}
