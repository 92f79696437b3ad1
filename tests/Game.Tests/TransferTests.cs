// Transfers: the managed club's bids, its own players' sales and the computer clubs' market, run day by day through
// Transfers.Process as Game.Continue runs it at hour 9, on a career started through ClubPickerScreen.PickClub.
using System;
using System.Collections.Generic;
using System.Linq;
using cyberio;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TransferTests : EngineTest
    {
        static cyberio.Game G { get { return cyberio.Game.instance; } }

        // The next day at hour 9, and its transfers as Game.Continue runs them then.
        static void NextDay()
        {
            G.CurrentDate = G.CurrentDate.Date.AddDays(1).AddHours(9);
            Transfers.Process();
            Staff.ProcessTransfers();
        }

        // The weakest player of another club of the managed club's league.
        static int RivalPlayer(short clubID)
        {
            short rival = G.g_LeagueData[Club.GetLeagueDataId(clubID)].ClubIDs.First(c => c != clubID);
            return Club.GetPlayers(rival).OrderBy(p => Player.GetRatingQuick(p)).First();
        }

        // The contract a manager offers: twice the wages the player would earn at the club, for three years.
        static void OfferContract(short clubID, int playerID)
        {
            Transfers.confirmContractOffer(playerID, 0, Player.GetWages(playerID, clubID) * 2, 0, 3,
                Player.ConvertContractYearsToDate(3, G.CurrentDate, G.g_ClubData[clubID].LeagueID), 0, 0);
        }

        // The Continue on show (the top bar's, or a draw's or match screen's), as a player clicks it, until done.
        static readonly string[] ContinueBtns = { "OverlayCanvas/TopBar/ContinueBtn", "GameCanvas/cupDrawScreen/ContinueBtn", "GameCanvas/matchPreviewScreen/ContinueBtn", "GameCanvas/matchReportScreen/TopPanel/ContinueBtn" };
        static void ContinueUntil(Func<bool> done)
        {
            for (int n = 0; n < 40 && !done(); n++)
            {
                string button = ContinueBtns.FirstOrDefault(Host.Shown);
                if (button == null && Host.Shown("OverlayCanvas/ModalPanel(Clone)")) { EngineHost.Run(() => ModalController.Instance().CloseAllModals()); Host.Wait(1f); continue; }
                Assert.True(button != null, Host.Show());
                Click(button);
                for (int i = 0; i < 60 && Host.Shown(button) && !EngineHost.Find(button).GetComponent<UnityEngine.UI.Button>().interactable; i++) Host.Wait(0.5f);
            }
            Assert.True(done());
        }

        [Fact]
        public void BidIsAnsweredOnALaterDayAndThePlayerJoinsAfterHisContract()
        {
            short clubID = StartCareer();
            G.ManagedClub[G.g_currUser].MatchdayType = 0;
            int target = RivalPlayer(clubID);
            short seller = Player.GetClubID(target);
            double budget = G.ManagedClub[0].TransferBudget;
            int fee = Player.GetValue(target, true, G.CurrentDate) * 2;

            Assert.True(Transfers.placeTransferBid(clubID, target, fee));
            TransferBid bid = Transfers.GetTransferBid(clubID, target);
            Assert.Equal(BIDSTATUS.NONE, bid.processed);
            DateTime placed = G.CurrentDate;

            // Continue: the selling club accepts on a later day and the player's contract is to be agreed.
            ContinueUntil(() => bid.processed != BIDSTATUS.NONE);
            Assert.True(G.CurrentDate.Date > placed.Date);
            Assert.Equal(BIDSTATUS.PENDING, bid.processed);
            Assert.Contains(G.ManagedClub[0].messages, m => m.Type == MessageType.MESSAGE_TRANSFER_PLAYER_ACCEPT
                && m.Text == Club.GetName(seller) + " accepted the bid of " + Helpers.GetValueText(fee, true) + " for " + Player.GetName(target) + ".");
            Assert.Equal(seller, Player.GetClubID(target));

            // The window is open: he signs the contract on a later day and joins, and the fee is paid. No club has gone
            // bankrupt.
            Assert.False(Transfers.outsideTransferWindow((short)G.ManagedClub[0].AssociationID));
            Assert.DoesNotContain(G.ManagedClub[0].messages, m => m.Type == MessageType.MESSAGE_CLUB_WENT_BANKRUPT);
            OfferContract(clubID, target);
            ContinueUntil(() => Player.GetClubID(target) != seller);
            Assert.Empty(Host.Errors);
            Assert.Equal(clubID, Player.GetClubID(target));
            Assert.DoesNotContain(target, Club.GetPlayers(seller));
            Assert.Equal(budget - fee, G.ManagedClub[0].TransferBudget);
            Transfer transfer = G.g_transferhistory.Last(t => t.PlayersIn[0] == target);
            Assert.Equal(seller, transfer.ClubIDOld);
            Assert.Equal(fee, transfer.Amount);
        }

        [Fact]
        public void LowBidIsTurnedDownInWords()
        {
            short clubID = StartCareer();
            int target = RivalPlayer(clubID);
            short seller = Player.GetClubID(target);
            int fee = Player.GetValue(target, true, G.CurrentDate) / 4;

            // A quarter of his value: the selling club turns it down, and the inbox row says so with the names and the fee.
            Assert.True(Transfers.placeTransferBid(clubID, target, fee));
            NextDay();
            Message turnedDown = G.ManagedClub[0].messages.Single(m => m.Type == 202);
            Assert.StartsWith(Club.GetName(seller) + " turned down the bid of " + Helpers.GetValueText(fee, true) + " from " + Club.GetName(clubID) + " for " + Player.GetName(target) + ".", turnedDown.Text);
            Assert.DoesNotContain(G.ManagedClub[0].messages, m => m.Text.StartsWith("msg-"));
        }

        [Fact]
        public void BidAboveTheBudgetIsRefusedAtTheContract()
        {
            short clubID = StartCareer();
            int target = RivalPlayer(clubID);
            short seller = Player.GetClubID(target);
            double budget = G.ManagedClub[0].TransferBudget;

            // The selling club takes the fee; the contract is refused for want of budget (Transfers.managedClubBalanceSufficient).
            Assert.True(Transfers.placeTransferBid(clubID, target, (float)budget + 1000));
            NextDay();
            TransferBid bid = Transfers.GetTransferBid(clubID, target);
            Assert.Equal(BIDSTATUS.PENDING, bid.processed);
            OfferContract(clubID, target);
            NextDay();
            Assert.Equal(16, bid.processed);
            Assert.Contains(G.ManagedClub[0].messages, m => m.Type == 230 && (int)m.Params[1] == target);
            Assert.Equal(seller, Player.GetClubID(target));
            Assert.Equal(budget, G.ManagedClub[0].TransferBudget);
        }

        [Fact]
        public void LoanBidBringsThePlayerInUntilTheLoanEnds()
        {
            short clubID = StartCareer();
            int target = RivalPlayer(clubID);
            short parent = Player.GetClubID(target);

            Assert.True(Transfers.placeLoanBid(clubID, target, 0, 6));
            Assert.Equal(parent, Player.GetClubID(target));
            NextDay();
            Assert.Equal(clubID, Player.GetClubID(target));
            Assert.True(PlayerData.GetOnLoan(target));
            Assert.Equal(parent, Transfers.GetLoanPlayerParentClubID(target));
            Transfer loan = G.g_transferhistory.Last(t => t.PlayersIn[0] == target);
            Assert.Equal(TRANSFERTYPE.LOAN, loan.Amount);
            Assert.True(loan.LoanEndDate > G.CurrentDate);
            Assert.Contains(G.ManagedClub[0].messages, m => m.Type == 231 && (int)m.Params[0] == target);
        }

        [Fact]
        public void ANewContractRenewsInPlaceAndTheLoanTermsOpenTheContractTab()
        {
            short clubID = StartCareer();
            const string Profile = "OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/";
            int own = Club.GetPlayers(clubID).OrderBy(p => Player.GetWages(p, clubID)).First();

            // A new contract offered from his profile, at the wages he asks: the next day it is renewed in place, in words.
            EngineHost.Run(() => ModalController.Instance().ShowPlayerProfileModal(own));
            Host.Wait(1f);
            Click(Profile + "BottomPanel/Container/ActionButtons/OfferNewContract");
            Click(Profile + "BottomPanel/Container/ContractContent/NegotiateContract/TransferOptions/ConfirmBtn");
            NextDay();
            Assert.Equal(clubID, Player.GetClubID(own));
            Assert.Equal(Player.GetName(own) + " has signed a new contract with " + Club.GetName(clubID) + " until " + Player.GetContractExpiryDate(own).ToString("d MMM yyyy") + ".", G.ManagedClub[0].messages.Last().Text);

            // A computer club accepts a loan bid (Transfers.acceptLoanBid): the terms message's button opens his contract tab.
            int loaned = RivalPlayer(clubID);
            Assert.True(Transfers.placeLoanBid(clubID, loaned, 0, 6));
            Transfers.acceptLoanBid(Transfers.GetLoanBid(clubID, loaned));
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            Click("OverlayCanvas/TopBar/Home");
            Click("GameCanvas/overviewScreen/InboxContainer/ScrollView/Content/Message" + G.ManagedClub[0].messages.FindIndex(m => m.Type == 208));
            Click("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/BottomPanel/Message/ActionBtn");
            Assert.Equal(Player.GetName(loaned), EngineHost.Find(Profile + "TopPanel/Player Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(Host.Shown(Profile + "BottomPanel/Container/ContractContent/ContractInfo/Wages"));
            Assert.DoesNotContain(G.ManagedClub[0].messages, m => m.Text.StartsWith("msg-"));
        }

        [Fact]
        public void ListedPlayerDrawsABidAndLeavesWhenItIsAccepted()
        {
            short clubID = StartCareer();
            // A club of 24 draws no bids (Transfers.managedClubCanReceiveBid): a loan makes it 25.
            Assert.True(Transfers.placeLoanBid(clubID, RivalPlayer(clubID), 0, 6));
            NextDay();
            int listed = Club.GetPlayers(clubID).OrderBy(p => Player.GetRatingQuick(p)).Skip(12).First();
            Assert.True(Transfers.AddToTransferList(listed));
            // A listed player draws a bid on a daily roll of one in seven (Transfers.processManagedClubTransferListedPlayers),
            // and some careers roll none in 30 days: the game's generator is reseeded so the days' rolls don't depend on
            // the career's seed.
            G.Random.SetSeed(1);
            double balance = G.ManagedClub[0].Balance;

            TransferBid bid = null;
            for (int day = 0; day < 30 && bid == null; day++)
            {
                NextDay();
                bid = Transfers.instance.transferBids.FirstOrDefault(b => b.clubidto == clubID && b.playerid == listed && b.processed == BIDSTATUS.NONE);
            }
            Assert.NotNull(bid);
            Assert.Contains(G.ManagedClub[0].messages, m => m.Type == 203 && (int)m.Params[1] == listed);

            // The manager answers from the bid's message: its button opens his profile at the contract tab.
            int message = G.ManagedClub[0].messages.FindIndex(m => m.Type == 203 && (int)m.Params[1] == listed);
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            Click("OverlayCanvas/TopBar/Home");
            Click("GameCanvas/overviewScreen/InboxContainer/ScrollView/Content/Message" + message);
            Click("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/BottomPanel/Message/ActionBtn");
            Click("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/BottomPanel/Container/ContractContent/TransferBid/RespondOptions/AcceptBtn");
            Assert.Equal(BIDSTATUS.PENDING, bid.processed);
            NextDay();
            Assert.Empty(Host.Errors);
            Assert.Equal(bid.clubidfrom, Player.GetClubID(listed));
            Assert.DoesNotContain(listed, Club.GetPlayers(clubID));
            Assert.DoesNotContain(listed, Transfers.instance.transferList);
            Assert.Equal(balance + bid.amount, G.ManagedClub[0].Balance);
        }

        [Fact]
        public void FreeAgentSignsAndContinueGoesOn()
        {
            short clubID = StartCareer();
            G.ManagedClub[G.g_currUser].MatchdayType = 0;
            int agent = G.g_PlayerData.Keys.First(p => PlayerData.PlayerExists(p) && !PlayerData.GetRetired(p) && Player.GetClubID(p) == Club.NOCLUB && Player.GetAge(p) < 37);

            // He signs on a later day; his signing brings the press's question, and Continue goes on past it.
            OfferContract(clubID, agent);
            ContinueUntil(() => Player.GetClubID(agent) == clubID);
            DateTime signed = G.CurrentDate.Date;
            ContinueUntil(() => G.CurrentDate.Date > signed && Host.Shown("OverlayCanvas/TopBar/Home"));
            Assert.Empty(Host.Errors);
            Assert.Contains(agent, Club.GetPlayers(clubID));
            int question = G.ManagedClub[0].messages.FindIndex(m => m.Type == RandomEvent.MEDIA_QUESTION_MESSAGE + (int)RandomEvent.QuestionType.NewSigning
                && m.Text == "The press ask about the signing of " + Player.GetName(agent) + " by " + Club.GetName(clubID) + " on a free transfer.");
            Assert.True(question >= 0);

            // The manager answers it from the inbox: it leaves, counted among the season's questions answered.
            Click("OverlayCanvas/TopBar/Home");
            Click("GameCanvas/overviewScreen/InboxContainer/ScrollView/Content/Message" + question);
            Click("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/BottomPanel/Message/ActionBtn");
            Assert.DoesNotContain(G.ManagedClub[0].messages, m => m.Type == RandomEvent.MEDIA_QUESTION_MESSAGE + (int)RandomEvent.QuestionType.NewSigning);
            Assert.Equal(1, G.ManagedProfile.CareerHistory[clubID].seasonHistory[G.g_season.SeasonID].mediaQuestionsAnswered);
        }

        [Fact]
        public void LoanBidForALoanListedPlayerIsAcceptedFromTheInbox()
        {
            short clubID = StartCareer();
            // A club of 24 draws no bids (Transfers.managedClubCanReceiveBid): a loan makes it 25.
            Assert.True(Transfers.placeLoanBid(clubID, RivalPlayer(clubID), 0, 6));
            NextDay();
            int listed = Club.GetPlayers(clubID).OrderBy(p => Player.GetRatingQuick(p)).Skip(4).First();
            Assert.True(Transfers.AddToLoanList(listed));

            LoanBid bid = null;
            for (int day = 0; day < 30 && bid == null; day++)
            {
                NextDay();
                bid = Transfers.instance.loanBids.FirstOrDefault(b => b.clubidto == clubID && b.playerid == listed && b.processed == BIDSTATUS.NONE);
            }
            Assert.NotNull(bid);

            // The bid's message (233) has its answer's button, to the contract tab, where it is accepted.
            int message = G.ManagedClub[0].messages.FindIndex(m => m.Type == 233 && (int)m.Params[1] == listed);
            EngineHost.Run(() => ModalController.Instance().CloseAllModals());
            Click("OverlayCanvas/TopBar/Home");
            Click("GameCanvas/overviewScreen/InboxContainer/ScrollView/Content/Message" + message);
            Click("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/BottomPanel/Message/ActionBtn");
            Click("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/BottomPanel/Container/ContractContent/TransferBid/RespondOptions/AcceptBtn");
            NextDay();
            Assert.Empty(Host.Errors);
            Assert.Equal(bid.clubidfrom, Player.GetClubID(listed));
            Assert.True(PlayerData.GetOnLoan(listed));
            Assert.Equal(clubID, Transfers.GetLoanPlayerParentClubID(listed));
        }

        [Fact]
        public void ComputerClubsBuyAndSellOverAWindow()
        {
            short clubID = StartCareer();
            short assoc = (short)G.ManagedClub[0].AssociationID;
            int first = G.g_transferhistory.Count;
            DateTime end = Transfers.getCurrentTransferWindowEndDate(assoc);
            while (G.CurrentDate < end) NextDay();

            // Fees paid between two computer clubs, each player now in his buyer's squad.
            List<Transfer> sales = G.g_transferhistory.Skip(first).Where(t => t.ClubIDOld != 0 && t.ClubIDNew != 0
                && t.ClubIDOld != clubID && t.ClubIDNew != clubID && t.Amount > 0).ToList();
            Assert.NotEmpty(sales);
            foreach (Transfer sale in sales.Where(t => G.g_transferhistory.Last(h => h.PlayersIn[0] == t.PlayersIn[0]) == t))
            {
                Assert.Equal(sale.ClubIDNew, Player.GetClubID(sale.PlayersIn[0]));
                Assert.Contains(sale.PlayersIn[0], Club.GetPlayers(sale.ClubIDNew));
                Assert.DoesNotContain(sale.PlayersIn[0], Club.GetPlayers(sale.ClubIDOld));
            }
            Assert.True(Transfers.outsideTransferWindow(assoc));
        }
    }
}
