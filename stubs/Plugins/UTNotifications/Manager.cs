// Stand-in for UTNotifications: local notifications are kept in a list and never shown; there is no push
// provider, so no registration id or received notification ever arrives. JSON is the SimpleJSON replacement.
using System.Collections.Generic;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public IDictionary<string, string> userData = new Dictionary<string, string>();
    }

    public class Manager
    {
        public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);
        public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

        public static Manager Instance { get; } = new Manager();

        public event OnSendRegistrationIdHandler OnSendRegistrationId;
        public event OnNotificationsReceivedHandler OnNotificationsReceived;

        readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            return true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            scheduled[id] = title + ": " + text;
        }

        public void CancelNotification(int id)
        {
            scheduled.Remove(id);
        }

        public void HideNotification(int id) { }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(text);
            return node == null ? null : new JSONNode(node);
        }
    }

    public class JSONNode
    {
        readonly SimpleJSON.JSONNode node;

        internal JSONNode(SimpleJSON.JSONNode node)
        {
            this.node = node;
        }

        public SimpleJSON.JSONNode this[string key] { get { return node[key]; } }
    }
}
