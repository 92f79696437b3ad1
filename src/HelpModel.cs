/*
 * Lazily creates one shared instance on first request, holding the ticket data that the support
 * ticket view replaces.
 */
namespace cyberio
{
    public class HelpModel
    {
        static HelpModel instance;
        public TicketData ticketData;

        public static HelpModel GetInstance()
        {
            if (instance == null)
            {
                instance = new HelpModel();
            }
            return instance;
        }
    }
}
