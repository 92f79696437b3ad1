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

        /// <summary>
        /// The world search: the countries of the continents (those with a top division), a row
        /// each; a country opens the list of its clubs (ClubListScreen).
        /// </summary>
        public void SelectContinent(params int[] continentIDs)
        {
            GameObject prefab = null;
            prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "SelectCountryModal", "Modals");
            GameObject modal = DisplayModal(prefab, Translation.GetText("world-search"));
            if (modal == null)
            {
                return;
            }

            Transform content = modal.transform.Find("BottomPanel/ScrollView/Content");
            GameObject template = content.Find("Btn").gameObject;
            template.SetActive(false);
            foreach (int continentID in continentIDs)
            {
                foreach (int countryID in Game.instance.GetCountriesFromContinent(continentID))
                {
                    int country = countryID;
                    GameObject row = Instantiate(template, content, false);
                    row.name = country.ToString();
                    row.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = CountryData.GetName(country);
                    row.transform.Find("Flag").GetComponent<UnityEngine.UI.Image>().sprite = ImageController.GetCountryFlag(Game.instance.g_CountryData[country].Code);
                    row.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                    {
                        CloseModal();
                        UI.GetInstance().ChangeScreen((int)Constants.Screens.CLUB_LIST_SCREEN, country);
                    });
                    row.SetActive(true);
                }
            }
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
            // A modal of image buttons that the caller clones from BottomPanel/ScrollView/Content/ImageButton.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "CustomDropdownGridModal", "Modals");
            return DisplayModal(modalScreen, title);
        }

        public GameObject ShowCustomDropdownVerticalModal(string title)
        {
            // A modal of buttons in a column that the caller clones from BottomPanel/ScrollView/Content/Btn.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "CustomDropdownVerticalModal", "Modals");
            return DisplayModal(modalScreen, title);
        }

        public GameObject ShowSelectScoutPositionModal()
        {
            // The pitch of positions that ScoutStartAssignmentModal.ChooseSearchPosition fills.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "SelectScoutPositionModal", "Modals");
            return DisplayModal(modalScreen, Translation.GetText("position"));
        }

        public GameObject ShowCountryScoutReportModal()
        {
            // The finished country report that ScoutScreen.ViewCountryScoutReport fills.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "CountryScoutReportModal", "Modals");
            return DisplayModal(modalScreen, Translation.GetText("scout-report"));
        }

        void calculateStarRating(GameObject ratingContainer, short clubID)
        {
            // The club picker's stars (ClubPickerScreen.calculateStarRating): half-star steps of
            // the top-fifteen rating, none under 60, five from 94, with the picker's sprites.
            byte overallRating = Club.GetTopFifteenTeamRating(clubID);
            int[] halfStarFrom = { 60, 65, 70, 74, 78, 82, 87, 91, 94 };
            double stars = 0;
            for (int i = 0; i < halfStarFrom.Length; i++)
            {
                if (overallRating >= halfStarFrom[i])
                {
                    stars = 1 + i * 0.5;
                }
            }

            ClubPickerScreen picker = UI.GetInstance().clubPickerScreen;
            for (int j = 1; j < 6; j++)
            {
                UnityEngine.UI.Image star = ratingContainer.transform.Find("Star" + j).GetComponent<UnityEngine.UI.Image>();
                star.sprite = stars >= 1 ? picker.StarOn : (stars >= 0.5 ? picker.StarHalf : picker.StarOff);
                stars--;
            }
        }
    }
}
