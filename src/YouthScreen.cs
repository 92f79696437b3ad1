/*
 * Switches the academy screen between two child views, the inherited facilities tech tree and the
 * player list. SwitchScreens picks the visible view, rewires the toggle button and labels it with
 * the other view's name. Opening the list redraws it and calls
 * YouthAcademy.SetAllYouthPlayersViewed. DrawYouthPlayers clears old rows and clones a fresh one
 * per id from a hidden template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The youth academy: its tech tree and the players its intakes brought to the club.
    /// </summary>
    public class YouthScreen : FacilitiesTechTree
    {
        /// <summary>
        /// Redraws the tree and the player list whichever one is visible, so both are current when
        /// the view flips.
        /// </summary>
        public void RedrawAllUnlockedUnlockables()
        {
            DrawTechTree(gameObject, transform.Find("TreeContainer").gameObject, Facilities.TREE_YOUTH);
            DrawYouthPlayers();
        }

        /// <summary>
        /// forceScreen 1 shows the tech tree, 2 the academy's players, and 0 flips whichever is
        /// showing.
        /// </summary>
        public void SwitchScreens(int forceScreen)
        {
            GameObject players = transform.Find("YouthPlayers").gameObject;
            GameObject tree = transform.Find("TreeContainer").gameObject;
            // Any value other than 0, 1 or 2 hides both views, since neither comparison matches.
            if (forceScreen != 0)
            {
                players.SetActive(forceScreen == 2);
                tree.SetActive(forceScreen == 1);
            }
            else
            {
                // Each view flips on its own state; starting from one shown and one hidden, they
                // swap.
                players.SetActive(!players.activeSelf);
                tree.SetActive(!tree.activeSelf);
            }

            Button toggle = transform.Find("toggleBtn").GetComponent<Button>();
            toggle.onClick.RemoveAllListeners();
            toggle.onClick.AddListener(() => { SwitchScreens(0); });
            transform.Find("toggleBtn/Text").GetComponent<Text>().text = players.activeSelf ? Translation.GetText("assign-points") : Translation.GetText("youth-academy");

            if (players.activeSelf)
            {
                DrawYouthPlayers();
                YouthAcademy.SetAllYouthPlayersViewed();
            }
        }

        /// <summary>
        /// A row for each player of the academy (YouthAcademy.GetPromotedYouthPlayers), cloned from
        /// the list's hidden "PlayerRow", and the academy's capacity.
        /// </summary>
        void DrawYouthPlayers()
        {
            Transform panel = transform.Find("YouthPlayers/ScrollView/SquadPanel");
            GameObject template = panel.Find("PlayerRow").gameObject;
            // Destroy is deferred to the end of the frame, so removing rows while iterating the
            // panel's children keeps the loop intact; the template and the empty-state row are
            // kept.
            foreach (Transform row in panel)
            {
                if (row.name != "PlayerRow" && row.name != "NoResultsRow")
                {
                    GameObject.Destroy(row.gameObject);
                }
            }
            template.SetActive(false);

            List<int> players = YouthAcademy.GetPromotedYouthPlayers();
            foreach (int playerID in players)
            {
                // Ids for which PlayerData.PlayerExists is false get no row but are still counted
                // in players.Count below; e.g. 3 ids with one missing give 2 rows and a count of
                // 3.
                if (!PlayerData.PlayerExists(playerID))
                {
                    continue;
                }
                GameObject row = GameObject.Instantiate(template, panel, false);
                row.name = "Player-" + playerID;
                row.SetActive(true);
                row.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(playerID, false);
                row.transform.Find("Age").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
                row.transform.Find("Position").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
                row.transform.Find("Rating").GetComponent<Text>().text = Player.GetRating(playerID).ToString();
                row.transform.Find("PlayerName").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ModalController.Instance().ShowPlayerProfileModal(playerID);
                });
            }
            panel.Find("NoResultsRow/Text").GetComponent<Text>().text = Translation.GetText("None");
            panel.Find("NoResultsRow").gameObject.SetActive(players.Count == 0);

            // E.g. 4 promoted ids with capacity 10 reads as the translated label followed by "
            // 4/10".
            transform.Find("YouthPlayers/Capacity").GetComponent<Text>().text = Translation.GetText("facilities-capacity") + " " + players.Count + "/" + YouthAcademy.GetInstance().GetYouthAcademyCapacity();
        }
    }
}
