/*
 * Carries out and records the outcome of transfer and loan negotiations: bids are rejected or
 * accepted, contract offers are accepted or turned down, and players are moved between clubs. Most
 * steps branch on whether the user's managed club is the bidder (clubidfrom) or the owner
 * (clubidto), and post numbered messages through Messages.Add while removing stale ones from the
 * managed club's message list. Accepted contract offers go through transferPlayer, which updates
 * squads, contracts, transfer profiles, tracking and squad top-ups. Outside a transfer window, or
 * when a loan ends, the move is queued through createPendingTransfer keyed by date. The bid's
 * processed field records each outcome.
 */
using cyberio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


namespace cyberio {
    public partial class Transfers {

		/// <summary>
		/// Sets bid.processed and posts the matching messages. When the managed club bid at least
		/// twice the player's value, the rejection is turned into an acceptance instead.
		/// requiredBid is only used when the managed club is the bidder or the owner.
		/// </summary>
		public static void rejectTransferBid(TransferBid bid, int reason, float requiredBid = 0){
			ManagedClub managedClub = Game.GetCurrentUserClub (Game.instance.g_currUser);
			int manclubid = managedClub.ClubID;
			List<Message> messages = managedClub.messages;
            // Bids between two other clubs only get their status and a 243 message; no in-progress
            // or message cleanup is done for them.
            if (bid.clubidfrom != manclubid && bid.clubidto != manclubid)
            {
                bid.processed = (short)reason;
                Messages.Add(243, new object[] {
                    bid.playerid,
                    bid.clubidto,
                    bid.clubidfrom
                });
                return;
			}

            // Reason 14 also withdraws the newest 203 message for this bidder and player. The scan
            // runs from the end of the list and stops at the first match.
            if (reason == 14) {
				bid.processed = (short)reason;

				removePlayerFromInProgressList (bid.playerid);

				int n = messages.Count;
				while (n > 0) {
					n--;
					Message mess = messages [n];
					// Messages whose Params are too short or hold other types throw on the index
					// or the cast; the catch skips them so one odd message cannot stop the scan.
					try {
                        if (mess.Type == 203)
                        {
                            short msgmanclubid = (short)mess.Params[0];
							int playerid = (int)mess.Params [1];
							if (msgmanclubid == bid.clubidfrom && playerid == bid.playerid) {
								Messages.DeleteAtIndex (n);
								break;
							}
						}
					} catch (Exception) {
						continue;
					}
				}
                Messages.Add(223, new object[] {
                    bid.clubidfrom,
                    bid.playerid,
                    reason
                });
				return;
			}

			// Reasons 20 and 21 close the bid with a 223 message but leave any 203 messages in
			// place.
			if (reason == 20 || reason == 21) {
                bid.processed = (short)reason;

				removePlayerFromInProgressList (bid.playerid);

                Messages.Add(223, new object[] {
                    bid.clubidfrom,
                    bid.playerid,
                    reason
                });
                return;
			}

            // A bid from the managed club of at least twice Player.GetValue is accepted rather
            // than rejected, unless the reason is 7, 8, 9, 12, 17 or 23. Example: value 1,000,000
            // and bid 2,000,000 with reason 5 goes to acceptTransferBid, and processed is not set
            // here.
            if (bid.clubidfrom == manclubid && bid.amount >= Player.GetValue(bid.playerid, true, Game.instance.CurrentDate) * 2 && reason != 7 && reason != 8 && reason != 9 && reason != 23 && reason != 12 && reason != 17) {
				Messages.Add (222, new object[]{
					bid.clubidfrom,
					bid.clubidto,
					bid.amount,
					bid.playerid
				});

				acceptTransferBid(bid, true);
				return;
			}

			// From here on the bid is final: its status is stored and the player leaves the
			// in-progress list before any message is posted.
			bid.processed = (short)reason;

			removePlayerFromInProgressList (bid.playerid);

			if (bid.clubidfrom == manclubid) {
				//managed club bid rejected
				if (bid.processed == 7 || bid.processed == 8 || bid.processed == 9 || bid.processed == 12) {
                    Messages.Add(201, new object[] {
                        bid.clubidto,
                        bid.playerid,
                        bid.amount
                    });
                    Messages.Add(214, new object[] {
                        bid.playerid,
                        bid.clubidfrom,
                        bid.clubidto,
                        bid.processed
                    });
				} else if (bid.processed == 5) {
                    Messages.Add(202, new object[] {
                        bid.clubidto,
                        bid.playerid,
                        bid.amount,
                        reason,
                        bid.clubidfrom
                    });
				} else if (requiredBid != 0) {
					// The generator is reseeded from Game.instance.Seed right before the factor
					// between 1.05 and 1.2 is drawn, so the draw does not depend on earlier draws.
					Game.instance.Random.SetSeed(Game.instance.Seed);
					double tweaker = Game.instance.Random.GetRand(1.05, 1.2);
					requiredBid *= (float) tweaker;
					// The rounding step grows with size: 100,000 above one million, 10,000 above
					// 100,000, otherwise 1,000, with a zero result raised to 1,000.
					if (requiredBid > 1000000) {
						requiredBid = (float) Helpers.toNearest (requiredBid, 100000);
					} else if (requiredBid > 100000) {
						requiredBid = (float) Helpers.toNearest (requiredBid, 10000);
					} else {
						requiredBid = (float)Helpers.toNearest (requiredBid, 1000);
						if (requiredBid == 0){
							requiredBid = 1000;
						}
					}
					// The figure is shown only when the bid is within 30% of it. Example: a
					// required bid of 100,000 gives 70,000, so a bid of 80,000 gets the figure and
					// a bid of 60,000 gets the plain 202 message.
					if ((requiredBid - (requiredBid * 0.3f)) < bid.amount) {
                        Messages.Add(202, new object[] {
                            bid.clubidto,
                            bid.playerid,
                            bid.amount,
                            reason,
                            bid.clubidfrom,
                            requiredBid
                        });

                    } else {
                        Messages.Add(202, new object[] {
                            bid.clubidto,
                            bid.playerid,
                            bid.amount,
                            reason,
                            bid.clubidfrom
                        });
					}
				} else {
                    Messages.Add(202, new object[] {
                        bid.clubidto,
                        bid.playerid,
                        bid.amount,
                        reason,
                        bid.clubidfrom
                    });
				}
			} else {
				// Here the managed club owns the player. Both branches remove matching 203
				// messages from this bidder for this player.
				if (bid.amount == -1) {
					for (int i = 0; i < messages.Count; i++) {
						Message mess = messages [i];
                        if (mess.Type == 203){
                            short msgmanclubid = (short)mess.Params[0];
							int playerid = (int) mess.Params[1];
							if (msgmanclubid == bid.clubidfrom && playerid == bid.playerid) {
								Messages.DeleteAtIndex(i);
							}
						}
					}
				} else {
					for (int i = 0; i < messages.Count; i++) {
						Message mess = messages [i];
                        
                        if (mess.Type == 203){
                            short msgmanclubid = (short)mess.Params[0];
							int playerid = (int)mess.Params [1];
							if (msgmanclubid == bid.clubidfrom && playerid == bid.playerid) {
								Messages.DeleteAtIndex (i);
							}
						}
					}
				}
				// The suggestion here is requiredBid cast to int, without the random factor or
				// rounding used in the branch above; a call with no requiredBid stores 0.
				bid.suggestedAmount = (int)requiredBid;

                Messages.Add(202, new object[] {
                    bid.clubidto,
                    bid.playerid,
                    bid.amount,
                    reason,
                    bid.clubidfrom,
                    bid.suggestedAmount
                });
			}
		}

		/// <summary>
		/// The managed club is read from ManagedClub[0] here, not from g_currUser. A loan between
		/// two other clubs only gets status 3 and an overview redraw.
		/// </summary>
		public static void acceptLoanBid(LoanBid bid){
			int manclubid = Game.instance.ManagedClub [0].ClubID;
			if (bid.clubidto != manclubid && bid.clubidfrom != manclubid) {
				bid.processed = 3;
				UI.GetInstance ().overviewScreen.DrawOverviewScreen (0);
				return;
			}

			// Status 1 and the in-progress entry mark the loan as agreed but not yet completed;
			// GetNumberActiveLoanInBids counts statuses 1 and 3 as active.
			addPlayerToInProgressList (bid.playerid);

			bid.processed = 1;

			List<Message> messages = Game.instance.ManagedClub [0].messages;
			// The managed club is lending its own player, so evaluation messages (233 and 203) for
			// the player are cleared, and every open transfer bid for him is dropped because
			// clubID defaults to 0.
			if (bid.clubidto == manclubid) {
				int i = messages.Count;
				while (i > 0) {
					i--;
					Message mess = messages [i];
					try {
						//evaluation messages
						int msgplayerid = (int)mess.Params [1];
                        if ((mess.Type == 233 && msgplayerid == bid.playerid) || (mess.Type == 203 && msgplayerid == bid.playerid))
                        {
							Messages.DeleteAtIndex (i);
						}
					} catch (Exception e) {
						continue;
					}
				}

				removeUnprocessedTransferBids(bid.playerid);
                // The -1 in the amount slot marks the 201 message as a loan rather than a fee.
                Messages.Add(201, new object[] {
                    bid.clubidto,
                    bid.playerid,
                    (short)-1,
                    bid.clubidfrom
                });
			} else {
				// The managed club is borrowing. The 202 reply from the owner is removed by
				// matching Params[4], which holds the bidding club in the 202 messages that
				// rejectTransferBid posts.
				int i = messages.Count;
				while (i > 0) {
					i--;
					Message mess = messages [i];
					try {
						//offer received message
						int msgplayerid = (int)mess.Params [1];
						short msgclubid = (short)mess.Params [4];

                        if (mess.Type == 202 && msgclubid == bid.clubidfrom && msgplayerid == bid.playerid)
                        {
							Messages.DeleteAtIndex (i);
						}
					} catch (Exception e) {
						continue;
					}
				}
				Messages.Add (201, new object[]{
					bid.clubidto,
					bid.playerid,
					(short) -1
				});


                // Sends the user to the player's page to negotiate the loan contract.
                Messages.Add(208, new object[] {
                    bid.playerid,
                    Translation.GetText("string-negotiate-contract"),
                    "MENU_player_drawtab"
                });

            }

			UI.GetInstance ().overviewScreen.DrawOverviewScreen (0);
		}

		/// <summary>
		/// Closes a loan bid and removes it from loanBids. Status 232 and the 243 message are set
		/// only when the managed club is involved, but the 233 message cleanup and the in-progress
		/// and list removal happen for every bid.
		/// </summary>
		public static void rejectLoanBid(LoanBid bid){
			int manclubid = Game.instance.ManagedClub [0].ClubID;
			List<Message> messages = Game.instance.ManagedClub [0].messages;
            if (bid.clubidfrom == manclubid || bid.clubidto == manclubid)
            {
                bid.processed = 232;
                Messages.Add(243, new object[] {
                    bid.playerid,
                    bid.clubidto,
                    bid.clubidfrom
                });
			}

            // Only the newest 233 evaluation message that matches both the player and the bidding
            // club (Params[0]) is deleted.
            int n = messages.Count;
			while (n > 0){
				n--;
				Message mess = messages [n];
				try {
					//evaluation messages
					int msgplayerid = (int)mess.Params [1];
					short msgclubid = (short)mess.Params [0];


                    if (mess.Type == 233 && msgplayerid == bid.playerid && msgclubid == bid.clubidfrom)
                    {
						Messages.DeleteAtIndex (n);
						break;
					}
				} catch (Exception e) {
					continue;
				}
			}
			removePlayerFromInProgressList (bid.playerid);
			GetInstance ().loanBids.Remove (bid);
			// The overview is redrawn only for loans toward the managed club while the overview screen is
			// showing.
			if (bid.clubidto == manclubid && UI.GetInstance ().g_currentscreen == (int)Constants.Screens.OVERVIEW_SCREEN) {
				UI.GetInstance ().overviewScreen.DrawOverviewScreen (0);
			}
		}

		// transfer a player from one club to another, including supplying a value (transfer fee to clubfrom, 
		// or signing on fee if clubfrom = 0) and players new weekly wages
		// if a value of -1 is specified the player will join clubto on a temporary loan, if the value of -2 is specified the loaned player will move clubs on a 
		// as a permanent transfer, -5 is used for post contract renewal, to avoid sending messages
		public static Transfer transferPlayer(int playerID, short clubFromID, short clubToID, int value, int wages, DateTime contractExpiry, bool refreshClub = true) {
			// do nothing if the clubs are the same
			if (clubFromID == clubToID) {
				Debug.LogError("Error - Transfers.transferPlayers() - tried to move player: " + Player.GetName(playerID) + " (" + playerID + ") from " + Club.GetName(clubFromID) + " (" + clubFromID + ") to " + Club.GetName(clubToID) + " (" + clubToID + ")");
			}

			// A player who is already on loan can only move through the codes -2, -3 or -6. Any
			// other move is turned into a rejection with reason 19, or a loan rejection for -1,
			// and null is returned; callers stop when they get null.
			if (PlayerData.GetOnLoan (playerID) && value != -2 && value != -3 && value != -6) {
				if (value != -1) {
					rejectTransferBid (Transfers.GetTransferBid (clubToID, playerID), 19);
				} else {
					rejectLoanBid (Transfers.GetLoanBid (clubToID, playerID));
				}
				return null;
			}

			// The history entry is written before any squad changes; it is the object returned to
			// the caller.
			Transfer transfer = Transfers.addTransferToHistory(playerID, clubToID, clubFromID, value, Game.instance.CurrentDate);

            // Media questions are raised only for real signings, not for releases (clubToID 0) or
            // for loan moves.
            if (clubToID != 0 && value != -2 && value != -3 && value != -1) {
				RandomEvent.SendMediaQuestion (RandomEvent.QuestionType.NewSigning, null, playerID, clubFromID, clubToID, value);
			}

			// The ownership table is updated first, then the club squad lists; clubID 0 means no
			// club, so it is skipped on either side.
			Game.instance.g_playerclub [playerID] = clubToID;
			if (clubFromID != 0) {
				ClubPlayer.RemovePlayer (clubFromID, playerID);
			}
			if (clubToID != 0) {
				ClubPlayer.AddPlayer (clubToID, playerID, Game.instance.CurrentDate);
				// Loan codes -1 and -2 keep the existing contract. A release with -6 gets an empty
				// contract (wages 0, no expiry).
				if (value != -1 && value != -2) {
					Player.CreateNewContract (playerID, wages, contractExpiry);
				}
			} else {
				if (value == -6) {
					Player.CreateNewContract (playerID, 0, DateTime.MinValue);
				}
			}

			// refresh squads for current user if it concerns them - e.g. signed a new player or a player has departed
			if (clubFromID != 0 && refreshClub) {
				Transfers.populateClubTransferList (clubFromID);
			}
			if (clubToID != 0 && refreshClub) {
				Transfers.populateClubTransferList (clubToID);
			}

			// keep profile up to date:
			short rating; 
			// The profile entry uses the player's main position and approximate age.
			int position = Player.GetPosition (playerID, true);
			short age = Player.GetApproxAge (playerID);
			// anticipate contract length to use as profile update for youth players
			if (age < 23) {
				age += 2;
				rating = Player.GetRatingQuick (playerID, Game.instance.CurrentDate.AddYears (2));
			} else {
				rating = Player.GetRatingQuick (playerID, Game.instance.CurrentDate);
			}
			// The band picks the profile bucket. The buying club is only updated if the band
			// already exists in its profile.
			short ratingBand = getPlayerRatingBanding (rating);

			if (clubToID != 0) {
				TransferProfile profile = Game.instance.getTransferProfile (clubToID);
				if (profile != null) {
					if (profile.ratingBandings.ContainsKey (ratingBand)) {
						addPlayerToTransferProfile (profile, age, profile.ratingBandings [ratingBand], position);
					}
				}
			}
			if (clubFromID != 0) {
				TransferProfile profile = Game.instance.getTransferProfile (clubFromID);
				if (profile != null) {
					if (Player.GetRatingQuick(playerID, Game.instance.CurrentDate) >= 92) {
						Debug.Log ("big player getting transfered...");
					}
					removePlayerFromTransferProfile (profile, age, profile.ratingBandings [ratingBand], position, PlayerData.GetCountryDataID (playerID));
				}
				if (refreshClub) {
					refreshClubTopPlayerProfile (clubFromID);
				}
			}
			if (clubToID != 0) {
				if (refreshClub) {
					refreshClubTopPlayerProfile (clubToID);
				}
				removeClubFromPlayerInterestedList (playerID, (int)clubToID);
			}

			removePlayerFromLoanList (playerID);
			// Respawned players get status 3 and are taken off club list 0. The managed club's
			// status entry for the player is reset in both cases.
			if (PlayerData.GetRespawned(playerID)) {
				PlayerData.SetStatus(playerID, 3); 
				PlayerStatusInfo.Init (Game.instance.ManagedClub [Game.instance.g_currUser].PlayerStatus, playerID, 0);
                removePlayerFromClubTransferList (0, playerID);
			} else {
				PlayerStatusInfo.Init (Game.instance.ManagedClub [Game.instance.g_currUser].PlayerStatus, playerID, 0);
			}

			short manclubid = Game.GetCurrentUserClubID();
			int manassocid = Club.GetAssociationID (manclubid);
			
			// When the user's club loses the player, the user's transfer and loan lists are
			// cleared of him. He is swapped out of the current line-up with a tactics redraw, and
			// he leaves the youth academy unless the move is a loan.
			if (manclubid == clubFromID) {
				// little bit of tidying up for a user who has a player (who made the transferlist) leave their club...
				removePlayerFromTransferList (playerID);
				removePlayerFromLoanList (playerID);

				ManagedClub managedClub = Game.GetCurrentUserClub (Game.instance.g_currUser);
				if (managedClub.currentTactics.lineUp.Contains (playerID)) {
					Player.SwapDepartingPlayerFromLineup (playerID, true);
					if (UI.GetInstance ().tacticsScreen != null) {
						UI.GetInstance ().tacticsScreen.redraw = true;
					}
				}

				if (YouthAcademy.IsPlayerInYouthAcademy (playerID) && value != -1) {
					YouthAcademy.RemovePlayerFromYouthPlayersList (playerID);
				}
			}

			// tracking
			if (manclubid == clubToID && value != -2 && value != -3 && value != -1) {
				Game.TrackEvent ("playersigned", playerID);
				if (Player.GetClubID (playerID) == 0) {
					Game.TrackEvent ("playersigned-freeagent", playerID);
				}
				if (Player.GetAge (playerID) < 24) {
					Game.TrackEvent ("playersigned-ageunder24", playerID);
				} else if (Player.GetAge (playerID) >= 24 && Player.GetAge (playerID) < 30) {
					Game.TrackEvent ("playersigned-age24to30", playerID);
				} else if (Player.GetAge (playerID) >= 30) {
					Game.TrackEvent ("playersigned-ageover30", playerID);
				}
			} else if (manclubid == clubFromID && value != -2 && value != -3) {
				Game.TrackEvent ("playersold", playerID);
			}

			// scheduled injury affecting players who move league
			DateTime curdate = Game.instance.CurrentDate;
			// For a player leaving the user's association for another one, an injury whose last
			// end date is after today gets today appended as its end.
			if (clubToID != 0 && manassocid == Club.GetAssociationID (clubFromID) && manassocid != Club.GetAssociationID (clubToID)) {
				if (Game.instance.g_injuredPlayers.InjuryStart.ContainsKey (playerID)) {
					if (Game.instance.g_injuredPlayers.InjuryEnd [playerID].Last () > curdate) {
						Game.instance.g_injuredPlayers.InjuryEnd [playerID].Add (curdate);
					}
				}
			}
			// Buyers of players rated above 92 are collected once each in g_bigTransferClubs.
			if (clubFromID != 0 && clubToID != 0 && Player.GetRatingQuick(playerID, curdate) > 92) {
				if (g_bigTransferClubs.IndexOf (clubToID) == -1) {
					g_bigTransferClubs.Add (clubToID);
				}
			}
			// check the generation of players if nessesary for the clubFromID - aka refreshing the team should sign too many players or too few
			if (value != -3 && value != -4 && clubFromID != 0) {
				List<int> players = Club.GetPlayers(clubFromID);
				int currentPosition = Player.GetPosition(playerID, true);
				int positionMask = Player.GetGenericPositionMask(currentPosition);

				if (players.Count < 18) {
					RespawnPlayerForClub(clubFromID, (Constants.PlayerPosition)currentPosition);
				}
				List<int> posPlayers = Helpers.GetPlayersByPos(players, positionMask);
				int minForPos = 0;
				if ((positionMask & Constants.CONST_POSITION_MASK_GK) != 0) {
					minForPos = 2;
				} else if ((positionMask & (2 | 4 | 8)) != 0) {
					minForPos = 5;
				} else if ((positionMask & (16 | 32 | 64 | 128 | 256 | 512 | 1024 | 2048 | 4096)) != 0) {
					minForPos = 5;
				} else if ((positionMask & (8192 | 16384 | 32768)) != 0) {
					minForPos = 4;
				}
				if (posPlayers.Count < minForPos) {
					RespawnPlayerForClub(clubFromID, (Constants.PlayerPosition)positionMask);
				}
			}

			if (transfer != null && Player.GetRatingQuick(transfer.PlayersIn[0], Game.instance.CurrentDate) > 92) {
				Debug.Log ("BIG TRANSFER...." + Player.GetName(transfer.PlayersIn[0])
					+ " from " + Club.GetName(transfer.ClubIDOld) 
					+ " to " + Club.GetName(transfer.ClubIDNew) 
					+ " Player Rating of " + Player.GetRatingQuick (transfer.PlayersIn[0], Game.instance.CurrentDate)
					+ " potential of " + Player.GetPotential (transfer.PlayersIn[0]));
			}
			return transfer;
		}

		/// <summary>
		/// Completes a transfer bid once the player agreed terms. Amount -5 is a contract renewal
		/// for the user's club. Otherwise the move is queued for the next window or done at once
		/// through transferPlayer, and the user's finances are updated.
		/// </summary>
		public static void acceptContractOffer(TransferBid bid){
			int leagueid = Club.GetAssociationID (bid.clubidfrom);
			ManagedClub manclub = Game.instance.ManagedClub [Game.instance.g_currUser];
			BalanceSheet balanceSheet;
			// CurrentBalanceSheet can point past the end of the list; the last sheet is used then.
			if (manclub.BalanceSheet.Count > manclub.CurrentBalanceSheet) {
				balanceSheet = manclub.BalanceSheet [manclub.CurrentBalanceSheet];
			} else {
				balanceSheet = manclub.BalanceSheet.Last();
			}

			// A renewal only rewrites the contract and charges the signing fee to TransfersOut,
			// the transfer budget and the balance; no player moves.
			if (bid.amount == -5) {
				//post contract negotiations
				Player.CreateNewContract (bid.playerid, bid.contract.wagespw, bid.contract.contractExpiry);
				Messages.Add (199, new object[]{
					bid.playerid,
					bid.clubidfrom,
					bid.contract.contractExpiry
				});
				removePlayerFromInProgressList (bid.playerid);

				balanceSheet.TransfersOut += bid.contract.signingFee;
				manclub.TransferBudget -= bid.contract.signingFee;
				manclub.Balance -= bid.contract.signingFee;
				ManagedClub.RecalculateBudgets (Game.instance.ManagedClub [Game.instance.g_currUser]);
				bid.processed = 2;
				return;
			}

			// The window is checked for the buying club's association. Free agents (clubidto 0)
			// always sign at once. If getNextTransferWindowDate returns MinValue, nothing is
			// queued but the bid is still marked 2.
			if (bid.clubidto != 0 && outsideTransferWindow ((short)leagueid)) {
				//if player is on loan and was accepted for a permanent transfer then the contract offer should be made according to their status i.e. multiple year contracts...

				DateTime pendingTransferDate = getNextTransferWindowDate ((short)leagueid);
				if (pendingTransferDate != DateTime.MinValue) {
					// A missing contract is generated with the same length and wage calls as the
					// immediate path below, so the queued move carries terms.
					if (bid.contract == null) {
						// contract for other process has not been supplied - as AI player has a single years contract with no agent involved
						bid.contract = new ContractInfo();
						int contractYears = (int)Player.GenerateNewContractLengthForUnmanagedClub(bid.playerid, 1);
						bid.contract.wagespw = (int)Player.GenerateNewContractWages(bid.playerid, bid.clubidfrom, (byte)contractYears);
						bid.contract.contractExpiry = Player.ConvertContractYearsToDate(contractYears, Game.instance.CurrentDate, Game.instance.g_ClubData[bid.clubidfrom].LeagueID);
					}
					createPendingTransfer (bid.playerid, bid.clubidto, bid.clubidfrom, bid.amount, pendingTransferDate, bid.contract);
				}
			} else {
				int wagesPerWeek;
				DateTime expiry;
				if (bid.contract == null) {
					int contractYears = (int)Player.GenerateNewContractLengthForUnmanagedClub(bid.playerid, 1);
					wagesPerWeek = (int)Player.GenerateNewContractWages(bid.playerid, bid.clubidfrom, (byte)contractYears);
					expiry = Player.ConvertContractYearsToDate (contractYears, Game.instance.CurrentDate, Game.instance.g_ClubData [bid.clubidfrom].LeagueID);
				} else {
					// contract explicitly supplied by preceding processes - as we have agents for managed club / contract negotiating for AI managed teams
					wagesPerWeek = bid.contract.wagespw;
					expiry = bid.contract.contractExpiry;
				}

				// player is transferred - make the transfer immediately
				Transfer transfer = transferPlayer (bid.playerid, bid.clubidto, bid.clubidfrom, bid.amount, wagesPerWeek, expiry);
				if (transfer == null) {
					return;
				}

				// agree an offer message
				Messages.Add (209, new object[]{
					bid.playerid,
					bid.clubidfrom,
					bid.clubidto,
					transfer.LoanEndDate,
					Player.GetFirstTeam(bid.playerid)
				});
				// bid.clubidto is the club the player leaves. When that is the user's club, the
				// fee is booked as TransfersIn (except for loan codes -1 and -2) and added to the
				// budget and balance.
				if (bid.clubidto == manclub.ClubID) {
					//signed fresh
					Player.RemoveInvalidPlayersFromLineup (bid.playerid, true);
					removePlayerFromInProgressList (bid.playerid);

					if (bid.amount != -1 && bid.amount != -2) {
						balanceSheet.TransfersIn += bid.amount;
					}
					manclub.TransferBudget += bid.amount;
					manclub.Balance += bid.amount;
					ManagedClub.RecalculateBudgets (Game.instance.ManagedClub [Game.instance.g_currUser]);
				} else {
					// sold
					PlayerStatusInfo.Init (manclub.PlayerStatus, bid.playerid, 0);
					Player.SetTransferDate (bid.playerid, Game.instance.CurrentDate);
					Player.SetFirstTeam (bid.playerid, false);
					Player.RemoveFromShortList (bid.playerid, false);
					removePlayerFromInProgressList (bid.playerid);

					if (bid.amount != -1 && bid.amount != -2) {
						balanceSheet.TransfersOut += bid.amount;
					}
					balanceSheet.TransfersOut += bid.contract.signingFee;
					manclub.TransferBudget -= bid.amount + bid.contract.signingFee;
					manclub.Balance -= bid.amount + bid.contract.signingFee;
					ManagedClub.RecalculateBudgets (Game.instance.ManagedClub [Game.instance.g_currUser]);
				}
				// Signing a player clears the scout warnings for his position groups. Bits 16, 32
				// and 64 lie in both the defender and midfielder masks, so such a player clears
				// both flags.
				if (manclub.ScoutKeepersWarned || manclub.ScoutDefendersWarned || manclub.ScoutMidfieldersWarned || manclub.ScoutForwardsWarned) {
					int position = Player.GetPosition(bid.playerid, false);
					if ((position & Constants.CONST_POSITION_MASK_GK) != 0) {
						manclub.ScoutKeepersWarned = false;
					}
					if ((position & (2 | 4 | 8 | 16 | 32 | 64)) != 0) {
						manclub.ScoutDefendersWarned = false;
					}
					if ((position & (16 | 32 | 64 | 128 | 256 | 512 | 1024 | 2048 | 4096)) != 0) {
						manclub.ScoutMidfieldersWarned = false;
					}
					if ((position & (8192 | 16384 | 32768)) != 0) {
						manclub.ScoutForwardsWarned = false;
					}
				}
			}

			bid.processed = 2;
		}

		/// <summary>
		/// Loan version of acceptContractOffer: the move always uses amount -1 and no new contract.
		/// It is queued outside the buyer's window or done at once, and it ends with status 2.
		/// </summary>
		public static void acceptContractOffer(LoanBid bid){
			int leagueid = Club.GetAssociationID(bid.clubidfrom);

			if (bid.clubidto != 0 && outsideTransferWindow((short)leagueid)) {
				//if player is on loan and was accepted for a permanent transfer then the contract offer should be made according to their status i.e. multiple year contracts...
				DateTime pendingTransferDate = getNextTransferWindowDate ((short)leagueid);
				if (pendingTransferDate != DateTime.MinValue) {
					createPendingTransfer (bid.playerid, bid.clubidto, bid.clubidfrom, -1, pendingTransferDate, bid.contract);
				}
			} else {
				Transfer transfer = transferPlayer (bid.playerid, bid.clubidto, bid.clubidfrom, -1, 0, DateTime.MinValue);
				if (transfer == null) {
					return;
				}
				// agree offer question message
				Messages.Add (209, new object[]{
					bid.playerid,
					bid.clubidfrom,
					bid.clubidto,
					transfer.LoanEndDate,
					Player.GetFirstTeam(bid.playerid)
				});
				// If the user's club is the lender (bid.clubidto), only the line-up and
				// in-progress list are tidied. If it borrows, the player's wages come from the
				// contract and the signing fee is charged.
				ManagedClub manclub = Game.instance.ManagedClub [Game.instance.g_currUser];
				if (bid.clubidto == manclub.ClubID) {
					Player.RemoveInvalidPlayersFromLineup (bid.playerid, true);
					removePlayerFromInProgressList (bid.playerid);
				} else {
					PlayerStatusInfo.Init (manclub.PlayerStatus, bid.playerid, 0);
					Player.SetTransferDate (bid.playerid, Game.instance.CurrentDate);
					Player.SetFirstTeam (bid.playerid, false);
					Player.RemoveFromShortList (bid.playerid, false);
					Player.GetStatus (bid.playerid).wages = bid.contract.wagespw;
					removePlayerFromInProgressList (bid.playerid);

					// The balance sheet is indexed by CurrentBalanceSheet directly, with no
					// fallback to the last sheet as in the transfer version.
					manclub.BalanceSheet [manclub.CurrentBalanceSheet].TransfersOut += bid.contract.signingFee;
					manclub.TransferBudget -= bid.contract.signingFee;
					manclub.Balance -= bid.contract.signingFee;
					ManagedClub.RecalculateBudgets (Game.instance.ManagedClub [Game.instance.g_currUser]);
				}
				if (manclub.ScoutKeepersWarned || manclub.ScoutDefendersWarned || manclub.ScoutMidfieldersWarned || manclub.ScoutForwardsWarned) {
					int position = Player.GetPosition(bid.playerid, false);
					if ((position & Constants.CONST_POSITION_MASK_GK) != 0) {
						manclub.ScoutKeepersWarned = false;
					}
					if ((position & (2 | 4 | 8 | 16 | 32 | 64)) != 0) {
						manclub.ScoutDefendersWarned = false;
					}
					if ((position & (16 | 32 | 64 | 128 | 256 | 512 | 1024 | 2048 | 4096)) != 0) {
						manclub.ScoutMidfieldersWarned = false;
					}
					if ((position & (8192 | 16384 | 32768)) != 0) {
						manclub.ScoutForwardsWarned = false;
					}
				}
			}
			bid.processed = 2;
		}

		/// <summary>
		/// Marks the bid 13 and posts a 211 message. demandedWages is truncated to int on the
		/// contract, so 1234.9 is stored as 1234, and 0 clears any earlier demand. Reason 8 reports
		/// preferredClub in the last slot; other reasons report the owning club.
		/// </summary>
		public static void rejectContractOffer(TransferBid bid, int reason, double demandedWages = 0, short preferredClub = 0){
			bid.processed = 13;
			bid.contract.demandedWages = 0;
			if (demandedWages != 0) {
				bid.contract.demandedWages = (int)demandedWages;
			}
			if (reason == 8) {
				Messages.Add(211, new object[] {
					bid.playerid,
					bid.clubidfrom,
					reason,
					demandedWages,
					preferredClub
				});
			} else {
				Messages.Add (211, new object[]{
					bid.playerid,
					bid.clubidfrom,
					reason,
					demandedWages,
					bid.clubidto
				});
			}
			removePlayerFromInProgressList (bid.playerid);
		}

		// maps player rating to banding
		public static short getPlayerRatingBanding(int rating) {
			// Bands: 95+ is 5, 90–94 is 4, 85–89 is 3, 80–84 is 2, 70–79 is 1, and anything lower
			// is 0. Example: 87 gives 3.
			if (rating >= 95) {
				return 5;
			} else if (rating >= 90) {
				return 4;
			} else if (rating >= 85) {
				return 3;
			} else if (rating >= 80) {
				return 2;
			} else if (rating >= 70) {
				return 1;
			} else if (rating >= 60) {
				return 0;
			} 
			return 0;
		}

        // remove unwanted club from interested 
		private static void removeClubFromPlayerInterestedList(int playerId, int clubId) {
			// Removes only the first occurrence of the club; a player missing from the table is a
			// no-op.
			if (Game.instance.g_playerdata_clubsinterested.ContainsKey(playerId)) {
				// player in chase list can be updated:
				for (int c = 0; c < Game.instance.g_playerdata_clubsinterested[playerId].Count(); c++) {
					if (Game.instance.g_playerdata_clubsinterested[playerId][c] == clubId) {
						Game.instance.g_playerdata_clubsinterested[playerId].RemoveAt(c);
						break;
					}
				}
			}
        }

		/// <summary>
		/// Drops open bids (processed 0) for the player from every club when clubID is 0, or only
		/// from that club otherwise. The list is walked backwards so removing index n does not
		/// shift the entries still to be checked.
		/// </summary>
		public static void removeUnprocessedTransferBids(int playerID, int clubID = 0){
			List<TransferBid> tb = GetInstance ().transferBids;

			int n = tb.Count;
			while (n > 0) {
				n--;
				TransferBid bid = tb [n];
				if (bid.playerid == playerID && bid.processed == 0) {
					if (clubID == 0) {
						tb.Splice (n, 1);
					} else if (bid.clubidfrom == clubID) {
						tb.Splice (n, 1);
					}
				}
			}
		}

		/// <summary>
		/// Every history entry without a LoanEndDate gets a return move scheduled.
		/// </summary>
		public static void SetupPreGameLoans(){
			List<Transfer> transfers = Game.instance.g_transferhistory;
			for (int i = 0; i < transfers.Count; i++) {
				if (transfers [i].LoanEndDate == DateTime.MinValue) {
					SetupLoanReturnTransfer (transfers [i]);
				}
			}
		}

		/// <summary>
		/// The return date is the first Saturday of the league's SeasonOneEnd month. If that has
		/// already passed this year, next year's date is used. An entry with no Date that lands in
		/// the current year is pushed a further year.
		/// </summary>
		public static void SetupLoanReturnTransfer(Transfer transfer){
			int playerId = transfer.PlayersIn [0];
			DateTime loanEndDate = DateTime.MinValue;

            DateTime curdate = Game.instance.CurrentDate;
            int currentYear = curdate.Year;

			// Entries with no new club, or whose league data is missing, get no return move.
			if (transfer.ClubIDNew == 0) {
				return;
			}
			LeagueData leagueData = Game.instance.g_LeagueData [Club.GetLeagueDataId (transfer.ClubIDNew)];
			if (leagueData == null) {
				return;
			}
			DateTime firstSat = Helpers.GetNthDayOfMonth(1, DayOfWeek.Saturday, leagueData.SeasonOneEnd, currentYear);
			if (firstSat < curdate) {
				loanEndDate = Helpers.GetNthDayOfMonth(1, DayOfWeek.Saturday, leagueData.SeasonOneEnd, currentYear+1);
			} else {
				loanEndDate = firstSat;
			}
			loanEndDate.AddHours(9); // attempt to make the deals always happen at same time in the day (usually first thing Sunday morning after season end)
			
			if (transfer.Date == DateTime.MinValue && loanEndDate.Year == currentYear) {
				loanEndDate = loanEndDate.AddYears (1);
			}

			transfer.LoanEndDate = loanEndDate;

			// The clubs are swapped and amount -2 is used, so on the date the player moves from
			// ClubIDNew back to ClubIDOld as a loan end.
			createPendingTransfer (playerId, transfer.ClubIDNew, transfer.ClubIDOld, -2, loanEndDate);
		}

		/// <summary>
		/// Queues a move in g_pendingTransfers under its date and flags the player as having a
		/// pending move.
		/// </summary>
		public static void createPendingTransfer (int playerId, short clubIdFrom, short clubIdTo, int amount, DateTime date, ContractInfo contract = null) {
			short manClubId = Game.GetCurrentUserClubID();
			// A paid move into the user's club is refused with message 230 when amount plus
			// signing fee exceeds the budget. Example: budget 5,000,000, fee 4,800,000 and signing
			// fee 300,000 gives 5,100,000, so nothing is queued. Otherwise a 241 reminder is
			// scheduled 604800 seconds (seven days) before the date.
			if (clubIdTo == manClubId && amount != -1 && amount != -2) {
				// simulate when the message should be sent out
				ManagedClub managedClub = Game.instance.ManagedClub [0];
				int tempAmount = amount;
				if (contract != null) {
					tempAmount += contract.signingFee;
				}
				if (managedClub.TransferBudget - tempAmount < 0) {
					
					Messages.Add (230, new object[]{
						manClubId,
						playerId,
						clubIdFrom
					});
					return;
				} else {
					Game.instance.ScheduleMessage (new object[]{(short)241, playerId, date}, date.AddSeconds (-604800.0));
				}
			}
			PendingTransfer pendingTransfer = new PendingTransfer ();
			pendingTransfer.ClubIdOld = clubIdFrom;
			pendingTransfer.ClubIdNew = clubIdTo;
			pendingTransfer.PlayersIn.Add (playerId);
			pendingTransfer.Amount = amount;
			pendingTransfer.Date = date;
			if (contract != null) {
				pendingTransfer.Contract = contract;
			}

			// Loan codes -1 and -2 post no 226 or 227 notice; paid moves notify the user's club as
			// buyer (226) or seller (227).
			if (amount != -1 && amount != -2) {
				if (manClubId == clubIdTo) {
					Messages.Add (226, new object[]{
						manClubId,
						playerId,
						clubIdFrom,
						date
					});
				} else if (manClubId == clubIdFrom) {
					Messages.Add (227, new object[]{
						manClubId,
						playerId,
						clubIdTo,
						date
					});
				}
			}

			// Several moves can share one date, so each date key holds a list, created on first
			// use.
			if (!Transfers.GetInstance ().g_pendingTransfers.ContainsKey (date)) {
				Transfers.GetInstance ().g_pendingTransfers.Add (date, new PendingTransferList ());
				Transfers.GetInstance ().g_pendingTransfers [date].List.Add(pendingTransfer);
			} else {
				Transfers.GetInstance ().g_pendingTransfers [date].List.Add (pendingTransfer);
			}
			PlayerData.SetPendingTransferExists (playerId, true);
		}

		/// <summary>
		/// Builds text lines for players the club has loaned out whose loan ends after the given
		/// date; MinValue means today. History entries are copied before use.
		/// </summary>
		public static ListString GetLoanedOutPlayerList (int clubID, DateTime thedate) {
			if (thedate == DateTime.MinValue) {
				thedate = Game.instance.CurrentDate;
			}
			List<Transfer> transferHistory = Game.instance.g_transferhistory;
			List<Transfer> loanAway = new List<Transfer> ();
			for (int i = 0; i < transferHistory.Count; i++) {
				if (transferHistory [i].ClubIDOld == clubID && transferHistory [i].LoanEndDate != DateTime.MinValue && transferHistory [i].LoanEndDate > thedate) {
					loanAway.Add (new Transfer (transferHistory [i]));
				}
			}
			ListString loanAwayPlayers = new ListString ();
			for (int i = 0; i < loanAway.Count; i++) {
				// Up to five loans are listed in full. With six or more, four are listed and then
				// "and-others". Example: seven loans give four lines plus "and-others", then the
				// details line.
				if (i == 4 && loanAway.Count > 5) {
					loanAwayPlayers.Add (Translation.GetText ("and-others"));
					break;
				}
				Transfer p = loanAway [i];
				loanAwayPlayers.Add (Translation.TemplateReplace (Translation.GetText ("string-msg-loaned-out-2"), 
						new Dictionary<string, string> () {
							{ "Player Name", Player.GetLink (p.PlayersIn[0]) },
							{ "Club Name", Club.GetLink (p.ClubIDNew) },
							{ "Date", Helpers.FormatShortDateForVersion (p.LoanEndDate) }
						}));
			}
			// The "more details" line is added only when at least one loan was listed, so no loans
			// gives an empty list.
			if (loanAwayPlayers.Count () > 0) {
				loanAwayPlayers.Add (Translation.GetText ("view-squad-page-more-details"));
			}
			return loanAwayPlayers;
		}


		/// <summary>
		/// Counts current squad members flagged as on loan.
		/// </summary>
		public static int GetClubNumberOfLoanedInPlayers(short clubId) {
			int count = 0;
			List<int> clubSquad = Club.GetPlayers(clubId);
			for (int i = 0; i < clubSquad.Count; i++) {
				if (PlayerData.GetOnLoan(clubSquad [i])) {
					count ++;
				}
			}
			return count;
		}

		/// <summary>
		/// Counts the club's own loan bids that are still open or agreed: statuses 0, 1 and 3.
		/// </summary>
		public static int GetNumberActiveLoanInBids(int clubId) {
			int totalActive = 0;
            List<LoanBid> loanBids = GetInstance().loanBids;
			for (int i = 0; i < loanBids.Count; i++) {
				LoanBid bid = loanBids[i];

				if (bid.clubidfrom == clubId) {
					if (bid.processed == 0 || bid.processed == 1 || bid.processed == 3) {
						totalActive ++;
					}
				}
			}
			return totalActive;
		}

		public static int GetPlayerRatingForClub (int playerid, short clubidfrom) {
			return GetPlayerRatingForClub (playerid, clubidfrom, false);
		}

		/// <summary>
		/// The score starts at 50 and drops by how far the player's rating is above the club
		/// average. Example: player 80 and average 70 gives 40; player 65 gives 55.
		/// </summary>
		public static int GetPlayerRatingForClub(int playerid, short clubidfrom, bool isListed) {
			int rating = 50;

			rating += -(Player.GetRating (playerid) - Club.GetAverageRating (clubidfrom));

			return rating;
		}

		public static bool IsPlayerOnTransferList(int playerid, bool forUIPurposes = true) {
			return IsPlayerOnTransferList (playerid, (int)Player.GetClubID (playerid, Game.instance.CurrentDate), forUIPurposes);
		}

		/// <summary>
		/// The user's club is checked against Transfers.transferList. Other clubs use their own
		/// list, but for UI purposes players rated 87 or more, or 81 or more and aged 23 or under,
		/// are reported as not listed.
		/// </summary>
		public static bool IsPlayerOnTransferList(int playerid, int clubid, bool forUIPurposes = true) {
			if (clubid == Game.GetCurrentUserClubID ()) {
				for (int t = 0; t < GetInstance ().transferList.Count; t++) {
					if (instance.transferList[t] == playerid) {
						return true;
					}
				}
			} else {
				List<int> transferList = Game.instance.getTransferList (clubid);
				if (transferList != null && transferList.IndexOf (playerid) != -1) {
					int rating = Player.GetRatingQuick (playerid, Game.instance.CurrentDate);
					if (forUIPurposes) {
						if (rating >= 87 || (rating >= 81 && Player.GetApproxAge (playerid) <= 23)) {
							return false;
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Free agents (club 0) are never on a loan list. The user's club (ManagedClub[0]) uses
		/// loanList; other clubs use their profile's loanCandidates, and a club without a profile
		/// returns false.
		/// </summary>
		public static bool isPlayerOnLoanList(int playerId) {
			bool onList = false;

			int clubId = Player.GetClubID(playerId, Game.instance.CurrentDate);
			int count;
			if (clubId != 0) {
				List<int> transferCandidates;

				int manclubid = Game.instance.ManagedClub [0].ClubID;
				if (manclubid == clubId) {
					transferCandidates = Transfers.GetInstance().loanList;
					count = transferCandidates.Count;
					for (int a = 0; a < count; a++) {
						if (transferCandidates [a] == playerId) {
							onList = true;
							break;
						}
					}
				} else {
					TransferProfile profile = Game.instance.getTransferProfile ((int)clubId);
					if (profile != null) {
						transferCandidates = profile.loanCandidates;
						count = transferCandidates.Count;
						for (int a = 0; a < count; a++) {
							if (transferCandidates [a] == playerId) {
								onList = true;
								break;
							}
						}
					}
				}
			}
			return onList;
		}

		/// <summary>
		/// Removes only the first occurrence; nothing happens if Transfers.instance is null.
		/// </summary>
		public static void removePlayerFromLoanList(int playerId) {
			if (Transfers.instance != null) {
				int val = Transfers.instance.loanList.IndexOf (playerId);
				if (val != -1) {
					Transfers.instance.loanList.RemoveAt (val);
				}
			}
		}

	}
}
