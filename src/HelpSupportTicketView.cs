using System;
using UnityEngine;

namespace cyberio
{
    public class HelpSupportTicketView : MonoBehaviour
    {
        public void init()
        {
            throw new NotImplementedException();
        }

        public void DrawTicket(TicketData ticketData)
        {
            throw new NotImplementedException();
        }
    }
}
