using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        public void CreateOKCancelModal(string title, string message, Action okAction, Action cancelAction, string errorMessage, bool showOkButton, bool showCancelButton, bool showCloseButton)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The player's profile (PlayerProfileScreen) in a modal; a player of the managed club gets
        /// his own player's actions.
        /// </summary>
        public void ShowPlayerProfileModal(int playerID)
        {
            GameObject prefab = null;
            prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "PlayerProfileModal", "Modals");
            GameObject modal = DisplayModal(prefab, Player.GetName(playerID, true));
            if (modal == null)
            {
                return;
            }

            short clubID = Player.GetClubID(playerID);
            playerProfileScreen = modal.GetComponent<PlayerProfileScreen>();
            playerProfileScreen.InitPlayerProfileScreen(clubID == Game.GetCurrentUserClubID(), playerID, clubID);
            playerProfileScreen.ShowPlayer(playerID);
        }

        /// <summary>
        /// The card of a player tapped on the tactics screen. A player on the pitch (lineupIndex
        /// 0-10) gets the roles his grid cell allows, the one set highlighted; choosing one sets it
        /// (TacticsScreen.SetPlayerRole) and redraws the pitch. The profile button opens his full
        /// profile.
        /// </summary>
        public void ShowPlayerProfileModalCard(TacticsPlayer tacticsPlayer, int[] pos, TacticsScreen tacticsScreen, int lineupIndex)
        {
            GameObject prefab = null;
            prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "PlayerProfileModalCard", "Modals");
            int playerID = tacticsPlayer.playerID;
            GameObject modal = DisplayModal(prefab, Player.GetName(playerID, true));
            if (modal == null)
            {
                return;
            }

            short clubID = Player.GetClubID(playerID);
            playerProfileScreen = modal.GetComponent<PlayerProfileScreen>();
            playerProfileScreen.InitPlayerProfileScreenCard(clubID == Game.GetCurrentUserClubID(), playerID, clubID);

            modal.transform.Find("BottomPanel/ProfileBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseModal();
                ShowPlayerProfileModal(playerID);
            });

            Transform roles = modal.transform.Find("BottomPanel/Roles");
            roles.gameObject.SetActive(lineupIndex >= 0 && lineupIndex < 11);
            if (lineupIndex < 0 || lineupIndex >= 11)
            {
                return;
            }

            Tactics.PlayerRoles[] availableRoles = Tactics.AvailableRoles[Tactics.GetTacticalPosFromPosition(pos)];
            int currentRole = tacticsScreen.GetTacticsReference().inst.playerRoles[lineupIndex];
            GameObject roleTemplate = roles.Find("Role").gameObject;
            roleTemplate.SetActive(false);
            for (int i = 0; i < availableRoles.Length; i++)
            {
                int roleIndex = i;
                GameObject roleBtn = Instantiate(roleTemplate, roles, false);
                roleBtn.name = "Role" + i;
                roleBtn.transform.Find("Text").GetComponent<Text>().text = availableRoles[i] == Tactics.PlayerRoles.EMPTY ? Translation.GetText("None") : Helpers.GetPlayerDescriptionString((int)availableRoles[i]);
                roleBtn.GetComponent<Image>().color = i == currentRole ? Helpers.HexToColour("04B07FFF") : Helpers.HexToColour("565656ff");
                roleBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    tacticsScreen.SetPlayerRole(lineupIndex, roleIndex);
                    tacticsScreen.DrawFormation(tacticsScreen.GetTacticsReference().inst.formationid);
                    CloseModal();
                });
                roleBtn.SetActive(true);
            }
        }

        public void SelectContinent(params int[] continentIDs)
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerPosModal()
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerRolesModal()
        {
            throw new NotImplementedException();
        }

        public void ShowPlayerNatModal()
        {
            throw new NotImplementedException();
        }

        public void ShowCountryModal()
        {
            throw new NotImplementedException();
        }

        public void ShowLeaguesModal(Dictionary<int, LeagueData> leagues)
        {
            throw new NotImplementedException();
        }

        public void ShowClubsModal(Dictionary<int, Club> clubs)
        {
            throw new NotImplementedException();
        }

        public GameObject ShowCustomDropdownGridModal(string title)
        {
            throw new NotImplementedException();
        }

        public GameObject ShowCustomDropdownVerticalModal(string title)
        {
            throw new NotImplementedException();
        }

        public GameObject ShowSelectScoutPositionModal()
        {
            throw new NotImplementedException();
        }

        public GameObject ShowCountryScoutReportModal()
        {
            throw new NotImplementedException();
        }

        void calculateStarRating(GameObject ratingContainer, short clubID)
        {
            throw new NotImplementedException();
        }
    }
}
