using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The medical screen: the medical tech tree and the managed club's injured players, each with
    /// his injury, the days he is still out and the day he is back.
    /// </summary>
    public class MedicalScreen : FacilitiesTechTree
    {
        public void RedrawAllUnlockedUnlockables()
        {
            DrawTechTree(gameObject, transform.Find("TreeContainer").gameObject, Facilities.TREE_MEDICAL);
            DrawInjuredPlayers();
        }

        /// <summary>
        /// A row a player injured today, cloned from the list's hidden "PlayerRow"; "None" when
        /// the squad is fit.
        /// </summary>
        void DrawInjuredPlayers()
        {
            Transform panel = transform.Find("InjuredPlayers/ScrollView/SquadPanel");
            GameObject template = panel.Find("PlayerRow").gameObject;
            foreach (Transform row in panel)
            {
                if (row.name != "PlayerRow" && row.name != "NoResultsRow")
                {
                    GameObject.Destroy(row.gameObject);
                }
            }
            template.SetActive(false);

            DateTime today = Game.instance.CurrentDate;
            List<int> injured = Club.GetPlayers(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID).FindAll(p => Player.IsInjured(p, today));
            injured.Sort((a, b) => Player.getInjuryReturnDate(a).CompareTo(Player.getInjuryReturnDate(b)));
            foreach (int playerID in injured)
            {
                DateTime back = Player.getInjuryReturnDate(playerID);
                GameObject row = GameObject.Instantiate(template, panel, false);
                row.name = "Player-" + playerID;
                row.SetActive(true);
                row.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(playerID, false);
                row.transform.Find("Injury").GetComponent<Text>().text = Player.getInjuryName(playerID);
                row.transform.Find("DaysOut").GetComponent<Text>().text = Translation.GetText("number-of-days").Replace("{number}", Math.Ceiling((back - today).TotalDays).ToString());
                row.transform.Find("ReturnDate").GetComponent<Text>().text = back.ToString("dd/MM/yyyy");
                row.transform.Find("PlayerName").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ModalController.Instance().ShowPlayerProfileModal(playerID);
                });
            }
            panel.Find("NoResultsRow/Text").GetComponent<Text>().text = Translation.GetText("None");
            panel.Find("NoResultsRow").gameObject.SetActive(injured.Count == 0);
        }
    }
}
