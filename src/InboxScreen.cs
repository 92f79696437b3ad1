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
            DrawList(transform.Find(LIST), -1, null);
        }

        /// <summary>
        /// The list in the message modal, with the message msgID (an index into the inbox)
        /// marked.
        /// </summary>
        public void DrawInbox(GameObject modal, int msgID, bool scrollToMessage)
        {
            DrawList(modal.transform.Find(MODAL_LIST), msgID, modal);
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

            // A bid for one of the club's players (message 203, Transfers.placeTransferBid) or a loan bid for one
            // (233, Transfers.placeLoanBid) carries the label of its answer, and an accepted bid or loan bid of the club
            // (247, Transfers.acceptTransferBid; 208, Transfers.acceptLoanBid: posted with the action
            // "MENU_player_drawtab") that of the contract talks: the button opens the player's profile at the
            // contract tab, where either goes on. A media question (RandomEvent.SendMediaQuestion) is answered here.
            Transform action = content.Find("ActionBtn");
            bool drawTab = message.Params.Length > 2 && "MENU_player_drawtab".Equals(message.Params[2]);
            bool mediaQuestion = message.Type >= RandomEvent.MEDIA_QUESTION_MESSAGE && message.Type <= RandomEvent.MEDIA_QUESTION_MESSAGE + (int)RandomEvent.QuestionType.NewSigning;
            string label = message.Type == 203 && message.Params.Length > 4 ? message.Params[4] as string : message.Type == 233 ? message.Params[2] as string
                : drawTab ? message.Params[1] as string : mediaQuestion ? Translation.GetText("string-msg-respond-to-message") : null;
            action.gameObject.SetActive(label != null);
            if (label != null)
            {
                action.Find("Text").GetComponent<Text>().text = label;
                Button button = action.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                if (mediaQuestion)
                {
                    button.onClick.AddListener(() =>
                    {
                        RandomEvent.AnswerMediaQuestion(message);
                        ModalController.Instance().CloseModal();
                        UI.GetInstance().inboxScreen.DrawInboxScreen();
                    });
                    return;
                }
                int playerID = (int)message.Params[drawTab ? 0 : 1];
                button.onClick.AddListener(() =>
                {
                    UI.GetInstance().ShowPlayerPage(playerID);
                    ModalController.Instance().playerProfileScreen.SwitchTab(PlayerProfileScreen.PlayerTabs.Contract);
                });
            }
        }

        void DrawList(Transform list, int selected, GameObject modal)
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
                button.onClick.AddListener(() => OpenMessage(msgID, modal));
            }
        }

        /// <summary>
        /// A row's message: the team of the month or of the season (108, 107, Game.TeamOfTheMonth and
        /// TeamOfTheSeason) opens its own modal; any other shows in the message modal, the one the
        /// list is in if it is the modal's.
        /// </summary>
        void OpenMessage(int msgID, GameObject modal)
        {
            Message message = Game.instance.ManagedClub[Game.instance.g_currUser].messages[msgID];
            if (message.Type == MessageType.show_team_of_the_month)
            {
                // The month before the message, as Game.TeamOfTheMonth counts it (28 days back).
                ModalController.Instance().showTeamOfTheMonth((BestTeamDictionary)message.Params[0], message.Date.AddSeconds(-2419200));
            }
            else if (message.Type == MessageType.publish_team_of_the_season)
            {
                ModalController.Instance().showTeamOfTheSeason((BestTeamDictionary)message.Params[0]);
            }
            else if (modal != null)
            {
                DrawInbox(modal, msgID, false);
                DisplayMessageContent(modal, msgID);
            }
            else
            {
                ModalController.Instance().showInboxModal(msgID);
            }
        }

        static string FormatDate(DateTime date)
        {
            return date.ToString("dd MMM yyyy", CultureInfo.CreateSpecificCulture(Helpers.GetLocale()));
        }
    }
}
