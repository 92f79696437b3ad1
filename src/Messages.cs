using System;

namespace cyberio
{
    /// <summary>
    /// The inbox of the managed club (ManagedClub.messages).
    /// </summary>
    public class Messages
    {
        /// <summary>
        /// Posts a message of the given type; the parameters are kept in Message.Params in the
        /// order given.
        /// </summary>
        public static void Add(int type, params object[] parameters)
        {
            throw new NotImplementedException();
        }

        public static void CleanupInbox()
        {
            throw new NotImplementedException();
        }

        public static void DeleteAllMessages()
        {
            Game.instance.ManagedClub[Game.instance.g_currUser].messages.Clear();
        }

        /// <summary>
        /// Index into ManagedClub.messages, as the callers count it.
        /// </summary>
        public static void DeleteAtIndex(int index)
        {
            Game.instance.ManagedClub[Game.instance.g_currUser].messages.RemoveAt(index);
        }

        public static void RefreshMessageContent()
        {
            throw new NotImplementedException();
        }
    }
}
