// The shop through the host: store purchases end unpaid, and credit spends go through only within the balance
// that the server stand-in keeps.
using System.Linq;
using Example;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : EngineTest
    {
        const string Shop = "GameCanvas/shopScreen/";
        const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

        static void OpenShopTab(string tab)
        {
            if (Host.Shown(Modal)) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            Click("OverlayCanvas/SideBar/Menu/Panel/Shop");
            Click("OverlayCanvas/SideBar/ShopTabs/" + tab);
        }

        [Fact]
        public void CreditPackPurchaseEndsUnpaid()
        {
            StartCareer();
            OpenShopTab("Credits");
            Assert.Contains(Shop + "Credits/Credits2/Amount  \"1,325\"\n", Host.Show());

            // The store declines: the confirm modal closes and no credits come.
            Click(Shop + "Credits/Credits2/BuyBtn");
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Assert.False(Host.Shown(Modal));
            Assert.Equal(0, cyberio.Game.instance.SMCredits);

            // A purchase that the store completes goes to the server, which verifies none: the game says so.
            string receipt = "{\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"purchaseToken\\\\\\\":\\\\\\\"token-1\\\\\\\"}\\\"}\"}";
            UnityEngine.EngineHost.Run(() => UnityPurchasing.CompletePurchaseForTest("cyberio_credits_2", receipt, "order-1"));
            Host.Wait(1f);
            Assert.Contains("GameCanvas/Toast/Text  \"Your purchase could not be verified.\"\n", Host.Show());
            Assert.Equal(0, cyberio.Game.instance.SMCredits);
            Assert.Equal("0", Host.Show().Split('\n').First(l => l.StartsWith("OverlayCanvas/BottomBar/CurrencyBar/SMCredits/CoinAmount")).Split('"')[1]);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ClubPointsAreBoughtOnlyWithinTheBalance()
        {
            // The operator gives the customer 200 credits; the new career's account data brings them.
            EditServerState(state => state["Customers"][0]["Credits"] = 200);
            StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            for (int i = 0; i < 50 && game.SMCredits != 200; i++) Host.Wait(0.1f);
            Assert.Equal(200, game.SMCredits);
            int points = game.ClubPoints;

            // 275 credits is more than the balance: refused, nothing spent.
            OpenShopTab("Points");
            Click(Shop + "Points/Points2/BuyBtn");
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Assert.Contains(Modal + "ConfirmModal(Clone)/BottomPanel/ModalText  \"You do not have enough credits.\"\n", Host.Show());
            Assert.Equal(200, game.SMCredits);
            Assert.Equal(points, game.ClubPoints);
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/CancelBtn");

            // 125 credits for one club point goes through and the server's balance drops.
            Click(Shop + "Points/Points1/BuyBtn");
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Assert.Equal(75, game.SMCredits);
            Assert.Equal(points + 1, game.ClubPoints);
            Assert.Contains("OverlayCanvas/BottomBar/CurrencyBar/SMCredits/CoinAmount  \"75\"\n", Host.Show());

            // Now the server refuses 125 more, though a stale balance in the game would allow it.
            game.SaveSMCreditValue(200);
            Click(Shop + "Points/Points1/BuyBtn");
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Assert.Contains(Modal + "ConfirmModal(Clone)/BottomPanel/ModalText  \"You do not have enough credits.\"\n", Host.Show());
            Assert.Equal(points + 1, game.ClubPoints);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void SpotlightPlayerIsSignedForCreditsFromTheBalance()
        {
            EditServerState(state => state["Customers"][0]["Credits"] = 2000);
            short clubID = StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            for (int i = 0; i < 50 && game.SMCredits != 2000; i++) Host.Wait(0.1f);
            OpenShopTab("Spotlight");
            string shown = Host.Show();
            string name = Line(shown, Shop + "Spotlight/Player1/Name");
            int cost = int.Parse(Line(shown, Shop + "Spotlight/Player1/Cost").Split(' ')[0].Replace(",", ""));
            int playerID = game.g_playerclub.Keys.First(p => cyberio.Player.GetName(p, false) == name && cyberio.Player.GetClubID(p) != clubID);

            // Buy asks to confirm; he joins the squad at once and the server's balance pays.
            Click(Shop + "Spotlight/Player1/BuyBtn");
            Click(Modal + "ConfirmModal(Clone)/BottomPanel/ConfirmBtn");
            Assert.Equal(clubID, cyberio.Player.GetClubID(playerID));
            Assert.Contains(playerID, cyberio.Club.GetPlayers(clubID));
            Assert.Equal(2000 - cost, game.SMCredits);
            Assert.DoesNotContain(Shop + "Spotlight/Player1/Name  \"" + name + "\"", Host.Show());
            Assert.Empty(Host.Errors);
        }

        // The free pack's reward is the club's even when the modal is closed before the server answers: credits,
        // a club point or cash, whichever the server rolls. A few packs, for the roll.
        [Fact]
        public void FreePackRewardComesWhenItsModalIsClosedFirst()
        {
            StartCareer();
            cyberio.Game game = cyberio.Game.instance;
            cyberio.ManagedClub club = game.ManagedClub[game.g_currUser];
            if (Host.Shown(Modal)) Click(Modal + "LimitedTimeShopOffer(Clone)/TopPanel/CloseBtn");
            for (int i = 0; i < 6; i++)
            {
                if (i > 0)
                {
                    EditServerState(state => state["Customers"][0]["FreePackDate"] = 0);
                    game.freePackDate = 0;
                    Host.Wait(10f);
                }
                int credits = game.SMCredits, points = game.ClubPoints;
                double balance = club.Balance;
                Assert.Null(Host.Click("GameCanvas/overviewScreen/Rewards/Slots/FreePack"));
                UnityEngine.EngineHost.Run(() => cyberio.ModalController.Instance().CloseAllModals());
                Host.Wait(1f);
                Assert.False(Host.Shown(Modal));
                Assert.True(game.SMCredits > credits || game.ClubPoints > points || club.Balance > balance, "no reward in pack " + i);
            }
            Assert.Empty(Host.Errors);
        }

        static string Line(string shown, string path)
        {
            return shown.Split('\n').First(l => l.StartsWith(path + "  ")).Split('"')[1];
        }
    }
}
