/*
 * Builds and manages a list of player rows for one club inside a Unity panel. It clones a hidden
 * "PlayerRow" template once per player and fills each clone according to which screen owns the
 * list. DrawSquad gathers the club's players plus those it has loaned out, orders them by position
 * and rating, and creates rows named "Player" plus the player ID. It then runs the per-screen
 * setup, which wires the column toggles, applies the first-team filter and selects a row. Later
 * sorting, filtering and column switching all find those rows by name and reorder or hide them, so
 * DrawSquad must run first. Stats columns and stats sorting read squadStats, which
 * ShowPlayerInfo(1) fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace cyberio {
    internal partial class SquadList : MonoBehaviour {
        /// <summary>
        /// Root object of the owning screen; the header objects, the "SquadContainer" toggles and
        /// the "SquadButtons/LoanedOutButton" image are all looked up under it.
        /// </summary>
        GameObject screen;
        /// <summary>
        /// Parent of the row template and every cloned row; lookups by "Player" plus ID search only
        /// its direct children.
        /// </summary>
        GameObject panel;

        /// <summary>
        /// Club whose rows are shown; set by DrawSquad or SetClubID and read by the filters, which
        /// compare each player's current club with it.
        /// </summary>
        short clubID;
        /// <summary>
        /// One float array per player stats entry, laid out as ID, appearances, goals, assists, man
        /// of the match, yellow cards, red cards, average. A player with several entries has
        /// several arrays, and lookups by FindIndex use the first one.
        /// </summary>
        List<float[]> squadStats = new List<float[]>();
        GameObject SelectedRow;
        /// <summary>
        /// ID of the selected player; DrawSquad seeds it with the first player in position order
        /// when that player's row is newly created.
        /// </summary>
        int selectedPlayerID;

        string selectedPhotoFileName;
        /// <summary>
        /// True only when the selected player has an entry in playerPhotoFileNames, with
        /// selectedPhotoFileName holding that entry.
        /// </summary>
        bool drawPlayerImage;

        /// <summary>
        /// Used as a set: a key is present only for players flagged first team by
        /// PopulateFirstTeamPlayers, and its value is always true.
        /// </summary>
        Dictionary<int, bool> firstTeamPlayers;
        Dictionary<int, PlayerStats> squadPlayerStats;
        /// <summary>
        /// When true, the int, string and position sorts keep only players for which
        /// Player.GetFirstTeam is true.
        /// </summary>
        bool isSquadModal;
        /// <summary>
        /// Screen code given to the constructor; it picks the row layout, the setup after drawing,
        /// and whether sorts consult the loaned-out button.
        /// </summary>
        int currentScreen;

        bool isOwnSquad = true;
        // player info types.
        Dictionary<int, List<int>> infoToDisplay = new Dictionary<int, List<int>>
        {
        { 0, new List<int>{ 0,1,2,3,4,5,6,7,8,9,10 } },
        { 1, new List<int>{ 0,1,2,3,12,13,14,15,16,17,18 } },
        { 2, new List<int>{ 0,1,2,3,19,20 } },
        { 3, new List<int>{ 0,1,2,3,6,7,8,11,19 } }
        };

        //player attribute column headers
        GameObject generalHeader;
        GameObject statsHeader;
        GameObject attrHeader;
        //add contract information
        GameObject contractHeader;
        //player photo file names
        public Dictionary<int, string> playerPhotoFileNames = new Dictionary<int, string>(); 

        //set callback for ProfileScreen
        public OnPlayerSelected Callback { get; set; }

        /// <summary>
        /// Stores the screen root, the row panel and the screen code; nothing is drawn until
        /// DrawSquad is called.
        /// </summary>
        public SquadList(GameObject SquadScreen, GameObject screenPanel, int currScreen) {
            screen = SquadScreen;
            panel = screenPanel;
            currentScreen = currScreen;
        }
        /// <summary>
        /// Replays the club's completed transfers in list order to find players currently out on
        /// loan from clubID. Amount -1 with this club as the old club and a loan end after the
        /// current game date adds the first incoming player ID, while amounts -2 and -3 remove that
        /// ID again. Because of the replay, a cancellation listed after a loan removes it, but one
        /// listed before it has no effect. Example: a loan of player 7 followed by a -2 entry for
        /// player 7 yields an empty list.
        /// </summary>
        public List<int> GetLoanedOutPlayers(short clubID) {
            List<Transfer> transfers = Transfers.getClubTransfersCompleted(clubID, false);
            List<int> loanedOutPlayers = new List<int>();

            for (int i = 0; i < transfers.Count; i++) {
                Transfer transfer = transfers[i];
                // Only the first entry of PlayersIn is considered for each transfer.
                int tplayerID = transfer.PlayersIn[0];
                int originclubID = transfer.ClubIDOld;

                //transfer was cancelled
                if (transfer.Amount == -2 || transfer.Amount == -3) {
                    // List.Remove drops only the first occurrence of the ID.
                    if (loanedOutPlayers.Contains(tplayerID)) {
                        loanedOutPlayers.Remove(tplayerID);
                    }
                    continue;
                }

                //this club sent out the players on loan
                if (originclubID == clubID && transfer.Amount == -1 && transfer.LoanEndDate > Game.instance.CurrentDate) {
                    loanedOutPlayers.Add(tplayerID);
                }

            }
            return loanedOutPlayers;
        }
        /// <summary>
        /// Rebuilds the first-team set from ClubPlayer.GetPlayers, marking players for which
        /// Player.GetFirstTeam is true in list order until 25 are marked. Later first-team players
        /// are left unmarked, so their rows count as reserves in the filters.
        /// </summary>
        public void PopulateFirstTeamPlayers(short clubID) {
            firstTeamPlayers = new Dictionary<int, bool>();
            List<int> Squad = ClubPlayer.GetPlayers(clubID);
            int index = 0;
            for (int i = 0; i < Squad.Count; i++) {
                if (index < 25) {
                    if (Player.GetFirstTeam(Squad[i])) {
                        firstTeamPlayers[Squad[i]] = true;
                        index++;
                    }
                }
            }

        }
        /// <summary>
        /// Rebuilds squadStats for the club's players plus those it has loaned out. Each stats
        /// entry adds one row, and a player without entries gets a single all-zero row.
        /// </summary>
        void populatePlayerStatsData(short clubID) {
            squadStats.Clear();

            // Any exception ends the rebuild silently, leaving squadStats with only the rows added
            // before it.
            try {
                List<int> squad = Club.GetPlayers(clubID);
                squad.AddRange(this.GetLoanedOutPlayers(clubID));

                foreach (int PlayerID in squad) {

                    short[] clubIDs = Transfers.getPlayerClubIds(PlayerID).ToArray();

                    List<PlayerStats> playerStats = Player.GetStats(PlayerID);

                    if (playerStats.Count != 0) {
                        for (int i = 0; i < playerStats.Count; i++) {
                            PlayerStats stats = playerStats[i];
                            squadStats.Add(new float[] { PlayerID, (float)stats.App, (float)stats.GS, (float)stats.Ass, (float)stats.MoM, (float)stats.YC, (float)stats.RC, stats.AvP });
                        }
                    } else {
                        // The zero row keeps FindIndex lookups for stats-less players valid; an
                        // average of 0 is later shown as "-".
                        squadStats.Add(new float[] { PlayerID, 0, 0, 0, 0, 0, 0, 0 });
                    }

                }
            }
            catch (Exception) {
            }
        }
        /// <summary>
        /// Draws rows for the club's players and its loaned-out players in position then rating
        /// order, then hands off to the per-screen setup. A row already under the panel with the
        /// same name is skipped rather than redrawn, so a full refresh needs ClearSquadList first.
        /// </summary>
        public void DrawSquad(short clubID) {
            Game G = Game.instance;

            GameObject playerRowTemplate = panel.transform.Find("PlayerRow").gameObject;
            // The template is activated so that clones start active; it is deactivated again after
            // the loop.
            playerRowTemplate.SetActive(true);


            this.clubID = clubID;
            // Must run before DrawSquadRow, which reads firstTeamPlayers to set each row's
            // first-team flag.
            PopulateFirstTeamPlayers(clubID); // for first team player flag
            this.playerPhotoFileNames.Clear();

            //get player in club and on loan out.
            List<int> Squad = Club.GetPlayers(clubID);

            // A player ID repeated in Squad makes the Dictionary.Add in SortSquadByPosAndRating
            // throw.
            Squad.AddRange(this.GetLoanedOutPlayers(clubID));
            //list of key value pairs.
            List<KeyValuePair<int, List<int>>> sortedSquadList = SortSquadByPosAndRating(Squad);

            for (int i = 0; i < sortedSquadList.Count; i++) {
                int playerID = sortedSquadList[i].Key;
                // A row named for this player already exists, for example from an earlier draw
                // into the same panel, so no clone is made.
                if (panel.transform.Find("Player" + playerID) == null) {
                    GameObject playerClone = GameObject.Instantiate(playerRowTemplate, panel.transform, false);
                    playerClone.transform.localScale = playerRowTemplate.transform.localScale;
                    this.DrawSquadRow(playerID, playerClone, clubID);
                    // The default selection is the first player in sort order, i.e. the lowest
                    // position code with the highest rating, but only when his row is created in
                    // this call.
                    if (i == 0) { 
                        this.selectedPlayerID = playerID;
                    }
                }
                // Photo names are collected only for the two screens that select a row afterwards.
                // Empty names are skipped, so SelectPlayerRow reports no image for those players.
                if (this.currentScreen == (int)Constants.Screens.SQUAD_SCREEN || this.currentScreen == (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN) {
                    if (Game.instance.g_PlayerData[playerID].PhotoFileName != "") {
                        this.playerPhotoFileNames.Add(playerID, G.g_PlayerData[playerID].PhotoFileName);
                    }
                }
            }
            playerRowTemplate.SetActive(false);
            // Runs after the template is hidden and all rows exist, since the screen setup filters
            // and reorders those rows.
            this.SquadListScreenSpecifics();
        }
        /// <summary>
        /// Wires the ToggleButton children of the first three children of "SquadContainer", so a
        /// click sorts by the toggle's object name through SortPlayerRows. Each call adds one more
        /// listener per button, and none are removed here.
        /// </summary>
        private void SetupHeadingToggleButtons() {
            //inner for loop for the sorting toggles
            for (int i = 0; i < 3; i++) {
                foreach (Transform child in this.screen.transform.Find("SquadContainer").GetChild(i)) {
                    if (child.GetComponent<ToggleButton>() != null) {
                        child.GetComponent<ToggleButton>().onClick.AddListener(delegate (bool onclick) {
                            this.SortPlayerRows(child.GetComponent<ToggleButton>(), child.transform.name);
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Differentiate between the squad's different screens.
        /// Then load into the generic squad list manager.
        /// </summary>
        private void SquadListScreenSpecifics() {

            // Squad and unmanaged-player screens cache the four header objects that ShowPlayerInfo
            // toggles, select the default row, wire sorting and show only the first team. The
            // squad screen then reapplies position and rating order with ascending positions. Code
            // 30 only applies the first-team filter, and every other code does nothing.
            switch (this.currentScreen) {

                //Squad screen
                case (int)Constants.Screens.SQUAD_SCREEN:
                //players will select a player in their squad
                case (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN:
                    generalHeader = screen.transform.Find("SquadContainer").transform.Find("PlayerGeneralHeaders").gameObject;
                    statsHeader = screen.transform.Find("SquadContainer").transform.Find("PlayerStatslHeader").gameObject;
                    attrHeader = screen.transform.Find("SquadContainer").transform.Find("PlayerAttrlHeader").gameObject;
                    //add contract information
                    contractHeader = screen.transform.Find("SquadContainer/PlayerContractHeader").gameObject;
                    // selectedPlayerID was set by DrawSquad, and the photo map is filled before
                    // this call, so the image flag matches the selected player.
                    this.SelectPlayerRow(selectedPlayerID);

                    this.SetupHeadingToggleButtons();
                    this.SquadShowFirstTeam();
                    if (this.currentScreen == (int)Constants.Screens.SQUAD_SCREEN) {
                        // Only the squad screen applies the default position and rating sort on draw.
                        this.SquadSortRowsByPosRating(true);
                    }
                    break;

                case 30:
                    this.SquadShowFirstTeam();
                    break;
                //result screen
                case 21:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Fills one cloned row for the current screen code. Squad and unmanaged-player rows get
        /// position colour and text, name, fitness bar, flag, age, morale icon, wage, value, rating
        /// and contract details, and open the player page when clicked. Code 30 rows show age,
        /// numeric morale, wage and value and report the ID through Callback. Code 21 rows show
        /// position and name and open the player comparison from either the button or the row.
        /// </summary>
        private void SquadRowScreenSpecifics(GameObject playerClone, int playerID) {
            int index = squadStats.FindIndex(x => x[0] == playerID);
            DateTime dateNow = Game.instance.CurrentDate;

            Color posColor = Player.GetPositionColour(playerID);
            PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerID, null);
            // The rating comes from the first grouped attribute for keepers and outfield players
            // alike; -1 marks a hidden value.
            int rating = 0;
            if (attributes.isKeeper) { 
                rating = attributes.groupedAttrs[0];
            } else { 
                rating = attributes.groupedAttrs[0];
            }

            switch (currentScreen) {
                //Squad screen
                case (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN:
                //player also has to select a player in their squad.
                case (int)Constants.Screens.SQUAD_SCREEN:
                    playerClone.transform.Find("PlayerContent/POSImage").GetComponent<Image>().color = posColor;
                    playerClone.transform.Find("PlayerContent/PlayerPos").GetComponent<Text>().color = posColor;
                    playerClone.transform.Find("PlayerContent/PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
                    playerClone.transform.Find("PlayerContent/PlayerName").GetComponent<Text>().text = Player.GetName(playerID, false);

                    //get fitness
                    float playerFitness = Player.GetFitness(playerID, dateNow);
                    playerClone.transform.Find("PlayerContent/PlayerCondition/progbar").GetComponent<ProgressBar>().maxAmount = 100.0f;
                    playerClone.transform.Find("PlayerContent/PlayerCondition/progbar").GetComponent<ProgressBar>().targetAmount = playerFitness;
                    // The colour lookup takes fitness on a tenth scale, e.g. a fitness of 85 gives
                    // 8.5.
                    playerClone.transform.Find("PlayerContent/PlayerCondition/progbar/Image").GetComponent<Image>().color = Game.instance.getColourForText(playerFitness / 10);
                    // Fitness is printed as the float's own text followed by a percent sign, e.g.
                    // 85 becomes "85%".
                    playerClone.transform.Find("PlayerContent/PlayerCondition/Value").GetComponent<Text>().text = playerFitness + "%";
                    playerClone.transform.Find("PlayerContent/PlayerNation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
                    playerClone.transform.Find("PlayerContent/PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
                    playerClone.transform.Find("PlayerContent/PlayerMoral").GetComponent<Image>().sprite = UI.GetInstance().GetMoralSprite(Player.GetMorale(playerID, dateNow));
                    playerClone.transform.Find("PlayerContent/PlayerWage").GetComponent<Text>().text = Helpers.GetValueText(Player.GetWages(playerID, clubID, dateNow), true);
                    playerClone.transform.Find("PlayerContent/PlayerValue").GetComponent<Text>().text = Helpers.GetValueText((int)Player.GetValue(playerID, false, dateNow), true);
                    //player overall rating.
                    if (rating == -1) {
                        // A hidden rating of -1 is shown as "??" instead of the number.
                        playerClone.transform.Find("PlayerContent/PlayerRating/Image/Num").GetComponent<Text>().text = "??";
                    }
                    else {
                        playerClone.transform.Find("PlayerContent/PlayerRating/Image/Num").GetComponent<Text>().text = rating.ToString();
                    }

                    // Under IsChinaBuild the rating number turns opaque white and its background
                    // image is hidden.
                    if (Game.instance.IsChinaBuild) {
                        playerClone.transform.Find("PlayerContent/PlayerRating/Image/Num").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
                        playerClone.transform.Find("PlayerContent/PlayerRating/Image").GetComponent<Image>().enabled = false;
                    }

                    // set the player contract information
                    string playerLanguageString = Helpers.GetLocale();
                    // The time left is measured from the game's current date, not the real clock.
                    playerClone.transform.Find("PlayerContent/YearsLeft").GetComponent<Text>().text = Helpers.GetTimeRemaining(Game.instance.CurrentDate, Player.GetContractExpiryDate(playerID));
                    // The expiry date is formatted with the culture from Helpers.GetLocale: day
                    // without padding, abbreviated month name and four-digit year.
                    playerClone.transform.Find("PlayerContent/ExpireDate").GetComponent<Text>().text = Player.GetContractExpiryDate(playerID).ToString("d MMM yyyy", CultureInfo.CreateSpecificCulture(playerLanguageString));

                    //on button click
                    playerClone.GetComponent<Button>().onClick.AddListener(delegate () {
                        UI.GetInstance().ShowPlayerPage(playerID);
                    });

                    Player.GetPlayerInfoString(playerID, clubID, playerClone);
                    break;
                    //squad selection screen
                case 30:
                    playerClone.transform.Find("PlayerContent/PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
                    playerClone.transform.Find("PlayerContent/PlayerMoral").GetComponent<Text>().text = Player.GetMorale(playerID, dateNow).ToString();
                    playerClone.transform.Find("PlayerContent/PlayerWage").GetComponent<Text>().text = Helpers.GetValueText(Player.GetWages(playerID, clubID, dateNow), true);
                    playerClone.transform.Find("PlayerContent/PlayerValue").GetComponent<Text>().text = Helpers.GetValueText((int)Player.GetValue(playerID, false, dateNow), true);
                    // Clicks are ignored while Callback is null; each row's lambda captures its
                    // own player ID.
                    playerClone.GetComponent<Button>().onClick.AddListener(() => { if (Callback != null) { Callback(playerID); } });
                    break;
                //result screen
                case 21:
                    playerClone.transform.Find("PlayerContent/POSImage").GetComponent<Image>().color = posColor;
                    playerClone.transform.Find("PlayerContent/PlayerPos").GetComponent<Text>().color = posColor;
                    playerClone.transform.Find("PlayerContent/PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
                    playerClone.transform.Find("PlayerContent/PlayerName").GetComponent<Text>().text = Player.GetName(playerID, false);
                    playerClone.transform.Find("PlayerContent/CompareBtn").GetComponent<Button>().onClick.AddListener(() => { ModalController.Instance().playerProfileScreen.ComparePlayer(playerID); });
                    playerClone.GetComponent<Button>().onClick.AddListener(() => { ModalController.Instance().playerProfileScreen.ComparePlayer(playerID); });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Names the clone "Player" plus the ID, which is the key every later Find, sort and
        /// selection uses. It stores the flags the filters read: first team from firstTeamPlayers,
        /// loan status, position bitmask and ID. It then fills the visible cells for the current
        /// screen.
        /// </summary>
        public void DrawSquadRow(int playerID, GameObject playerClone, int clubID) {

            playerClone.name = "Player" + playerID;
            playerClone.GetComponent<PlayerRow>().firstTeam = firstTeamPlayers.ContainsKey(playerID)? true : false;
            playerClone.GetComponent<PlayerRow>().onLoan = PlayerData.GetOnLoan(playerID);
            playerClone.GetComponent<PlayerRow>().playerPosition = Player.GetPosition(playerID);
            playerClone.GetComponent<PlayerRow>().playerID = playerID;

            SquadRowScreenSpecifics(playerClone, playerID);
        }
        /// <summary>
        /// Removes every panel child except the template. Rows are renamed first because Destroy
        /// takes effect only at the end of the frame; without the rename, a redraw in the same
        /// frame would find the dying rows by name and skip creating new ones.
        /// </summary>
        public void ClearSquadList() {
            foreach (Transform child in panel.transform) {
                if (child.name != "PlayerRow") {
                    child.name = "TobeDeleted";
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        //instantiate sorting buttons in the player lists page.
        public void PopulateSortOrderDropdown(Dropdown dropdown) {
            // Fills the dropdown with the translated general and stats options, and sets the
            // caption to the general text so it matches option 0.
            dropdown.ClearOptions();

            dropdown.options.Add(new Dropdown.OptionData() { text = Translation.GetText("general") });
            dropdown.options.Add(new Dropdown.OptionData() { text = Translation.GetText("stats") });

            dropdown.transform.Find("Label").GetComponent<Text>().text = Translation.GetText("general");
        }

        //sort squad by rating.
        public static List<KeyValuePair<int, int>> SortSquadByRating(List<int> Players, bool accending = true) {
            // Returns ID and rating pairs ordered by Player.GetRating, lowest first by default or
            // highest first when accending is false. Example: ratings 70, 85 and 60 in ascending
            // order give 60, 70, 85. A repeated ID makes Dictionary.Add throw, and List.Sort is
            // unstable, so equal ratings may come out in any order.
            Dictionary<int, int> players = new Dictionary<int, int>();

            foreach (var player in Players) {
                players.Add(player, Player.GetRating(player));
            }

            List<KeyValuePair<int, int>> sortedSquadList = players.ToList();

            int multiplyer = 1;
            if (!accending) {
                multiplyer = -1;
            }

            sortedSquadList.Sort((KeyValuePair<int, int> x, KeyValuePair<int, int> y) =>
            {
                return multiplyer * x.Value.CompareTo(y.Value);
            });

            return sortedSquadList;
        }
        /// <summary>
        /// Orders players by position code, ascending by default, and within a position always by
        /// rating, highest first; accending flips only the position order. Example: A (pos 1, 70),
        /// B (pos 1, 80) and C (pos 2, 60) give B, A, C, and with accending false give C, B, A. A
        /// repeated ID makes Dictionary.Add throw.
        /// </summary>
        public List<KeyValuePair<int, List<int>>> SortSquadByPosAndRating(List<int> Players, bool accending = true) {

            //list of player IDs assigned to a list of int {position, rating}
            Dictionary<int, List<int>> players = new Dictionary<int, List<int>>();

            foreach (var player in Players) {
                // Each value list holds the position code at index 0 and the rating at index 1,
                // which the comparer below reads.
                players.Add(player, new List<int> { Player.GetPosition(player, true), Player.GetRating(player) });
            }
            List<KeyValuePair<int, List<int>>> sortedSquadList = players.ToList();

            int multiplyer = 1;
            if (!accending) {
                multiplyer = -1;
            }
            sortedSquadList.Sort((KeyValuePair<int, List<int>> x, KeyValuePair<int, List<int>> y) =>
            {
                int ret = multiplyer * x.Value[0].CompareTo(y.Value[0]);
                return ret != 0 ? ret : -1 * x.Value[1].CompareTo(y.Value[1]);
            });

            return sortedSquadList;
        }

        //squad list filter function. filter squad list by first team show.
        public void SquadShowFirstTeam() {
            // Shows a row only when its player currently belongs to clubID and the row carries the
            // first-team flag; every other row is hidden. The template is skipped by name.
            Game G = Game.instance;

            int children = panel.transform.childCount;
            for (int i = 0; i < children; i++) {
                if (panel.transform.GetChild(i).name != "PlayerRow") {

                    GameObject playerRow = panel.transform.GetChild(i).gameObject;
                    bool isfirstTeam = ((Transform)playerRow.transform).GetComponent<PlayerRow>().firstTeam;
                    bool onLoan = ((Transform)playerRow.transform).GetComponent<PlayerRow>().onLoan;

                    if (Player.GetClubID(((Transform)playerRow.transform).GetComponent<PlayerRow>().playerID) == clubID) {
                        playerRow.SetActive(isfirstTeam);
                    }
                    else {
                        playerRow.SetActive(false);
                    }
                }
            }
        }
        //squad list filter function. filter squad list by reserve team show.
        public void SquadShowReserveTeam() {
            // The complement within the club: shows players currently at clubID without the
            // first-team flag, and hides the rows of players at other clubs.
            Game G = Game.instance;

            int children = panel.transform.childCount;
            for (int i = 0; i < children; i++) {
                if (panel.transform.GetChild(i).name != "PlayerRow") {

                    GameObject playerRow = panel.transform.GetChild(i).gameObject;
                    bool isfirstTeam = ((Transform)playerRow.transform).GetComponent<PlayerRow>().firstTeam;
                    bool onLoan = ((Transform)playerRow.transform).GetComponent<PlayerRow>().onLoan;

                    if (Player.GetClubID(((Transform)playerRow.transform).GetComponent<PlayerRow>().playerID) == clubID) {
                        playerRow.SetActive(!isfirstTeam);
                    }
                    else {
                        playerRow.SetActive(false);
                    }
                }
            }
        }
        //squad list filter function. filter squad list by loan show.
        public void SquadShowOnLoan() {
            // Shows exactly the rows whose player's current club differs from clubID, and hides
            // the rest.
            Game G = Game.instance;

            int children = panel.transform.childCount;
            for (int i = 0; i < children; i++) {
                if (panel.transform.GetChild(i).name != "PlayerRow") {

                    GameObject playerRow = panel.transform.GetChild(i).gameObject;

                    playerRow.SetActive(!(Player.GetClubID(((Transform)playerRow.transform).GetComponent<PlayerRow>().playerID) == clubID));
                }
            }
        }
        //squad list filter function. filter squad list by players in selected position.
        public void SquadShowPlayersInPos(int position, int playerID) {
            // Treats positions as bit flags: a row is shown when its position shares any bit with
            // the requested mask, e.g. mask 6 shows a row with position 2 but not one with
            // position 8. The row of playerID itself is always hidden.
            int children = panel.transform.childCount;
            for (int i = 0; i < children; i++) {
                if (panel.transform.GetChild(i).name != "PlayerRow") {
                    GameObject playerRow = panel.transform.GetChild(i).gameObject;
                    int pos = ((Transform)playerRow.transform).GetComponent<PlayerRow>().playerPosition;
                    if (playerID == ((Transform)playerRow.transform).GetComponent<PlayerRow>().playerID) {
                        playerRow.SetActive(false);
                    } else {
                        playerRow.SetActive((pos & position) == 0 ? false : true);
                    }
                }
            }
        }
        /// <summary>
        /// Moves the rows of the first 18 lineup entries of the current user's managed club to
        /// sibling indexes 1 to 18, in lineup order. Every such ID needs a row under the panel;
        /// otherwise Find returns null and reading gameObject throws.
        /// </summary>
        public void SortByLineup() {
            for (int i = 0; i < 18; i++) {
                int PlayerID = Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.lineUp[i];
                GameObject um = panel.transform.Find("Player" + PlayerID.ToString()).gameObject;
                um.transform.SetSiblingIndex(i + 1);
            }
        }


        //call back for squad page sorting.

        public void SquadSortRowsByString(bool accending, string ColumnName) {
            // Reorders rows by player name using string.CompareTo, which compares under the
            // current culture. Only "PlayerName" adds entries, so any other column name leaves the
            // order unchanged.
            Game G = Game.instance;

            short CurrClubID = clubID;
            List<int> players = new List<int>();

            Color green = new Color(0f, 0.675f, 0.482f, 1f);//#00AC7B
            // Screen code 0 always uses the club's players. Other screens use the loaned-out list
            // while the loaned-out button is tinted green.
            if (currentScreen != 0) {
                // Only the blue channel is checked: the branch is taken when the button's blue is
                // at least 0.481, i.e. no more than 0.001 below the green's 0.482, or above it.
                if ((green.b - screen.transform.Find("SquadButtons/LoanedOutButton").GetComponent<Image>().color.b) <= 0.001f) {
                    players = GetLoanedOutPlayers(CurrClubID);
                } else {
                    players = Club.GetPlayers(CurrClubID);
                }
            }
            else {
                players = Club.GetPlayers(CurrClubID);
            }

            if (isSquadModal) {
                players = players.Where(x => Player.GetFirstTeam(x)).ToList();
            }

            Dictionary<int, string> players2 = new Dictionary<int, string>();

            foreach (var PlayerID in players) {
                if (ColumnName == "PlayerName") {
                    players2.Add(PlayerID, Player.GetName(PlayerID, false));
                }
            }

            List<KeyValuePair<int, string>> sortedSquadList = players2.ToList();

            int multiplyer = 1;
            if (!accending) {
                multiplyer = -1;
            }

            sortedSquadList.Sort((KeyValuePair<int, string> x, KeyValuePair<int, string> y) =>
            {
                string a = x.Value;
                string b = y.Value;
                return multiplyer * a.CompareTo(b);//multiplyer can be either -1 or 1.
            });

            // Sorted rows are placed from sibling index 2 onward; each listed ID needs a row under
            // the panel, or Find returns null and the access throws.
            for (int i = 0; i < sortedSquadList.Count; i++) {
                int PlayerID = sortedSquadList[i].Key;

                GameObject um = panel.transform.Find("Player" + PlayerID.ToString()).gameObject;
                um.transform.SetSiblingIndex(i + 2);
            }

        }
        /// <summary>
        /// Reorders rows by a column of squadStats, so squadStats must already hold rows for these
        /// players, as after ShowPlayerInfo(1). A player without a row makes FindIndex return -1,
        /// and the indexer then throws. Unlike the other sorts, this one checks the loaned-out
        /// button on every screen and ignores isSquadModal.
        /// </summary>
        public void SquadSortRowsByStats(bool accending, string ColumnName) {
            Game G = Game.instance;
            List<int> players = new List<int>();

            short CurrClubID = clubID;

            Color green = new Color(0f, 0.675f, 0.482f, 1f);//#00AC7B
            if ((green.b - screen.transform.Find("SquadButtons/LoanedOutButton").GetComponent<Image>().color.b) <= 0.001f) {
                players = GetLoanedOutPlayers(CurrClubID);
            } else {
                players = Club.GetPlayers(CurrClubID);
            }

            Dictionary<int, float> players2 = new Dictionary<int, float>();
            foreach (var PlayerID in players) {

                int index = squadStats.FindIndex(x => x[0] == PlayerID);
                if (ColumnName == "PlayerApp") {
                    players2.Add(PlayerID, squadStats[index][1]);
                }
                else if (ColumnName == "PlayerGoals") {
                    players2.Add(PlayerID, squadStats[index][2]);
                }
                else if (ColumnName == "PlayerAss") {
                    players2.Add(PlayerID, squadStats[index][3]);
                }
                else if (ColumnName == "PlayerMoM") {
                    players2.Add(PlayerID, squadStats[index][4]);
                }
                else if (ColumnName == "PlayerYC") {
                    players2.Add(PlayerID, squadStats[index][5]);
                }
                else if (ColumnName == "PlayerRC") {
                    players2.Add(PlayerID, squadStats[index][6]);
                }
                else if (ColumnName == "PlayerAvg") {
                    players2.Add(PlayerID, squadStats[index][7]);
                }
            }
            List<KeyValuePair<int, float>> sortedSquadList = players2.ToList();

            int multiplyer = 1;
            if (!accending) {
                multiplyer = -1;
            }

            sortedSquadList.Sort((KeyValuePair<int, float> x, KeyValuePair<int, float> y) =>
            {
                float a = x.Value;
                float b = y.Value;
                return multiplyer * a.CompareTo(b);
            });

            for (int i = 0; i < sortedSquadList.Count; i++) {
                int PlayerID = sortedSquadList[i].Key;

                GameObject um = panel.transform.Find("Player" + PlayerID.ToString()).gameObject;
                um.transform.SetSiblingIndex(i + 2);
            }
        }
        /// <summary>
        /// Reorders rows by an integer column computed per player: age, rating, morale, fitness,
        /// wage, value, country data ID, or the attack or defense grouped attribute. Grouped
        /// attribute 0 is the rating, 1 is defense and 2 is attack, for keepers and outfield
        /// players alike. Morale, fitness, wage and value are queried with DateTime.MinValue.
        /// </summary>
        public void SquadSortRowsByInt(bool accending, string ColumnName) {
            Game G = Game.instance;

            short CurrClubID = clubID;
            List<int> players = new List<int>();

            Color green = new Color(0f, 0.675f, 0.482f, 1f);//#00AC7B
            if (currentScreen != 0) {
                if ((green.b - screen.transform.Find("SquadButtons/LoanedOutButton").GetComponent<Image>().color.b) <= 0.001f) {
                    players = GetLoanedOutPlayers(CurrClubID);
                } else {
                    players = Club.GetPlayers(CurrClubID);
                }
            }
            else {
                players = Club.GetPlayers(CurrClubID);
            }

            if (isSquadModal) {
                players = players.Where(x => Player.GetFirstTeam(x)).ToList();
            }

            Dictionary<int, int> players2 = new Dictionary<int, int>();

            foreach (var PlayerID in players) {
                PlayerAttributes playerAttributes = Attributes.GetAttributesForDisplay(PlayerID, null);
                int rating = 0;
                int attack = 0;
                int defense = 0;
                if (playerAttributes.isKeeper) {
                    rating = playerAttributes.groupedAttrs[0];
                    attack = playerAttributes.groupedAttrs[2];
                    defense = playerAttributes.groupedAttrs[1];
                } else { 
                    rating = playerAttributes.groupedAttrs[0];
                    attack = playerAttributes.groupedAttrs[2];
                    defense = playerAttributes.groupedAttrs[1];
                }
                if (ColumnName == "PlayerAge") {
                    players2.Add(PlayerID, (int)Player.GetAge(PlayerID));
                }
                else if (ColumnName == "PlayerRating") {
                    players2.Add(PlayerID, rating);
                }
                else if (ColumnName == "PlayerMoral") {
                    players2.Add(PlayerID, (int)Player.GetMorale(PlayerID, DateTime.MinValue));
                }
                else if (ColumnName == "PlayerCondition") {
                    players2.Add(PlayerID, (int)Player.GetFitness(PlayerID, DateTime.MinValue));
                }
                else if (ColumnName == "PlayerWage") {
                    players2.Add(PlayerID, Player.GetWages(PlayerID, CurrClubID, DateTime.MinValue));
                }
                else if (ColumnName == "PlayerValue") {
                    players2.Add(PlayerID, (int)Player.GetValue(PlayerID, true, DateTime.MinValue));
                }
                else if (ColumnName == "PlayerNation") {
                    players2.Add(PlayerID, (int)PlayerData.GetCountryDataID(PlayerID));
                }

                else if (ColumnName == "Attack") {
                    // Under IsChinaBuild the "Attack" column sorts by rating, matching
                    // ShowPlayerInfo, which shows the rating in that column there.
                    players2.Add(PlayerID, G.IsChinaBuild? rating: attack);
                }
                else if (ColumnName == "Defense") {
                    players2.Add(PlayerID, defense);
                }
            }
            List<KeyValuePair<int, int>> sortedSquadList = players2.ToList();

            int multiplyer = 1;
            if (!accending) {
                multiplyer = -1;
            }

            sortedSquadList.Sort((KeyValuePair<int, int> x, KeyValuePair<int, int> y) =>
            {
                // Hidden values of -1 sort before every shown value in ascending order.
                return multiplyer * x.Value.CompareTo(y.Value);
            });

                for (int i = 0; i < sortedSquadList.Count; i++) {
                int PlayerID = sortedSquadList[i].Key;

                GameObject um = panel.transform.Find("Player" + PlayerID.ToString()).gameObject;
                um.transform.SetSiblingIndex(i + 2);
            }
        }
        /// <summary>
        /// Selects players the same way as SquadSortRowsByInt, then orders them with
        /// SortSquadByPosAndRating. Here accending flips only the position order, and ratings stay
        /// highest first within each position.
        /// </summary>
        public void SquadSortRowsByPosRating(bool accending) {
            Game G = Game.instance;

            short CurrClubID = clubID;
            List<int> players = new List<int>();
            Color green = new Color(0f, 0.675f, 0.482f, 1f);//#00AC7B

            if (currentScreen != 0) {
                if ((green.b - screen.transform.Find("SquadButtons/LoanedOutButton").GetComponent<Image>().color.b) <= 0.001f) {
                    players = GetLoanedOutPlayers(CurrClubID);
                } else {
                    players = Club.GetPlayers(CurrClubID);
                }
            }
            else {
                players = Club.GetPlayers(CurrClubID);
            }

            if (isSquadModal) {
                players = players.Where(x => Player.GetFirstTeam(x)).ToList();
            }

            List<KeyValuePair<int, List<int>>> sortedSquadList = SortSquadByPosAndRating(players, accending);

            for (int i = 0; i < sortedSquadList.Count; i++) {
                int PlayerID = sortedSquadList[i].Key;
                GameObject um = panel.transform.Find("Player" + PlayerID.ToString()).gameObject;
                um.transform.SetSiblingIndex(i + 2);
            }
        }

        //player stats attribute header buttons
        public void ShowPlayerInfo(int infoType) {
            // Switches the visible column set: 0 general, 1 stats, 2 attributes, while 3 takes its
            // cells from infoToDisplay with no data refresh. Only stats reloads squadStats. The
            // headers are cached by SquadListScreenSpecifics and are null before it runs.
            GameObject squadContainer = screen.transform.Find("SquadContainer").gameObject;

            switch (infoType) {
                case 0: //Show player general info
                    {
                        break;
                    }
                case 1: //Show player stats
                    {
                        this.populatePlayerStatsData(clubID);
                        break;
                    }
                case 2: //Show player attributes
                    {
                        break;
                    }
            }

                // A header is shown when its sibling index under its parent equals infoType, so
                // the header order there must match these codes.
                generalHeader.SetActive(generalHeader.transform.GetSiblingIndex() == infoType);
                statsHeader.SetActive(statsHeader.transform.GetSiblingIndex() == infoType);
                attrHeader.SetActive(attrHeader.transform.GetSiblingIndex() == infoType);
                contractHeader.SetActive(contractHeader.transform.GetSiblingIndex() == infoType);

            // Starts at child 1, leaving child 0 untouched. Every other child needs a PlayerRow
            // component and a "PlayerContent" child.
            for (int i = 1; i < panel.transform.childCount; i++) {
                GameObject pr = panel.transform.GetChild(i).transform.Find("PlayerContent").gameObject;
                int PlayerID = panel.transform.GetChild(i).GetComponent<PlayerRow>().playerID;

                if (infoType == 1) {
                    //populate stat rows
                    int index = squadStats.FindIndex(x => x[0] == PlayerID);
                    pr.transform.Find("PlayerApp").GetComponent<Text>().text = squadStats[index][1].ToString();
                    pr.transform.Find("PlayerGoals").GetComponent<Text>().text = squadStats[index][2].ToString();
                    pr.transform.Find("PlayerAssists").GetComponent<Text>().text = squadStats[index][3].ToString();
                    pr.transform.Find("PlayerMoM").GetComponent<Text>().text = squadStats[index][4].ToString();
                    pr.transform.Find("PlayerYellow").GetComponent<Text>().text = squadStats[index][5].ToString();
                    pr.transform.Find("PlayerRed").GetComponent<Text>().text = squadStats[index][6].ToString();
                    // An average of 0 shows "-"; other averages use N2, e.g. 6.5 becomes 6.50 with
                    // the current culture's decimal separator.
                    if (squadStats[index][7] == 0)
                        pr.transform.Find("PlayerAvg").GetComponent<Text>().text = "-";
                    else
                        pr.transform.Find("PlayerAvg").GetComponent<Text>().text = squadStats[index][7].ToString("N2");
                } else if (infoType == 2) {
                    //populate attribute rows
                    PlayerAttributes playerAttributes = Attributes.GetAttributesForDisplay(PlayerID, null);

                    // Under IsChinaBuild the Attack cell shows the overall rating, and the Defense
                    // cell is hidden further down. Otherwise the Attack and Defense cells show
                    // their own attributes, and -1 is shown through the hidden-attribute string.
                    if (Game.instance.IsChinaBuild) {
                        int rating = 0;
                        if (playerAttributes.isKeeper) {
                            rating = playerAttributes.groupedAttrs[0]; } 
                        else { 
                            rating = playerAttributes.groupedAttrs[0]; }

                        if (rating == -1) {
                            pr.transform.Find("Attack/Num").GetComponent<Text>().text = AttributesFunctions.GetHiddenAttributeDisplayString();
                        } else {
                            pr.transform.Find("Attack/Num").GetComponent<Text>().text = rating.ToString();
                        }
                    } else {
                        int attack = 0;
                        int defense = 0;
                        if (playerAttributes.isKeeper) {
                            attack = playerAttributes.groupedAttrs[2];
                            defense = playerAttributes.groupedAttrs[1];
                        } else { 
                            attack = playerAttributes.groupedAttrs[2]; 
                            defense = playerAttributes.groupedAttrs[1]; }



                    if (attack == -1) {
                        pr.transform.Find("Attack/Num").GetComponent<Text>().text = AttributesFunctions.GetHiddenAttributeDisplayString();
                    } else {
                        pr.transform.Find("Attack/Num").GetComponent<Text>().text = attack.ToString();
                    }
                    if (defense == -1) {
                        pr.transform.Find("Defense/Num").GetComponent<Text>().text = AttributesFunctions.GetHiddenAttributeDisplayString();
                    } else {
                        pr.transform.Find("Defense/Num").GetComponent<Text>().text = defense.ToString();
                    }
                    }
                }

                // A cell is active when its sibling index is in infoToDisplay[infoType], e.g.
                // infoType 2 shows cells 0 to 3 plus 19 and 20. An infoType without a key there,
                // such as 4, throws KeyNotFoundException.
                foreach (Transform child in pr.transform) {
                    if (infoToDisplay[infoType].Contains(child.GetSiblingIndex())) {
                        child.gameObject.SetActive(true);
                    } else {
                        child.gameObject.SetActive(false);
                    }

                    // After the per-type visibility is set, IsChinaBuild hides the Attack box and
                    // the whole Defense cell whatever the infoType.
                    if (Game.instance.IsChinaBuild) {
                        if (child.name == "Attack") {
                            child.transform.Find("Box").gameObject.SetActive(false);
                        }
                        if (child.name == "Defense") {
                            child.gameObject.SetActive(false);
                        }
                    }

                }
            }


        }

        //generic sort player rows
        public void SortPlayerRows(ToggleButton toggleButton, string toggleName) {
            // Maps a toggle's object name to a sort column and passes the toggle's state as the
            // ascending flag; names not listed leave the order unchanged.
            switch (toggleName) {
                case "Pos":
                    SquadSortRowsByPosRating(toggleButton.isToggled);
                    break;
                case "Name":
                    this.SquadSortRowsByString(toggleButton.isToggled, "PlayerName");
                    break;
                case "Rating":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "PlayerRating");
                    break;
                case "Age":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "PlayerAge");
                    break;
                case "Nat":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "PlayerNation");
                    break;
                case "Condition":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "PlayerCondition");
                    break;
                case "PlayerMoral":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "PlayerMoral");
                    break;
                case "Value":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "PlayerValue");
                    break;
                case "Wage":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "PlayerWage");
                    break;
                case "Appearances":
                    this.SquadSortRowsByStats(toggleButton.isToggled, "PlayerApp");
                    break;
                case "Goals":
                    this.SquadSortRowsByStats(toggleButton.isToggled, "PlayerGoals");
                    break;
                case "Assists":
                    this.SquadSortRowsByStats(toggleButton.isToggled, "PlayerAss");
                    break;
                case "Mom":
                    this.SquadSortRowsByStats(toggleButton.isToggled, "PlayerMoM");
                    break;
                case "Yellow":
                    this.SquadSortRowsByStats(toggleButton.isToggled, "PlayerYC");
                    break;
                case "Red":
                    this.SquadSortRowsByStats(toggleButton.isToggled, "PlayerRC");
                    break;
                case "Att":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "Attack");
                    break;
                case "Def":
                    this.SquadSortRowsByInt(toggleButton.isToggled, "Defense");
                    break;
                default:
                    break;
            }
        }
        public void ChangeSquadView(Dropdown squadViewDropDown) {
            // Dropdown value 0 shows the first team, 1 the reserves and 2 the players at other
            // clubs; other values change nothing.
            switch (squadViewDropDown.value) {
                case 0:
                    this.SquadShowFirstTeam();
                    break;
                case 1:
                    this.SquadShowReserveTeam();
                    break;
                case 2:
                    this.SquadShowOnLoan();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Changes only the stored club; rows and first-team flags stay as they are until the next
        /// DrawSquad.
        /// </summary>
        public void SetClubID(short clubid) {
            this.clubID = clubid;
        }
        /// <summary>
        /// Affects only later sorts, which then reorder first-team players only.
        /// </summary>
        public void SetSquadModalFlag(bool squadModal) {
            this.isSquadModal = squadModal;
        }

        /// <summary>
        /// Later calls work on the new panel; rows already under the old panel are not moved.
        /// </summary>
        public void SetPanel(GameObject newPanel) {
            panel = newPanel;
        }

        /// <summary>
        /// Makes the player's row the selected one; his photo is drawn when he has one.
        /// </summary>
        public void SelectPlayerRow(int playerID) {
            // Records the selection even when no row is named for the player, leaving SelectedRow
            // null. TryGetValue sets selectedPhotoFileName to null and drawPlayerImage to false
            // when the player has no photo entry, so the photo map from DrawSquad must be filled
            // first.
            Transform row = panel.transform.Find("Player" + playerID);
            SelectedRow = row != null ? row.gameObject : null;
            selectedPlayerID = playerID;
            drawPlayerImage = playerPhotoFileNames.TryGetValue(playerID, out selectedPhotoFileName);
        }
    }

}
