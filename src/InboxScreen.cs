using System;
using UnityEngine;

namespace cyberio
{
    public class InboxScreen : MonoBehaviour
    {
        public void DrawInboxScreen()
        {
            throw new NotImplementedException();
        }

        public void DrawInbox(GameObject modal, int msgID, bool scrollToMessage)
        {
            throw new NotImplementedException();
        }

        public void DisplayMessageContent(GameObject modal, int msgID)
        {
            throw new NotImplementedException();
        }
    }
}
