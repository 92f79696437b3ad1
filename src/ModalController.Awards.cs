/*
 * Builds the award and promotion modals shown by the partial ModalController: team of the season
 * and month, the forced update notice, a limited-time shop offer with its countdown, a manager
 * points reward toast, a cross-promotion, a match preview, and Facebook friend loading. Each show
 * method loads a prefab (from Resources on desktop, otherwise through the asset bundle loader),
 * hands it to DisplayModal and fills the returned holder by transform path. The team modals place
 * players on pitch slots by fixed child indices. The limited-time offer shares limitedTimeModal
 * and RegDate with updateLimitedTimeCountdown. The Facebook friends callback fills the shared
 * name, image and ID collections before passing the raw data array on to the leaderboard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Globalization;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using SimpleJSON;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        /// <summary>
        /// Shows the best team of the season on a pitch. Each player gets a club logo, a name, a
        /// one-decimal average rating and a click handler that opens that player's profile.
        /// </summary>
        public void showTeamOfTheSeason(BestTeamDictionary team)
        {
            DateTime Now = Game.instance.CurrentDate;

            GameObject modalContent = null;

            if (Game.isDesktop)
            {
                modalContent = Resources.Load<GameObject>("Modals/TeamOfTheSeasonModal_Desktop");
            }
            else
            {
                // Outside desktop, the prefab comes through the asset bundle loader, which falls
                // back to the Modals resources folder.
                modalContent = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalContent, "TeamOfTheSeasonModal", "Modals");
            }

            GameObject holder = DisplayModal(modalContent, Translation.GetText("string-msg-team-of-season-title"));

            // DisplayModal can return null; nothing else is wired up in that case.
            if (holder == null)
                return;

            GameObject pitch = holder.transform.Find("BottomPanel/Pitch").gameObject;
            GameObject positionPanel;
            GameObject modal = GameObject.Find("TeamOfTheSeasonModal(Clone)");
            GameObject closeBtn = GameObject.Find("TeamOfTheSeasonModal(Clone)/TopPanel/CloseBtn");
            // statsView may be null when the league tables screen is not in the scene; the close
            // handler checks for that.
            GameObject statsView = GameObject.Find("leagueTablesScreen/Headings/StatsViewsContent");

            if (Game.isDesktop)
            {
                // The desktop prefab is inset from its anchors by 600 units on the left and right
                // and 300 on the top and bottom, so it does not fill the screen.
                RectTransform rect = GameObject.Find("TeamOfTheSeasonModal(Clone)").GetComponent<RectTransform>();
                rect.offsetMax = new Vector2(-600, -300);
                rect.offsetMin = new Vector2(600, 300);

            }

            closeBtn.GetComponent<Button>().onClick.AddListener(delegate
            {
                if (statsView != null)
                    statsView.SetActive(false);
            });

            // A click on the modal background closes a modal only while a player profile card is
            // open on top of it, so the background click dismisses the profile first.
            modal.GetComponent<Button>().onClick.AddListener(delegate
            {
                if (GameObject.Find("PlayerProfileModalCard(Clone)"))
                {
                    CloseModal();
                }
            });

            // Pitch children are laid out in fixed slots: goalkeeper at 0, defenders from 1,
            // midfielders from 5, forwards from 9. Each key resets the start index and each player
            // advances it. For example, four defenders fill children 1, 2, 3 and 4. A key other
            // than these four continues from wherever the previous group stopped.
            int currentPosition = 0;
            foreach (string position in team.List.Keys)
            {
                if (position == "gk")
                    currentPosition = 0;
                else if (position == "def")
                    currentPosition = 1;
                else if (position == "mid")
                    currentPosition = 5;
                else if (position == "forward")
                    currentPosition = 9;

                for (int n = 0; n < team.List[position].Count(); n++)
                {
                    // playerID is declared inside the loop, so each click lambda below captures
                    // its own player rather than the last one in the loop.
                    int playerID = team.List[position].List[n].playerID;
                    short clubID = team.List[position].List[n].clubID;

                    positionPanel = pitch.transform.GetChild(currentPosition).gameObject;
                    // Hides the shirt's plain text label, because the shirt image is replaced with
                    // the club logo.
                    positionPanel.transform.Find("PlayerShirt/Text").gameObject.SetActive(false);

                    string imageFileName = Game.instance.g_ClubData[clubID].LogoFilename;
                    // The logo loads asynchronously into the shirt Image through a coroutine on
                    // this controller, using the club image cache.
                    StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(imageFileName), imageFileName, positionPanel.transform.Find("PlayerShirt").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://images.example/images/logos/clubs/"));

                    // Listeners are cleared before adding, so a pitch slot that is shown again
                    // opens only the current player's profile.
                    positionPanel.transform.Find("PlayerShirt/Panel/Text").GetComponent<Button>().onClick.RemoveAllListeners();
                    positionPanel.transform.Find("PlayerShirt/Panel/Text").GetComponent<Button>().onClick.AddListener(() => ShowPlayerProfileModal(playerID));

                    positionPanel.transform.Find("PlayerShirt").GetComponent<Button>().onClick.RemoveAllListeners();
                    positionPanel.transform.Find("PlayerShirt").GetComponent<Button>().onClick.AddListener(() => ShowPlayerProfileModal(playerID));

                    // Resets the rating badge tint to opaque white.
                    positionPanel.transform.Find("PlayerShirt/Panel/PlayerRating").GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                    if (positionPanel.transform.Find("PlayerShirt/Panel/Text") != null)
                        positionPanel.transform.Find("PlayerShirt/Panel/Text").GetComponent<Text>().text = Player.GetName(playerID);

                    if (positionPanel.transform.Find("PlayerShirt/Panel/PlayerRating/Text") != null)
                        positionPanel.transform.Find("PlayerShirt/Panel/PlayerRating/Text").GetComponent<Text>().text = team.List[position].List[n].playerAvg.ToString("f1");

                    currentPosition++;
                }
            }
        }

#region For Team of the month
        /// <summary>
        /// Reports whether a non-empty team of the month exists for the month before the one shown.
        /// The dictionary is keyed only by month number, 1 to 12, so the year of the date plays no
        /// part in the lookup.
        /// </summary>
        public bool checkPrevToMAvailable(DateTime PreviousToMDate)
        {
            bool available = false;
            int prevMtoM = PreviousToMDate.Month;
            if (Game.instance.g_TeamOfTheMonth.ContainsKey(prevMtoM) && Game.instance.g_TeamOfTheMonth[prevMtoM].List.Count > 0)
            {
                available = true;
            }
            return available;
        }

        /// <summary>
        /// Same check as checkPrevToMAvailable, for the following month. It looks up
        /// g_TeamOfTheMonth by the month number alone.
        /// </summary>
        public bool checkNextToMAvailable(DateTime nextToMDate)
        {
            bool available = false;
            int nextMtoM = nextToMDate.Month;
            if (Game.instance.g_TeamOfTheMonth.ContainsKey(nextMtoM) && Game.instance.g_TeamOfTheMonth[nextMtoM].List.Count > 0)
            {
                available = true;
            }
            return available;
        }

        /// <summary>
        /// Shows the team of the month for previousMonthDate and wires back and forward buttons
        /// that re-enter this method for the neighbouring months. Calling it again while the modal
        /// is open refills the existing modal instead of stacking a new one.
        /// </summary>
        public void showTeamOfTheMonth(BestTeamDictionary team, DateTime previousMonthDate)
        {

            // The previous and next dates are found by stepping one calendar month. From
            // 31 January this gives 31 December for the previous step and 28 or 29 February for
            // the next.
            DateTime PreviousToMDate = previousMonthDate.AddMonths(-1);
            DateTime nextToMDate = previousMonthDate.AddMonths(1);
            // The locale drives the culture used to print the month name in the title.
            string locale = Helpers.GetLocale();


            GameObject holder;
            if (Game.isDesktop)
            {
                // The modal is created only if no instance is already under the overlay modal
                // panel. Otherwise the open one is reused, which is how back and forward
                // navigation redraws in place.
                if (GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal_Desktop(Clone)") == null)
                {
                    GameObject t_modalDesktop = Resources.Load<GameObject>("Modals/TeamOfTheMonthModal_Desktop");
                    // The title is built from the translated heading, the month name in the
                    // locale's culture, and the four-digit year, giving for example "<title> -
                    // March 2019".
                    holder = DisplayModal(t_modalDesktop, Translation.GetText("string-msg-team-of-month-title") + " - " + previousMonthDate.ToString("MMMM", CultureInfo.CreateSpecificCulture(locale)) + " " + previousMonthDate.ToString("yyyy", CultureInfo.CreateSpecificCulture(locale)));
                }
                else
                {
                    holder = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal_Desktop(Clone)");
                }
            }
            else
            {
                if (GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal(Clone)") == null)
                {
                    GameObject modalContent = null;
                    modalContent = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalContent, "TeamOfTheMonthModal", "Modals");
                    holder = DisplayModal(modalContent, Translation.GetText("string-msg-team-of-month-title") + " - " + previousMonthDate.ToString("MMMM", CultureInfo.CreateSpecificCulture(locale)) + " " + previousMonthDate.ToString("yyyy", CultureInfo.CreateSpecificCulture(locale)));
                }
                else
                {
                    holder = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal(Clone)");
                }
            }

            GameObject topPanel;
            if (Game.isDesktop)
            {
                topPanel = GameObject.Find("TeamoftheMonthModal_Desktop(Clone)/TopPanel").gameObject;
            }
            else
            {
                topPanel = GameObject.Find("TeamoftheMonthModal(Clone)/TopPanel").gameObject;
            }


            // The top panel text is rewritten on every call, so a reused modal shows the newly
            // selected month.
            topPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("string-msg-team-of-month-title") + " - " + previousMonthDate.ToString("MMMM", CultureInfo.CreateSpecificCulture(locale)) + " " + previousMonthDate.ToString("yyyy");

            if (holder == null)
                return;

            GameObject pitch = holder.transform.Find("BottomPanel/Pitch").gameObject;

            GameObject positionPanel;
            GameObject modal;
            if (Game.isDesktop)
            {
                modal = GameObject.Find("TeamoftheMonthModal_Desktop(Clone)");
            }
            else
            {
                modal = GameObject.Find("TeamoftheMonthModal(Clone)");
            }
            GameObject closeBtn;
            if (Game.isDesktop)
            {
                closeBtn = GameObject.Find("TeamoftheMonthModal_Desktop(Clone)/TopPanel/CloseBtn");
            }
            else
            {
                closeBtn = GameObject.Find("TeamoftheMonthModal(Clone)/TopPanel/CloseBtn");
            }
            GameObject statsView = GameObject.Find("leagueTablesScreen/Headings/StatsViewsContent");
            Button backToMBtn = topPanel.transform.Find("BackBtn").GetComponent<Button>();
            Button forwardToMBtn = topPanel.transform.Find("forwardBtn").GetComponent<Button>();

            // The back button is disabled when no data exists for the previous month. Otherwise
            // its old listener is replaced so that only one navigation runs per click.
            if (checkPrevToMAvailable(PreviousToMDate) == false)
            {
                backToMBtn.interactable = false;
            }
            else
            {
                backToMBtn.interactable = true;
                backToMBtn.onClick.RemoveAllListeners();
                backToMBtn.onClick.AddListener(delegate
                {
                    int prevMtoM = PreviousToMDate.Month;
                    // The delegate captures PreviousToMDate, so each click moves one further
                    // calendar month back from the month being shown.
                    showTeamOfTheMonth(Game.instance.g_TeamOfTheMonth[prevMtoM], PreviousToMDate);
                });
            }
            // The forward button follows the same rule as the back button, using nextToMDate.
            if (checkNextToMAvailable(nextToMDate) == false)
            {
                forwardToMBtn.interactable = false;
            }
            else
            {
                forwardToMBtn.interactable = true;

                forwardToMBtn.onClick.RemoveAllListeners();
                forwardToMBtn.onClick.AddListener(delegate
                {
                    int nextMtoM = nextToMDate.Month;
                    // nextToMDate is captured, so each forward click advances one calendar month
                    // from the month being shown.
                    showTeamOfTheMonth(Game.instance.g_TeamOfTheMonth[nextMtoM], nextToMDate);
                });
            }

            closeBtn.GetComponent<Button>().onClick.AddListener(delegate
            {
                if (statsView != null)
                    statsView.SetActive(false);
            });

            modal.GetComponent<Button>().onClick.AddListener(delegate
            {
                if (GameObject.Find("PlayerProfileModalCard(Clone)"))
                {
                    CloseModal();
                }
            });

            // Uses the same slot mapping as the season modal: gk 0, def from 1, mid from 5,
            // forward from 9, advancing by one per player.
            int currentPosition = 0;
            foreach (string position in team.List.Keys)
            {
                if (position == "gk")
                    currentPosition = 0;
                else if (position == "def")
                    currentPosition = 1;
                else if (position == "mid")
                    currentPosition = 5;
                else if (position == "forward")
                    currentPosition = 9;

                for (int n = 0; n < team.List[position].Count(); n++)
                {
                    // Per-iteration locals keep each profile click bound to its own player.
                    int playerID = team.List[position].List[n].playerID;
                    short clubID = team.List[position].List[n].clubID;

                    positionPanel = pitch.transform.GetChild(currentPosition).gameObject;
                    positionPanel.transform.Find("PlayerShirt/Text").gameObject.SetActive(false);

                    // Clearing listeners matters here because the same pitch slots are reused
                    // across month navigation. Without it, one click would open profiles for every
                    // month viewed.
                    positionPanel.transform.Find("PlayerShirt/Panel/Text").GetComponent<Button>().onClick.RemoveAllListeners();
                    positionPanel.transform.Find("PlayerShirt/Panel/Text").GetComponent<Button>().onClick.AddListener(() => ShowPlayerProfileModal(playerID));

                    positionPanel.transform.Find("PlayerShirt").GetComponent<Button>().onClick.RemoveAllListeners();
                    positionPanel.transform.Find("PlayerShirt").GetComponent<Button>().onClick.AddListener(() => ShowPlayerProfileModal(playerID));

                    string imageFileName = Game.instance.g_ClubData[clubID].LogoFilename;
                    StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(imageFileName), imageFileName, positionPanel.transform.Find("PlayerShirt").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://images.example/images/logos/clubs/"));

                    positionPanel.transform.Find("PlayerShirt/Panel/PlayerRating").GetComponent<Image>().color = new Color32(255, 255, 255, 255); //Pitch default color  
                    if (positionPanel.transform.Find("PlayerShirt/Panel/Text") != null)
                        positionPanel.transform.Find("PlayerShirt/Panel/Text").GetComponent<Text>().text = Player.GetName(playerID);

                    if (positionPanel.transform.Find("PlayerShirt/Panel/PlayerRating/Text") != null)
                        positionPanel.transform.Find("PlayerShirt/Panel/PlayerRating/Text").GetComponent<Text>().text = team.List[position].List[n].playerAvg.ToString("f1");

                    currentPosition++;
                }
            }
        }
#endregion


        /// <summary>
        /// Shows an update notice that cannot be closed with its close button, plus an update
        /// button that opens the platform's store page.
        /// </summary>
        public void showUpdateModal()
        {
            GameObject modalContent = null;
            modalContent = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalContent, "UpdateModal", "Modals");

            GameObject holder = DisplayModal(modalContent, Translation.GetText("update-title"));

            if (holder == null)
                return;

            // The close button is hidden, so this modal has no close control of its own.
            holder.transform.Find("TopPanel/CloseBtn").gameObject.SetActive(false);

            string message = Translation.GetText("update-message");
            holder.transform.Find("BottomPanel/Text").GetComponent<Text>().text = message;
            // For the application identifier checked here, the update button is hidden and only
            // the message remains.
            if (UnityEngine.Application.identifier.Contains("com.jallevik.sm2018"))
            {
                holder.transform.Find("BottomPanel/UpdateBtn").gameObject.SetActive(false);
            }
            else
            {
                holder.transform.Find("BottomPanel/UpdateBtn/Text").GetComponent<Text>().text = Translation.GetText("update-button");

                // Only Android and iPhone get a store link. On any other platform the button shows
                // its label but has no listener.
                if (Application.platform == RuntimePlatform.Android)
                {
                    holder.transform.Find("BottomPanel/UpdateBtn").GetComponent<Button>().onClick.AddListener(delegate { Application.OpenURL("https://play.google.com/store/apps/details?id=PLAY_STORE_APP_ID"); });
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    holder.transform.Find("BottomPanel/UpdateBtn").GetComponent<Button>().onClick.AddListener(delegate { Application.OpenURL("https://itunes.apple.com/app/soccer-manager-2019/idAPP_STORE_ID"); });
                }
            }
        }

        /// <summary>
        /// Shows the limited-time shop offer. It stores the modal and reg in fields, then starts
        /// the countdown text that updateLimitedTimeCountdown computes from RegDate.
        /// </summary>
        public void showLimitedTimeOffer(DateTime reg)
        {
            GameObject modalContent = null;
            string filename = (Game.isDesktop) ? "Modals/LimitedTimeShopOffer_Desktop" : "Modals/LimitedTimeShopOffer";
            modalContent = Resources.Load<GameObject>(filename);
            string title = String.Empty;
            // The modal is kept in the limitedTimeModal field because updateLimitedTimeCountdown
            // writes into it later.
            limitedTimeModal = DisplayModal(modalContent, title);

            if (limitedTimeModal == null)
                return;
            // RegDate and the shown flag are set before the first countdown update, which reads
            // RegDate.
            this.RegDate = reg;
            limitedTimeModalShown = true;
            // Buying closes the offer and goes to the front page of the shop screen.
            limitedTimeModal.transform.Find("BottomPanel/BuyButton").GetComponent<Button>().onClick.AddListener(delegate
                {
                    CloseModal();
                    UI.GetInstance().ChangeScreen((int)UIScreens.ScreenType.SHOP, ShopScreen.ScreenTypes.Front);
                });
            // For application identifiers containing this value, the club points and cash icons
            // are swapped for alternative sprites from Resources.
            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                limitedTimeModal.transform.Find("BottomPanel/ClubPoints").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
                limitedTimeModal.transform.Find("BottomPanel/Cash").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greencash1");
            }
            updateLimitedTimeCountdown();

            limitedTimeModal.transform.Find("BottomPanel/BuyButton/Text").GetComponent<Text>().text = Translation.GetText("buy-now");

            // The discount text is the translated template with its Number placeholder filled with
            // 75.
            limitedTimeModal.transform.Find("BottomPanel/Value").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("percent-off"), new Dictionary<string, string>() { { "Number", "75" } });
            limitedTimeModal.transform.Find("BottomPanel/Price/Was").GetComponent<Text>().text = Translation.GetText("was");
            limitedTimeModal.transform.Find("BottomPanel/Price/Now").GetComponent<Text>().text = Translation.GetText("now-only");
            limitedTimeModal.transform.Find("BottomPanel/Title").GetComponent<Text>().text = String.Empty;
            limitedTimeModal.transform.Find("BottomPanel/BundleTitle").GetComponent<Text>().text = Translation.GetText("mega-bundle");

            // The cash injection amount is derived from a base of 460000000 by Game.GetCashAmount
            // and formatted by Helpers.GetValueText.
            float cashVal = Game.instance.GetCashAmount(460000000);
            string bundleInfoCPtext = Translation.TemplateReplace(Translation.GetText("number-of-club-points"), new Dictionary<string, string>() { {"Number", "5"}});
            string bundleInfoText = bundleInfoCPtext + System.Environment.NewLine + string.Format("{0:#,###0}", 2750) + " " + Translation.GetText("upgrades-sm-credits") + System.Environment.NewLine + Helpers.GetValueText(cashVal) + " " + Translation.GetText("cash-injection");
            limitedTimeModal.transform.Find("BottomPanel/BundleInfoCP").GetComponent<Text>().text = "5";
            // The "#,###0" format adds group separators, so 2750 prints as "2,750" in an English
            // culture.
            limitedTimeModal.transform.Find("BottomPanel/BundleInfoCredits").GetComponent<Text>().text = string.Format("{0:#,###0}", 2750);
            limitedTimeModal.transform.Find("BottomPanel/BundleInfoCash").GetComponent<Text>().text = Helpers.GetValueText(cashVal);

            if (Application.identifier == "com.jallevik.sm2018")
            {
                limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greenBundle3");
            }

            // Store prices are filled in only when IsChinaBuild is false and the price table has
            // at least nine entries. Otherwise the prefab's existing price text stays.
            if (!Game.instance.IsChinaBuild)
            {
                Dictionary<string, string> shopPrices = Shop.GetShopPrices();
                if (shopPrices != null && shopPrices.Count >= 9)
                {
                    limitedTimeModal.transform.Find("BottomPanel/Price/price").GetComponent<Text>().text = shopPrices["cyberio_bundle_2"];
                    limitedTimeModal.transform.Find("BottomPanel/Price/newprice").GetComponent<Text>().text = shopPrices["cyberio_credits_1_0"];
                }
            }
        }

        /// <summary>
        /// Posts a boughtSpecialOffer action to the server. The callback then resets the stored
        /// offer date and opens the shop.
        /// </summary>
        public void updateShopOfferDateAfterPurchase()
        {
            AjaxRequest r = new AjaxRequest();
            Dictionary<string, string> urlVariables = new Dictionary<string, string>();
            urlVariables.Add("action", "boughtSpecialOffer");
            r.Post(urlVariables, updateShopOfferDateCallBack);
        }

        /// <summary>
        /// The response is not inspected. The stored offer date is set to an all-zero date string,
        /// and the shop opens on its bundles page.
        /// </summary>
        private void updateShopOfferDateCallBack(WWW response)
        {

            PlayerPrefs.SetString("prefofferdate", "0000-00-00 00:00:00");
            UI.GetInstance().ChangeScreen((int)UIScreens.ScreenType.SHOP, ShopScreen.ScreenTypes.Bundles);
        }

        /// <summary>
        /// Writes the time between now and 24 hours after RegDate into the offer modal as
        /// hours:minutes:seconds. It needs limitedTimeModal and RegDate to be set first.
        /// </summary>
        void updateLimitedTimeCountdown()
        {
            currentDateTime = DateTime.UtcNow; ;
            // RegDate's fields are copied into a UTC DateTime, so the subtraction from UtcNow
            // treats the registration time as UTC, whatever its original Kind.
            DateTime endDate = new DateTime(RegDate.Year, RegDate.Month, RegDate.Day, RegDate.Hour, RegDate.Minute, RegDate.Second, DateTimeKind.Utc);
            endDate = endDate.AddHours(24);

            TimeSpan difference = currentDateTime - endDate;
            int secondDiff = (int)difference.TotalSeconds;

            // Takes the absolute value, so the same figure shows whether the end time is ahead or
            // already past.
            float seconds = Mathf.Abs(secondDiff);

            // Example with 90061 seconds: days = 1 leaves 3661, hours = 1 leaves 61, hours becomes
            // 25 after adding the days back, minutes = 1 leaves 1, secs = 1, giving "25:01:01".
            float days = Mathf.Floor(seconds / (86400));
            seconds -= days * 86400;

            float hours = Mathf.Floor(seconds / (3600) % 24);
            seconds -= hours * 3600;

            // Days are folded back into hours, so the hours field can go past 24 instead of
            // wrapping.
            hours += days * 24;

            float minutes = Mathf.Floor(seconds / 60 % 60);
            seconds -= minutes * 60;

            float secs = Mathf.Floor(seconds % 60);
            limitedTimeModal.transform.Find("BottomPanel/Text").GetComponent<Text>().text =  hours.ToString("00") + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
        }
        /// <summary>
        /// Shows the manager points reward. It offers a rewarded video to double the points when
        /// one can be shown. It does nothing while DEBUG_TOOLS_PROCESSING is true.
        /// </summary>
        public void showXPToast(string reason, int points)
        {
            if (Game.instance.DEBUG_TOOLS_PROCESSING == false)
            {
                GameObject modalContent = null;
                if (Game.isDesktop)
                {
                    modalContent = Resources.Load<GameObject>("Modals/XpRewardModal_Desktop");
                }
                else
                {
                    modalContent = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalContent, "XpRewardModal", "Modals");
                }

                GameObject holder = DisplayModal(modalContent, Translation.GetText("manager-points"));

                if (holder == null)
                    return;

                var panel = holder.transform.Find("BottomPanel/RewardsPanel");
                panel.Find("ManagerPointsAmount").GetComponent<Text>().text = points.ToString();
                panel.Find("ManagerPointsAmountText").GetComponent<Text>().text = Translation.GetText("manager-points");
                panel.Find("ManagerDescription").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("double-manager-points-vid"), new Dictionary<string, string>() { { "ManagerPoints", Translation.GetText("manager-points") } });
                holder.transform.Find("BottomPanel/RewardsPanel/RewardsTopBar/RewardsText").GetComponent<Text>().text = Translation.GetText("rewards");
                // The desktop prefab places the close button directly under BottomPanel, while the
                // mobile one nests it under Panel.
                string xPath = "BottomPanel/Panel/Close";
                if (Game.isDesktop)
                    xPath = "BottomPanel/Close";
                // Closing restores music volume from the "Music" preference, where 1 means on,
                // before closing the modal.
                holder.transform.Find(xPath).GetComponent<Button>().onClick.AddListener(delegate
                  {
                      AudioController.Instance.changeVolume(PlayerPrefs.GetInt("Music") == 1 ? true : false);
                      CloseModal();
                  });

                // The video offer is hidden on desktop, when the reward ad failed to load, or for
                // VIP 1. The close button is then relabelled as a plain continue.
                if (Game.isDesktop || rewardAdFailedToLoad || Game.instance.VIP == 1)
                {
                    holder.transform.Find("BottomPanel/RewardsPanel/ManagerDescription").gameObject.SetActive(false);
                    holder.transform.Find(xPath + "/Text").GetComponent<Text>().text = Translation.GetText("continue");
                    if (Game.isDesktop)
                        holder.transform.Find("BottomPanel/WatchVideo").gameObject.SetActive(false);
                    else
                        holder.transform.Find("BottomPanel/Panel/WatchVideo").gameObject.SetActive(false);
                }
                else
                {
                    holder.transform.Find("BottomPanel/Panel/Close/Text").GetComponent<Text>().text = Translation.GetText("no-thanks");
                    holder.transform.Find("BottomPanel/Panel/WatchVideo/Text").GetComponent<Text>().text = Translation.GetText("claim-reward");
                    // Claiming starts the rewarded video. This handler does not close the modal.
                    holder.transform.Find("BottomPanel/Panel/WatchVideo").GetComponent<Button>().onClick.AddListener(delegate { AdsController.Instance.ShowRewardVideo(); });
                }
            }
        }

        /// <summary>
        /// Shows the cross-promotion modal, whose play button opens an external promotion link.
        /// </summary>
        public void showCrossPromotionModal()
        {
            GameObject modalContent = null;
            modalContent = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalContent, "CrossPromotionModal", "Modals");
            // The holder is used without a null check, unlike the other show methods.
            GameObject holder = DisplayModal(modalContent, String.Empty);
            holder.transform.Find("BottomPanel/BuyButton/Text").GetComponent<Text>().text = Translation.GetText("play");
            holder.transform.Find("BottomPanel/BuyButton").GetComponent<Button>().onClick.AddListener(delegate { Application.OpenURL("http://promo.example/1s0"); });
        }



        /// <summary>
        /// Coroutine that waits delay seconds of scaled time and then calls CloseModal. It must be
        /// started with StartCoroutine to run.
        /// </summary>
        public IEnumerator closeModalAfterTime(GameObject modal, float delay)
        {
            yield return new WaitForSeconds(delay);
            CloseModal();
        }

        /// <summary>
        /// Shows the opposition scout report and lets its PreviewNextMatchModal component draw the
        /// preview for oppID with the given parameters.
        /// </summary>
        public void ShowNextMatchPreviewModal(short oppID, object[] Params)
        {

            GameObject modalContent = null;
            var path = Game.isDesktop ? "Modals/Opposition_Report_Modal_Desktop" : "Modals/Opposition_Report_Modal";
            modalContent = Resources.Load<GameObject>(path);

            var modal = DisplayModal(modalContent, Translation.GetText("scout-report"));

            if (Game.isDesktop)
            {
                RectTransform rect = GameObject.Find("ModalPanel(Clone)/Opposition_Report_Modal_Desktop(Clone)").GetComponent<RectTransform>();
            }
            // The loaded prefab must carry a PreviewNextMatchModal component, because the returned
            // modal is used without a null check.
            modal.GetComponent<PreviewNextMatchModal>().DrawNextMatchPreview(oppID, Params);
        }

        /// <summary>
        /// Loads the player's Facebook friends through the Graph API, logging in first if needed.
        /// Both paths also fetch the user's own picture before requesting friends.
        /// </summary>
        private void GetFacebookFriends()
        {
            Debug.Log("GetFacebookFriends()");
            if (FacebookManager.IsLoggedIn() == false)
            {
                // After a login, the SDK's initialised and logged-in state is checked again before
                // any Graph call is made.
                FacebookManager.FacebookLogin(delegate (bool loginSuccess, object loginResult)
                {
                    if (loginSuccess)
                    {
                        if (Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
                        {
                            GetUserFacebookPicture();
                            FB.API("/me/friends?fields=id,picture,name", HttpMethod.GET, FacebookFriendsCallback);
                        }
                    }
                });

            }
            else
            {
                GetUserFacebookPicture();
                FB.API("/me/friends?fields=id,picture,name", HttpMethod.GET, FacebookFriendsCallback);
            }
        }

        /// <summary>
        /// Reads each friend's id, name and picture URL from the Graph result into the facebookName
        /// and facebookImageUrl maps and the facebookIDs list. It then passes the raw data array,
        /// serialised as JSON, to GetFacebookLeaderboard.
        /// </summary>
        void FacebookFriendsCallback(IGraphResult result)
        {
            Debug.Log("88--8-8-8-8-8-8 - FacebookFriendsCallback data: ");
            var friends = result.ResultDictionary;
            List<object> dataToDictionary = (List<object>)friends["data"];
            foreach (object dictionaryEntry in dataToDictionary)
            {
                // Each entry is expected to hold id, name and picture.data.url. A missing key or a
                // different shape throws at these casts or lookups.
                Dictionary<string, object> k = (Dictionary<string, object>)dictionaryEntry;
                string facebookId = k["id"].ToString();
                Dictionary<string, object> picture = (Dictionary<string, object>)k["picture"];
                Dictionary<string, object> data = (Dictionary<string, object>)picture["data"];

                facebookName[facebookId] = (string)k["name"];
                string imageUrl = data["url"].ToString();
                facebookImageUrl[facebookId] = imageUrl;

                // The ID is appended to the list for every call, so repeated callbacks add the
                // same friend again. The maps just overwrite the existing entry.
                facebookIDs.Add(facebookId);
            }

            // The raw JSON is parsed a second time so that the data array can be handed on as a
            // JSON string rather than as dictionaries.
            JSONNode N = JSON.Parse(result.RawResult);
            var children = N["data"];
            string response = children.ToString();
            GetFacebookLeaderboard(response);
        }

        /// <summary>
        /// Builds a cache file name from the Facebook ID plus the last eight characters of the URL.
        /// For example, ID "123" and a URL ending "abcd.jpg" give "123abcd.jpg". A URL shorter than
        /// eight characters makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetFacebookImageName(string facebookID, string url)
        {
            return facebookID + url.Substring(url.Length - 8);
        }
    }
}
