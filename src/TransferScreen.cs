using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The transfers screen of the side bar (UI.ChangeScreen 47): the latest transfers, or the
    /// players on the transfer lists, the loan lists, the managed club's shortlist or without a
    /// club, most valuable first; a player's row opens his profile.
    /// </summary>
    public class TransferScreen : MonoBehaviour
    {
        /// <summary>
        /// The value is also the index of the tab in the transfers side bar (UI.ScreenSpecifics),
        /// so the order is that of the TransfersTabs (UI.SetupNavBar).
        /// </summary>
        public enum ScreenTypes
        {
            AllTransfers,
            TransferList,
            LoanList,
            ShortList,
            FreeTransferList
        }

        const int MAX_ROWS = 30;

        public void drawScreen(ScreenTypes screenType)
        {
            Transform content = transform.Find("List/ScrollView/Content");
            GameObject template = content.Find("Row").gameObject;
            template.SetActive(false);
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                GameObject child = content.GetChild(i).gameObject;
                if (child != template)
                {
                    Destroy(child);
                }
            }

            string[] titles = { "club-transfers", "transfer-listed", "loan-listed", "shortlist", "free-agent" };
            transform.Find("Title").GetComponent<Text>().text = Translation.GetText(titles[(int)screenType]);

            DateTime today = Game.instance.CurrentDate;
            if (screenType == ScreenTypes.AllTransfers)
            {
                // The latest moves between clubs, newest first (no loan returns or youth intakes).
                List<Transfer> transfers = Game.instance.g_transferhistory
                    .Where(t => t.Amount >= TRANSFERTYPE.LOAN && t.Date <= today && PlayerData.PlayerExists(t.PlayersIn[0]))
                    .OrderByDescending(t => t.Date).Take(MAX_ROWS).ToList();
                foreach (Transfer transfer in transfers)
                {
                    int playerID = transfer.PlayersIn[0];
                    GameObject row = AddRow(template, content, playerID);
                    row.transform.Find("PlayerClub").GetComponent<Text>().text = ClubName(transfer.ClubIDOld) + " > " + ClubName(transfer.ClubIDNew);
                    row.transform.Find("PlayerValue").GetComponent<Text>().text = transfer.Amount == TRANSFERTYPE.LOAN ? Translation.GetText("loan") : Helpers.GetValueText(transfer.Amount, true);
                }
                return;
            }

            Dictionary<int, PlayerData> players = Game.instance.g_PlayerData;
            IEnumerable<int> listed;
            switch (screenType)
            {
                case ScreenTypes.TransferList:
                    listed = players.Keys.Where(p => PlayerData.PlayerExists(p) && Transfers.IsPlayerOnTransferList(p, true));
                    break;
                case ScreenTypes.LoanList:
                    listed = players.Keys.Where(p => PlayerData.PlayerExists(p) && Transfers.isPlayerOnLoanList(p));
                    break;
                case ScreenTypes.ShortList:
                    listed = Game.instance.ManagedClub[Game.instance.g_currUser].PlayerShortlist.Keys.Where(p => PlayerData.PlayerExists(p));
                    break;
                default:
                    // As the search's free-agent filter: no club, and under 37.
                    listed = players.Keys.Where(p => PlayerData.PlayerExists(p) && !PlayerData.GetRetired(p) && Player.GetClubID(p) == Club.NOCLUB && Player.GetAge(p) < 37);
                    break;
            }
            foreach (int playerID in listed.OrderByDescending(p => Player.GetValue(p, false, today)).Take(MAX_ROWS).ToList())
            {
                GameObject row = AddRow(template, content, playerID);
                row.transform.Find("PlayerClub").GetComponent<Text>().text = ClubName(Player.GetClubID(playerID));
                row.transform.Find("PlayerValue").GetComponent<Text>().text = Helpers.GetValueText(Player.GetValue(playerID, false, today), true);
            }
        }

        // A free agent has no club (Club.NOCLUB): named as the player card names him.
        static string ClubName(short clubID)
        {
            return clubID != Club.NOCLUB ? Club.GetName(clubID) : Translation.GetText("free-agent");
        }

        static GameObject AddRow(GameObject template, Transform content, int playerID)
        {
            GameObject row = Instantiate(template, content, false);
            row.name = Player.GetName(playerID);
            row.transform.Find("PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
            row.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(playerID);
            row.transform.Find("PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
            row.GetComponent<Button>().onClick.AddListener(() =>
            {
                UI.GetInstance().ShowPlayerPage(playerID);
            });
            row.SetActive(true);
            return row;
        }
    }
}
