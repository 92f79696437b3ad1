/*
 * Builds the modals for player profiles, tactics cards, the world search, the club search filters
 * and the scout screens. Each one loads a prefab by name from the Modals group and passes it to
 * DisplayModal, stopping early when that returns null. The search filter modals share
 * ShowCustomDropdownVerticalModal and AddDropdownRow, and each row's click hands its id and text
 * to a static ClubSearchScreen setter and then closes the modal. The country, league and club
 * filters form a chain: choosing a country also calls ClubSearchScreen.PopulateLeagues, and
 * choosing a league calls PopulateClubs. Every list clones a hidden template child, so each prefab
 * must keep the child paths the code looks up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
            // The prefab is loaded by name and then shown with the player's full name as the modal
            // title.
            GameObject prefab = null;
            prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "PlayerProfileModal", "Modals");
            GameObject modal = DisplayModal(prefab, Player.GetName(playerID, true));
            // DisplayModal can return null, and then nothing else is set up.
            if (modal == null)
            {
                return;
            }

            // The player counts as the managed club's own when his club id equals the current
            // user's club, and that result is the first argument to InitPlayerProfileScreen.
            short clubID = Player.GetClubID(playerID);
            // The screen is kept in the playerProfileScreen field, so the field always refers to
            // the profile opened most recently.
            playerProfileScreen = modal.GetComponent<PlayerProfileScreen>();
            playerProfileScreen.InitPlayerProfileScreen(clubID == Game.GetCurrentUserClubID(), playerID, clubID);
            // ShowPlayer runs only after the screen has been initialised with the same player and
            // club.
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
            // The player id is read once and captured by the profile button's listener below.
            int playerID = tacticsPlayer.playerID;
            GameObject modal = DisplayModal(prefab, Player.GetName(playerID, true));
            if (modal == null)
            {
                return;
            }

            short clubID = Player.GetClubID(playerID);
            playerProfileScreen = modal.GetComponent<PlayerProfileScreen>();
            playerProfileScreen.InitPlayerProfileScreenCard(clubID == Game.GetCurrentUserClubID(), playerID, clubID);

            // The profile button closes this card first and then opens the full profile for the
            // same player.
            modal.transform.Find("BottomPanel/ProfileBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseModal();
                ShowPlayerProfileModal(playerID);
            });

            Transform roles = modal.transform.Find("BottomPanel/Roles");
            // The roles panel shows only for a starter, lineup indices 0 to 10. A substitute, or
            // an index such as -1, gets the card without the panel, and the method returns.
            roles.gameObject.SetActive(lineupIndex >= 0 && lineupIndex < 11);
            if (lineupIndex < 0 || lineupIndex >= 11)
            {
                return;
            }

            // The grid cell pos is turned into a tactical position, and that position's entry in
            // Tactics.AvailableRoles lists the roles the cell allows. An EMPTY entry is shown as
            // None.
            Tactics.PlayerRoles[] availableRoles = Tactics.AvailableRoles[Tactics.GetTacticalPosFromPosition(pos)];
            // For each lineup slot, playerRoles holds an index into that list rather than a role
            // value. That is why the loop compares it with i and SetPlayerRole receives the index.
            int currentRole = tacticsScreen.GetTacticsReference().inst.playerRoles[lineupIndex];
            GameObject roleTemplate = roles.Find("Role").gameObject;
            // The template stays hidden, and each clone is shown at the end of its iteration.
            roleTemplate.SetActive(false);
            for (int i = 0; i < availableRoles.Length; i++)
            {
                // A per-iteration copy of i is needed because the for-loop variable is shared by
                // all iterations, so every listener would otherwise see its final value.
                int roleIndex = i;
                GameObject roleBtn = Instantiate(roleTemplate, roles, false);
                roleBtn.name = "Role" + i;
                roleBtn.transform.Find("Text").GetComponent<Text>().text = availableRoles[i] == Tactics.PlayerRoles.EMPTY ? Translation.GetText("None") : Helpers.GetPlayerDescriptionString((int)availableRoles[i]);
                // Only the current role's button gets the highlight colour. For example, with
                // three roles and currentRole 1, only Role1 is highlighted.
                roleBtn.GetComponent<Image>().color = i == currentRole ? Helpers.HexToColour("04B07FFF") : Helpers.HexToColour("565656ff");
                roleBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    tacticsScreen.SetPlayerRole(lineupIndex, roleIndex);
                    // The formation is redrawn from the tactics' own formation id, so the pitch
                    // shows the new role before the card closes.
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

            // Rows go under the scroll view's content, cloned from its Btn child, which is hidden
            // so it does not show as an empty row.
            Transform content = modal.transform.Find("BottomPanel/ScrollView/Content");
            GameObject template = content.Find("Btn").gameObject;
            template.SetActive(false);
            // Countries follow the order of the continent ids passed in, then the order
            // GetCountriesFromContinent returns them. With no ids, the list stays empty.
            foreach (int continentID in continentIDs)
            {
                foreach (int countryID in Game.instance.GetCountriesFromContinent(continentID))
                {
                    int country = countryID;
                    GameObject row = Instantiate(template, content, false);
                    // Each row is named by the country id, and its flag comes from that country's
                    // code in g_CountryData.
                    row.name = country.ToString();
                    row.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = CountryData.GetName(country);
                    row.transform.Find("Flag").GetComponent<UnityEngine.UI.Image>().sprite = ImageController.GetCountryFlag(Game.instance.g_CountryData[country].Code);
                    row.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                    {
                        CloseModal();
                        // The club list screen receives the country id as its argument, after this
                        // modal has closed.
                        UI.GetInstance().ChangeScreen((int)Constants.Screens.CLUB_LIST_SCREEN, country);
                    });
                    row.SetActive(true);
                }
            }
        }

        public void ShowPlayerPosModal()
        {
            // The search's positions: the group heading, Any, then one button per position
            // (Constants.GetAllPlayerPositions), the children in that order as
            // ClubSearchScreen.ResetSelectedPositions counts them; chosen ones are highlighted.
            GameObject prefab = null;
            prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "PlayerPosModal", "Modals");
            GameObject modal = DisplayModal(prefab, Translation.GetText("position"));
            if (modal == null)
            {
                return;
            }
            // The modal is kept in playerPosModal, so it stays reachable after this method
            // returns.
            playerPosModal = modal;

            Transform content = modal.transform.Find("BottomPanel/ScrollView/Content");
            content.Find("PositionGroup");
            GameObject anyBtn = content.Find("AnyBtn").gameObject;
            anyBtn.GetComponentInChildren<Text>().text = Translation.GetText("any");
            // Any is highlighted exactly when ClubSearchScreen.selectedPositions is empty.
            anyBtn.GetComponent<Image>().color = Helpers.HexToColour(ClubSearchScreen.selectedPositions.Count == 0 ? ClubSearchScreen.selectedColour : ClubSearchScreen.unselectedColour);
            anyBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The Any button passes -1 as its position, together with itself.
                ClubSearchScreen.SetPositionToSearch(-1, anyBtn);
            });
            foreach (int position in Constants.GetAllPlayerPositions())
            {
                int pos = position;
                // Each position button is cloned from the Any button and takes its look. It is
                // highlighted when selectedPositions contains that position.
                GameObject btn = Instantiate(anyBtn, content, false);
                btn.name = Helpers.GetPlayerPositionString(pos);
                btn.GetComponentInChildren<Text>().text = Helpers.GetPlayerPositionString(pos);
                btn.GetComponent<Image>().color = Helpers.HexToColour(ClubSearchScreen.selectedPositions.Contains(pos) ? ClubSearchScreen.selectedColour : ClubSearchScreen.unselectedColour);
                // Listeners are cleared on the clone before its own is added, so its click carries
                // only its own position.
                btn.GetComponent<Button>().onClick.RemoveAllListeners();
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ClubSearchScreen.SetPositionToSearch(pos, btn);
                });
            }
            GameObject okBtn = modal.transform.Find("BottomPanel/OkButton").gameObject;
            okBtn.GetComponentInChildren<Text>().text = Translation.GetText("ok");
            // OK only closes the modal, because each button's click has already stored its choice.
            okBtn.GetComponent<Button>().onClick.AddListener(() => { CloseModal(); });
        }

        public void ShowPlayerRolesModal()
        {
            // A row per player role (Constants.CONST_POSITION_DESCRIPTION_ 0 to 20).
            GameObject modal = ShowCustomDropdownVerticalModal(Translation.GetText("position"));
            if (modal == null)
            {
                return;
            }
            // The bounds are inclusive, so the last role constant gets its row too. Each row is
            // named by its role id.
            for (int role = Constants.CONST_POSITION_DESCRIPTION_GOALKEEPER; role <= Constants.CONST_POSITION_DESCRIPTION_GENERALFWD; role++)
            {
                int roleID = role;
                string roleName = Helpers.GetPlayerDescriptionString(roleID);
                AddDropdownRow(modal, roleID.ToString(), roleName, () =>
                {
                    ClubSearchScreen.SetRoleToSearch(roleID, roleName);
                    CloseModal();
                });
            }
        }

        public void ShowPlayerNatModal()
        {
            // A row per country by name: the players' nationality (PlayerData.CountryDataID).
            GameObject modal = ShowCustomDropdownVerticalModal(Translation.GetText("nationality"));
            if (modal == null)
            {
                return;
            }
            // Rows are sorted by each CountryData's Name, while the row text comes from
            // CountryData.GetName for the same id.
            foreach (KeyValuePair<int, CountryData> country in Game.instance.g_CountryData.OrderBy(c => c.Value.Name))
            {
                int countryID = country.Key;
                string countryName = CountryData.GetName(countryID);
                AddDropdownRow(modal, countryID.ToString(), countryName, () =>
                {
                    ClubSearchScreen.SetNatToSearch(countryID, countryName);
                    CloseModal();
                });
            }
        }

        public void ShowCountryModal()
        {
            // A row per country that has leagues in the game: the country of the player's club,
            // whose leagues and clubs the next two filters then offer.
            GameObject modal = ShowCustomDropdownVerticalModal(Translation.GetText("country"));
            if (modal == null)
            {
                return;
            }
            // Countries come from the association ids of all leagues. Distinct keeps one row per
            // country however many leagues it has, and the rows are sorted by display name.
            foreach (int associd in Game.instance.g_LeagueData.Values.Select(l => (int)l.AssociationID).Distinct().OrderBy(a => CountryData.GetName(a)))
            {
                int countryID = associd;
                string countryName = CountryData.GetName(countryID);
                AddDropdownRow(modal, countryID.ToString(), countryName, () =>
                {
                    ClubSearchScreen.SetCountryToSearch(countryID, countryName);
                    // Setting the country is followed by PopulateLeagues for that country, before
                    // the modal closes.
                    ClubSearchScreen.PopulateLeagues(countryID);
                    CloseModal();
                });
            }
        }

        public void ShowLeaguesModal(Dictionary<int, LeagueData> leagues)
        {
            // The chosen country's leagues (ClubSearchScreen.PopulateLeagues); a league brings its
            // clubs to the club filter.
            GameObject modal = ShowCustomDropdownVerticalModal(Translation.GetText("league"));
            if (modal == null)
            {
                return;
            }
            // ToList iterates over a copy of the entries, and each row is named by its league's
            // key.
            foreach (KeyValuePair<int, LeagueData> league in leagues.ToList())
            {
                LeagueData leagueData = league.Value;
                AddDropdownRow(modal, league.Key.ToString(), leagueData.Name, () =>
                {
                    ClubSearchScreen.SetLeagueIdToSearch(league.Key, leagueData.Name);
                    // The chosen league's data goes to PopulateClubs, the step after the league
                    // filter.
                    ClubSearchScreen.PopulateClubs(leagueData);
                    CloseModal();
                });
            }
        }

        public void ShowClubsModal(Dictionary<int, Club> clubs)
        {
            // The chosen league's clubs (ClubSearchScreen.PopulateClubs).
            GameObject modal = ShowCustomDropdownVerticalModal(Translation.GetText("club"));
            if (modal == null)
            {
                return;
            }
            foreach (KeyValuePair<int, Club> club in clubs.ToList())
            {
                int clubID = club.Key;
                // The key is narrowed to short for Club.GetName, so club ids are expected to fit
                // in a short.
                string clubName = Club.GetName((short)clubID);
                AddDropdownRow(modal, clubID.ToString(), clubName, () =>
                {
                    ClubSearchScreen.SetClubIdToSearch(clubID, clubName);
                    CloseModal();
                });
            }
        }

        public GameObject ShowCustomDropdownGridModal(string title)
        {
            // A modal of image buttons that the caller clones from BottomPanel/ScrollView/Content/ImageButton.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "CustomDropdownGridModal", "Modals");
            // DisplayModal's result is returned as it is, null included, so callers check it
            // before filling the modal.
            return DisplayModal(modalScreen, title);
        }

        public GameObject ShowCustomDropdownVerticalModal(string title)
        {
            // A modal of buttons in a column that the caller clones from BottomPanel/ScrollView/Content/Btn.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "CustomDropdownVerticalModal", "Modals");
            // DisplayModal's result is returned as it is, null included; every filter method above
            // checks it before adding rows.
            return DisplayModal(modalScreen, title);
        }

        /// <summary>
        /// A row of a ShowCustomDropdownVerticalModal list, cloned from its template, which then
        /// hides.
        /// </summary>
        void AddDropdownRow(GameObject modal, string name, string text, UnityEngine.Events.UnityAction onClick)
        {
            // The template is looked up on every call, so it must keep this path, and each clone
            // goes under the template's parent.
            GameObject template = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
            GameObject row = Instantiate(template, template.transform.parent, false);
            // Hiding the template after the first clone does not affect that clone, which is
            // activated below. Later calls clone the already hidden template.
            template.SetActive(false);
            row.name = name;
            row.GetComponentInChildren<Text>().text = text;
            // The caller's action becomes the row's only added listener, so each row needs its own
            // closure with its own id.
            row.GetComponent<Button>().onClick.AddListener(onClick);
            row.SetActive(true);
        }

        public GameObject ShowSelectScoutPositionModal()
        {
            // The pitch of positions that ScoutStartAssignmentModal.ChooseSearchPosition fills.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "SelectScoutPositionModal", "Modals");
            // The modal is returned for the caller to fill, or null when DisplayModal shows
            // nothing.
            return DisplayModal(modalScreen, Translation.GetText("position"));
        }

        public GameObject ShowCountryScoutReportModal()
        {
            // The finished country report that ScoutScreen.ViewCountryScoutReport fills.
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "CountryScoutReportModal", "Modals");
            // The modal is returned for the caller to fill, or null when DisplayModal shows
            // nothing.
            return DisplayModal(modalScreen, Translation.GetText("scout-report"));
        }

        void calculateStarRating(GameObject ratingContainer, short clubID)
        {
            // The club picker's stars (ClubPickerScreen.calculateStarRating): half-star steps of
            // the top-fifteen rating, none under 60, five from 94, with the picker's sprites.
            byte overallRating = Club.GetTopFifteenTeamRating(clubID);
            // Each threshold met sets the score to 1 plus half its index, and because the
            // thresholds rise, the last one met wins. For example, a rating of 80 passes 60 to 78,
            // reaching index 4, which gives 3 stars.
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
            // The five stars each take one off the score in turn. A score of 1.5 gives Star1 full,
            // Star2 half, and Star3 to Star5 off.
            for (int j = 1; j < 6; j++)
            {
                UnityEngine.UI.Image star = ratingContainer.transform.Find("Star" + j).GetComponent<UnityEngine.UI.Image>();
                // A full sprite needs at least 1 left, a half sprite at least 0.5, and anything
                // less is off.
                star.sprite = stars >= 1 ? picker.StarOn : (stars >= 0.5 ? picker.StarHalf : picker.StarOff);
                stars--;
            }
        }
    }
}
