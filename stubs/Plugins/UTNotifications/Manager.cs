// Stand-in for UTNotifications: local notifications are kept (Scheduled, by id) and never shown. Push goes to a
// local provider that gives the device a registration id when push is initialised; no notification ever arrives.
// JSON is the SimpleJSON replacement.
using System.Collections.Generic;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public IDictionary<string, string> userData = new Dictionary<string, string>();
    }

    public class LocalNotification
    {
        public int triggerInSeconds;
        public string title, text;
    }

    public class Manager
    {
        public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);
        public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

        public static Manager Instance { get; } = new Manager();

        public event OnSendRegistrationIdHandler OnSendRegistrationId;
        public event OnNotificationsReceivedHandler OnNotificationsReceived;

        // The local notifications waiting, by id.
        public readonly Dictionary<int, LocalNotification> Scheduled = new Dictionary<int, LocalNotification>();

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            if (willHandleReceivedNotifications && OnSendRegistrationId != null)
            {
                OnSendRegistrationId("local", "local-" + UnityEngine.SystemInfo.deviceUniqueIdentifier);
            }
            return true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            Scheduled[id] = new LocalNotification { triggerInSeconds = triggerInSeconds, title = title, text = text };
        }

        public void CancelNotification(int id)
        {
            Scheduled.Remove(id);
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
