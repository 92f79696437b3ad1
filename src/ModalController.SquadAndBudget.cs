/*
 * Builds and fills the game's modal dialogs: username entry or change, bug and error reports, a
 * squad picker for swapping a first-team player, a budget-split slider and a test finance view,
 * plus a server request for user data. Most methods follow one pattern. They load a prefab from
 * Resources or through UI's asset-bundle-or-resources loader, pass it to DisplayModal with a
 * title, and often stop if no modal comes back. They then find child objects by hierarchy path to
 * set translated text and add button or slider listeners. Those listeners capture the method's
 * locals, and several read the current user's managed club from Game.instance at the moment they
 * run. The prefab hierarchy paths must match the prefabs exactly, because Transform.Find returns
 * null on a mismatch and the following .gameObject access then throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
    public partial class ModalController : MonoBehaviour {

        //to load the data onto the fixture lits screen
        private void GetFixtureListData() {
            // A new AjaxRequest component is added to this GameObject on every call, so repeated
            // calls leave one component per request.
            AjaxRequest ajaxRequest = base.gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> postVars = new Dictionary<string, string>();
            // The server decides what to return from the "action" field, and the reply is handled
            // in GetFixtureListDataCallback.
            postVars.Add("action", "getuser");

            ajaxRequest.Post(postVars, GetFixtureListDataCallback);
        }

        //callback for getting the match data once a season
        private void GetFixtureListDataCallback(WWW response) {
            // The response body is parsed as JSON, and the result is checked for null before its
            // "infoData" node is read.
            SimpleJSON.JSONNode s = SimpleJSON.JSON.Parse(response.text);

            if (s != null) {
                SimpleJSON.JSONNode data = s["infoData"];
            }
        }

        /// <summary>
        /// The startGame flag picks one of two branches. When true, the game-start welcome layout
        /// is shown with a visible close button. When false, the rename layout is shown. Both
        /// branches then share the same confirm-button wiring, and the flag is also passed to
        /// UsernameChange.SetStartGameStatus.
        /// </summary>
        public void ShowUsernameChangeModal(bool startGame) {

            GameObject modal = null;

            if (startGame) {

                //replace the 2018 in the welcome message to blank
                string welcomeText = Translation.GetText("welcome-message");
                // A fixed token is removed from the translated welcome text before the game-name
                // placeholder is filled in below.
                welcomeText = welcomeText.Replace("2018", string.Empty);

                GameObject prefab = null;
                //mobile modal doesnt follow same layouts as desktop so has specific prefab
                if (Game.isDesktop) {
                    prefab = Resources.Load<GameObject>("Modals/UsernameModal_Desktop");
                } else {
                    // On this path and the other non-desktop or rename paths, the prefab comes
                    // from the asset-bundle-or-resources loader using the named bundle/folder.
                    // Only the desktop start-game prefab is loaded straight from Resources.
                    prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "UsernameModal", "StartUpFiles");
                }


                // The "Soccer Manager" key in the template is swapped for Game.GameName, so the
                // welcome text names whichever game build is running.
                string textWithDynamicGameName = Translation.TemplateReplace(welcomeText, new Dictionary<string, string>() { { "Soccer Manager", Game.GameName } });
                modal = DisplayModal(prefab, textWithDynamicGameName);

                // DisplayModal can return null, and every Find below needs a real modal, so the
                // method exits early.
                if (modal == null) {
                    return;
                }


                GameObject textObj = (GameObject)modal.transform.Find("BottomPanel/ScrollView/InfoPanel/WelcomeMsg").gameObject;
                // The same templated welcome text is also written directly into the WelcomeMsg
                // Text inside the scroll panel, in addition to being passed to DisplayModal.
                textObj.GetComponent<Text>().text = Translation.TemplateReplace(welcomeText, new Dictionary<string, string>() { { "Soccer Manager", Game.GameName } });

                GameObject text = (GameObject)modal.transform.Find("BottomPanel/ScrollView/InfoPanel/Text").gameObject;
                text.GetComponent<Text>().text = Translation.GetText("enter-name-text");

                //make close button visible
                GameObject close = (GameObject)modal.transform.Find("TopPanel/CloseBtn").gameObject;
                // The close button is switched on only in the start-game branch, since the prefab
                // may ship with it hidden.
                close.SetActive(true);

            } else {

                GameObject prefab = null;
                //mobile modal doesnt follow same layouts as desktop so has specific prefab
                if (Game.isDesktop) {
                    prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "ChangeNameModal_Desktop", "Modals");
                } else {
                    prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "ChangeNameModal", "StartUpFiles");
                }

                // The rename branch passes the "change-name" title, and the body text below uses
                // "enter-name-title" instead of the welcome message.
                modal = DisplayModal(prefab, Translation.GetText("change-name"));

                if (modal == null) {
                    return;
                }

                GameObject text = (GameObject)modal.transform.Find("BottomPanel/ScrollView/InfoPanel/Text").gameObject;
                text.GetComponent<Text>().text = Translation.GetText("enter-name-title");

            }

            // allow confirm and cancel
            GameObject confirmUserBtn = (GameObject)modal.transform.Find("BottomPanel/ScrollView/InfoPanel/InputField/ConfirmUsernameBtn").gameObject;
            // The confirm button and input are looked up under the same InputField path in both
            // layouts, so each of these prefabs must have that structure.
            Text confirmUserText = confirmUserBtn.transform.Find("Text").GetComponent<Text>();

            confirmUserText.text = Translation.GetText("confirm");
            // The button and input references are pushed into the modal's UsernameChange
            // component, so that component can work with them after this method returns.
            modal.GetComponent<UsernameChange>().confirmUserButton = confirmUserBtn.GetComponent<Button>();
            modal.GetComponent<UsernameChange>().usernameInput = ((GameObject)modal.transform.Find("BottomPanel/ScrollView/InfoPanel/InputField/UsernameInput").gameObject).GetComponent<Text>();
            // The listener reads usernameInput.text when the button is clicked, not when the
            // listener is added, so it submits whatever the player has typed by then.
            modal.GetComponent<UsernameChange>().confirmUserButton.onClick.AddListener(() => {
                UsernameChange.ChangeUsername(modal.GetComponent<UsernameChange>().usernameInput.text, true);
            });

            // The start-game flag is stored statically on UsernameChange, so later username
            // handling can tell a first-time setup apart from a rename.
            UsernameChange.SetStartGameStatus(startGame);

            //destroy the clone from the bottom left hand corner (a stray one, not the modal just opened)
            GameObject strayClone = GameObject.Find("ChangeNameModal(Clone)");
            // The comparison keeps the newly opened modal from being destroyed if Find happens to
            // return it, because it carries the same clone name.
            if (strayClone != modal)
                Destroy(strayClone);

        }

        /// <summary>
        /// An empty defaultErrorMessage means the form opens blank. Any other text is handed to
        /// HelpSubmitBetaBugReport so the form opens prefilled as a bug report with that message.
        /// </summary>
        public void ShowSubmitBetaBugModal(string defaultErrorMessage = "") {

            GameObject items = Resources.Load<GameObject>("Modals/SubmitBetaBugReport");
            GameObject modal = DisplayModal(items, Translation.GetText("beta-report"));

            if (modal == null) {
                return;
            }

            if (defaultErrorMessage != string.Empty) {
                modal.GetComponent<HelpSubmitBetaBugReport>().DefaultToReportBug(defaultErrorMessage);
            }
        }

        /// <summary>
        /// Opens the general bug-report modal. It labels the help menu and FAQ button, fills the
        /// bug instruction text and sets the confirm button text. Submission itself is handled by
        /// components inside the prefab.
        /// </summary>
        public void showSubmitBugModal() {

            GameObject items = null;
            items = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref items, "SubmitBugModal", "Modals");
            GameObject modal = DisplayModal(items, Translation.GetText("bug-report"));

            if (modal == null) {
                return;
            }

            GameObject title = (GameObject)modal.transform.Find("BottomPanel/HelpMenu/HelpPanel/Panel/Text").gameObject;
            title.GetComponent<Text>().text = Translation.GetText("help");

            GameObject faqButton = (GameObject)modal.transform.Find("BottomPanel/HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel/FaqBtn/Text").gameObject;
            faqButton.GetComponent<Text>().text = Translation.GetText("frequently-asked-questions");

            GameObject betaReportBug = (GameObject)modal.transform.Find("BottomPanel/ScrollView/InfoPanel/Text").gameObject;
            string bugInstruction = Translation.GetText("enter-bug-description");
            // The "Number" placeholder in the instruction text is filled with the literal "0".
            betaReportBug.GetComponent<Text>().text = Translation.TemplateReplace(bugInstruction, new Dictionary<string, string>() { { "Number", "0" } });

            GameObject confirmBtn = (GameObject)modal.transform.Find("BottomPanel/ScrollView/InfoPanel/InputField/SubmitBtn/Text").gameObject;
            confirmBtn.GetComponent<Text>().text = Translation.GetText("confirm");

        }

        /// <summary>
        /// Shows the end-of-season error report dialog. The send button submits
        /// Game.instance.processEndOfSeasonErrorLogMessage through Help.SubmitBug.
        /// </summary>
        public void showSendErrorReportModal() {

            GameObject items = null;
            items = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref items, "SendErrorReportModal", "Modals");
            GameObject modal = DisplayModal(items, Translation.GetText("bug-report"));

            GameObject title = (GameObject)modal.transform.Find("BottomPanel/Text1").gameObject;
            title.GetComponent<Text>().text = Translation.GetText("dialog-error");

            GameObject title2 = (GameObject)modal.transform.Find("BottomPanel/Text2").gameObject;
            title2.GetComponent<Text>().text = Translation.GetText("please-report-bug");

            GameObject sendBtn = (GameObject)modal.transform.Find("BottomPanel/ConfirmBtn/Text").gameObject;
            // The send button label reuses the "send-sm-credits" translation and replaces its "{SM
            // Credits}" placeholder with the translated "bug-report" text.
            sendBtn.GetComponent<Text>().text = Translation.GetText("send-sm-credits").Replace("{SM Credits}", Translation.GetText("bug-report"));

            GameObject sendBtn2 = (GameObject)modal.transform.Find("BottomPanel/ConfirmBtn").gameObject;

            sendBtn2.GetComponent<Button>().onClick.AddListener(() => {
                Help help = new Help();
                // The "EndOfSeasonError: " prefix tags the report. The log message is read when
                // the button is clicked, so it reflects the value at that moment.
                help.SubmitBug("EndOfSeasonError: " + Game.instance.processEndOfSeasonErrorLogMessage);
            });

        }

        /// <summary>
        /// Lists the club's first-team players as rows. Each row's select button sends that player
        /// to the reserves and, if that works, promotes selectedPlayer into the first team. Rows
        /// are cloned from a template PlayerRow in the prefab.
        /// </summary>
        public void ShowSquadModal(short clubID, int selectedPlayer) {

            GameObject items = null;
            string resource = Game.isDesktop ? "Modals/SquadModal_Desktop" : "Modals/SquadModal";
            items = Resources.Load<GameObject>(resource);
            GameObject modal = DisplayModal(items, Translation.GetText("move-to-first"));
            // modalPanelActive is cleared straight after DisplayModal, before the null check, so
            // it is reset even when no modal appears.
            modalPanelActive = false;

            if (modal == null) {
                return;
            }

            GameObject squadPanel = (GameObject)modal.transform.Find("BottomPanel/SquadContainer/ScrollView/SquadPanel").gameObject;
            GameObject headers = (GameObject)modal.transform.Find("BottomPanel/SquadContainer/PlayerGeneralHeaders").gameObject;
            GameObject playerRow = (GameObject)squadPanel.transform.Find("PlayerRow").gameObject;
            SquadList squadList = modal.GetComponent<SquadList>();
            squadList.SetClubID(clubID);
            squadList.SetSquadModalFlag(true);
            squadList.SetPanel(squadPanel);
            squadPanel.SetActive(true);
            // The template row is switched on so its clones start active, then switched off at the
            // end so only the clones stay visible.
            playerRow.SetActive(true);


            List<int> players = Club.GetPlayers(clubID);
            // The club's player IDs are sorted by SquadList by position and rating. Only each
            // entry's Key, the player ID, is used below.
            List<KeyValuePair<int, List<int>>> sortedSquad = squadList.SortSquadByPosAndRating(players, true);

            headers.transform.Find("Pos").GetComponent<Text>().text = Translation.GetText("Squad-Position");
            headers.transform.Find("Nat").GetComponent<Text>().text = Translation.GetText("Squad-Nat");
            headers.transform.Find("Name").GetComponent<Text>().text = Translation.GetText("Squad-Name");
            headers.transform.Find("Info").GetComponent<Text>().text = Translation.GetText("Squad-Info");
            headers.transform.Find("Age").GetComponent<Text>().text = Translation.GetText("Squad-Age");
            headers.transform.Find("Wage").GetComponent<Text>().text = Translation.GetText("wages");
            headers.transform.Find("Value").GetComponent<Text>().text = Translation.GetText("Squad-Value");
            headers.transform.Find("Condition").GetComponent<Text>().text = Translation.GetText("Squad-Con");
            headers.transform.Find("PlayerMoral").GetComponent<Text>().text = Translation.GetText("Squad-Mor");
            headers.transform.Find("Rating").GetComponent<Text>().text = Translation.GetText("Squad-Rating");

            var childCount = headers.transform.childCount;
            // Every header child with a ToggleButton gets a listener that re-sorts the rows by
            // that header's object name, such as "Age" or "Wage". Because child is declared inside
            // the loop body, each closure captures its own header.
            for (var i = 0; i < childCount; i++) {
                GameObject child = (GameObject)headers.transform.GetChild(i).gameObject;
                if (child.GetComponent<ToggleButton>() != null) {
                    child.GetComponent<ToggleButton>().onClick.AddListener((bool change) => {
                        squadList.SortPlayerRows(child.GetComponent<ToggleButton>(), child.transform.name);
                    });
                }

            }

            for (int i = 0; i < sortedSquad.Count; i++) {

                int playerID = sortedSquad[i].Key;

                // Players who already have a "Player<id>" row are skipped, which avoids duplicate
                // rows. Players for whom Player.GetFirstTeam is false are also skipped, so only
                // first-team players are listed.
                if (squadPanel.transform.Find("Player" + playerID) == null && Player.GetFirstTeam(playerID)) {

                    GameObject playerContainer = (GameObject)Instantiate(playerRow, squadPanel.transform, false);
                    // The template's local scale is copied onto the clone so the row renders at
                    // the same size inside the panel.
                    playerContainer.transform.localScale = playerRow.transform.localScale;
                    // One date snapshot is used for the fitness, morale, wage and value lookups,
                    // so all the figures in a row refer to the same game day.
                    DateTime today = Game.instance.CurrentDate;
                    Color positionColour = Player.GetPositionColour(playerID);
                    PlayerAttributes attribute = Attributes.GetAttributesForDisplay(playerID, null);
                    int playerRating = 0;

                    if (attribute.isKeeper) {
                        // The first grouped attribute is used as the displayed rating whether or
                        // not the player is a keeper.
                        playerRating = attribute.groupedAttrs[0];
                    } else {
                        playerRating = attribute.groupedAttrs[0];
                    }

                    // The row name must match the "Player" + playerID pattern checked above, so
                    // that a second pass does not duplicate it.
                    playerContainer.name = "Player" + playerID;
                    playerContainer.GetComponent<PlayerRow>().onLoan = PlayerData.GetOnLoan(playerID);
                    playerContainer.GetComponent<PlayerRow>().playerPosition = Player.GetPosition(playerID);
                    playerContainer.GetComponent<PlayerRow>().playerID = playerID;
                    playerContainer.transform.Find("PlayerContent/POSImage").GetComponent<Image>().color = positionColour;
                    playerContainer.transform.Find("PlayerContent/PlayerPos").GetComponent<Text>().color = positionColour;
                    playerContainer.transform.Find("PlayerContent/PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
                    playerContainer.transform.Find("PlayerContent/PlayerName").GetComponent<Text>().text = Player.GetName(playerID, false);
                    playerContainer.transform.Find("PlayerContent/PlayerCondition").GetComponent<Text>().text = Player.GetFitness(playerID, today).ToString() + "%";
                    playerContainer.transform.Find("PlayerContent/PlayerNation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
                    playerContainer.transform.Find("PlayerContent/PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
                    playerContainer.transform.Find("PlayerContent/PlayerMoral").GetComponent<Image>().sprite = UI.GetInstance().GetMoralSprite(Player.GetMorale(playerID, today));
                    playerContainer.transform.Find("PlayerContent/PlayerWage").GetComponent<Text>().text = Helpers.GetValueText(Player.GetWages(playerID, clubID, today), true);
                    playerContainer.transform.Find("PlayerContent/PlayerValue").GetComponent<Text>().text = Helpers.GetValueText((int)Player.GetValue(playerID, false, today), true);

                    // A rating of -1 is shown as "??" instead of the number.
                    if (playerRating == -1) {
                        playerContainer.transform.Find("PlayerContent/PlayerRating/Image/Num").GetComponent<Text>().text = "??";
                    } else {
                        playerContainer.transform.Find("PlayerContent/PlayerRating/Image/Num").GetComponent<Text>().text = playerRating.ToString();

                    }
                    playerContainer.transform.Find("PlayerContent/Button/Text").GetComponent<Text>().text = Translation.GetText("select");
                    GameObject buttonObj = playerContainer.transform.Find("PlayerContent/Button").gameObject;

                    buttonObj.GetComponent<Button>().onClick.AddListener(() => {
                        // The swap runs in a fixed order: the listed player must first be moved to
                        // the reserves, and only a true result promotes selectedPlayer. This order
                        // matters because the promotion may need the freed place. If the move
                        // fails, nothing changes and no screens are redrawn.
                        bool isMoved = Player.MoveToReserveTeamNewPlayer(playerID, false);

                        if (isMoved) {
                            Player.MoveToFirstTeamNewPlayer(selectedPlayer);

                            if (UI.GetInstance().tacticsScreen) {
                                // Setting firstDraw makes an open tactics screen redraw from
                                // scratch. The squad screen, if open, is redrawn straight away for
                                // this club.
                                UI.GetInstance().tacticsScreen.firstDraw = true;
                            }

                            if (UI.GetInstance().squadScreen) {
                                UI.GetInstance().squadScreen.DrawSquad(clubID);
                            }
                        }

                    });

                    // Player.GetPlayerInfoString is passed the row object, which lets it fill in
                    // the row's info column itself.
                    Player.GetPlayerInfoString(playerID, clubID, playerContainer);
                }
            }

            // In Unity's ScrollRect a verticalNormalizedPosition of 0 is the bottom, so the list
            // opens scrolled to its end.
            modal.transform.Find("BottomPanel/SquadContainer/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
            playerRow.SetActive(false);

        }

        /// <summary>
        /// Opens the budget-split slider for either a transfer or a contract. The amount argument
        /// is the player value or wage shown in the modal. The signFee and transferBid arguments
        /// are added together as the pending cost passed to FinanceScreen.ChangeBudgets. If inst is
        /// supplied, that contract screen's wage demands are refreshed whenever the slider moves.
        /// </summary>
        public void ShowBudgetModal(bool transfer, double amount, double signFee = 0.0, double transferBid = 0.0, PlayerProfileContractScreen inst = null) {
            GameObject items = null;
            string resource = Game.isDesktop ? "BudgetModal_Desktop" : "BudgetModal";
            items = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref items, resource, "Modals");
            GameObject modal = DisplayModal(items, "Adjust Budgets");
            GameObject panel = ((GameObject)modal.transform.Find("BottomPanel").gameObject);
            Slider slider = ((GameObject)panel.transform.Find("Slider").gameObject).GetComponent<Slider>();
            Button autoAdjustBtn = ((GameObject)panel.transform.Find("AutoAdjustBtn").gameObject).GetComponent<Button>();
            Button clubValueBtn = ((GameObject)panel.transform.Find("BuyNowButton").gameObject).GetComponent<Button>();
            // Existing listeners are removed before the shop-navigation listener is added, so it
            // is the only listener on this button.
            clubValueBtn.onClick.RemoveAllListeners();
            clubValueBtn.onClick.AddListener(() => {
                UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Cash);
                CloseAllModals();
            });
            short clubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            // The base wage and transfer budgets are read once, before the slider is used.
            // ChangeBudgets always works from these starting values, not from budgets it may
            // already have changed.
            double baseWageBudget = Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget;
            double baseTransferBudget = Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget;
            double playerWages = Club.GetWages(clubID);

            //min and max slider values.
            slider.minValue = 0.0f;
            // The slider covers 0 to 1 as a split fraction, not a currency amount.
            slider.maxValue = 1.0f;

            //set translations that are same throughout.
            GameObject currBal = (GameObject)panel.transform.Find("Balance/CurrentTitle").gameObject;
            currBal.GetComponent<Text>().text = Translation.GetText("current-balance");

            GameObject currBalValue = (GameObject)panel.transform.Find("Balance/CurrentValue").gameObject;
            currBalValue.GetComponent<Text>().text = Helpers.GetLongValueText(Game.instance.ManagedClub[Game.instance.g_currUser].Balance, true);

            GameObject wageBill = (GameObject)panel.transform.Find("WageBill/CurrentTitle").gameObject;
            wageBill.GetComponent<Text>().text = Translation.GetText("wage-bill");

            GameObject wageBillValue = (GameObject)panel.transform.Find("WageBill/CurrentValue").gameObject;
            wageBillValue.GetComponent<Text>().text = Helpers.GetValueText(playerWages, true);

            if (transfer) {
                //hide signing fee on transfer modal
                ((GameObject)panel.transform.Find("SigningFee").gameObject).SetActive(false);
                ((GameObject)panel.transform.Find("TransferBid").gameObject).SetActive(true);

                //set the transfer forms translation
                GameObject playerValue = (GameObject)panel.transform.Find("PlayerValue/CurrentTitle").gameObject;
                playerValue.GetComponent<Text>().text = Translation.GetText("player-value");


                autoAdjustBtn.onClick.AddListener(() => {
                    // amount is captured here, and AdjustTransferBudget gets the slider so it can
                    // move the split itself.
                    ManagedClub.AdjustTransferBudget(Game.instance.ManagedClub[Game.instance.g_currUser], amount, slider);

                });
            } else {
                ((GameObject)panel.transform.Find("SigningFee").gameObject).SetActive(true);
                ((GameObject)panel.transform.Find("TransferBid").gameObject).SetActive(true);

                GameObject signingFee = (GameObject)panel.transform.Find("SigningFee/CurrentTitle").gameObject;
                signingFee.GetComponent<Text>().text = Translation.GetText("signing-on-fee");

                GameObject signingFeeValue = (GameObject)panel.transform.Find("SigningFee/CurrentValue").gameObject;
                signingFeeValue.GetComponent<Text>().text = Helpers.GetLongValueText(signFee, true);

                GameObject transferBidhead = (GameObject)panel.transform.Find("TransferBid/CurrentTitle").gameObject;
                transferBidhead.GetComponent<Text>().text = Translation.GetText("transfer-bid");

                GameObject transferBidValue = (GameObject)panel.transform.Find("TransferBid/CurrentValue").gameObject;
                // A transfer bid of zero is shown as "not-applicable" rather than a zero sum.
                transferBidValue.GetComponent<Text>().text = transferBid != 0 ?  Helpers.GetLongValueText(transferBid, true) : Translation.GetText("not-applicable");

                //set the contract forms translation
                GameObject playerValue = (GameObject)panel.transform.Find("PlayerValue/CurrentTitle").gameObject;
                playerValue.GetComponent<Text>().text = Translation.GetText("wages");

                //check auto ajust button is necessary
                //0 = first contract
                //and if budget is already affordable disable button
                if (amount == 0 || (Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52) >= playerWages + amount) {
                    autoAdjustBtn.interactable = false;
                }

                autoAdjustBtn.onClick.AddListener(() => {
                    // The amount is cast to int for AdjustWageBudget, which drops any fractional
                    // part. The button is then disabled unconditionally, so the affordability
                    // check that follows can only confirm that state.
                    ManagedClub.AdjustWageBudget(Game.instance.ManagedClub[Game.instance.g_currUser], (int)amount, slider);
                    autoAdjustBtn.interactable = false;
                    if (amount == 0 || (Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52) >= playerWages + amount) {
                        autoAdjustBtn.interactable = false;
                    }
                });
            }
            GameObject wage = (GameObject)panel.transform.Find("PlayerValue/CurrentValue").gameObject;
            wage.GetComponent<Text>().text = Helpers.GetLongValueText(amount, true);

            // Each slider move recomputes the budgets from the captured base values. For contracts
            // it also turns the auto-adjust button back on whenever the new split no longer covers
            // the wage, using the same divide-by-52 test.
            slider.onValueChanged.AddListener((float change) => {

                FinanceScreen.ChangeBudgets(slider, panel, baseWageBudget, baseTransferBudget, playerWages, transferBid + signFee);
                if (inst != null) {
                    inst.RefreshContractWageDemandsPanel();
                }
                if (!transfer) {
                    //and if budget is already affordable disable button
                    if (amount == 0 || (Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52) >= playerWages + amount) {
                        autoAdjustBtn.interactable = false;
                    } else {
                        autoAdjustBtn.interactable = true;
                    }
                }
            });

            // The listener is added before the value is set, so Unity's Slider invokes it when the
            // assigned value differs from the current one. The explicit ChangeBudgets call makes
            // sure the panel is filled even if the stored split already equals the slider value.
            if (Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit != 0) {
                slider.value = Game.instance.ManagedClub[Game.instance.g_currUser].BudgetSplit;
                FinanceScreen.ChangeBudgets(slider, panel, baseWageBudget, baseTransferBudget, playerWages, transferBid + signFee);
            } else {
                double total = baseWageBudget + baseTransferBudget;
                // With no stored split, the slider starts at the wage share of the combined
                // budgets. Example: 3,000,000 wage and 1,000,000 transfer gives 0.75.
                slider.value = (float)(baseWageBudget / total);
            }

        }


        public void ShowFinanceTestModal() {

            // Other modals are closed first so this large test view opens on its own.
            CloseAllModals();

            GameObject items = null;
            items = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref items, "FinancesTestModal", "Modals");
            GameObject modal = DisplayModal(items, "Test Finances");

            ((RectTransform)modal.transform.GetComponent<RectTransform>()).sizeDelta = new Vector2(2000.0f, 1200.0f);

            Dictionary<int, LeagueData> ldata = Game.instance.g_LeagueData;
            // League data is reordered by league key, so the dropdown lists leagues in ascending
            // ID order.
            ldata = ldata.OrderBy(kpv => kpv.Key).ToDictionary(kpv => kpv.Key, kpv => kpv.Value);

            Dropdown dropdown = ((GameObject)modal.transform.Find("BottomPanel/Clubs/Dropdown").gameObject).GetComponent<Dropdown>();
            dropdown.ClearOptions();
            Dictionary<int, string> dropdownOptions = new Dictionary<int, string>();
            List<string> options = new List<string>();
            foreach (int key in ldata.Keys) {

                string topFlag = CountryData.GetCode(Club.GetCountryDataID(League.GetCurrentTopClub(key)));

                // The flag shown for each league comes from the first club returned by
                // League.GetClubsByValue. Calling First() throws if a league returns no clubs.
                short clubID = League.GetClubsByValue(key).First();
                string clubName = Club.GetName(clubID);
                int clubCountry = Club.GetCountryDataID(clubID);
                string clubFlag = CountryData.GetCode(clubCountry);
                // The same label is stored both in dropdownOptions, keyed by league ID, and in the
                // options list. The selected label is later mapped back to its ID by comparing
                // text.
                dropdownOptions.Add(key, clubFlag + ":  " + LeagueData.GetName(key));
                options.Add(clubFlag + ":  " + LeagueData.GetName(key));

            }

            dropdown.AddOptions(options);
            string sel = dropdown.options[dropdown.value].text;
            // League defaults to 1 when no label matches. If two leagues share a label, the loop
            // keeps the last matching key.
            int league = 1;
            for (int i = 0; i < dropdownOptions.Count; i++) {
                if (dropdownOptions.Values.ElementAt(i) == sel) {
                    league = dropdownOptions.Keys.ElementAt(i);
                }
            }

            DrawTeamTestFinances(modal, league, true);

            // The listener ignores its index argument. It reads the selected label again and
            // repeats the text-to-key lookup, so the mapping stays the same as at first draw.
            dropdown.onValueChanged.AddListener((int change) => {
                sel = dropdown.options[dropdown.value].text;
                league = 1;
                for (int i = 0; i < dropdownOptions.Count; i++) {
                    if (dropdownOptions.Values.ElementAt(i) == sel) {
                        league = dropdownOptions.Keys.ElementAt(i);
                    }
                }
                DrawTeamTestFinances(modal, league, true);


            });

            List<int> continents = Game.instance.GetAllContinents();
            Dictionary<int, List<int>> continentDropdownOptions = new Dictionary<int, List<int>>();
            foreach (int key in continents) {
                continentDropdownOptions.Add(key, Game.instance.GetCountriesFromContinent(key));
            }

            Dropdown countryDropdown = ((GameObject)modal.transform.Find("BottomPanel/Clubs/CountryDropdown").gameObject).GetComponent<Dropdown>();
            countryDropdown.ClearOptions();
            // The continent and tier dropdowns are filled with fixed lists and do not use
            // continentDropdownOptions.
            List<string> contoptions = new List<string>() { "Europe", "South America", "North America", "Asia", "Africa", "Australia" };
            countryDropdown.AddOptions(contoptions);

            Dropdown tierDropdown = ((GameObject)modal.transform.Find("BottomPanel/Clubs/TierDropdown").gameObject).GetComponent<Dropdown>();
            tierDropdown.ClearOptions();
            List<string> tieroptions = new List<string>() { "1", "2", "3", "4", "5" };
            tierDropdown.AddOptions(tieroptions);

            ((GameObject)modal.transform.Find("BottomPanel/Clubs/ContSearchBtn").gameObject).GetComponent<Button>().onClick.AddListener(() => {

                // The search passes the continent dropdown index negated as the league argument,
                // with false as the last flag. Index 3 gives -3, and the first entry gives 0. The
                // tier dropdown is not read here.
                DrawTeamTestFinances(modal, countryDropdown.value * -1, false);

            });

            // modalPanelActive is cleared after the modal and all its listeners are set up.
            modalPanelActive = false;
        }

    }
}
