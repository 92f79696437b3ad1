using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The managed club's inbox (ManagedClub.messages): the list on the overview screen, and the
    /// message modal (ModalController.showInboxModal) with the list and the chosen message.
    /// </summary>
    public class InboxScreen : MonoBehaviour
    {
        const string LIST = "InboxContainer/ScrollView/Content";
        const string MODAL_LIST = "BottomPanel/Inbox/" + LIST;

        /// <summary>
        /// The list on the overview: a row a message, newest last; a row opens the message.
        /// </summary>
        public void DrawInboxScreen()
        {
            DrawList(transform.Find(LIST), -1);
        }

        /// <summary>
        /// The list in the message modal, with the message msgID (an index into the inbox)
        /// marked.
        /// </summary>
        public void DrawInbox(GameObject modal, int msgID, bool scrollToMessage)
        {
            DrawList(modal.transform.Find(MODAL_LIST), msgID);
        }

        /// <summary>
        /// The message msgID (an index into the inbox) in the modal: its date and text.
        /// </summary>
        public void DisplayMessageContent(GameObject modal, int msgID)
        {
            List<Message> messages = Game.instance.ManagedClub[Game.instance.g_currUser].messages;
            if (msgID < 0 || msgID >= messages.Count)
            {
                return;
            }
            Message message = messages[msgID];
            Transform content = modal.transform.Find("BottomPanel/Message");
            content.Find("Date").GetComponent<Text>().text = FormatDate(message.Date);
            content.Find("Text").GetComponent<Text>().text = message.Text;

            // A bid for one of the club's players (message 203, Transfers.placeTransferBid) carries the label of
            // its answer, and an accepted bid of the club (247, Transfers.acceptTransferBid) that of the contract
            // talks: the button opens the player's profile at the contract tab, where either goes on.
            Transform action = content.Find("ActionBtn");
            bool drawTab = message.Type == MessageType.MESSAGE_TRANSFER_REQUEST_DRAW_TAB;
            string label = message.Type == 203 && message.Params.Length > 4 ? message.Params[4] as string : drawTab ? message.Params[1] as string : null;
            action.gameObject.SetActive(label != null);
            if (label != null)
            {
                int playerID = (int)message.Params[drawTab ? 0 : 1];
                action.Find("Text").GetComponent<Text>().text = label;
                Button button = action.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    UI.GetInstance().ShowPlayerPage(playerID);
                    ModalController.Instance().playerProfileScreen.SwitchTab(PlayerProfileScreen.PlayerTabs.Contract);
                });
            }
        }

        void DrawList(Transform list, int selected)
        {
            // Rows are clones of the template row, drawn again each time.
            Transform template = list.Find("MessageRow");
            template.gameObject.SetActive(false);
            for (int i = list.childCount - 1; i >= 0; i--)
            {
                Transform child = list.GetChild(i);
                if (child != template)
                {
                    Destroy(child.gameObject);
                    child.SetParent(null);
                }
            }

            List<Message> messages = Game.instance.ManagedClub[Game.instance.g_currUser].messages;
            for (int i = 0; i < messages.Count; i++)
            {
                int msgID = i;
                GameObject row = Instantiate(template.gameObject, list, false);
                row.name = "Message" + i;
                row.SetActive(true);
                row.transform.Find("Date").GetComponent<Text>().text = FormatDate(messages[i].Date);
                row.transform.Find("Text").GetComponent<Text>().text = messages[i].Text;
                row.transform.Find("Selected").gameObject.SetActive(i == selected);
                Button button = row.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => ModalController.Instance().showInboxModal(msgID));
            }
        }

        static string FormatDate(DateTime date)
        {
            return date.ToString("dd MMM yyyy", CultureInfo.CreateSpecificCulture(Helpers.GetLocale()));
        }
    }
}
