using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The Contract tab of the player profile (PlayerProfileScreen): the offer the managed club
    /// makes for the player (a transfer bid, a loan bid, a contract) or its answer to a bid for
    /// one of its own players. Amounts are set on MoneyValueEditor wheels; the offer goes to
    /// Transfers, which answers on the following days.
    /// </summary>
    public class PlayerProfileContractScreen : MonoBehaviour
    {
        public enum OfferTypes
        {
            Contract,
            Transfer,
            Loan,
            Respond
        }

        public GameObject signPlayerBtn;
        public GameObject cashInjectionBtn;

        int playerID;
        bool ownPlayer;
        OfferTypes offerType;
        byte contractYears = 3;
        short loanMonths = 6;

        GameObject transferOptions;
        GameObject loanOptions;
        GameObject respondOptions;
        GameObject negotiateContract;
        MoneyValueEditor transferFee;
        MoneyValueEditor loanFee;
        MoneyValueEditor wages;
        MoneyValueEditor signingFee;

        public void Init(bool ownPlayer, int playerID)
        {
            this.ownPlayer = ownPlayer;
            this.playerID = playerID;
            transferOptions = transform.Find("TransferBid/TransferOptions").gameObject;
            loanOptions = transform.Find("TransferBid/LoanOptions").gameObject;
            respondOptions = transform.Find("TransferBid/RespondOptions").gameObject;
            negotiateContract = transform.Find("NegotiateContract").gameObject;

            transferFee = InitEditor(transferOptions.transform.Find("MoneyValueEditor"));
            loanFee = InitEditor(loanOptions.transform.Find("MoneyValueEditor"));
            wages = InitEditor(negotiateContract.transform.Find("TransferOptions/WagesEditor"));
            signingFee = InitEditor(negotiateContract.transform.Find("TransferOptions/SigningOnFeeEditor"));

            SetButton(transferOptions.transform.Find("ConfirmBtn"), ConfirmTransferBid);
            SetButton(transferOptions.transform.Find("WithdrawBtn"), WithdrawTransferBid);
            SetButton(loanOptions.transform.Find("ConfirmBtn"), ConfirmLoanBid);
            SetButton(loanOptions.transform.Find("WithdrawBtn"), WithdrawTransferBid);
            SetButton(loanOptions.transform.Find("Duration/Inc"), () => { loanMonths = (short)Math.Min(12, loanMonths + 1); DrawDurations(); });
            SetButton(loanOptions.transform.Find("Duration/Dec"), () => { loanMonths = (short)Math.Max(1, loanMonths - 1); DrawDurations(); });
            SetButton(respondOptions.transform.Find("AcceptBtn"), AcceptBid);
            SetButton(respondOptions.transform.Find("RejectBtn"), RejectBid);
            respondOptions.transform.Find("AcceptBtn/Text").GetComponent<Text>().text = Translation.GetText("accept-offer");
            respondOptions.transform.Find("RejectBtn/Text").GetComponent<Text>().text = Translation.GetText("reject-offer");
            SetButton(negotiateContract.transform.Find("TransferOptions/ConfirmBtn"), ConfirmContractOffer);
            SetButton(negotiateContract.transform.Find("TransferOptions/Duration/Inc"), () => { contractYears = (byte)Math.Min(5, contractYears + 1); RefreshContractWageDemandsPanel(); });
            SetButton(negotiateContract.transform.Find("TransferOptions/Duration/Dec"), () => { contractYears = (byte)Math.Max(1, contractYears - 1); RefreshContractWageDemandsPanel(); });
        }

        static MoneyValueEditor InitEditor(Transform editorTransform)
        {
            MoneyValueEditor editor = editorTransform.GetComponent<MoneyValueEditor>();
            editor.Init();
            return editor;
        }

        static void SetButton(Transform button, UnityEngine.Events.UnityAction action)
        {
            Button btn = button.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(action);
        }

        /// <summary>
        /// The player's contract as it stands, and the offer panel of the bid in hand: the answer
        /// to a bid for him, the contract talks of an accepted bid, else none until an action
        /// button asks for one (ChangeOfferType).
        /// </summary>
        public void DrawContent(int playerID)
        {
            this.playerID = playerID;
            transform.Find("ContractInfo/Wages").GetComponent<Text>().text = Translation.GetText("wages") + " " + Helpers.GetValueText(Player.GetWages(playerID, Player.GetClubID(playerID)), true);
            DateTime expiry = Player.GetContractExpiryDate(playerID);
            transform.Find("ContractInfo/ContractExpiry").GetComponent<Text>().text = Translation.GetText("contract-expiry") + " " + (expiry == DateTime.MinValue ? "-" : expiry.ToShortDateString());

            transferOptions.SetActive(false);
            loanOptions.SetActive(false);
            respondOptions.SetActive(false);
            negotiateContract.SetActive(false);
            short managedClubID = Game.GetCurrentUserClubID();
            int bidIndex = Transfers.getUnprocessedBidIndex(playerID, managedClubID);
            if (ownPlayer && (IncomingBid() != null || IncomingLoanBid() != null))
            {
                ChangeOfferType(OfferTypes.Respond);
            }
            else if (!ownPlayer && bidIndex != -1 && Transfers.instance.transferBids[bidIndex].processed == BIDSTATUS.PENDING && Transfers.instance.transferBids[bidIndex].contract == null)
            {
                ChangeOfferType(OfferTypes.Contract);
            }
        }

        public void ChangeOfferType(OfferTypes offerType)
        {
            this.offerType = offerType;
            // The tab shows with its offer (the action buttons switch to it before or after this),
            // and its wheels are drawn on an active tab.
            gameObject.SetActive(true);
            transferOptions.SetActive(offerType == OfferTypes.Transfer);
            loanOptions.SetActive(offerType == OfferTypes.Loan);
            respondOptions.SetActive(offerType == OfferTypes.Respond);
            negotiateContract.SetActive(offerType == OfferTypes.Contract);
            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            int value = Player.GetValue(playerID, false, Game.instance.CurrentDate);
            switch (offerType)
            {
                case OfferTypes.Transfer:
                    // The bid starts at the player's value, held against the transfer budget.
                    transferOptions.transform.Find("Summary/PlayerValue").GetComponent<Text>().text = Helpers.GetValueText(value, true);
                    transferOptions.transform.Find("Summary/Balance").GetComponent<Text>().text = Helpers.GetValueText(managedClub.TransferBudget, true);
                    transferFee.SetValue(value, managedClub.TransferBudget);
                    transferOptions.transform.Find("WithdrawBtn").gameObject.SetActive(Transfers.getUnprocessedBidIndex(playerID, managedClub.ClubID) != -1);
                    break;
                case OfferTypes.Loan:
                    loanFee.SetValue(0, managedClub.TransferBudget);
                    loanOptions.transform.Find("WithdrawBtn").gameObject.SetActive(Transfers.HasMadeLoanBid(managedClub.ClubID, playerID));
                    DrawDurations();
                    break;
                case OfferTypes.Respond:
                    TransferBid bid = IncomingBid();
                    LoanBid loanBid = IncomingLoanBid();
                    respondOptions.transform.Find("OfferValue").GetComponent<Text>().text = bid != null ? Club.GetName(bid.clubidfrom) + " " + Helpers.GetValueText(bid.amount, true)
                        : loanBid != null ? Club.GetName(loanBid.clubidfrom) + " " + Helpers.GetValueText(loanBid.monthlyfee, true) : string.Empty;
                    respondOptions.transform.Find("PlayerValue").GetComponent<Text>().text = Helpers.GetValueText(value, true);
                    break;
                case OfferTypes.Contract:
                    RefreshContractWageDemandsPanel();
                    break;
            }
        }

        void DrawDurations()
        {
            loanOptions.transform.Find("Duration/Text").GetComponent<Text>().text = loanMonths.ToString();
        }

        /// <summary>
        /// A player who will not talk: one on the transfer black list, or one already leaving.
        /// </summary>
        public bool CanOfferNewContract()
        {
            return !Transfers.playerIsTransferBanned(playerID) && Transfers.getPendingTransfer(playerID, Game.instance.CurrentDate) == null;
        }

        /// <summary>
        /// The contract talks: the wages the player asks for the years chosen, the offer starting
        /// there, and the wage budget left for it.
        /// </summary>
        public void RefreshContractWageDemandsPanel()
        {
            // The budgets modal calls this on every move of its slider, for a transfer bid too: only
            // contract talks have this panel on show.
            if (offerType != OfferTypes.Contract)
            {
                return;
            }
            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            int demand = Transfers.getPlayerWageDemands(playerID, managedClub.ClubID, Game.instance.CurrentDate, contractYears);
            Transform options = negotiateContract.transform.Find("TransferOptions");
            options.Find("Duration/Text").GetComponent<Text>().text = Translation.GetText("num-years").Replace("{Number}", contractYears.ToString());
            options.Find("WageDemands").GetComponent<Text>().text = Helpers.GetValueText(demand, true);
            options.Find("WageBudget").GetComponent<Text>().text = Helpers.GetValueText(managedClub.WageBudget / 52 - Club.GetWages(managedClub.ClubID), true);
            wages.SetValue(demand, managedClub.WageBudget / 52);
            signingFee.SetValue(0, managedClub.TransferBudget);
        }

        void ConfirmTransferBid()
        {
            // A bid the transfer budget cannot cover is not made: the budgets modal offers to
            // move money from wages to transfers.
            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            double amount = transferFee.GetNewValue();
            if (amount > managedClub.TransferBudget)
            {
                ModalController.Instance().ShowBudgetModal(true, amount, 0, amount, this);
                return;
            }
            if (Transfers.placeTransferBid(managedClub.ClubID, playerID, (float)amount))
            {
                Helpers.ShowToast(Translation.GetText("transfer-bid") + ": " + Helpers.GetValueText(amount, true));
                transferOptions.SetActive(false);
                ModalController.Instance().playerProfileScreen.RefreshActionTabButtons();
            }
        }

        void ConfirmLoanBid()
        {
            short managedClubID = Game.GetCurrentUserClubID();
            if (Transfers.placeLoanBid(managedClubID, playerID, (int)loanFee.GetNewValue(), loanMonths))
            {
                Helpers.ShowToast(Translation.GetText("make-loan-bid") + ": " + Player.GetName(playerID, false));
                loanOptions.SetActive(false);
                ModalController.Instance().playerProfileScreen.RefreshActionTabButtons();
            }
        }

        void ConfirmContractOffer()
        {
            // Wages beyond the wage budget are not offered: the budgets modal offers to move
            // money from transfers to wages.
            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            int weeklyWages = (int)wages.GetNewValue();
            int fee = (int)signingFee.GetNewValue();
            if (managedClub.WageBudget / 52 < Club.GetWages(managedClub.ClubID) + weeklyWages)
            {
                TransferBid bid = Transfers.GetTransferBid(managedClub.ClubID, playerID);
                ModalController.Instance().ShowBudgetModal(false, weeklyWages, fee, bid == null ? 0 : bid.amount, this);
                return;
            }
            DateTime expiry = Player.ConvertContractYearsToDate(contractYears, Game.instance.CurrentDate, Game.instance.g_ClubData[managedClub.ClubID].LeagueID);
            Transfers.confirmContractOffer(playerID, 0, weeklyWages, fee, contractYears, expiry, 0, 0);
            // A new contract for one of the club's own players is renewed in place: the bid of -5
            // (Transfers.acceptContractOffer; the profile's WithdrawContract withdraws it).
            if (ownPlayer)
                Transfers.instance.transferBids[Transfers.getUnprocessedBidIndex(playerID, managedClub.ClubID)].amount = -5;
            Helpers.ShowToast(Translation.GetText("offer-contract") + ": " + Player.GetName(playerID, false));
            negotiateContract.SetActive(false);
            ModalController.Instance().playerProfileScreen.HideOfferContractBtn();
        }

        /// <summary>
        /// The open bid of another club for this player of the managed club.
        /// </summary>
        TransferBid IncomingBid()
        {
            short managedClubID = Game.GetCurrentUserClubID();
            return Transfers.GetInstance().transferBids.Find(b => b.playerid == playerID && b.clubidto == managedClubID && b.processed == BIDSTATUS.NONE);
        }

        /// <summary>
        /// The open loan bid of another club for this player of the managed club.
        /// </summary>
        LoanBid IncomingLoanBid()
        {
            short managedClubID = Game.GetCurrentUserClubID();
            return Transfers.GetInstance().loanBids.Find(b => b.playerid == playerID && b.clubidto == managedClubID && b.processed == BIDSTATUS.NONE);
        }

        void AcceptBid()
        {
            TransferBid bid = IncomingBid();
            LoanBid loanBid = IncomingLoanBid();
            if (bid != null)
            {
                Transfers.acceptTransferBid(bid);
                respondOptions.SetActive(false);
            }
            else if (loanBid != null)
            {
                Transfers.acceptLoanBid(loanBid);
                respondOptions.SetActive(false);
            }
        }

        void RejectBid()
        {
            TransferBid bid = IncomingBid();
            LoanBid loanBid = IncomingLoanBid();
            if (bid != null)
            {
                // Refused by the manager, as an unanswered bid is when it lapses (reason 14).
                Transfers.rejectTransferBid(bid, 14);
                respondOptions.SetActive(false);
            }
            else if (loanBid != null)
            {
                Transfers.rejectLoanBid(loanBid);
                respondOptions.SetActive(false);
            }
        }

        public void WithdrawNewContract()
        {
            Transfers.withdrawTransferBid(playerID, WithdrawType.STANDARDBID);
            ModalController.Instance().playerProfileScreen.RefreshActionTabButtons();
        }

        public void WithdrawTransferBid()
        {
            short managedClubID = Game.GetCurrentUserClubID();
            if (Transfers.HasMadeLoanBid(managedClubID, playerID))
            {
                Transfers.withdrawLoanBid(playerID, WithdrawType.STANDARDBID);
            }
            else
            {
                Transfers.withdrawTransferBid(playerID, WithdrawType.STANDARDBID);
            }
            transferOptions.SetActive(false);
            loanOptions.SetActive(false);
            Helpers.ShowToast(Translation.GetText("withdraw-bid"));
            ModalController.Instance().playerProfileScreen.RefreshActionTabButtons();
        }

        public void TerminateLoan()
        {
            if (Transfers.TerminatePlayerLoan(playerID))
            {
                Helpers.ShowToast(Translation.GetText("terminate-loan") + ": " + Player.GetName(playerID, false));
                ModalController.Instance().CloseModal();
            }
        }
    }
}
