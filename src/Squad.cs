using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The squad screen (UI.squadScreen, UI.unmanagedSquadScreen): the club's players in a
    /// SquadList, with tabs for the first team, the reserves and the players out on loan.
    /// </summary>
    public class Squad : MonoBehaviour
    {
        static readonly string[] tabNames = { "FirstTeamButton", "ReserveTeamButton", "LoanedOutButton" };
        // The selected tab's colour, which SquadList reads back to tell the loan view (#00AC7B).
        static readonly Color selectedColour = new Color(0f, 0.675f, 0.482f, 1f);
        static readonly Color unselectedColour = new Color(0.337f, 0.337f, 0.337f, 1f);

        SquadList squadList;

        public void DrawSquad(short clubID)
        {
            if (squadList == null)
            {
                int screenID = this == UI.GetInstance().squadScreen ? (int)Constants.Screens.SQUAD_SCREEN : (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN;
                squadList = new SquadList(gameObject, transform.Find("SquadContainer/ScrollView/SquadPanel").gameObject, screenID);

                foreach (string tabName in tabNames)
                {
                    string name = tabName;
                    transform.Find("SquadButtons/" + name).GetComponent<Button>().onClick.AddListener(() => setSquadTab(name));
                }
                transform.Find("SquadButtons/FirstTeamButton/Text").GetComponent<Text>().text = Translation.GetText("first-team");
                transform.Find("SquadButtons/ReserveTeamButton/Text").GetComponent<Text>().text = Translation.GetText("reserves");
                transform.Find("SquadButtons/LoanedOutButton/Text").GetComponent<Text>().text = Translation.GetText("loaned-out");

                // The sort toggles of the general columns (SquadList.SortPlayerRows by name).
                Transform headers = transform.Find("SquadContainer/PlayerGeneralHeaders");
                headers.Find("Pos/Text").GetComponent<Text>().text = Translation.GetText("Squad-Position");
                headers.Find("Name/Text").GetComponent<Text>().text = Translation.GetText("Squad-Name");
                headers.Find("Rating/Text").GetComponent<Text>().text = Translation.GetText("Squad-Rating");
                headers.Find("Age/Text").GetComponent<Text>().text = Translation.GetText("Squad-Age");
            }

            squadList.SetClubID(clubID);
            squadList.ClearSquadList();
            squadList.DrawSquad(clubID);
            setSquadTab("FirstTeamButton");
        }

        /// <summary>
        /// Selects a tab by the name of its button ("FirstTeamButton", "ReserveTeamButton").
        /// </summary>
        public void setSquadTab(string tabName)
        {
            foreach (string name in tabNames)
            {
                transform.Find("SquadButtons/" + name).GetComponent<Image>().color = name == tabName ? selectedColour : unselectedColour;
            }

            switch (tabName)
            {
                case "FirstTeamButton":
                    squadList.SquadShowFirstTeam();
                    break;
                case "ReserveTeamButton":
                    squadList.SquadShowReserveTeam();
                    break;
                case "LoanedOutButton":
                    squadList.SquadShowOnLoan();
                    break;
            }
        }
    }
}
