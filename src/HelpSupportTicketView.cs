/*
 * Wires the reply box so typed text is posted together with the stored username and customer id. A
 * good answer is stored in the shared help model, and the conversation is rebuilt from a hidden
 * row template. init must run before any reply can be sent, while DrawTicket can also be called on
 * its own with ticket data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The customer's open support ticket in the help modal: the conversation, the customer's
    /// messages and the support team's replies in order, and a box to reply in (action
    /// "sendticket"; the server answers with the ticket, drawn again).
    /// </summary>
    public class HelpSupportTicketView : MonoBehaviour
    {
        public void init()
        {
            InputField input = transform.Find("InputBox/InputField").GetComponent<InputField>();
            Button send = transform.Find("InputBox/SendBtn").GetComponent<Button>();
            // Clearing the listeners first means that calling init again never makes one click
            // send the reply several times.
            send.onClick.RemoveAllListeners();
            send.onClick.AddListener(() => SendReply(input));
        }

        void SendReply(InputField input)
        {
            // Text that is empty or only whitespace sends nothing and leaves the box unchanged.
            if (input.text.Trim().Length == 0)
            {
                return;
            }
            AjaxRequest request = new AjaxRequest();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("action", "sendticket");
            parameters.Add("text", input.text);
            parameters.Add("managername", PlayerPrefs.GetString("playerusernamekey1234"));
            parameters.Add("custid", PlayerPrefs.GetString("prefservercid"));
            // The box is emptied as soon as the request is posted, before any answer arrives.
            input.text = string.Empty;
            request.Post(parameters, SendReplyCallback);
        }

        void SendReplyCallback(WWW response)
        {
            InitialSupportData reply = JsonUtility.FromJson<InitialSupportData>(response.text);
            // A null reply, a missing ticket or an empty message list all lead to the failure
            // toast instead of a redraw.
            if (reply != null && reply.ticketData != null && reply.ticketData.messages.Count > 0)
            {
                // The latest conversation is kept on the single shared instance.
                HelpModel.GetInstance().ticketData = reply.ticketData;
                DrawTicket(reply.ticketData);
            }
            else
            {
                // The failure text goes through TemplateReplace, with the translated bug-report
                // label mapped to the key "Bug Report".
                Helpers.ShowToast(Translation.TemplateReplace(Translation.GetText("bug-report-failure"), new Dictionary<string, string>() { { "Bug Report", Translation.GetText("bug-report") } }));
            }
        }

        // One row a message, from the "Message" template: who wrote it (the manager, or the game's
        // support team), when, and the text.
        public void DrawTicket(TicketData ticketData)
        {
            Transform content = transform.Find("ConversationPanel/ScrollView/Content");
            GameObject template = content.Find("Message").gameObject;
            // The template is hidden but kept, and every other child (the rows from the previous
            // draw) is destroyed, so rows never pile up across redraws.
            template.SetActive(false);
            foreach (Transform child in content)
            {
                if (child.gameObject != template)
                {
                    Destroy(child.gameObject);
                }
            }

            // The locale's culture decides the month abbreviation in the dd MMM yyyy HH:mm
            // pattern.
            CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());
            for (int i = 0; i < ticketData.messages.Count; i++)
            {
                SupportMessage message = ticketData.messages[i];
                GameObject row = Instantiate(template, content);
                row.name = "Message" + i;
                row.SetActive(true);
                // Customer messages show the stored username, and all others show the game's name.
                row.transform.Find("From").GetComponent<Text>().text = message.isCust ? PlayerPrefs.GetString("playerusernamekey1234") : Game.GameName;
                row.transform.Find("Date").GetComponent<Text>().text = Helpers.UnixTimeStampToDateTime(message.timestamp).ToString("dd MMM yyyy HH:mm", culture);
                row.transform.Find("Text").GetComponent<Text>().text = message.message;
            }
        }
    }
}
