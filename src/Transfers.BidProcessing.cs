/*
 * Runs the daily transfer cycle. It picks the players who want a move to a bigger club, opens and
 * closes each association's transfer window, applies pending transfers whose date has passed, and
 * moves transfer and loan bids through numeric processed states. A bid advances across several
 * calls, so an accepted bid is usually carried out on a later day: state 3 only becomes 4, and 4
 * is acted on in a later pass. Shared state lives on the Transfers singleton (bid lists, pending
 * transfers, the processed-until date) and on Game.instance data. Random draws that must repeat
 * use a temporary seed, and the previous seed is set back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio {
    public partial class Transfers {
        //------------------------------------------------------
        public static void setupPlayersWhoWantToMoveToBiggerClub() {
            // Rebuilds, for every club, the list of players who want to move to a bigger club. A
            // club in a chosen country or in a continental competition can get up to four names:
            // any number of players with short contracts, one defender, one non-defender and one
            // young player.
            Int16 managedclubid = Game.GetCurrentUserClubID();
            DateTime currDate = Game.instance.CurrentDate;
            int currentSeed = Game.instance.Random.GetSeed();
            // Reseeding with the game seed plus the current year makes the coin flips below repeat
            // if this runs again within the same year. The seed saved just above is set back at
            // the end of the method.
            Game.instance.Random.SetSeed(Game.instance.Seed + currDate.Year);
            List<Int16> clubsInContinentalComps = new List<Int16>();
            // Null competition entries are skipped. A club in more than one competition is simply
            // added more than once, which does not change the Contains checks below.
            foreach (ContinentalComp comp in Game.instance.g_continentalCompetitions.Values) {
                if (comp != null) { clubsInContinentalComps.AddRange(comp.clubs); }
            }
            List<Int32> chosenCountries = Game.instance.ChosenCountries;
            foreach (Int16 clubId in Game.instance.g_ClubData.Keys) {
                List<Int32> players = Club.GetPlayers(clubId);
                // Sorting highest-rated first means the single defender and single non-defender
                // chosen by the coin flips below tend to be the stronger players.
                players.Sort(CustomSort.SortByRatingQuickOnlyDesc);
                // Tracks the best under-24 candidate. Higher potential wins, and equal potential
                // falls back to the higher quick rating. With starting values of -1 and 0, the
                // first eligible young player whose potential is above 0 is taken at once.
                Int32 increasePlayerId = -1;
                byte increasePotential = 0;
                byte increaseRating = 0;
                bool bDefender = false;
                bool bForward = false;
                // The list is replaced on every run, so picks from an earlier run never carry
                // over, even for clubs that get no candidates.
                Game.instance.g_clubdata_playerswantingbigclubtransfer[clubId] = new ListInt();
                ListInt playersWantingBigClubTransfer = Game.instance.g_clubdata_playerswantingbigclubtransfer[clubId];
                // Clubs that are neither in a chosen country nor in a continental competition keep
                // the empty list created just above.
                if (chosenCountries.Contains(Club.GetAssociationID(clubId)) || clubsInContinentalComps.Contains(clubId)) {
                    for (int p = 0; p < players.Count; p++) {
                        Int32 playerId = players[p];
                        byte ratingQuick = Player.GetRatingQuick(playerId);

                        byte potential = PlayerData.GetPotential(playerId);
                        byte age = Player.GetApproxAge(playerId);
                        if (!PlayerData.GetOnLoan(playerId)) {
                            // Players on loan, or moved within the last 365 days, are never picked
                            // and are not considered as the young candidate.
                            if ((currDate - PlayerData.GetLastTransferDate(playerId)).TotalDays > 365) {
                                // Fewer than 180 days left on the contract adds the player with no
                                // random draw, and it does not use up the defender or non-defender
                                // slot.
                                if ((Player.GetContractExpiryDate(playerId) - currDate).TotalDays < 180) {
                                    playersWantingBigClubTransfer.Add(playerId);
                                } else if ((Player.GetPosition(playerId) & Constants.DefensivePosMask) != 0) {
                                    if (!bDefender && (Game.instance.Random.GetRand() % 2 == 0)) {
                                        playersWantingBigClubTransfer.Add(playerId);
                                        bDefender = true;
                                    }
                                } else if (!bForward && (Game.instance.Random.GetRand() % 2 == 0)) {
                                    playersWantingBigClubTransfer.Add(playerId);
                                    bForward = true;
                                }
                                // The young-player check runs for every eligible player, including
                                // ones already added above. The final step skips anyone already in
                                // the list.
                                if (age < 24) {
                                    if ((potential > increasePotential) || (potential == increasePotential && ratingQuick > increaseRating)) {
                                        increasePlayerId = playerId;
                                        increasePotential = potential;
                                        increaseRating = ratingQuick;
                                    }
                                }
                            }
                        }
                    }
                    // A last 50% draw adds the best young player, unless none qualified (the id is
                    // still -1) or he is already listed.
                    if ((Game.instance.Random.GetRand() % 2 == 0) && (increasePlayerId != -1) && !playersWantingBigClubTransfer.Contains(increasePlayerId)) {
                        playersWantingBigClubTransfer.Add(increasePlayerId);
                    }
                }
            }
            Game.instance.Random.SetSeed(currentSeed);
        }
        // First we need to check if transfers should be opened
        // for every country.
        //------------------------------------------------------
        private static void updateTransferWindows() {
            // For each association, an end date of DateTime.MinValue means no window is open. A
            // window opens once the stored next start date is reached and closes once its end date
            // is reached. Both branches recompute the end and next start dates; only the stored
            // current start differs: today when opening, MinValue when closing.
            DateTime currDate = Game.instance.CurrentDate;
            foreach (Int16 associationid in Game.instance.g_CountryData.Keys) {
                DateTime endDate = getCurrentTransferWindowEndDate(associationid);
                if (endDate == DateTime.MinValue) {
                    // Current date (endDate) might not have been set in previous run or we have just
                    // started a new game.
                    // We need to check the next start date to open the new transfer window.
                    // However, we do not need to care about a case where a club is suspened from buying/selling.
                    // Because they are not going to get suspended from some administrative error which would
                    // cause the loss of next window information or closing the window, while they are suspended.
                    DateTime nextStartDate = getNextTransferWindowDate(associationid);
                    // A current date at or after the next start opens the window. The end and next
                    // start are recalculated before today is stored as the current start.
                    if (currDate >= nextStartDate) {
                        g_transferWindowEndDates[associationid] = calculateCurrentTransferWindowEndDate(associationid);
                        g_transferWindowNextStartDates[associationid] = calculateNextTransferWindowDate(associationid);
                        g_transferWindowCurrentStartDates[associationid] = currDate;
                        // Open transfer window.
                    }
                } else if (currDate >= endDate) {
                    // Last day transfers have just been finished. We handle them
                    // before we calculate new end and start dates for the next
                    // transfer window.
                    // If it is a chosen country, we need to refill the queue
                    // for club finances ONLY WHEN a new transfer window begins,
                    // so that the managed league calculations are close to real
                    // ones.
                    if (Game.instance.ChosenCountries.Contains(associationid)) {
                        // Each league of this association gets a finance queue rebuilt from
                        // League.GetClubsByProfits. Its processing date is staggered by three days
                        // per league, in key order: the first league today, the second in 3 days,
                        // the third in 6 days.
                        Int32 leagueIndex = 0;
                        foreach (Int32 leagueId in Game.instance.g_LeagueData.Keys) {
                            if (Game.instance.g_LeagueData[leagueId].AssociationID == associationid) {
                                // Dictionary.Add throws on an existing key, so any older entry for
                                // the league is removed from both dictionaries first.
                                if (Game.instance.g_LeagueFinances.ContainsKey(leagueId)) {
                                    Game.instance.g_LeagueFinances.Remove(leagueId);
                                    Game.instance.g_LeagueFinanceSchedule.Remove(leagueId);
                                }
                                Game.instance.g_LeagueFinances.Add(leagueId, League.GetClubsByProfits(leagueId));
                                Game.instance.g_LeagueFinanceSchedule.Add(leagueId, currDate.AddDays(leagueIndex * 3));
                                leagueIndex++;
                            }
                        }
                    }

                    // Closing recalculates the dates for the next window and resets the current
                    // start date to MinValue.
                    g_transferWindowEndDates[associationid] = calculateCurrentTransferWindowEndDate(associationid);
                    g_transferWindowNextStartDates[associationid] = calculateNextTransferWindowDate(associationid);
                    g_transferWindowCurrentStartDates[associationid] = DateTime.MinValue;
                    // Close transfer window.
                }
            }
        }
        //------------------------------------------------------
        private static void logPendingTransfers() {
            Int32 userclubid = Game.instance.ManagedClub[0].ClubID;
            DateTime currDate = Game.instance.CurrentDate;
            foreach (DateTime transferDate in Transfers.GetInstance().g_pendingTransfers.Keys) {
                List<PendingTransfer> pendingTransfers = Transfers.GetInstance().g_pendingTransfers[transferDate].List;
                for (int k = 0; k < pendingTransfers.Count; k++) {
                    PendingTransfer pendingTransfer = pendingTransfers[k];
                    Int32 playerId = pendingTransfer.PlayersIn[0];
                    if (pendingTransfer.ClubIdNew == userclubid) {
                    }
                }
            }
        }
        /** Handles pending transfers. */
        private static void processPendingTransfers() {
            // Applies every pending transfer dated after g_pendingTransfersProcessedUntil and on
            // or before today. Paid moves into the user's club come out of the transfer budget,
            // and paid moves out of it credit the club; other moves just shift the player. Each
            // handled player is recorded with the first date he was handled on. Removal from the
            // pending store happens after the loop, because changing g_pendingTransfers while
            // enumerating its keys would break the foreach.
            Int32 userclubid = Game.instance.ManagedClub[0].ClubID;
            DateTime currDate = Game.instance.CurrentDate;
            Dictionary<Int32, DateTime> processedPlayers = new Dictionary<Int32, DateTime>();
            DateTime processedUntil = Transfers.GetInstance().g_pendingTransfersProcessedUntil;
            foreach (DateTime transferDate in Transfers.GetInstance().g_pendingTransfers.Keys) {
                // Only dates in the window after processedUntil and up to today, inclusive, are
                // handled.
                if ((transferDate <= processedUntil) ||
                    (transferDate > currDate)) {
                    continue;
                }
                List<PendingTransfer> pendingTransfers = Transfers.GetInstance().g_pendingTransfers[transferDate].List;
                // The list of clubs to refresh is replaced for each date that is handled.
                clubsToRefresh = new List<short>();
                for (int k = 0; k < pendingTransfers.Count; k++) {
                    PendingTransfer pendingTransfer = pendingTransfers[k];
                    Int32 playerId;
                    if (pendingTransfer.ClubIdNew == userclubid) {
                        Int32 club_id;
                        ManagedClub managedClub = Game.instance.ManagedClub[0];
                        // The amounts -1 and -2 are not treated as fees and go to the branch
                        // further down. Any other amount is a paid move into the user's club.
                        if ((pendingTransfer.Amount != -1) && (pendingTransfer.Amount != -2)) {
                            Int32 totalAmount = pendingTransfer.Amount;
                            Int32 signingFee = 0;
                            // The contract's signing fee is added to the fee, so the budget check
                            // below covers both.
                            if (pendingTransfer.Contract != null) {
                                signingFee = pendingTransfer.Contract.signingFee;
                                totalAmount += signingFee;
                            }
                            // The test is strictly greater than zero. For example, a 2,000,000 fee
                            // plus a 300,000 signing fee against a budget of exactly 2,300,000
                            // leaves 0 and takes the failure branch.
                            if (managedClub.TransferBudget - totalAmount > 0) {
                                for (int i = 0; i < pendingTransfer.PlayersIn.Count; i++) {
                                    playerId = pendingTransfer.PlayersIn[i];
                                    club_id = Player.GetClubID(playerId, currDate);
                                    // The move happens only if the player is still at the selling
                                    // club today. Otherwise nothing is paid, but the player is
                                    // still recorded as processed so the entry gets cleared.
                                    if (club_id == pendingTransfer.ClubIdOld) {
                                        // The fee is booked to TransfersOut here. The budget and
                                        // balance deductions happen only when a contract is
                                        // present.
                                        managedClub.BalanceSheet[managedClub.CurrentBalanceSheet].TransfersOut += pendingTransfer.Amount;
                                        if (pendingTransfer.Contract != null) {
                                            managedClub.BalanceSheet[managedClub.CurrentBalanceSheet].TransfersOut += signingFee;
                                            managedClub.TransferBudget -= (pendingTransfer.Amount + signingFee);
                                            managedClub.Balance -= (pendingTransfer.Amount + signingFee);
                                            ManagedClub.RecalculateBudgets(Game.instance.ManagedClub[Game.instance.g_currUser]);
                                        }

                                        // Before the move, the player's status entry in the user's
                                        // PlayerStatus is reset, and he starts outside the first
                                        // team and off the short list.
                                        PlayerStatusInfo.Init(managedClub.PlayerStatus, playerId, 0);
                                        Player.SetTransferDate(playerId, currDate);
                                        Player.SetFirstTeam(playerId, false);
                                        Player.RemoveFromShortList(playerId, false);
                                        removePlayerFromInProgressList(playerId);
                                        Messages.Add(228, new object[] { pendingTransfer.ClubIdNew, playerId, pendingTransfer.ClubIdOld });
                                        transferPlayer(playerId, pendingTransfer.ClubIdOld, pendingTransfer.ClubIdNew, pendingTransfer.Amount, pendingTransfer.Contract.wagespw, pendingTransfer.Contract.contractExpiry, true);
                                    }
                                    if (!processedPlayers.ContainsKey(playerId)) {
                                        processedPlayers.Add(playerId, transferDate);
                                    }
                                }

                            } else {
                                // When the budget is too small, each player still at the selling
                                // club triggers a message and no move. The entry is still marked
                                // processed, so it is not tried again.
                                for (int i = 0; i < pendingTransfer.PlayersIn.Count; i++) {
                                    playerId = pendingTransfer.PlayersIn[i];
                                    club_id = Player.GetClubID(playerId, currDate);
                                    if (club_id == pendingTransfer.ClubIdOld) {
                                        Messages.Add(229, new object[] { pendingTransfer.ClubIdNew, playerId, pendingTransfer.ClubIdOld });
                                    }
                                    if (!processedPlayers.ContainsKey(playerId)) {
                                        processedPlayers.Add(playerId, transferDate);
                                    }
                                }
                            }

                        } else {
                            // For non-fee moves into the user's club, -1 entries are only marked
                            // processed and cleared, with no move. A -2 entry moves the player,
                            // puts him on the loan list and sets OnLoan to false.
                            for (int i = 0; i < pendingTransfer.PlayersIn.Count; i++) {
                                playerId = pendingTransfer.PlayersIn[i];
                                if (pendingTransfer.Amount == -1) {
                                    if (!processedPlayers.ContainsKey(playerId)) {
                                        processedPlayers.Add(playerId, transferDate);
                                    }
                                    continue;
                                } else {
                                    PlayerStatusInfo.Init(managedClub.PlayerStatus, playerId, 0);
                                }

                                if (pendingTransfer.Amount == -2) {
                                    Player.SetReserveTeam(playerId, false);
                                    Player.RemoveFromShortList(playerId, false);
                                    Transfers.AddToLoanList(playerId);
                                } else {
                                    Player.SetFirstTeam(playerId, false);
                                    Player.RemoveFromShortList(playerId, false);
                                }
                                transferPlayer(playerId, pendingTransfer.ClubIdOld, pendingTransfer.ClubIdNew, pendingTransfer.Amount, 0, DateTime.MinValue, true);
                                if (pendingTransfer.Amount == -1) {
                                    Game.instance.g_PlayerData[playerId].OnLoan = true;
                                } else if (pendingTransfer.Amount == -2) {
                                    Game.instance.g_PlayerData[playerId].OnLoan = false;
                                }
                                if (!processedPlayers.ContainsKey(playerId)) {
                                    processedPlayers.Add(playerId, transferDate);
                                }
                            }
                        }

                    } else {
                        // For transfers not into the user's club, -1 entries are cleared without a
                        // move. Other entries move the player, and both clubs are queued for a
                        // transfer-list and top-player refresh; the old club is skipped when its
                        // id is 0.
                        for (int i = 0; i < pendingTransfer.PlayersIn.Count; i++) {
                            playerId = pendingTransfer.PlayersIn[i];
                            if (pendingTransfer.Amount == -1) {
                                if (!processedPlayers.ContainsKey(playerId)) {
                                    processedPlayers.Add(playerId, transferDate);
                                }
                                continue;
                            }
                            transferPlayer(playerId, pendingTransfer.ClubIdOld, pendingTransfer.ClubIdNew, pendingTransfer.Amount, pendingTransfer.Contract.wagespw, pendingTransfer.Contract.contractExpiry, false);
                            if ((pendingTransfer.ClubIdOld != 0) && !clubsToRefresh.Contains(pendingTransfer.ClubIdOld)) {
                                clubsToRefresh.Add(pendingTransfer.ClubIdOld);
                            }
                            if (!clubsToRefresh.Contains(pendingTransfer.ClubIdNew)) {
                                clubsToRefresh.Add(pendingTransfer.ClubIdNew);
                            }
                            if (pendingTransfer.Amount == -1) {
                                Game.instance.g_PlayerData[playerId].OnLoan = false;
                            } else if (pendingTransfer.Amount == -2) {
                                Game.instance.g_PlayerData[playerId].OnLoan = false;
                            }
                            // When the user's club is the seller, the player is taken out of its
                            // lineup. A positive fee is credited to TransfersIn, the transfer
                            // budget and the balance.
                            if (userclubid == pendingTransfer.ClubIdOld) {
                                Player.RemoveInvalidPlayersFromLineup(playerId, true);

                                if (pendingTransfer.Amount > 0) {
                                    ManagedClub managedClub = Game.instance.ManagedClub[0];
                                    managedClub.BalanceSheet[managedClub.CurrentBalanceSheet].TransfersIn += pendingTransfer.Amount;
                                    managedClub.TransferBudget += pendingTransfer.Amount;
                                    managedClub.Balance += pendingTransfer.Amount;
                                    ManagedClub.RecalculateBudgets(Game.instance.ManagedClub[Game.instance.g_currUser]);
                                }
                            }
                            if (!processedPlayers.ContainsKey(playerId)) {
                                processedPlayers.Add(playerId, transferDate);
                            }
                        }
                    }

                    // Moves the processed-until marker forward so later calls skip this date. The
                    // marker only ever increases.
                    if (transferDate > Transfers.GetInstance().g_pendingTransfersProcessedUntil) {
                        Transfers.GetInstance().g_pendingTransfersProcessedUntil = transferDate;
                    }
                }
            }
            // For each player, pending entries dated up to the first date he was handled on are
            // removed.
            foreach (Int32 playerId in processedPlayers.Keys) {
                removePendingTransfer(playerId, processedPlayers[playerId]);
            }
            // Refreshes the transfer lists and top-player profiles of the clubs touched by the
            // moves above.
            for (int clubIndex = 0; clubIndex < clubsToRefresh.Count; clubIndex++) {
                populateClubTransferList(clubsToRefresh[clubIndex], null);
                refreshClubTopPlayerProfile(clubsToRefresh[clubIndex]);
            }
        }
        /// <summary>
        /// Removes the player's first entry from g_transfersinprogress and stops.
        /// addPlayerToInProgressList never adds a duplicate, so one entry is all there can be; an
        /// absent id is ignored.
        /// </summary>
        public static void removePlayerFromInProgressList(Int32 playerId) {
            for (int k = 0; k < g_transfersinprogress.Count; k++) {
                if (g_transfersinprogress[k] == playerId) {
                    g_transfersinprogress.RemoveAt(k);
                    break;
                }
            }
        }
        /// <summary>
        /// Adds the player to g_transfersinprogress only if he is absent, which keeps the list free
        /// of duplicates.
        /// </summary>
        public static void addPlayerToInProgressList(Int32 playerId) {
            if (!g_transfersinprogress.Contains(playerId)) {
                g_transfersinprogress.Add(playerId);
            }
        }
        /// <summary>
        /// Takes one player out of every pending transfer dated on or before the given date. A
        /// transfer whose PlayersIn holds only him is dropped from its day list; in a multi-player
        /// transfer only he is cut out. Each match clears his pending-transfer flag. Day lists left
        /// empty are collected and their dates removed after the enumeration, because removing
        /// dictionary keys during a foreach over Keys throws.
        /// </summary>
        private static void removePendingTransfer(Int32 playerId, DateTime date) {
            List<DateTime> dayListForRemove = new List<DateTime>();
            Dictionary<DateTime, PendingTransferList> transfers = GetInstance().g_pendingTransfers;
            // Keys after the date are skipped, whatever order the dictionary keys are
            // enumerated in.
            foreach (DateTime key in transfers.Keys) {
                if (key > date) {
                    continue;
                }
                Int32 removeTransferIndex = -1;
                if (key <= date) {
                    List<PendingTransfer> dayList = transfers[key].List;
                    for (int k = 0; k < dayList.Count; k++) {
                        PendingTransfer transferItem = dayList[k];
                        for (int i = transferItem.PlayersIn.Count, j = 0; j < i; j++) {
                            if (transferItem.PlayersIn[j] == playerId) {
                                PlayerData.SetPendingTransferExists(playerId, false);
                                // A single-player transfer is only noted by index here and taken
                                // out after the scan of that day list, which keeps the loop's
                                // indices valid.
                                if (i == 1) {
                                    removeTransferIndex = k;
                                } else {
                                    // After the player is cut out, the loop breaks, because every
                                    // index after j has shifted.
                                    transferItem.PlayersIn.Splice(j, 1);
                                    break;
                                }
                            }
                        }
                    }
                    if (removeTransferIndex != -1) {
                        dayList.Splice(removeTransferIndex, 1);
                    }
                    if (dayList.Count == 0) {
                        dayListForRemove.Add(key);
                    }
                }
            }
            for (int k = 0; k < dayListForRemove.Count; k++) {
                GetInstance().g_pendingTransfers.Remove(dayListForRemove[k]);
            }
        }
        // Processing version 2. Here the value of 'processed' is used as a multi-day state so that we can wait players to finish 
        // their holidays.
        private static void processTransferBids(bool isLastDay = false, int lastDayPhase = 0) {
            // Advances each transfer bid one step according to its processed value. State 0
            // decides a new bid, 15 waits for rival bids before choosing, 6 lets an AI bidder
            // raise a rejected offer, 3 becomes 4, and 4 moves the player or defers the bid. The
            // count is read once, so only bids present at the start are visited. Bids for moved or
            // deferred players are pruned after the loop, since removing them inside the indexed
            // loop would skip entries.
            Int32 userclubid = Game.instance.ManagedClub[0].ClubID;
            List<TransferBid> bids = GetInstance().transferBids;
            int bidslength = bids.Count;
            List<Int32> forgetPlayerList = new List<Int32>();
            for (int k = 0; k < bidslength; k++) {
                TransferBid bid = bids[k];
                switch (bid.processed) {
                    // Started
                    case 0:
                        Int32 bidPlayerPos = Player.GetPosition(bid.playerid);
                        float value = Player.GetValue(bid.playerid, true, Game.instance.CurrentDate);
                        float requiredAmount = 0f;

                        // clubidto is the player's current club and clubidfrom is the bidder,
                        // since the transferPlayer calls below move the player from clubidto to
                        // clubidfrom. Bids for the user's players wait for the user and are
                        // rejected on the last day or after 14 days, which is 1,209,600 seconds.
                        if (bid.clubidto == userclubid) {
                            if (isLastDay || ((Game.instance.CurrentDate - bid.date).TotalSeconds > 14.0 * 24.0 * 60.0 * 60.0)) {

                                // This bid is being rejected because the bid has been made before transfer opening and the
                                // user has not had time to do any negotiations.
                                rejectTransferBid(bid, 14);
                            }

                        } else if (bid.clubidfrom == userclubid) {
                            // Here the user is the bidder. An amount of -1 is handled as a loan.
                            // It needs the player to be on the loan list, or over 33 and not in
                            // position 1, or out of the first team.
                            if (bid.amount == -1) {
                                bool onLoanList = isPlayerOnLoanList(bid.playerid);
                                if (onLoanList || (Player.GetApproxAge(bid.playerid) > 33 && Player.GetPosition(bid.playerid) != 1) || !Player.GetFirstTeam(bid.playerid)) {
                                    // At least two years must remain before retirement age. For
                                    // example, age 32 with retirement age 34 passes, while age 33
                                    // fails.
                                    if (Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid) >= 2) {
                                        if (playerOnBlackList(bid.playerid)) {
                                            bid.processed = 23;
                                            Messages.Add(232, new object[] { bid.playerid, bid.clubidto, (byte)23 });
                                        } else {
                                            // A rating for the user's club of 40 or more completes
                                            // the loan at once. The bid goes to state 2, the
                                            // player moves with amount -1, and he is taken out of
                                            // the first team and the short list.
                                            if (GetPlayerRatingForClub(bid.playerid, bid.clubidfrom, onLoanList) >= 40) {
                                                {
                                                    bid.processed = 2;
                                                    Transfer transfer = transferPlayer(bid.playerid, bid.clubidto, bid.clubidfrom, -1, 0, DateTime.MinValue, true);
                                                    PlayerStatusInfo.Init(Game.instance.ManagedClub[0].PlayerStatus, bid.playerid, 0);
                                                    Player.SetFirstTeam(bid.playerid, false);
                                                    Player.RemoveFromShortList(bid.playerid, false);
                                                    Messages.Add(231, new object[] { bid.playerid, bid.clubidto, transfer.LoanEndDate });
                                                }

                                            } else {
                                                // Player of the user's team does not want to go on loan.
                                                bid.processed = 8;
                                                Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                                            }
                                        }
                                    } else {
                                        // Player is retiring soon and not interested in loan moves.
                                        bid.processed = 5;
                                        // If retirement age is already reached, the rejection
                                        // state becomes 24 instead of 5.
                                        if ((Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid)) <= 0) {
                                            bid.processed = 24;
                                        }
                                        Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                                    }

                                } else {
                                    // Manager does not want to loan out this player.
                                    bid.processed = 5;
                                    if ((Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid)) <= 0) {
                                        bid.processed = 24;
                                    }
                                    Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                                }
                            } else if (isPlayerAvailable(bid.playerid, bid.clubidto)) {
                                // At the moment the user doesn't play transfer bids if a player is transfer listed,
                                // which is just what we want :)
                                if (playerOnBlackList(bid.playerid)) {
                                    rejectTransferBid(bid, 23);
                                } else if ((Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid)) <= 0) {
                                    rejectTransferBid(bid, 24);
                                } else {
                                    requiredAmount = getRquiredTransferBidAmount(bid.playerid, bid.clubidfrom, value);
                                    if (bid.amount >= requiredAmount) {
                                        if (playerDecidesTransfer(bid.playerid, bid.clubidfrom, true)) {
                                            acceptTransferBid(bid, false);
                                        } else {
                                            // Player does not want to move to requesting club
                                            rejectTransferBid(bid, 8);
                                        }
                                    } else {
                                        // Transfer bid is not enough
                                        rejectTransferBid(bid, 6, requiredAmount);
                                    }
                                }
                            } else {
                                // Player is not on transfer list
                                if (playerOnBlackList(bid.playerid)) {
                                    // For an unlisted player, the same blacklist and retirement
                                    // checks come first. After that, the selling club only deals
                                    // if it has more players in that position group than
                                    // numberOfPlayersrequiredForPosition asks for.
                                    rejectTransferBid(bid, 23);
                                } else if ((Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid)) <= 0) {
                                    rejectTransferBid(bid, 24);
                                } else {

                                    bool playerCanBeSoldWithoutReplacement = false;
                                    bool playerImportantToRequestersTeam = false;
                                    int minPos = 0;
                                    // The position bits are reduced to one group mask (GK, DEF,
                                    // MID or FWD), checked in that order, so a player with
                                    // several positions counts in the first group that matches.
                                    if ((bidPlayerPos & Constants.CONST_POSITION_MASK_GK) != 0) {
                                        minPos = Constants.CONST_POSITION_MASK_GK;
                                    } else if ((bidPlayerPos & Constants.CONST_POSITION_MASK_DEF) != 0) {
                                        minPos = Constants.CONST_POSITION_MASK_DEF;
                                    } else if ((bidPlayerPos & Constants.CONST_POSITION_MASK_MID) != 0) {
                                        minPos = Constants.CONST_POSITION_MASK_MID;
                                    } else {
                                        minPos = Constants.CONST_POSITION_MASK_FWD;
                                    }
                                    // Example: for a selling club with reputation 15 and a
                                    // defender, 7 are required, so the club needs 8 or more
                                    // players in the DEF group to let him go.
                                    List<Int32> positionPlayers = Helpers.GetPlayersByPos(Club.GetPlayers(bid.clubidto), minPos, true);
                                    if (positionPlayers.Count > numberOfPlayersrequiredForPosition(bid.clubidto, bidPlayerPos)) {
                                        playerCanBeSoldWithoutReplacement = true;
                                    }
                                    if (!playerCanBeSoldWithoutReplacement) {
                                        rejectTransferBid(bid, 11);
                                    } else if (playerCanBeSoldWithoutReplacement && !playerImportantToRequestersTeam) {

                                        requiredAmount = getRquiredTransferBidAmount(bid.playerid, bid.clubidfrom, value);

                                        if (bid.amount >= requiredAmount) {
                                            if (playerDecidesTransfer(bid.playerid, bid.clubidfrom, false)) {
                                                // State 15 holds the accepted bid so rival bids can
                                                // arrive before the choice is made in a later pass.
                                                // The player is also put on the in-progress list.
                                                bid.processed = 15;
                                                addPlayerToInProgressList(bid.playerid);
                                                // Try to find other interested clubs for the player.
                                                bool findBetterOffers = false;
                                                // Players rated above 80, or not in decline with
                                                // potential above 87, are first marked for a rival
                                                // search, and that mark survives only when
                                                // GetRand(1) returns 0. Any player left unmarked
                                                // gets another chance when GetRand(5) returns 0.
                                                int playerRatingheSickQuick = Player.GetRatingQuick(bid.playerid, Game.instance.CurrentDate);
                                                if (playerRatingheSickQuick > 80) { // big names need rich clubs who also want him
                                                    findBetterOffers = true;
                                                } else if (!PlayerData.GetIndecline(bid.playerid) && (Player.GetPotential(bid.playerid) > 87)) {
                                                    findBetterOffers = true;
                                                }
                                                if (findBetterOffers == true) { // minimize the probability before we try to find other 
                                                    int findbetteroffersrand = Game.instance.Random.GetRand(1);
                                                    findBetterOffers = (findbetteroffersrand == 0) ? true : false;
                                                }
                                                if (!findBetterOffers) {
                                                    findBetterOffers = (Game.instance.Random.GetRand(5) == 0) ? true : false;
                                                }
                                                // At most one rival bid is placed, and only while
                                                // the player has fewer than three active bids.
                                                if (findBetterOffers && (getUnprocessedBidCountForPlayer(bid.playerid) < 3)) {
                                                    List<Int16> interestedClubs = getInterestedUnmanagedClubsForPlayer(bid.playerid, bid.clubidto, null);
                                                    Dictionary<Int16, Club> clubs = Game.instance.g_ClubData;
                                                    bool bIsOnTransferList = IsOnTransferList(bid.playerid);
                                                    bool bBidFound = false;
                                                    for (int cl = 0; cl < interestedClubs.Count && !bBidFound; cl++) {
                                                        Int16 clId = interestedClubs[cl];
                                                        // Clubs for which clubsHaveHadRivalBids reports true
                                                        // against the user's club with 14 are skipped.
                                                        // Unless the player is transfer listed, a club must
                                                        // also rank above the selling club by CompareClubTo.
                                                        if (clubsHaveHadRivalBids(userclubid, clId, 14)) {
                                                            continue;
                                                        }
                                                        if (!bIsOnTransferList && CompareClubTo(clubs[clId], clubs[bid.clubidto]) <= 0) {

                                                            continue;
                                                        }
                                                        // The amount comes from calculateBidAmount for the
                                                        // rival club, and bBidFound ends the search after
                                                        // the first bid is placed.
                                                        float bidAmount = calculateBidAmount(bid.playerid, clId, bIsOnTransferList);
                                                        placeTransferBid(clId, bid.playerid, bidAmount);
                                                        bBidFound = true;
                                                    }
                                                }

                                            } else {
                                                // Player does not want to move to requesting club
                                                rejectTransferBid(bid, 8);
                                            }
                                        } else {
                                            // Transfer bid is not enough
                                            rejectTransferBid(bid, 6, requiredAmount);
                                        }
                                    } else if (playerImportantToRequestersTeam) {
                                        rejectTransferBid(bid, 5);
                                    }
                                }
                            }
                        } else {
                            // Transfer completed.
                            switch (bid.processed) {
                                // For a bid between two other clubs, a new bid posts a message and
                                // goes straight to state 15.
                                case 0:
                                    Messages.Add(235, new object[] { bid.playerid, bid.clubidto, bid.clubidfrom, bid.amount });
                                    bid.processed = 15;
                                    break;
                                case 15:
                                    break;
                            }
                        }
                        break;
                    // Process resumed.
                    case 15:
                        // Gathers every bid for this player. Any bid in state 1 wins outright: all
                        // his bids in state 0 or 15 are rejected and nothing is chosen. Before the
                        // last day, a rival still in state 0, or made less than 24 hours ago,
                        // makes this bid wait for a later pass.
                        List<TransferBid> transferBidsToHandle = new List<TransferBid>() { bid };
                        for (int l = 0; l < bidslength; l++) {
                            if (k == l) {
                                continue;
                            }
                            TransferBid bid2 = instance.transferBids[l];
                            if (bid2.playerid == bid.playerid) {
                                if (bid2.processed == 1) {
                                    for (int m = 0; m < bidslength; m++) {
                                        if (instance.transferBids[m].playerid == bid.playerid) {
                                            if (instance.transferBids[m].processed == 15 || instance.transferBids[m].processed == 0) {
                                                rejectTransferBid(instance.transferBids[m], 17);
                                            }
                                        }
                                    }
                                    transferBidsToHandle = null;
                                    break;
                                } else if (bid2.processed == 15 || bid2.processed == 0) {
                                    if (!isLastDay) {
                                        if ((bid2.processed == 0) || ((Game.instance.CurrentDate - bid2.date).TotalSeconds < 24.0 * 60.0 * 60.0)) {
                                            transferBidsToHandle = null;
                                            break;
                                        }
                                    }
                                    transferBidsToHandle.Add(bid2);
                                }
                            }
                        }
                        if ((transferBidsToHandle != null) && (transferBidsToHandle.Count > 0)) {
                            int nbids = transferBidsToHandle.Count;
                            int bestoptionindex = 0;
                            int bestoptionvalue = 0;
                            bool resolved = false;
                            // A listed player loses all open loan bids, with rejectLoanBid called
                            // while getUnprocessedLoanBidIndex still finds one. Otherwise, open
                            // loan bids or an ongoing loan cause every gathered transfer bid to be
                            // rejected.
                            if (IsOnTransferList(bid.playerid)) {
                                while (getUnprocessedLoanBidIndex(bid.playerid) != -1) {
                                    int loanbididx = getUnprocessedLoanBidIndex(bid.playerid);
                                    rejectLoanBid(instance.loanBids[loanbididx]);
                                }
                            } else if (IsOnLoanList(bid.playerid) && getUnprocessedLoanBidCountForPlayer(bid.playerid) > 0) {
                                for (int r = 0; r < nbids; r++) {
                                    rejectTransferBid(transferBidsToHandle[r], 19);
                                }
                                resolved = true;
                            } else if (getUnprocessedLoanBidCountForPlayer(bid.playerid) > 0 || PlayerData.GetOnLoan(bid.playerid)) {
                                for (int r = 0; r < nbids; r++) {
                                    rejectTransferBid(transferBidsToHandle[r], 19);
                                }
                                resolved = true;
                            }
                            // With several bids, the highest amount is accepted and the rest are
                            // rejected. Ties go to the later bid because of >=, so amounts of 3M,
                            // 5M and 5M pick the third.
                            if (nbids > 1 && !resolved) {
                                for (int r = 0; r < nbids; r++) {
                                    if (transferBidsToHandle[r].amount >= bestoptionvalue) {
                                        bestoptionvalue = transferBidsToHandle[r].amount;
                                        bestoptionindex = r;
                                    }
                                }
                                for (int r = 0; r < nbids; r++) {
                                    if (r == bestoptionindex) {
                                        acceptTransferBid(transferBidsToHandle[r], false);
                                    } else {
                                        rejectTransferBid(transferBidsToHandle[r], 17);
                                    }
                                }
                            } else if (!resolved) {
                                // A single bid from an AI club is rejected when GetRand(3) returns
                                // 0. A bid from the user's club is always accepted here.
                                if (bid.clubidfrom != userclubid && Game.instance.Random.GetRand(3) == 0) {
                                    rejectTransferBid(bid, 5);
                                } else {
                                    acceptTransferBid(bid, false);
                                }
                            }
                        }
                        break;
                    case 6:
                        // Try to ask a bit from club
                        if (bid.clubidto == userclubid) {
                            // For a rejected bid on the user's player, the AI bidder may come
                            // back, and ratio compares the asked amount with the offer (1,150,000
                            // / 1,000,000 = 1.15). The second visit, or a tryagain of 0, ends
                            // talks. A tryagain of 1 with a ratio up to 1.1 bids the asked amount;
                            // otherwise a ratio up to 1.2 gets a raised offer, and anything higher
                            // gives up.
                            bid.negotiationcount++;
                            int tryagain = Game.instance.Random.GetRand(0, 3);
                            double ratio = (double)bid.suggestedAmount / (double)bid.amount;
                            if (bid.negotiationcount > 1 || tryagain == 0) {
                                rejectTransferBid(bid, 20);
                            } else if (tryagain == 1 && ratio <= 1.1) {
                                placeTransferBid(bid.clubidfrom, bid.playerid, bid.suggestedAmount);
                            } else if (ratio <= 1.2) {
                                // With a ratio of 1.15, the factor lies between 1.0 and 1.1, so
                                // the new offer is at most about 1,100,000 before rounding, which
                                // is below the 1,150,000 asked. The asked amount also caps the
                                // offer.
                                double random = Game.instance.Random.GetRand(1.0, Math.Min(1.1, ratio));
                                float newamount = Helpers.RoundMonetaryValue(random * bid.amount);
                                placeTransferBid(bid.clubidfrom, bid.playerid, (newamount < bid.suggestedAmount) ? newamount : bid.suggestedAmount);
                            } else {
                                // Too small too early, lets not bil.
                                rejectTransferBid(bid, 21);
                            }

                        }
                        break;
                    // Sending club has accepted our bid. Now we need to make sure that we can sign the contract with the player.
                    case 3:
                        // Stepping to 4 delays the move by one pass, so the player is only moved
                        // on a later call.
                        bid.processed = 4;
                        break;
                    // Club has accepted our bid. Now we need to check if we can sign the contract with player. 
                    // In this version of the game, player doesn't have negotiation chance. Sending club does or ai bid is accepted.
                    // After we have decided we need to move to 2 so that we know the player has definitely been moved in next turn.
                    // When we move player simply in the same turn, it causes weird outcomes sometimes, data overlaps each other :)
                    case 4:
                        // This is a 2nd day of the transfer window for us.
                        if (outsideTransferWindow(Club.GetAssociationID(bid.clubidfrom))) {
                            // Window is closed to sellers, move bid to 'parked' state to be processed when window reopens,
                            // and remove player from transfer list.
                            bid.processed = 14;  // defer bid, 14 = wait for team from the sale window to open
                            // Adding the player here prunes his bids aimed at any club other than
                            // his current one.
                            forgetPlayerList.Add(bid.playerid);
                        } else {
                            // Promote bid state to player has accepted the bid.
                            bid.processed = 2;
                            // Players with a quick rating of 92 or more also produce an extra
                            // message.
                            if (Player.GetRatingQuick(bid.playerid, Game.instance.CurrentDate) >= 92) {
                                Messages.Add(242, new object[] { bid.playerid, bid.clubidto, bid.clubidfrom, bid.amount }); // club stole our fans player
                            }
                            // The contract length from GenerateNewContractLengthForUnmanagedClub
                            // drives both the wages and the expiry date, which is computed in the
                            // buying club's league.
                            int contractLen = Player.GenerateNewContractLengthForUnmanagedClub(bid.playerid, 1);
                            transferPlayer(bid.playerid, bid.clubidto, bid.clubidfrom, bid.amount,
                                Player.GenerateNewContractWages(bid.playerid, bid.clubidfrom, (byte)contractLen), // Year
                                Player.ConvertContractYearsToDate(contractLen, Game.instance.CurrentDate, Game.instance.g_ClubData[bid.clubidfrom].LeagueID),
                                true);
                            forgetPlayerList.Add(bid.playerid);
                        }
                        break;
                }
            }

            //lets forget bids for players we have made a successfull transfer
            if (forgetPlayerList.Count > 0) {
                // For each listed player, bids whose clubidto is not his current club are removed.
                // After a move from club A to club B, bids still aimed at A go, and bids aimed at
                // B stay.
                foreach (int playerid in forgetPlayerList) {

                    List<TransferBid> bidsToRemove = new List<TransferBid>();
                    for (int i = 0; i < bids.Count; i++) {
                        if ((bids[i].playerid == playerid) && (bids[i].clubidto != Player.GetClubID(playerid))) {
                            bidsToRemove.Add(bids[i]);
                        }
                    }
                    foreach (TransferBid removeFromList in bidsToRemove) {
                        bids.Remove(removeFromList);
                    }
                }
            }
        }
        // Process version 2.
        private static void processLoanBids(bool isLastDay = false, int lastDayPhase = 0) {
            // Advances loan bids. State 0 decides new bids, and state 1 accepts a contract offer
            // for bids to the user's club. The loop condition reads bids.Count on each pass, so
            // the length is checked live.
            Int32 userclubid = Game.instance.ManagedClub[0].ClubID;
            List<LoanBid> bids = GetInstance().loanBids;
            int bidslength = bids.Count;
            for (int k = 0; k < bids.Count; k++) {
                LoanBid bid = bids[k];
                switch (bid.processed) {
                    // Started
                    case 0:
                        Int32 bidPlayerPos = Player.GetPosition(bid.playerid);
                        float value = Player.GetValue(bid.playerid, true, Game.instance.CurrentDate);
                        float requiredAmount = 0f;

                        if (bid.clubidto == userclubid) {
                            // Uses the same last-day or 14-day cutoff as transfer bids to the
                            // user's club.
                            if (isLastDay || ((Game.instance.CurrentDate - bid.date).TotalSeconds > 14.0 * 24.0 * 60.0 * 60.0)) {

                                // This bid is being rejected because the bid has been made before transfer opening and the
                                // user has not had time to do any negotiations.
                                rejectLoanBid(bid);
                                // Stepping back one index re-reads position k on the next pass.
                                // This keeps the loop aligned if rejectLoanBid has taken the bid
                                // out of the list.
                                k--;
                            }
                        } else if (bid.clubidfrom == userclubid) {
                            bool onLoanList = isPlayerOnLoanList(bid.playerid);
                            // Being over 33 only counts for players without the GK mask bit.
                            if (onLoanList || (Player.GetApproxAge(bid.playerid) > 33 && (Player.GetPosition(bid.playerid) & Constants.CONST_POSITION_MASK_GK) == 0) || !Player.GetFirstTeam(bid.playerid)) {
                                if (Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid) >= 2) {
                                    if (playerOnBlackList(bid.playerid)) {
                                        bid.processed = 23;
                                        Messages.Add(232, new object[] { bid.playerid, bid.clubidto, (byte)23 });
                                    } else {
                                        if (GetPlayerRatingForClub(bid.playerid, bid.clubidfrom, onLoanList) >= 40) {
                                            {
                                                // Wage check: one fifty-second of WageBudget must
                                                // cover current club wages plus this player's wages.
                                                // For example, a 5,200,000 budget gives 100,000 a
                                                // week; 90,000 of wages plus 15,000 for the player
                                                // is 105,000, so the bid ends in state 16.
                                                if (Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52.0 >= (Club.GetWages(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID) + Player.GetWages(bid.playerid, bid.clubidto, Game.instance.CurrentDate))) {
                                                    // The loan only goes ahead when the player has no
                                                    // active transfer bid; otherwise the bid goes to
                                                    // state 19.
                                                    if (getUnprocessedBidCountForPlayer(bid.playerid) == 0) {
                                                        bid.processed = 2;
                                                        Transfer transfer = transferPlayer(bid.playerid, bid.clubidto, bid.clubidfrom, -1, 0, DateTime.MinValue, true);
                                                        PlayerStatusInfo.Init(Game.instance.ManagedClub[0].PlayerStatus, bid.playerid, 0);
                                                        Player.SetFirstTeam(bid.playerid, false);
                                                        Player.RemoveFromShortList(bid.playerid, false);
                                                        Messages.Add(231, new object[] { bid.playerid, bid.clubidto, transfer.LoanEndDate });
                                                    } else {
                                                        // The player is associated with other bids
                                                        bid.processed = 19;
                                                        Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                                                    }
                                                } else {
                                                    // The sending club can't afford us to take on this wage bill
                                                    bid.processed = 16;
                                                    Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                                                }
                                            }
                                        } else {
                                            // Player of the user's team does not want to go on loan.
                                            bid.processed = 8;
                                            Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                                        }
                                    }
                                } else {
                                    // Player is retiring soon and not interested in loan moves.
                                    bid.processed = 5;
                                    if ((Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid)) <= 0) {
                                        bid.processed = 24;
                                    }
                                    Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                                }
                            } else {
                                // Manager does not want to loan out this player.
                                bid.processed = 5;
                                if ((Player.GetRetirementAge(bid.playerid) - Player.GetApproxAge(bid.playerid)) <= 0) {
                                    bid.processed = 24;
                                }
                                Messages.Add(232, new object[] { bid.playerid, bid.clubidto, bid.processed });
                            }
                        }
                        break;

                    case 1:
                        if (bid.clubidto == userclubid) {
                            // State 1 acts only for bids to the user's club, and
                            // acceptContractOffer takes over from there.
                            acceptContractOffer(bid);
                        }
                        break;
                }
            }
        }
        //------------------------------------------------------
        public static bool playerOnBlackList(Int32 playerId) {
            // Looks the player up in g_transferBlackList. Each bid path above checks this before
            // pricing or moving a player.
            return g_transferBlackList.Contains(playerId);
        }
        //"Available" here literally means "available to be given a transfer bid, regardless of whether we want one.
        //------------------------------------------------------
        private static bool isPlayerAvailable(Int32 playerId, Int32 clubId) {
            // For the user's club, the Transfers instance transferList is searched. For any other
            // club, its list in g_clubdata_transferlist is searched, and a club with no entry
            // counts as not listed.
            if (clubId == Game.instance.ManagedClub[0].ClubID) {
                for (int i = 0; i < instance.transferList.Count; i++) {
                    if (instance.transferList[i] == playerId) {
                        return true;
                    }
                }
            } else {
                if (Game.instance.g_clubdata_transferlist.ContainsKey(clubId) &&
                    (Game.instance.g_clubdata_transferlist[clubId].IndexOf(playerId) != -1)) {
                    return true;
                }
            }
            return false;
        }
        //------------------------------------------------------
        private static float getRquiredTransferBidAmount(Int32 playerId, Int16 clubFromId, float value) {
            // The asking price is the value times a random factor between a and b. The generator
            // is seeded with the game seed plus the player id, so repeated calls for a player
            // start from the same seed, and the caller's seed is set back afterwards. The factor
            // ranges are: under 366 days of contract, 0.55–0.8; top five by quick rating, 1.1–1.4
            // if listed and 1.3–1.5 if not; anyone else, 0.65–0.85 if listed and 1.1–1.35 if not.
            float fAmount = value;
            int seed = Game.instance.Random.GetSeed();
            Game.instance.Random.SetSeed(Game.instance.Seed + playerId);
            bool isPlayerOnTransferList = IsPlayerOnTransferList(playerId, true);
            List<Int32> squadList = Club.GetPlayers(Player.GetClubID(playerId));
            squadList = squadList.OrderByDescending(Player.GetRatingQuick).ToList<Int32>();
            // A player not found in his club's squad gets index -1, which is below 5, so he takes
            // the top-five ranges.
            Int32 posInTeam = squadList.IndexOf(playerId);
            Int32 timeToEvaluate = (Player.GetContractExpiryDate(playerId) - Game.instance.CurrentDate).Days;
            float a;
            float b;
            float f = (float)Game.instance.Random.GetRand(0.0, 1.0);
            if (timeToEvaluate < 366) {
                a = 0.55f;
                b = 0.8f;
            } else if (posInTeam < 5) {
                if (isPlayerOnTransferList) {
                    a = 1.1f;
                    b = 1.4f;
                } else {
                    a = 1.3f;
                    b = 1.5f;
                }
            } else {
                if (isPlayerOnTransferList) {
                    a = 0.65f;
                    b = 0.85f;
                } else {
                    a = 1.1f;
                    b = 1.35f;
                }
            }
            // Worked example: a value of 1,000,000, 200 days left and f = 0.5 give mod = 0.25 ×
            // 0.5 + 0.55 = 0.675, so 675,000 is asked.
            float mod = (b - a) * f + a;
            Game.instance.Random.SetSeed(seed);
            return fAmount * mod;
        }
        //------------------------------------------------------
        private static bool playerDecidesTransfer(Int32 playerId, Int16 clubFromId, bool transferListed) {
            // Returns true at once when the player is the g_vip_respawnid player and the club
            // passed is the user's club. Otherwise he agrees only if GetPlayerRatingForClub gives
            // 45 or more, which is higher than the 40 used for loans above.
            if (Game.instance.g_vip_respawnid == playerId && clubFromId == Game.instance.ManagedClub[0].ClubID) // especial player from VIP club can't be sold.
            {
                return true;
            }
            float prefval = GetPlayerRatingForClub(playerId, clubFromId, transferListed);
            if (prefval >= 45) {
                return true;
            }
            return false;
        }
        //------------------------------------------------------
        private static int numberOfPlayersrequiredForPosition(Int16 clubid, int position) {
            // Gives the minimum count per position group by club reputation. Exactly 20 gives GK
            // 3, DEF 8, MID 9, FWD 6; 13 or more otherwise gives 2, 7, 7, 4; lower gives 1, 4, 4,
            // 2. Groups are tested in GK, DEF, MID, FWD order, so a player with both GK and DEF
            // bits counts as GK. With no group bit the result is 999999, which no squad exceeds,
            // so the sale is refused.
            int clublevel = Club.GetReputation(clubid);
            if (clublevel == 20) { // big club
                if ((position & Constants.CONST_POSITION_MASK_GK) != 0) {
                    return 3;
                } else if ((position & Constants.CONST_POSITION_MASK_DEF) != 0) {
                    return 8;
                } else if ((position & Constants.CONST_POSITION_MASK_MID) != 0) {
                    return 9;
                } else if ((position & Constants.CONST_POSITION_MASK_FWD) != 0) {
                    return 6;
                } else {
                    return 999999; //should not happen
                }
            } else if (clublevel >= 13) { // big club
                if ((position & Constants.CONST_POSITION_MASK_GK) != 0) {
                    return 2;
                } else if ((position & Constants.CONST_POSITION_MASK_DEF) != 0) {
                    return 7;
                } else if ((position & Constants.CONST_POSITION_MASK_MID) != 0) {
                    return 7;
                } else if ((position & Constants.CONST_POSITION_MASK_FWD) != 0) {
                    return 4;
                } else {
                    return 999999; //should not happen
                }
            } else {
                if ((position & Constants.CONST_POSITION_MASK_GK) != 0) {
                    return 1;
                } else if ((position & Constants.CONST_POSITION_MASK_DEF) != 0) {
                    return 4;
                } else if ((position & Constants.CONST_POSITION_MASK_MID) != 0) {
                    return 4;
                } else if ((position & Constants.CONST_POSITION_MASK_FWD) != 0) {
                    return 2;
                } else {
                    return 999999; //should not happen
                }
            }
        }
        //------------------------------------------------------
        private static int getUnprocessedBidCountForPlayer(int playerid) {
            // Counts the player's transfer bids still in play: states 0, 1, 3, 4 and 15, state 6
            // when a suggested amount was set, and state 13 when the contract has demanded wages.
            // && binds tighter than ||, so each extra condition pairs with its own state.
            List<TransferBid> bids = instance.transferBids;
            int bidslength = bids.Count;
            int ubids = 0;
            for (int k = 0; k < bidslength; k++) {
                if (bids[k].playerid == playerid) {
                    if (bids[k].processed == 0 || bids[k].processed == 1 || bids[k].processed == 15 || bids[k].processed == 4 || bids[k].processed == 3 || (bids[k].processed == 6 && bids[k].suggestedAmount != 0 ||
                        (bids[k].processed == 13 && bids[k].contract.demandedWages != 0))) {
                        ubids++;
                    }
                }
            }
            return ubids;
        }
        //------------------------------------------------------
        private static int getUnprocessedLoanBidCountForPlayer(int playerId) {
            // Counts the player's loan bids in state 0 or 1. The state-15 step uses this count to
            // decide whether to reject his transfer bids.
            List<LoanBid> bids = instance.loanBids;
            int bidslength = bids.Count;
            int ubids = 0;
            for (int k = 0; k < bidslength; k++) {
                if (bids[k].processed == 0 || bids[k].processed == 1) {
                    if (bids[k].playerid == playerId) {
                        ubids++;
                    }
                }
            }
            return ubids;
        }
    }
}
