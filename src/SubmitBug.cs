/*
 * Drives a bug report form. It finds the input text and the submit button by object name and keeps
 * the button disabled while the text is empty. It posts the report with the stored player details,
 * then shows a toast with the translated result of the JSON reply.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
    public class SubmitBug : MonoBehaviour {
        private Button submitButton;
        private Text bugInput;

        private void Start() {
            this.bugInput = GameObject.Find("BugInput").GetComponent<Text>();
            this.submitButton = GameObject.Find("SubmitBtn").GetComponent<Button>();
            this.submitButton.onClick.AddListener(delegate() {
                SubmitBug.submitBug(this.bugInput.text);
            });
        }
		
        /// <summary>
        /// Runs every frame, so the button state follows the text as it is typed or cleared.
        /// </summary>
        private void Update() {
            if (this.bugInput.text.Length == 0) {
                this.submitButton.interactable = false;
            } else {
                this.submitButton.interactable = true;
            }
        }

        public static void submitBug(string report) {
            AjaxRequest ajaxRequest = new AjaxRequest();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("action", "sendticket");
            parameters.Add("text", report);
            parameters.Add("managername", PlayerPrefs.GetString("playerusernamekey1234"));
            parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));
            // The modal closes before the request is sent, so the user sees the outcome only
            // through the toast in the callback.
            ModalController.Instance().CloseModal();
            ajaxRequest.Post(parameters, submitBugCallback);
        }
		
        public static void submitBugCallback(WWW response) {
            JSONNode responseobj = JSON.Parse(response.text);
            // The success field is read as a string. Convert.ToBoolean accepts "true" or "false"
            // in any letter case and throws a FormatException on other text.
            bool success = System.Convert.ToBoolean((string) responseobj["success"]);
            string message = string.Empty;
            if (success) {
                // In the chosen template, the placeholder keyed "Bug Report" is replaced with the
                // translated bug-report text.
                message = Translation.TemplateReplace(Translation.GetText("bug-report-success"), new Dictionary<string, string>() { { "Bug Report", Translation.GetText("bug-report") } });
            } else {
                message = Translation.TemplateReplace(Translation.GetText("bug-report-failure"), new Dictionary<string, string>() { { "Bug Report", Translation.GetText("bug-report") } });
            }
            Helpers.ShowToast(message);
        }
	}
}
