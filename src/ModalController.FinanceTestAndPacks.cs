/*
 * Builds an estimated finance view for leagues and clubs inside a modal, and runs the free-pack
 * flow from request to reward. DrawTeamTestFinances picks either the clubs of one league or the
 * leagues of a continent at a chosen division, ranks them by rating, and hands each one to
 * drawClubTestFinances or drawLeagueRatings. Both of those clone a hidden Container template row.
 * Club rows lead on to DrawPlayerStats, and league rows lead back into DrawTeamTestFinances. For
 * packs, ShowFreeBonusModal opens the bonus modal and calls openPack, which posts the request and
 * sets waitingForAjaxRequest; openPackCallback applies the reward, refreshes the UI, logs events
 * and saves, and OpenBall plays the reveal. The flag is cleared by OpenBall or by the 10-second
 * ForceAjaxFinished timer, whichever runs first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;

namespace cyberio {
	public partial class ModalController : MonoBehaviour {

        /// <summary>
        /// Fills the clubs panel with one row per ranked entry. A positive leagueid lists that
        /// league's clubs, keyed by club id. Zero or a negative value selects a continent and lists
        /// leagues of the chosen tier, keyed by league id. isFinances decides the row type, so it
        /// has to match the key kind: finance rows expect club ids and rating rows expect league
        /// ids.
        /// </summary>
        private void DrawTeamTestFinances(GameObject modal, int leagueid, bool isFinances)
        {
            GameObject rows = modal.transform.Find("BottomPanel/Clubs/Rows").gameObject;
            GameObject ratingsBox = modal.transform.Find("BottomPanel/Clubs/Ratings").gameObject;

            GameObject container = modal.transform.Find("BottomPanel/Clubs/Rows/Container").gameObject;
            // The template stays hidden. Only its clones are shown, and each clone is switched on
            // right after Instantiate.
            container.SetActive(false);

            // Unity names instances by appending (Clone), so this removes rows from an earlier
            // draw while keeping the template. Destroy takes effect at the end of the frame, so
            // the old rows still exist during this call.
            foreach (Transform child in rows.transform)
            {
                if (child.name == "Container(Clone)")
                {
                    GameObject.Destroy(child.gameObject);
                }
            }

            // Same cleanup for the league-rating list, since either list may have been filled
            // last.
            foreach (Transform child in ratingsBox.transform)
            {
                if (child.name == "Container(Clone)")
                {
                    GameObject.Destroy(child.gameObject);
                }
            }

            List<short> clublist = new List<short>();
            Dictionary<int, int> clubratings = new Dictionary<int, int>();
            if (leagueid > 0)
            {
                // Keys here are club ids, each rated by the club's average rating.
                clublist = League.GetClubsByValue(leagueid);

                foreach (short clubid in clublist)
                {
                    clubratings.Add(clubid, Club.GetAverageRating(clubid));
                }
            }
            else
            {
                // Non-positive values encode a continent: negating and adding one maps 0 to 1 and
                // -2 to 3. From here on leagueid holds that continent number, which the
                // league-rating label below then reads.
                leagueid = leagueid * -1 + 1;

                List<int> associationsList = Game.instance.GetCountriesFromContinent(leagueid);

                // Dropdown indices start at 0, so index 0 means division 1.
                int tier = modal.transform.Find("BottomPanel/Clubs/TierDropdown").GetComponent<Dropdown>().value + 1;

                // Scans every league for each country and keys matching leagues by league id.
                // Dictionary.Add throws on a repeated key, so a league id must not be reached
                // twice.
                foreach (int assocId in associationsList)
                {
                    foreach (int leagueidkvpKey in Game.instance.g_LeagueData.Keys)
                    {
                        if (Game.instance.g_LeagueData[leagueidkvpKey].AssociationID == assocId && Game.instance.g_LeagueData[leagueidkvpKey].Division == tier)
                        {
                            clubratings.Add(Game.instance.g_LeagueData[leagueidkvpKey].LeagueID, LeagueData.GetRating(Game.instance.g_LeagueData[leagueidkvpKey].LeagueID));
                        }
                    }
                }
            }

            // Sorts by rating, highest first, and rebuilds the dictionary from that sequence
            // before its keys are walked to create the rows.
            clubratings = clubratings.OrderByDescending(kpv => kpv.Value).ToDictionary(kpv => kpv.Key, kpv => kpv.Value);

            // The foreach narrows the int keys to short, so ids are expected to fit that range.
            foreach (short id in clubratings.Keys)
            {
                // Finance rows show the league rating label and rating rows hide it. Switching
                // between the two panels happens per row inside the two draw methods.
                if (isFinances)
                {
                    modal.transform.Find("BottomPanel/Clubs/LeagueRating").gameObject.SetActive(true);
                    modal.transform.Find("BottomPanel/Clubs/LeagueRating").GetComponent<Text>().text = "League rating: " + LeagueData.GetRating(leagueid);

                    drawClubTestFinances(modal, container, rows, id);
                }
                else
                {
                    modal.transform.Find("BottomPanel/Clubs/LeagueRating").gameObject.SetActive(false);
                    drawLeagueRatings(modal, id);
                }                
            }
        }

        /// <summary>
        /// Adds one rating row for a league. It switches the panel from club rows to ratings,
        /// clones the hidden template, and fills in the country code, name and rating. The row's
        /// button redraws the modal with that league's clubs in finance mode, which works because a
        /// league id is positive.
        /// </summary>
        private void drawLeagueRatings(GameObject modal, int leagueid)
        {
            modal.transform.Find("BottomPanel/Clubs/Rows").gameObject.SetActive(false);

            GameObject ratingsbox = modal.transform.Find("BottomPanel/Clubs/Ratings").gameObject;
            ratingsbox.SetActive(true);

            GameObject container = modal.transform.Find("BottomPanel/Clubs/Ratings/Container").gameObject;
            container.SetActive(false);

            GameObject clone = GameObject.Instantiate(container, ratingsbox.transform, false);
            clone.SetActive(true);

            clone.transform.Find("LeagueName").GetComponent<Text>().text = LeagueData.GetName(leagueid);
            int associationid = Game.instance.g_LeagueData[leagueid].AssociationID;
            clone.transform.Find("LeagueName").GetComponent<Text>().text =  CountryData.GetCode(associationid) + ": " + LeagueData.GetName(leagueid);

            clone.transform.Find("Rating").GetComponent<Text>().text = LeagueData.GetRating(leagueid).ToString();

            // The lambda captures modal and leagueid, so each row's button reopens its own league.
            clone.transform.Find("FinanceBtn").GetComponent<Button>().onClick.AddListener(() => DrawTeamTestFinances(modal, leagueid, true));
        }

        /// <summary>
        /// Builds one finance row for a club from weekly wages, ticket data, the schedule and
        /// economy figures, all turned into annual estimates at the game's current date.
        /// </summary>
        private void drawClubTestFinances(GameObject modal, GameObject container, GameObject rows, short id)
        {
            modal.transform.Find("BottomPanel/Clubs/Rows").gameObject.SetActive(true);
            modal.transform.Find("BottomPanel/Clubs/Ratings").gameObject.SetActive(false);

            GameObject clone = GameObject.Instantiate(container, rows.transform, false);
            clone.SetActive(true);

            // Weekly wage bill. Annual figures below multiply it by 52 weeks.
            int wages = Club.GetPlayerWages(id);

            clone.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(id);
            clone.transform.Find("WeeklyText").GetComponent<Text>().text = Helpers.GetValueText(wages, true);
            clone.transform.Find("AnnualText").GetComponent<Text>().text = Helpers.GetValueText(wages * 52, true);

            // The five percentage parts add up to 13% of annual wages. With weekly wages of
            // 10,000, annual wages are 520,000 and staffCost is 67,600.
            double staffCost = (wages * 0.02 * 52) + (wages * 0.01 * 52) + (wages * 0.02 * 52) + (wages * 0.05 * 52) + (wages * 0.03 * 52);

            int ticketprice = Economy.CalcClubTicketPrice(id, Game.instance.CurrentDate);
            int attendance = Club.GetAttendance(id, Game.instance.CurrentDate);

            // Counts home fixtures in the club's schedule, since these multiply the per-match
            // ticket income.
            List<ClubScheduleInfo> list = Club.GetSchedule(id);
            int numHomes = 0;
            foreach (var info in list)
            {
                if (info.HomeClubID == id)
                {
                    numHomes++;
                }
            }
            //this should NEVER happen, but just in case, we need it to be over 0
            if (numHomes == 0)
            {
                // In that case 20 home games are assumed.
                numHomes = 20;
            }
            double seasonTickets = Economy.CalcSeasonTicketSales(id, Game.instance.CurrentDate);

            // Gate income net of season-ticket sales. With a price of 30, attendance of 20,000 and
            // 19 home games, the gross is 11,400,000 before seasonTickets is subtracted.
            double ticketMoney = (ticketprice * attendance * numHomes) - seasonTickets;

            // Weekly TV and sponsorship amounts scaled to a 52-week year.
            double weeklytvmoney = Economy.CalcWeeklyTvMoney(id, Game.instance.CurrentDate) * 52;
            double weeklysponsorship = Economy.CalcSponsorshipMoney(id, Game.instance.CurrentDate) * 52;
            clone.transform.Find("Rating").GetComponent<Text>().text = Club.GetAverageRating(id).ToString();

            // Shows the precise average to two decimals, so 72.456 becomes 72.46. It overwrites
            // the whole-number rating set just before.
            clone.transform.Find("Rating").GetComponent<Text>().text = Math.Round(Club.GetAverageRatingPrecise(id), 2).ToString();

            // numHomes / 2 is integer division: 19 home games give 9, and times 2 that is 18, so
            // upkeep is 23% of one match's gate over 18 matches. An odd count loses one match
            // here.
            double groundUpkeep = (ticketprice * attendance * 0.23 * (numHomes / 2) * 2);
            // Merchandise equals one match's gate over half the home games, rounded down: 30 ×
            // 20,000 × 9 = 5,400,000.
            double merchandisemoney = (ticketprice * attendance * (numHomes / 2));
            clone.transform.Find("Rating").GetComponent<Text>().text = Math.Round(Club.GetAverageRatingPrecise(id), 2).ToString();
            clone.transform.Find("Expenses").GetComponent<Text>().text = Helpers.GetValueText(staffCost, true);
            clone.transform.Find("Merch").GetComponent<Text>().text = Helpers.GetValueText(merchandisemoney, true);
            clone.transform.Find("GroundMaintainance").GetComponent<Text>().text = Helpers.GetValueText(groundUpkeep, true);
            clone.transform.Find("SeasonTickets").GetComponent<Text>().text = Helpers.GetValueText(seasonTickets, true);
            clone.transform.Find("Tickets").GetComponent<Text>().text = Helpers.GetValueText(ticketMoney, true);
            clone.transform.Find("TVMoney").GetComponent<Text>().text = Helpers.GetValueText(weeklytvmoney, true);
            clone.transform.Find("Sponsor").GetComponent<Text>().text = Helpers.GetValueText(weeklysponsorship, true);

            // Adding seasonTickets back cancels the subtraction in ticketMoney, so gate income in
            // the total is price × attendance × home games.
            double incomeTotal = seasonTickets + ticketMoney + weeklytvmoney + weeklysponsorship + merchandisemoney;
            clone.transform.Find("ExpectedIncome").GetComponent<Text>().text = Helpers.GetValueText(incomeTotal, true);

            // Outgoings are upkeep, staff costs and the annual wage bill.
            double outgoingsTotal = groundUpkeep + staffCost + (wages * 52);
            clone.transform.Find("ExpectedOutgoings").GetComponent<Text>().text = Helpers.GetValueText(outgoingsTotal, true);

            double profitloss = incomeTotal - outgoingsTotal;
            clone.transform.Find("ProfitLoss").GetComponent<Text>().text = Helpers.GetValueText(profitloss, true);

            // Annual wages as a share of income. The #.## format drops trailing zeros, so 45.5
            // prints as 45.5 and 45.678 as 45.68.
            clone.transform.Find("WagePercentage").GetComponent<Text>().text = ((wages * 52 / incomeTotal) * 100d).ToString("#.##") + "%";

            clone.transform.Find("WageBudget").GetComponent<Text>().text = Helpers.GetValueText(Economy.GetWageBudget(id, true), true);
            clone.transform.Find("TransferBudget").GetComponent<Text>().text = Helpers.GetValueText(Economy.GetTransferBudget(id), true);

            // The button opens the player list for this club, which the lambda captures by id.
            clone.transform.Find("PlayersBtn").GetComponent<Button>().onClick.AddListener(() => DrawPlayerStats(modal, id));

            // Writes the club name and ticket price to the Unity console.
            print(Club.GetName(id) + ": " + ticketprice);

        }

        /// <summary>
        /// Hides the clubs panel and shows a copy of the Players panel listing the club's squad.
        /// The copy, not the template, receives the rows. Its back button shows the clubs panel
        /// again and destroys the copy.
        /// </summary>
        private void DrawPlayerStats(GameObject modal, short clubid)
        {
            modal.transform.Find("BottomPanel/Clubs").gameObject.SetActive(false);
            GameObject playerbox = modal.transform.Find("BottomPanel/Players").gameObject;
            // Instantiate names the copy Players(Clone), which is the path used below to reach its
            // rows.
            GameObject clone = GameObject.Instantiate(playerbox, modal.transform.Find("BottomPanel").transform, false);
            clone.SetActive(true);

            GameObject rows = modal.transform.Find("BottomPanel/Players/ScrollView/Viewport/Rows").gameObject;
            GameObject container = modal.transform.Find("BottomPanel/Players/ScrollView/Viewport/Rows/Container").gameObject;
            container.SetActive(false);

            // This clears cloned rows from the template panel, not from the new copy.
            foreach (Transform child in rows.transform)
            {
                if (child.name == "Container(Clone)")
                {
                    GameObject.Destroy(child.gameObject);
                }
            }

            // The back button lives inside the copy, so destroying the copy also removes the
            // button and its listener.
            clone.transform.Find("ScrollView/Viewport/Rows/Header/BackBtn").GetComponent<Button>().onClick.AddListener(() => {
                modal.transform.Find("BottomPanel/Clubs").gameObject.SetActive(true);
                GameObject.Destroy(clone);
            });

            // Re-points rows and container from the template to the copy just created, so the
            // player rows are added there.
            rows = modal.transform.Find("BottomPanel/Players(Clone)/ScrollView/Viewport/Rows").gameObject;
            container = modal.transform.Find("BottomPanel/Players(Clone)/ScrollView/Viewport/Rows/Container").gameObject;

            List<int> playerids = Club.GetPlayers(clubid);

            foreach(int id in playerids)
            {
                // One row per player. cloneClone is a copy of the copy's row template.
                GameObject cloneClone = GameObject.Instantiate(container, rows.transform, false);
                cloneClone.SetActive(true);
                cloneClone.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(id, false);
                cloneClone.transform.Find("Rating").GetComponent<Text>().text = (Player.GetRating(id)).ToString();
                
                cloneClone.transform.Find("Potential").GetComponent<Text>().text = (PlayerData.GetPotential(id)).ToString();
                // The Peaked column shows the InDecline flag as True or False.
                cloneClone.transform.Find("Peaked").GetComponent<Text>().text = Game.instance.g_PlayerData[id].InDecline.ToString();
                cloneClone.transform.Find("Age").GetComponent<Text>().text = (Player.GetAge(id)).ToString();

                cloneClone.transform.Find("Value").GetComponent<Text>().text = Helpers.GetValueText(Player.GetValue(id, false, Game.instance.CurrentDate), true);

                cloneClone.transform.Find("Value").GetComponent<Text>().text = Helpers.GetValueText(Player.GetValue(id, false, Game.instance.CurrentDate), true);

                // Wages are computed for the player's current club at the current date.
                int wage = Player.CalcWages(id, Player.GetClubID(id), Game.instance.CurrentDate);

                cloneClone.transform.Find("WagesWeekly").GetComponent<Text>().text = Helpers.GetValueText(wage, true);
                cloneClone.transform.Find("WagesAnnual").GetComponent<Text>().text = Helpers.GetValueText(wage * 52, true);
            }
        }

        /// <summary>
        /// Closes all modals and then acts on the free-pack state. Offline requests the initial
        /// data again, PackAvailable opens the bonus modal and requests pack 1, and WaitForNextPack
        /// shows a toast. Any other state does nothing beyond closing the modals.
        /// </summary>
        public void ShowFreeBonusModal()
        {
            CloseAllModals();
            if (Game.instance.freePackState == Game.PackState.Offline) {
                Game.instance.GetInitialData();
            }
            else if (Game.instance.freePackState == Game.PackState.PackAvailable) {
                GameObject prefab = null;
                // Loads the BonusModal prefab from an asset bundle or from Resources into prefab.
                prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "BonusModal", "Modals");
                GameObject go = DisplayModal(prefab, Translation.GetText("free-bonus"));

                // When DisplayModal returns null, the method returns before any request is sent.
                if (go == null) {
                    return;
                }
                // China builds swap the club-point and cash icons for sprites under
                // Resources/ChinaShop.
                if (Game.instance.IsChinaBuild) {
                    Sprite credits = Resources.Load<Sprite>("ChinaShop/clubpoint");
                    go.transform.Find("BottomPanel/Panel/ClubPoints/Image").GetComponent<Image>().sprite = credits;
                    Sprite cash = Resources.Load<Sprite>("ChinaShop/greencash1");
                    go.transform.Find("BottomPanel/Panel/Cash/Image").GetComponent<Image>().sprite = cash;
                }

                // The reply arrives in openPackCallback, which updates this modal as the top
                // active modal.
                openPack(1);
            }
            else if (Game.instance.freePackState == Game.PackState.WaitForNextPack) {
                string ttext = Translation.GetText("freepack-time");
                // The {n} placeholder in the translated text is filled with the fixed value 4.
                ttext = ttext.Replace("{n}", "4");
                Helpers.ShowToast(ttext);
            }
        }

        /// <summary>
        /// Sends a buypack request for packID and marks a request as pending. A new AjaxRequest
        /// component is added to this object on every call.
        /// </summary>
        public void openPack(int packID) {
            AjaxRequest ajax=gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> postData=new Dictionary<string, string>();
			postData.Add("action", "buypack");
            postData.Add("packid", packID.ToString());
            // Cleared either by OpenBall after the reveal or by the timer below.
            waitingForAjaxRequest = true;

            // Stops any earlier timer so that a previous request's countdown cannot clear the flag
            // early. The new timer gives this request 10 seconds.
            if (ajaxWaitOverride != null)
                StopCoroutine(ajaxWaitOverride);
            ajaxWaitOverride = StartCoroutine(ForceAjaxFinished());

            ajax.Post(postData, openPackCallback);
        }

        /// <summary>
        /// Clears the pending flag after 10 seconds, which covers replies that fail or never play
        /// the reveal.
        /// </summary>
        IEnumerator ForceAjaxFinished()
        {
            yield return new WaitForSeconds(10f);
            waitingForAjaxRequest = false;
        }

        /// <summary>
        /// Handles the pack reply. On success it applies the Reward type, logs the event, refreshes
        /// the UI and saves. On failure it only shows a server-error toast and leaves the pending
        /// flag for the timer to clear.
        /// </summary>
        public void openPackCallback(WWW response) {
            SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(response.text);
			SimpleJSON.JSONNode customdata = data["CustomerSPData"];
			bool success = data["success"].AsBool;
            bool gift = data["gift"].AsBool;

			GameObject activeModal = null;
			if (success) {
                string eventName = "giftpack";
                string amount = string.Empty;

                // Gift replies update the count of waiting gifts. Other replies are free packs and
                // update the next free-pack date and the server clock offset. Both start the
                // reveal on the top modal, if there is one.
                if (gift) {
					if (activeModals.Count > 0) {
						// numModals - 1 indexes the newest modal. activeModal stays null when no
						// modal is open, and the reward labels and event suffixes below are then
						// skipped.
						activeModal = activeModals[numModals - 1];
						activeModal.transform.Find("BottomPanel/Panel/LoadSpin").gameObject.SetActive(false);

						StartCoroutine(OpenBall(data["Reward"].AsInt));
					}
                    eventName = "giftpack";
                    amount = string.Empty;

                    Game.instance.GiftsWaiting = System.Convert.ToInt32((string)customdata["GiftsWaiting"]);
				} 
                else {
                    NotificationController.ScheduleFreePack();
                    Game.instance.freePackDate = System.Convert.ToInt32((string)customdata["FreePackDate"]);
                    // Seconds elapsed from epochStart to now, in UTC.
                    int elapsedtime = (int)(DateTime.UtcNow - Game.instance.epochStart).TotalSeconds;

                    // Offset between the server time st and local time: an st of 1,000,050 against
                    // 1,000,000 local seconds gives 50.
                    Game.instance.serverTimeDifference = System.Convert.ToInt32((string)data["st"]) - elapsedtime;
                    if (activeModals.Count > 0)
                    {
                        activeModal = activeModals[numModals - 1];
                        activeModal.transform.Find("BottomPanel/Panel/LoadSpin").gameObject.SetActive(false);

                        StartCoroutine(OpenBall(data["Reward"].AsInt));
                    }

                    eventName = "freepack";
                    amount = string.Empty;
                }

				// Reward 1 grants credits, 2 club points and 3 cash; 4 to 6 do nothing here. The
				// grant happens even when no modal is open.
				switch (data["Reward"].AsInt) {
					case 1:
                        // Stores the credit total from CustomerSPData, while the label shows the
                        // credits field of the reply.
                        Game.instance.SaveSMCreditValue(System.Convert.ToInt32((string)customdata["Credits"]));
						if (activeModal != null) {
							// VIP rewards are shown as two labels, the original and a copy, each
							// with half the amount, so 20 credits appear as +10 and +10.
							if (Game.instance.VIP == 1) {
								activeModal.transform.Find("BottomPanel/Panel/Credits").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/Credits/Text").GetComponent<Text>().text = "+" + (data["credits"].AsInt / 2);
								GameObject clone = GameObject.Instantiate(activeModal.transform.Find("BottomPanel/Panel/Credits").gameObject, activeModal.transform.Find("BottomPanel/Panel").transform);
								clone.transform.Find("Text").GetComponent<Text>().text = "+" + (data["credits"].AsInt / 2);
                            
							} else {
								activeModal.transform.Find("BottomPanel/Panel/Credits").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/Credits/Text").GetComponent<Text>().text = "+" + (string)data["credits"];
							}
                            eventName += "-cred";
                            amount = customdata["Credits"].ToString();
						}
						break;
					case 2:
                        int points;

                        // VIP users get 2 points and others get 1. The VIP display shows +1 twice.
                        if (Game.instance.VIP == 1) {
                            points = 2;
                        }
                        else
                            points = 1;

                        Game.instance.AddClubPoints(points);
                        if (activeModal != null)
                        {
							if (Game.instance.VIP == 1) {
								activeModal.transform.Find("BottomPanel/Panel/ClubPoints").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/ClubPoints/Text").GetComponent<Text>().text = "+" + (points / 2).ToString();
								GameObject clone = GameObject.Instantiate(activeModal.transform.Find("BottomPanel/Panel/ClubPoints").gameObject, activeModal.transform.Find("BottomPanel/Panel").transform);
								clone.transform.Find("Text").GetComponent<Text>().text = "+" + (points / 2).ToString();
							} else {
								activeModal.transform.Find("BottomPanel/Panel/ClubPoints").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/ClubPoints/Text").GetComponent<Text>().text = "+" + points.ToString();
							}
                            eventName += "-clubpoints";
                            amount = points.ToString();
						}
                        break;
					case 3:
                        // Cash is GetCashAmount(40000000) divided by 50, or by 25 for VIP, which
                        // is twice as much. If that call returns 40,000,000, cash is 800,000, or
                        // 1,600,000 for VIP.
                        float cash = Game.instance.GetCashAmount(40000000L) / 50f;
						if (Game.instance.VIP == 1) {
							cash = (Game.instance.GetCashAmount(40000000L) / 25f);
						}
						// The same cash raises the balance, the transfer budget and the current
						// sheet's other income, and then the budgets are recalculated from the
						// updated club.
						Game.instance.ManagedClub[Game.instance.g_currUser].Balance += cash;
						Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget += cash;
						Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet[Game.instance.ManagedClub[Game.instance.g_currUser].CurrentBalanceSheet].OtherIncome += cash;
						ManagedClub.RecalculateBudgets(Game.instance.ManagedClub[Game.instance.g_currUser]);
						if (activeModal != null)
                        {
							if (Game.instance.VIP == 1) {
								activeModal.transform.Find("BottomPanel/Panel/Cash").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/Cash/Text").GetComponent<Text>().text = "+" + (Helpers.GetValueText(cash / 2f, true));
								GameObject clone = GameObject.Instantiate(activeModal.transform.Find("BottomPanel/Panel/Cash").gameObject, activeModal.transform.Find("BottomPanel/Panel").transform);
								clone.transform.Find("Text").GetComponent<Text>().text = "+" + (Helpers.GetValueText(cash / 2f, true));
							} else {
								activeModal.transform.Find("BottomPanel/Panel/Cash").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/Cash/Text").GetComponent<Text>().text = "+" + (Helpers.GetValueText(cash, true));
							}
                            eventName += "-cash";
                            amount = cash.ToString();
                        }
						break;
					case 4:
						break;
					case 5:
						break;
					case 6:
						break;
				}

                // The same event name and fields go to three analytics services. eventName carries
                // a reward suffix only when a modal was open.
                AppsFlyerPluginWrapper.TrackRichEvent(eventName, new Dictionary<string, string>() { { "Amount", amount }, { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() } });
                Analytics.CustomEvent(eventName, new Dictionary<string, object>() { { "Amount", amount }, { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() } });
                FacebookManager.CustomEvent(eventName, new Dictionary<string, object>() { { "Amount", amount }, { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() } });

                UI.GetInstance().UpdateTopBar();
				UI.GetInstance().updateBottomBar();
				// Switches to the overview screen, then saves the current slot with the reward
				// applied.
				UI.GetInstance().ChangeScreen((int)Constants.Screens.OVERVIEW_SCREEN, false);

                Save.SaveData(Save.currentSlot, true);
            } 
            else
            {
				Helpers.ShowToast(Translation.GetText("error-server"));
            }
        }

        #region ball for free pack
        /// <summary>
        /// Plays the pack reveal on the top modal. After 0.5 s it triggers Open on the panel
        /// animator. After 1.5 s more it plays the flying animation for reward types 1 to 3. After
        /// 2 s more it clears the pending flag, 4 seconds in all.
        /// </summary>
        IEnumerator OpenBall(int type)
        {
            yield return new WaitForSeconds(0.5f);
            // Destroyed Unity objects compare equal to null, so the checks below skip the
            // animation if the modal was closed during a wait.
            GameObject activeModal = activeModals[numModals - 1];
            if (activeModal != null)
            {
                activeModal.transform.Find("BottomPanel").GetComponent<Animator>().SetTrigger("Open");
            }
            yield return new WaitForSeconds(1.5f);
            if (activeModal != null)
            {
                switch(type)
                {
                    case 1:
                        UI.GetInstance().DrawCreditsFlying(activeModal.transform.Find("BottomPanel").gameObject);
                        break;
                    case 2:
                        UI.GetInstance().DrawTokensFlying(activeModal.transform.Find("BottomPanel").gameObject);
                        break;
                    case 3:
                        UI.GetInstance().DrawCashFlying(activeModal.transform.Find("BottomPanel").gameObject);
                        break;
                }
            }
            yield return new WaitForSeconds(2f);

            waitingForAjaxRequest = false;
        }
        #endregion

    }
}
