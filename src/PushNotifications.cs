/*
 * Connects the UTNotifications manager to the game's server. Startup hooks the registration-ID and
 * received-notification events, then initializes the manager. A registration ID that differs from
 * the one saved in PlayerPrefs is posted to the server, and a successful reply saves the returned
 * provider name and ID. Received notifications are printed key by key. SendPsuhNotificationToQue
 * posts a notification type for a customer ID, and both server posts run as coroutines on
 * Game.instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UTNotifications;


namespace cyberio
{

    public class PushNotifications : MonoBehaviour
    {
        List<UTNotifications.ReceivedNotification> m_receivedNotifications = new List<UTNotifications.ReceivedNotification>();
        /// <summary>
        /// Holds the time of the last processed batch. It is first set at initialization, so a
        /// batch within one second of that is also dropped.
        /// </summary>
        DateTime lastReceived;

        protected void Initialize()
        {
            bool result = UTNotifications.Manager.Instance.Initialize(true, 0, false);
            lastReceived = DateTime.UtcNow;
        }

        public void Startup()
        {
            UTNotifications.Manager.Instance.OnSendRegistrationId += SendRegistrationId;
            UTNotifications.Manager.Instance.OnNotificationsReceived += OnNotificationsReceived;
            Initialize();
        }
        protected void HideNotification(int id)
        {
            UTNotifications.Manager.Instance.HideNotification(id);
        }

        protected void OnNotificationsReceived(IList<UTNotifications.ReceivedNotification> receivedNotifications)
        {            
            //Workaround for double firing off callback bug on Android
            if ((DateTime.UtcNow - lastReceived).TotalSeconds > 1)
            {
                print("~~~~~~~PushNotifications.OnNotificationsReceived()~~~~~~~~~~");

                // This is updated only when a batch is processed, so dropped batches do not extend
                // the window. Example: a batch at 0 s is handled, one at 0.4 s is dropped, and one
                // at 1.2 s is handled.
                lastReceived = DateTime.UtcNow;

                foreach (var notf in receivedNotifications)
                {                    
                    HandleReceivedNotification(notf);
                }
            }
            else
            {
                print("~~~~~~~PushNotifications.OnNotificationsReceived() NOT PROCESSING AS WITHIN 1 SECOND~~~~~~~~~~");
            }
        }

        private void HandleReceivedNotification(ReceivedNotification notification)
        {
            foreach (KeyValuePair<string, string> entry in notification.userData)
            {
                print("~~~~~~~PushNotifications.HandleReceivedNotification.userData key:" + entry.Key + ", value: " + entry.Value + "~~~~~~~~~~");
            }
        }

        protected void SendRegistrationId(string providerName, string registrationId)
        {
            // The upload is skipped when the ID equals the one saved after an earlier successful
            // server reply.
            if (!PlayerPrefs.GetString("prefpushregid", string.Empty).Equals(registrationId))
            {
                // The coroutine runs on Game.instance, so that object must exist when this event
                // fires.
                Game.instance.StartCoroutine(SendRegistrationIdToServer(providerName, registrationId));
            }
        }

        protected IEnumerator SendRegistrationIdToServer(string providerName, string registrationId)
        {
            // A zero-second wait still defers the request to a later frame.
            yield return new WaitForSeconds(0f);

            AjaxRequest request = new AjaxRequest();
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", "pushdata");
            postData.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
            postData.Add("pushprovidername", providerName);
            postData.Add("pushregistrationid", registrationId);
            postData.Add("custid", PlayerPrefs.GetString("prefservercid"));

            request.Post(postData, new AjaxRequestWWWCallback(StartSendRegistrationCallback));
        }

        public void StartSendRegistrationCallback(WWW response)
        {
            // The values saved come from the server reply, not from the arguments that were sent.
            // A null parse or a false success flag leaves PlayerPrefs unchanged.
            UTNotifications.JSONNode res = UTNotifications.JSON.Parse(response.text);
            if (res != null)
            {
                if (res["success"].AsBool)
                {
                    PlayerPrefs.SetInt("prefpushserversent", 1);
                    PlayerPrefs.SetString("prefpushuserid", SystemInfo.deviceUniqueIdentifier);
                    PlayerPrefs.SetString("prefpushprovidername", res["providername"].Value);
                    PlayerPrefs.SetString("prefpushregid", res["registrationid"].Value);
                }
            }
        }

        public void SendPsuhNotificationToQue(int type, int customerid)
        {

            // The coroutine is hosted on Game.instance rather than on this component.
            Game.instance.StartCoroutine(SendPsuhNotificationToServer(type, customerid));
        }

        protected IEnumerator SendPsuhNotificationToServer(int type, int customerid)
        {
            yield return new WaitForSeconds(0f);

            AjaxRequest request = new AjaxRequest();
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", "pushnotiftype");
            postData.Add("type", type.ToString());
            postData.Add("custid", customerid.ToString());

            request.Post(postData, new AjaxRequestWWWCallback(StartSendPushCallback));
        }

        public void StartSendPushCallback(WWW response)
        {
        }
    }
}
