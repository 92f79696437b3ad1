/*
 * Sells in-app store products and spends in-game SMCredits. A store purchase reaches
 * VerifyWithServerInAppProduct from ShopPurchaseManager, and the server's verdict leads to
 * GivePurchasedProduct. Credit-priced items (club points, cash injections, facility reset) post a
 * "sync" request, and its callback applies the balance the server sends back. Every server call
 * goes through AjaxRequest.Post with a callback, so the pending item's source object, product
 * name, cost and amount wait in static fields between the request and its reply. Each grant
 * updates the managed club, refreshes the top and bottom bars and saves the current slot.
 * Initialise or GetShopPrices must run before PurchaseInAppProduct on non-China builds, because
 * those are where the purchase manager is created.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/* controller class for shop, in-app purchases and credits purchase stuff */
namespace cyberio
{
    public class Shop : MonoBehaviour
    {
        /// <summary>
        /// Created by Initialise, or lazily by GetShopPrices; PurchaseInAppProduct on non-China
        /// builds calls into it without a null check.
        /// </summary>
        private static ShopPurchaseManager shopPurchaseManager;

        /// <summary>
        /// Name of the pending club-points or cash-injection request, read back by the matching
        /// callback to label analytics events.
        /// </summary>
        public static string buyClubPointsProductName = string.Empty;
        public static string buyCashInjectionProductName = string.Empty;

        /// <summary>
        /// Button of the last store purchase started; GivePurchasedProduct passes it to the grant
        /// methods when the verified reply arrives later.
        /// </summary>
        public static GameObject buttonSource;
        /// <summary>
        /// Set by GiveClubPoints before posting; updateClubPoints animates tokens from whatever it
        /// holds, also when reached through GiveBundle.
        /// </summary>
        public static GameObject giveClubPointsSource;
        public static int buyClubPointsCost;
        public static int buyClubPointsAmount;
        /// <summary>
        /// Set by GiveCashInjection before posting; updateCashInjection animates cash from whatever
        /// it holds, also when reached through GiveBundle.
        /// </summary>
        public static GameObject giveCashInjectionSource;
        public static int buyCashInjectionCost;
        public static double buyCashInjectionAmount;

        public static void Initialise()
        {
            shopPurchaseManager = new ShopPurchaseManager();
        }

        /// <summary>
        /// Maps product id to localized price string; the dictionary stays empty until the store
        /// reports initialisation, so a freshly built manager returns nothing.
        /// </summary>
        public static Dictionary<string, string> GetShopPrices()
        {
            if (shopPurchaseManager != null)
            {
                return shopPurchaseManager.GetShopPrices();
            }
            else
            {
                shopPurchaseManager = new ShopPurchaseManager();
                return shopPurchaseManager.GetShopPrices();
            }
        }

		// if not china build just calls fuction on purchasemanager of that product
		public static void PurchaseInAppProduct(string id, GameObject source)
		{
			// China builds hand the id to WanCMSPaymentInitAndroid and never touch the purchase
			// manager.
			if (Game.instance.IsChinaBuild)
			{
				Game.instance.WanCMSPaymentInitAndroid(id);
			}
			else
            {
                shopPurchaseManager.PurchaseInAppProduct(id);
            }
			// Stored after the purchase starts, but the grant only happens later through
			// ProcessPurchase and server verification, so it is in place by then.
			buttonSource = source;
		}

        /// <summary>
        /// Asks the server for purchases recorded against this platform id, user and save slot that
        /// still need granting; StartPaymentErrorCheckCallback handles the reply.
        /// </summary>
        public static void CheckAndUpdatePaymentError(string customerID, string platformUser)
        {
            AjaxRequest request = new AjaxRequest();
            Dictionary<string, string> postData = new Dictionary<string, string>();

            postData.Add("action", "checkPaymentError");
            postData.Add("platformid", customerID);
            postData.Add("platformuser", platformUser);
            postData.Add("saveslot", Save.currentSlot.ToString());

            request.Post(postData, StartPaymentErrorCheckCallback);
        }

        /// <summary>
        /// Expects a JSON array of product ids; each one is granted with error=true, so bundles add
        /// no credits, and save=false, so there is no save per item.
        /// </summary>
        public static void StartPaymentErrorCheckCallback(WWW response)
        {
            JSONNode node = JSON.Parse(response.text);

            if (node != null)
            {
                for (int i = 0; i < node.Count; i++)
                {
                    GivePurchasedProduct(node[i].Value, true, false);
                }

                // Only a reply with more than one id triggers the save and the modal; the OK
                // button is hidden and the please-wait text shows the reimbursement message
                // instead.
                if (node.Count > 1)
                {
                    Save.SaveData(Save.currentSlot, true);
                    GameObject reimbursedModal = ModalController.Instance().ShowCustomDropdownVerticalModal(Translation.GetText("message-modal-title"));
                    reimbursedModal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
                    reimbursedModal.transform.Find("BottomPanel/PleaseWaitText").gameObject.SetActive(true);
                    reimbursedModal.transform.Find("BottomPanel/PleaseWaitText").GetComponent<Text>().text = Translation.GetText("purchase-reimburse-text");
                }
            }
        }

        public static void StartPaymentErrorUpdateCallback(WWW repsonse)
        {
            //we don't respond to this callback
        }

        // in app product ref https://developer.android.com/google/play/billing/billing_reference.html#billing-response-codes
        public static void VerifyWithServerInAppProduct(Product product, string purchaseToken, string userID = null)
        {
            // The loading indicator stays up until the callback hides it; product id, token,
            // localized price, currency, order id and receipt all go to the server check.
            UI.GetInstance().ShowGenericLoading();

            AjaxRequest request = new AjaxRequest();
            Dictionary<string, string> postData = new Dictionary<string, string>();

            postData.Add("action", "buycredits");

            postData.Add("productid", product.definition.id);
            postData.Add("transactionid", purchaseToken);

            postData.Add("localprice", product.metadata.localizedPrice.ToString());
            postData.Add("currencycode", product.metadata.isoCurrencyCode);

            postData.Add("orderid", product.transactionID);

            postData.Add("receipt", product.receipt);

            // The userid field is sent only when a caller passes one; ProcessPurchase never does.
            if (userID != null)
            {
                postData.Add("userid", userID);
            }

            request.Post(postData, VerifyWithServerInAppProductCallback);
        }

        public static void VerifyWithServerInAppProductCallback(WWW response)
        {
            UI.GetInstance().HideGenericLoading();

            JSONNode node = JSON.Parse(response.text);

            // A reply without "verified" reads as false and ends in the toast below.
            bool success = node["verified"].AsBool;
            if (success)
            {
                string productId = node["productid"].Value;

                // error=false gives bundles their full credits; save=true saves after the bundle
                // grant.
                GivePurchasedProduct(productId, false, true);

                string af_currency = node["af_currency"].Value;
                string af_revenue = node["af_revenue"].Value;

                //remove the from DB
                string purchaseID = node["purchaseid"].Value;
                // An empty purchaseid means the server has no stored error record to clear.
                if (purchaseID != string.Empty && purchaseID != null)
                {
                    AjaxRequest request = new AjaxRequest();
                    Dictionary<string, string> postData = new Dictionary<string, string>();

                    postData.Add("action", "updatePaymentError");
                    postData.Add("platformid", PlayerPrefs.GetString("prefservercid"));
                    postData.Add("platformuser", PlayerPrefs.GetString("prefusername"));
                    postData.Add("purchaseid", purchaseID);

                    // The reply is handled by StartPaymentErrorCheckCallback, so any product ids
                    // it lists are granted as error grants.
                    request.Post(postData, StartPaymentErrorCheckCallback);
                }

                // The PlayerPrefs key makes the FirstPurchase events fire once per local
                // preferences store.
                if (!PlayerPrefs.HasKey("prefhasmadefirstpurchase"))
                {
                    AppsFlyerPluginWrapper.TrackEvent("FirstPurchase", "true");
                    Analytics.CustomEvent("FirstPurchase");
                    FacebookManager.CustomEvent("FirstPurchase");

                    PlayerPrefs.SetInt("prefhasmadefirstpurchase", 1);
                }

                // Currency and revenue come as strings from the server reply, not from the store's
                // Product metadata.
                Dictionary<string, string> afParameters = new Dictionary<string, string>();
                afParameters.Add(AFInAppEvents.CONTENT_ID, productId);
                afParameters.Add(AFInAppEvents.CURRENCY, af_currency);
                afParameters.Add(AFInAppEvents.REVENUE, af_revenue);
                AppsFlyerPluginWrapper.TrackRichEvent(AFInAppEvents.PURCHASE, afParameters);

                var uAParameters = new Dictionary<string, object>();
                uAParameters.Add("Type", productId);
                uAParameters.Add("CurrencyCode", af_currency);
                uAParameters.Add("Revenue", af_revenue);
                Analytics.CustomEvent("Purchase", uAParameters);
            }
            else
            {
                Helpers.ShowToast(Translation.GetText("purchase-could-not-be-verified") + ".");
            }
        }

        // when purchased product verified give database result to the clients account
        public static void GivePurchasedProduct(string productID, bool error = false, bool save = true)
        {
            // Unknown ids match no case and do nothing. The error and save flags only change
            // bundle grants; the plain credit packs, the VIP product and the tickets or passes
            // ignore both.
            switch (productID)
            {
                case "cyberio_vip":
                    Game.instance.AddVIP(buttonSource);
                    break;
                case "cyberio_bundle_1":
                    // Example: with error=true, cyberio_bundle_1 gives 0 credits, the cash amount
                    // and 2 club points.
                    GiveBundle(error ? 0 : 250, Game.instance.GetCashAmount(220000000), 2, buttonSource, save);
                    break;
                case "cyberio_credits_1_0":
                    GiveBundle(error ? 0 : 2750, Game.instance.GetCashAmount(460000000), 5, buttonSource, save);
                    // Grants the same contents as cyberio_bundle_2, then also updates the shop
                    // offer date.
                    ModalController.Instance().updateShopOfferDateAfterPurchase();
                    break;
                case "cyberio_bundle_2":
                    GiveBundle(error ? 0 : 2750, Game.instance.GetCashAmount(460000000), 5, buttonSource, save);
                    break;
                case "cyberio_bundle_3":
                    GiveBundle(error ? 0 : 6000, Game.instance.GetCashAmount(1000000000), 50, buttonSource, save);
                    break;
                case "cyberio_bundle_4":
                    GiveBundle(error ? 0 : 13000, Game.instance.GetCashAmount(3000000000), 100, buttonSource, save);
                    break;
                case "cyberio_credits_1":
                    Game.instance.AddSMCredits(250, buttonSource);
                    break;
                case "cyberio_credits_2":
                    Game.instance.AddSMCredits(1325, buttonSource);
                    break;
                case "cyberio_credits_3":
                    Game.instance.AddSMCredits(2750, buttonSource);
                    break;
                case "cyberio_credits_4":
                    Game.instance.AddSMCredits(6000, buttonSource);
                    break;
                case "cyberio_credits_5":
                    Game.instance.AddSMCredits(13000, buttonSource);
                    break;
                case "cyberio_credits_6":
                    Game.instance.AddSMCredits(22500, buttonSource);
                    break;
                case "sm_int_entry_fee":
                    // A missing key reads as 0, so the first ticket purchase stores 1.
                    int currentTickets = PlayerPrefs.GetInt("prefnumintertickets");
                    PlayerPrefs.SetInt("prefnumintertickets", currentTickets + 1);
                    ModalController.Instance().CloseAllModals();
                    break;
                case "sm_int_7_day_pass":
                case "sm_int_30_day_pass":
                    // Only the 30-day id gets 30; both pass ids share the expiry logic below.
                    int days = productID == "sm_int_30_day_pass" ? 30 : 7;

                    string lastRenewalData = PlayerPrefs.GetString("prefinterpassexpire");

                    DateTime renewalDateTime = DateTime.MinValue;

                    // This sentinel string marks a user who has never bought a pass, so the expiry
                    // is simply now plus the pass days.
                    if (lastRenewalData == "0000-00-00 00:00:00")
                    {
                        // first ever buy for this user, so don't add days to the DB timestamp
                        renewalDateTime = System.DateTime.Now.AddDays((double)days);
                        // The MM/dd/yyyy HH:mm:ss form written here is what DateTime.Parse reads
                        // back on the next purchase.
                        PlayerPrefs.SetString("prefinterpassexpire", renewalDateTime.ToString("MM/dd/yyyy HH:mm:ss"));
                    }
                    else
                    {
                        // not their first buy, but if within last month - add to it, if longer than a month ago, then just set the end date to number of days

                        renewalDateTime = DateTime.Parse(lastRenewalData);

                        // Example: a pass expiring in 10 days plus a 7-day pass expires 17 days
                        // from now; one that expired yesterday gets exactly 7 days from now.
                        if (renewalDateTime < DateTime.Now)
                        {
                            // renewal was in the past, just create a new date
                            renewalDateTime = DateTime.Now.AddDays((double)days);
                            PlayerPrefs.SetString("prefinterpassexpire", renewalDateTime.ToString("MM/dd/yyyy HH:mm:ss"));
                        }
                        else
                        {
                            // add days to the ending date that is in the future
                            renewalDateTime = renewalDateTime.AddDays((double)days);
                            PlayerPrefs.SetString("prefinterpassexpire", renewalDateTime.ToString("MM/dd/yyyy HH:mm:ss"));
                        }
                    }

                    ModalController.Instance().CloseAllModals();
                    break;
                case "smc_fb_bundle_1":
                    // Always 0 credits whatever the error flag, and save keeps its default of
                    // true.
                    GiveBundle(0, Game.instance.GetCashAmount(84000000), 2, buttonSource);
                    break;
            }
            }

        // get a team rating first 15 averaged
        // calcs multiplier ((thisRating+7)/100) ^ 15
        // returns the amount of cash rounded to the nearest 250k
        public static float GetCashAmount(int cashAmount)
        {
            int tacticFormationID = Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.inst.formationid;

            Team thisTeam = new Team();
            thisTeam.clubid = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            // The average is truncated to an int before use; for example, 72.9 becomes 72.
            int thisRating = (int)AverageTeamRatingForShopPrices();
            // Example: cashAmount 220,000,000 and rating 73 give 0.8^15 ≈ 0.03518, about
            // 7,740,568, then 30.96 steps of 250k round to 31, returning 7,750,000.
            float ans = cashAmount * Mathf.Pow((7 + thisRating) / 100f, 15);
            // Math.Round uses banker's rounding, so an exact half step goes to the even multiple
            // of 250k.
            var i = Math.Round(ans / 250000d);
            ans = (float)(i * 250000);

            // Example: rating 50 gives 0.57^15 ≈ 0.000218, about 48k, which rounds to 0 and is
            // lifted to the 500,000 floor.
            if ((double)ans < 5*Math.Pow(10,5)) ans = (float)(5 * Math.Pow(10, 5));// no go below 500k

            return (float)ans;
        }

        public static void UseCoinsProduct(string action, int id)
        {
            // The int overloads only convert the id and forward to the string versions.
            UseCoinsProduct(action, id.ToString());
        }

        /// <summary>
        /// Both coin-product paths end in Helpers.NotImplemented.
        /// </summary>
        public static void UseCoinsProduct(string action, string id)
        {
            // game now has no coins, we have smcredits
            Helpers.NotImplemented();
        }

        public static void UseCoinsProductFire(string action, int id)
        {
            UseCoinsProductFire(action, id.ToString());
        }

        public static bool UseCoinsProductFire(string action, string id)
        {
            // game now has no coins, we have SMCredits
            Helpers.NotImplemented();
            // Returns true whatever happens.
            return true;
        }

        // functions specific to other projects

        public static void DownloadShopItem(int product)
        {
            Helpers.NotImplemented();
        }

        public static void ShopItemDraw()
        {
            Helpers.NotImplemented();
        }

        public static void GiveClubPoints(int clubPoints, int creditsToTake, GameObject source)
        {
            string productName = string.Empty;

            // The cost must exactly match one of six tiers; any other value leaves the name empty,
            // and the request is refused with the not-enough-credits modal.
            switch (creditsToTake)
            {
                case 125:
                    productName = "clubpoints1";
                    break;
                case 275:
                    productName = "clubpoints2";
                    break;
                case 500:
                    productName = "clubpoints3";
                    break;
                case 875:
                    productName = "clubpoints4";
                    break;
                case 1875:
                    productName = "clubpoints5";
                    break;
                case 2500:
                    productName = "clubpoints6";
                    break;
            }

            // This local balance check only decides whether to ask; the server reply decides
            // success.
            if ((Game.instance.SMCredits - creditsToTake) >= 0 && productName.Length > 0)
            {
                // Kept in statics for the callback; a second request before the reply replaces
                // them.
                giveClubPointsSource = source;
                buyClubPointsProductName = productName;
                buyClubPointsCost = creditsToTake;
                buyClubPointsAmount = clubPoints;

                UI.GetInstance().ShowGenericLoading();

                AjaxRequest request = new AjaxRequest();
                Dictionary<string, string> postData = new Dictionary<string, string>();

                postData.Add("action", "sync");
                postData.Add("productname", productName);
                postData.Add("credits", creditsToTake.ToString());
                postData.Add("points", clubPoints.ToString());
                postData.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());

                request.Post(postData, GiveClubPointsCallback);
            }
            else
            {
                ShowNotEnoughCreditsModal();
            }
        }

        public static void GiveClubPointsCallback(WWW response)
        {
            UI.GetInstance().HideGenericLoading();

            JSONNode node = JSON.Parse(response.text);

            // Any reply without success=true, including a server refusal, shows the
            // not-enough-credits modal.
            bool success = node["success"].AsBool;
            if (success)
            {
                AppsFlyerPluginWrapper.TrackRichEvent("InGamePurchase", new Dictionary<string, string>() { { "Type", buyClubPointsProductName }, { "Amount", buyClubPointsCost.ToString() } });
                Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object>() { { "Type", buyClubPointsProductName }, { "Amount", buyClubPointsCost } });
                FacebookManager.CustomEvent("InGamePurchase", new Dictionary<string, object>() { { "Type", buyClubPointsProductName }, { "Amount", buyClubPointsCost } });

                // The server's balance and its echoed points are used, not the values the client
                // sent.
                updateClubPoints(node["balance"].AsInt, node["posted"]["points"].AsInt);
            }
            else
            {
                ShowNotEnoughCreditsModal();
            }
        }

        public static void updateClubPoints(int balance, int points)
        {
            // The server balance overwrites the stored credits; nothing is subtracted locally.
            Game.instance.SaveSMCreditValue(balance);

            Game.instance.AddClubPoints(points);

            UI.GetInstance().UpdateTopBar();
            UI.GetInstance().updateBottomBar();

            // Saves on every call, so GiveBundle saves at least once even with save=false.
            Save.SaveData(Save.currentSlot, true);

            if (giveClubPointsSource != null)
            {
                UI.GetInstance().DrawTokensFlying(giveClubPointsSource);
            }
        }

        public static void ShowNotEnoughCreditsModal()
        {
            // Confirming switches to the Credits tab of the shop screen and closes all modals.
            ModalController.Instance().ShowConfirmModal(Translation.GetText("not-enough-credits"), Translation.GetText("not-enough-credits"), delegate {
                UI.GetInstance().ChangeScreen((int)GameScreens.SHOP, ShopScreen.ScreenTypes.Credits);
                ModalController.Instance().CloseAllModals();
            }, Translation.GetText("go-to-shop"));
        }

        public static void GiveBundle(int credits, double cash, int clubPoints, GameObject source, bool save = true)
        {
            // Credits are added first, so the SMCredits passed on to both updates already include
            // them, and SaveSMCreditValue stores that total.
            Game.instance.AddSMCredits(credits, source);
            updateCashInjection(Game.instance.SMCredits, cash);
            updateClubPoints(Game.instance.SMCredits, clubPoints);

            // An extra save on top of the ones inside both update methods.
            if (save)
            {
                Save.SaveData(Save.currentSlot, true);
            }
        }

        public static void GiveCashInjection(double amount, GameObject source, int creditsToTake)
        {
            // A zero or negative cost does nothing at all, not even the modal.
            if (creditsToTake > 0)
            {
                string productName = string.Empty;

                // As with club points, only these six costs are accepted.
                switch (creditsToTake)
                {
                    case 250:
                        productName = "cashinjection1";
                        break;
                    case 500:
                        productName = "cashinjection2";
                        break;
                    case 1250:
                        productName = "cashinjection3";
                        break;
                    case 2500:
                        productName = "cashinjection4";
                        break;
                    case 5000:
                        productName = "cashinjection5";
                        break;
                    case 12500:
                        productName = "cashinjection6";
                        break;
                }

                if ((Game.instance.SMCredits - creditsToTake) >= 0 && productName.Length > 0)
                {
                    giveCashInjectionSource = source;
                    buyCashInjectionProductName = productName;
                    buyCashInjectionCost = creditsToTake;
                    buyCashInjectionAmount = amount;

                    UI.GetInstance().ShowGenericLoading();

                    AjaxRequest request = new AjaxRequest();
                    Dictionary<string, string> postData = new Dictionary<string, string>();

                    postData.Add("action", "sync");
                    postData.Add("productname", productName);
                    postData.Add("credits", creditsToTake.ToString());
                    postData.Add("amount", amount.ToString());
                    postData.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());

                    request.Post(postData, GiveCashInjectionCallback);
                }
                else
                {
                    ShowNotEnoughCreditsModal();
                }
            }
        }

        public static void GiveCashInjectionCallback(WWW response)
        {
            UI.GetInstance().HideGenericLoading();

            JSONNode node = JSON.Parse(response.text);

            bool success = node["success"].AsBool;
            if (success)
            {
                AppsFlyerPluginWrapper.TrackRichEvent("InGamePurchase", new Dictionary<string, string>() { { "Type", buyCashInjectionProductName }, { "Amount", buyCashInjectionCost.ToString() } });
                Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object>() { { "Type", buyCashInjectionProductName }, { "Amount", buyCashInjectionCost } });
                FacebookManager.CustomEvent("InGamePurchase", new Dictionary<string, object>() { { "Type", buyCashInjectionProductName }, { "Amount", buyCashInjectionCost } });

                // The cash added is the amount the server echoes back, not the locally stored
                // request amount.
                updateCashInjection(node["balance"].AsInt, node["posted"]["amount"].AsDouble);
            }
            else
            {
                ShowNotEnoughCreditsModal();
            }
        }

        public static void updateCashInjection(int balance, double amount)
        {
            // The same amount is added to the transfer budget, the balance and the current balance
            // sheet's CashInjection before budgets are recalculated from them.
            Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget += amount;
            Game.instance.ManagedClub[Game.instance.g_currUser].Balance += amount;
            Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet[Game.instance.ManagedClub[Game.instance.g_currUser].CurrentBalanceSheet].CashInjection += amount;
            ManagedClub.RecalculateBudgets(Game.instance.ManagedClub[Game.instance.g_currUser]);

            Game.instance.SaveSMCreditValue(balance);

            UI.GetInstance().UpdateTopBar();
            UI.GetInstance().updateBottomBar();

            Save.SaveData(Save.currentSlot, true);

            if (giveCashInjectionSource != null)
            {
                UI.GetInstance().DrawCashFlying(giveCashInjectionSource);
            }
            
        }

        /// <summary>
        /// Ratings for ManagedClub[0]'s players, sorted highest first, averaged over the top
        /// numPlayers. With fewer players all are averaged, and an empty squad makes Average throw
        /// InvalidOperationException.
        /// </summary>
        public static double AverageTeamRatingForShopPrices(int numPlayers = 15)
        {
            List<int> allPlayers = new List<int>();
            List<int> ratings = new List<int>();

            allPlayers = ClubPlayer.GetPlayers(Game.instance.ManagedClub[0].ClubID).ToList();

            for (int i = 0; i < allPlayers.Count; i++)
            {
                int rating = Player.GetRating(allPlayers[i]);
                ratings.Add(rating);
            }

            // highest ratings first, then take the top ones
            ratings.Sort();
            ratings.Reverse();

            // Example: ratings 80, 75, 70 with numPlayers 2 give (80+75)/2 = 77.5.
            return ratings.Take(numPlayers).Average();
        }

        public static void ResetFacilities()
        {
            // Below 500 credits nothing happens and no modal is shown.
            if (Game.instance.SMCredits >= 500)
            {
                UI.GetInstance().ShowGenericLoading();

				AjaxRequest request = new AjaxRequest();
                Dictionary<string, string> postData = new Dictionary<string, string>();

                postData.Add("action", "sync");
                postData.Add("productname", "resetfacilities");
                postData.Add("credits", "500");
                postData.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());

                request.Post(postData, ResetFacilitiesCallback);
                
				// The grass cut resets right after posting, without waiting for the server's
				// reply.
				Stadium.yourGrassCut = 0;
				PlayerPrefs.SetInt("GrassCutType" + Save.currentSlot, 0);
            }
        }

        public static void ResetFacilitiesCallback(WWW response)
        {
            UI.GetInstance().HideGenericLoading();

            JSONNode node = JSON.Parse(response.text);

            // On failure only the loading indicator is hidden.
            bool success = node["success"].AsBool;
            if (success)
            {
                AppsFlyerPluginWrapper.TrackRichEvent("InGamePurchase", new Dictionary<string, string>() { { "Type", "resetfacilities" }, { "Amount", ((short)500).ToString() } });
                Analytics.CustomEvent("InGamePurchase", new Dictionary<string, object>() { { "Type", "resetfacilities" }, { "Amount", ((short)500) } });
                FacebookManager.CustomEvent("InGamePurchase", new Dictionary<string, object>() { { "Type", "resetfacilities" }, { "Amount", ((short)500) } });

                int balance = node["balance"].AsInt;

                // The server's remaining balance replaces the local credit count.
                Game.instance.SaveSMCreditValue(balance);

                // Facilities, scouts and training are reset before the facilities screen is
                // created if needed, redrawn and shown.
                Facilities.ResetFacilities();
                Scouting.ResetScouts(false);
                Training.ResetTraining();

                ModalController.Instance().CloseAllModals();

                UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)GameScreens.BUY_FACILITIES);
                UI.GetInstance().faciltiiesOverviewScreen.DrawFacilitiesOverviewScreen();
                UI.GetInstance().UpdateTopBar();
                UI.GetInstance().updateBottomBar();

                UI.GetInstance().ChangeScreen((int)GameScreens.BUY_FACILITIES);

                Save.SaveData(Save.currentSlot, true);
            }
        }

    }
}
