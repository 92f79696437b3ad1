using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The shop (screen 8): one panel a tab. Store products (bundles, credits, VIP) go through
    /// ModalController.ShowConfirmModalToConfirmShopPurchase to Shop.PurchaseInAppProduct; cash and club
    /// points are paid in credits through Shop.GiveCashInjection and Shop.GiveClubPoints, which the server
    /// takes from the balance it keeps. The front page holds VIP and the free pack.
    /// </summary>
    public class ShopScreen : MonoBehaviour
    {
        /// <summary>
        /// The value is also the index of the tab in the shop side bar (UI.ScreenSpecifics), so
        /// the order is that of the ShopTabs (UI.SetupNavBar); Bundles is 0.
        /// </summary>
        public enum ScreenTypes
        {
            Bundles,
            Cash,
            Front,
            Points,
            Credits,
            Spotlight
        }

        // What each product gives, as Shop.GivePurchasedProduct gives it.
        static readonly string[] bundleIDs = { "cyberio_bundle_1", "cyberio_bundle_2", "cyberio_bundle_3", "cyberio_bundle_4" };
        static readonly int[] bundleCredits = { 250, 2750, 6000, 13000 };
        static readonly long[] bundleCash = { 220000000, 460000000, 1000000000, 3000000000 };
        static readonly int[] bundleClubPoints = { 2, 5, 50, 100 };
        static readonly string[] creditIDs = { "cyberio_credits_1", "cyberio_credits_2", "cyberio_credits_3", "cyberio_credits_4", "cyberio_credits_5", "cyberio_credits_6" };
        static readonly int[] creditAmounts = { 250, 1325, 2750, 6000, 13000, 22500 };

        // The credit prices that Shop.GiveCashInjection and Shop.GiveClubPoints know, with what each buys.
        static readonly int[] cashCosts = { 250, 500, 1250, 2500, 5000, 12500 };
        static readonly long[] cashAmounts = { 100000000, 220000000, 460000000, 1000000000, 2000000000, 3000000000 };
        static readonly int[] clubPointCosts = { 125, 275, 500, 875, 1875, 2500 };
        static readonly int[] clubPointAmounts = { 1, 2, 4, 8, 18, 25 };

        public void DrawShopScreen(ScreenTypes screenType)
        {
            foreach (ScreenTypes type in Enum.GetValues(typeof(ScreenTypes)))
            {
                transform.Find(type.ToString()).gameObject.SetActive(type == screenType);
            }
            Transform panel = transform.Find(screenType.ToString());
            Dictionary<string, string> prices = Shop.GetShopPrices();

            switch (screenType)
            {
                case ScreenTypes.Bundles:
                    for (int i = 0; i < bundleIDs.Length; i++)
                    {
                        Transform item = panel.Find("Bundle" + (i + 1));
                        item.Find("Credits").GetComponent<Text>().text = string.Format("{0:#,###0}", bundleCredits[i]);
                        item.Find("Cash").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.GetCashAmount(bundleCash[i]), true);
                        item.Find("ClubPoints").GetComponent<Text>().text = ClubPointsText(bundleClubPoints[i]);
                        DrawStoreProduct(item, bundleIDs[i], prices, 0);
                    }
                    break;
                case ScreenTypes.Credits:
                    for (int i = 0; i < creditIDs.Length; i++)
                    {
                        Transform item = panel.Find("Credits" + (i + 1));
                        item.Find("Amount").GetComponent<Text>().text = string.Format("{0:#,###0}", creditAmounts[i]);
                        DrawStoreProduct(item, creditIDs[i], prices, 0);
                    }
                    break;
                case ScreenTypes.Cash:
                    for (int i = 0; i < cashCosts.Length; i++)
                    {
                        Transform item = panel.Find("Cash" + (i + 1));
                        double amount = Game.instance.GetCashAmount(cashAmounts[i]);
                        short cost = (short)cashCosts[i];
                        item.Find("Amount").GetComponent<Text>().text = Helpers.GetValueText(amount, true);
                        Button buy = DrawCreditPrice(item, cost);
                        buy.onClick.AddListener(() => ModalController.ShowConfirmModalToConfirmShopPurchase(amount, buy.gameObject, cost));
                    }
                    break;
                case ScreenTypes.Points:
                    for (int i = 0; i < clubPointCosts.Length; i++)
                    {
                        Transform item = panel.Find("Points" + (i + 1));
                        int points = clubPointAmounts[i];
                        int cost = clubPointCosts[i];
                        item.Find("Amount").GetComponent<Text>().text = ClubPointsText(points);
                        Button buy = DrawCreditPrice(item, cost);
                        buy.onClick.AddListener(() => ModalController.ShowConfirmModalToConfirmShopPurchase(points, cost, buy.gameObject));
                    }
                    break;
                case ScreenTypes.Front:
                    // The limited-time offer (showLimitedTimeOffer's Buy leads here) while it lasts: the second
                    // bundle's contents as cyberio_credits_1_0.
                    Transform offer = panel.Find("SpecialOffer");
                    offer.gameObject.SetActive(Game.CanHaveSpecialOffer());
                    if (Game.CanHaveSpecialOffer())
                    {
                        offer.Find("Credits").GetComponent<Text>().text = string.Format("{0:#,###0}", bundleCredits[1]);
                        offer.Find("Cash").GetComponent<Text>().text = Helpers.GetValueText(Game.instance.GetCashAmount(bundleCash[1]), true);
                        offer.Find("ClubPoints").GetComponent<Text>().text = ClubPointsText(bundleClubPoints[1]);
                        DrawStoreProduct(offer, "cyberio_credits_1_0", prices, 0);
                    }

                    // VIP is bought once; the free pack opens from here as from the overview's rewards.
                    Transform vip = panel.Find("VIP");
                    vip.gameObject.SetActive(Game.instance.VIP == 0);
                    if (Game.instance.VIP == 0)
                    {
                        DrawStoreProduct(vip, "cyberio_vip", prices, 3);
                    }
                    Button freePack = panel.Find("FreePack").GetComponent<Button>();
                    freePack.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("free-bonus");
                    freePack.onClick.RemoveAllListeners();
                    freePack.onClick.AddListener(() => ModalController.Instance().ShowFreeBonusModal());
                    break;
                case ScreenTypes.Spotlight:
                    // Players to sign outright for credits (Player.SignPlayer), each at his shop value's credits.
                    List<int> players = SpotlightPlayers();
                    for (int i = 0; i < SPOTLIGHT_PLAYERS; i++)
                    {
                        Transform item = panel.Find("Player" + (i + 1));
                        item.gameObject.SetActive(i < players.Count);
                        if (i >= players.Count)
                        {
                            continue;
                        }
                        int playerID = players[i];
                        int value = Player.GetValueForShop(playerID, Game.instance.CurrentDate);
                        item.Find("Name").GetComponent<Text>().text = Player.GetName(playerID, false);
                        item.Find("Position").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
                        item.Find("Rating").GetComponent<Text>().text = Player.GetRating(playerID).ToString();
                        item.Find("Club").GetComponent<Text>().text = Club.GetName(Player.GetClubID(playerID));
                        item.Find("Value").GetComponent<Text>().text = Helpers.GetValueText(value, true);
                        Button buy = DrawCreditPrice(item, Player.GetCreditPlayerValue(value));
                        buy.onClick.AddListener(() => Player.SignPlayer(playerID, Player.GetClubID(playerID), false));
                    }
                    break;
            }
        }

        const int SPOTLIGHT_PLAYERS = 4;

        // The spotlight: players of other clubs, not out on loan, better than the managed club's squad (its
        // rating for shop prices), drawn with the seed kept in PlayerPrefs "spotlightseed"; a new career sets it
        // to 0 (ManagedClub.Init), and the first visit then draws a new one.
        static List<int> SpotlightPlayers()
        {
            int seed = PlayerPrefs.GetInt("spotlightseed", 0);
            if (seed == 0)
            {
                seed = new System.Random().Next(1, int.MaxValue);
                PlayerPrefs.SetInt("spotlightseed", seed);
            }
            short clubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            double squadRating = Shop.AverageTeamRatingForShopPrices();
            List<int> candidates = Game.instance.g_playerclub
                .Where(kv => kv.Value != Club.NOCLUB && kv.Value != clubID && !PlayerData.GetOnLoan(kv.Key) && Player.GetRating(kv.Key) > squadRating)
                .Select(kv => kv.Key).OrderBy(p => p).ToList();
            System.Random random = new System.Random(seed);
            return candidates.OrderBy(p => random.Next()).Take(SPOTLIGHT_PLAYERS).ToList();
        }

        static string ClubPointsText(int points)
        {
            return Translation.TemplateReplace(Translation.GetText("number-of-club-points"), new Dictionary<string, string>() { { "Number", points.ToString() } });
        }

        // A store product: its price as the store gives it, and Buy asks to confirm the purchase.
        static void DrawStoreProduct(Transform item, string productID, Dictionary<string, string> prices, int purchaseType)
        {
            string price;
            item.Find("Price").GetComponent<Text>().text = prices.TryGetValue(productID, out price) ? price : string.Empty;
            Button buy = item.Find("BuyBtn").GetComponent<Button>();
            buy.onClick.RemoveAllListeners();
            buy.onClick.AddListener(() => ModalController.ShowConfirmModalToConfirmShopPurchase(productID, buy.gameObject, purchaseType));
        }

        // A product paid in credits: its price, and its Buy button cleared for the caller's listener.
        static Button DrawCreditPrice(Transform item, int credits)
        {
            item.Find("Cost").GetComponent<Text>().text = string.Format("{0:#,###0}", credits) + " " + Translation.GetText("upgrades-sm-credits");
            Button buy = item.Find("BuyBtn").GetComponent<Button>();
            buy.onClick.RemoveAllListeners();
            return buy;
        }
    }
}
