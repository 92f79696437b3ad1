/*
 * Declares two nested enums for event category and action, each holding a single value.
 */
namespace cyberio
{
    public class static_config
    {
        public enum EventCategory { Game }

        public enum EventAction { Change }
    }
}
