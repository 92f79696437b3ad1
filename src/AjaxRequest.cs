using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Posts form fields, "action" among them, to the game's server and hands the reply to the callback.
    /// </summary>
    public class AjaxRequest : MonoBehaviour
    {
        // Base URL of the game's server: the GAME_SERVER_URL setting, by default the stand-in on this machine.
        public static string GAME_SERVER_URL
        {
            get { return (Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8642/").TrimEnd('/') + "/"; }
        }

        public void Post(Dictionary<string, string> formFields, AjaxRequestWWWCallback callback)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> field in formFields)
            {
                form.AddField(field.Key, field.Value);
            }

            // The customer fields: many actions (sync, buypack, spdata ...) post no customer id of their own.
            Dictionary<string, string> customer = new Dictionary<string, string>
            {
                { "custid", PlayerPrefs.GetString("prefservercid") },
                { "scid", PlayerPrefs.GetString("prefscid") },
                { "deviceid", SystemInfo.deviceUniqueIdentifier },
                { "appversion", Application.version }
            };
            foreach (KeyValuePair<string, string> field in customer)
            {
                if (!formFields.ContainsKey(field.Key))
                {
                    form.AddField(field.Key, field.Value);
                }
            }

            // A request made with new has no GameObject, so its coroutine runs on the Game object.
            MonoBehaviour runner = gameObject != null ? (MonoBehaviour)this : Game.instance;
            runner.StartCoroutine(PostRoutine(form, callback));
        }

        private IEnumerator PostRoutine(WWWForm form, AjaxRequestWWWCallback callback)
        {
            WWW www = new WWW(GAME_SERVER_URL + "sp-ajax19.php", form);
            yield return www;

            callback(www);
        }
    }
}
