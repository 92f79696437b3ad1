/*
 * Manages the managed club's side of the shared transfer state: it generates computer bids for the
 * managed club's transfer-listed players, limits how many bids that club may receive, records and
 * withdraws the user's contract offers, and handles releases, respawned players, loan recalls and
 * loan terminations. Bids live in instance.transferBids and instance.loanBids, and completed moves
 * live in Game.instance.g_transferhistory, so the status checks here and the writers here must
 * agree on the BIDSTATUS values they use. Bid generation reads the club from ManagedClub[0], while
 * user actions use Game.GetCurrentUserClubID. processManagedClubTransferListedPlayers calls
 * managedClubCanReceiveBid before anything else, and g_managedBidsThisTurn caps both at two bids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio {
	public partial class Transfers {

		/// <summary>
		/// Runs once per processing pass. It first builds one list of candidate buyers: every
		/// existing club except the managed one whose association's window is open and whose
		/// association will buy from the managed club's association. Each transfer-listed player
		/// then gets a 1-in-6 roll. A player who has no unprocessed bid gets at most one new bid.
		/// That bid goes preferably to a shuffled club from getInterestedUnmanagedClubsForPlayer.
		/// If no club there is interested, it goes to the smallest-squad candidate whose average
		/// rating meets the band's minimum.
		/// </summary>
		static void processManagedClubTransferListedPlayers() {
			if (managedClubCanReceiveBid()) {
				int totalCount;
				short managedClubID;
				List<int> _transferList = instance.transferList;
				totalCount = _transferList.Count;
				// A club ID of 0 means no managed club, and the later check skips all work in that
				// case.
				managedClubID = Game.instance.ManagedClub [0].ClubID;
				if (managedClubID != 0 && totalCount > 0) {
					int clubAssocID;
					// The loop scans club IDs 1 up to but not including this index, so ID 0 is
					// never treated as a buyer.
					int maxClubid = Game.instance.g_ClubDataLastClubIndex;
					// This list is built once and reused for every player below, so a club's
					// eligibility is fixed for the whole call.
					List<short> unmanagedClubmayBuyPlayerList = new List<short> ();

					clubAssocID = Club.GetAssociationID (managedClubID);
					for (short i = 1; i < maxClubid; i++) {
						int assocID = Club.GetAssociationID (i);
						// outsideTransferWindow returning false is what admits a club, so clubs
						// whose association window is shut never enter the fallback list.
						if (i != managedClubID && Club.Exists (i) == true && outsideTransferWindow ((short)assocID) == false) {
							if (willBuyFromAssociation ((short)clubAssocID, (short)assocID)) {
								unmanagedClubmayBuyPlayerList.Add (i);
							}
						}
					}
                    
					TransferProfile mcProfile = Game.instance.getTransferProfile (managedClubID);
					// The loop condition reads g_managedBidsThisTurn on every pass, so the scan
					// stops as soon as that counter reaches 2, even with players left on the list.
					for (int i = 0; i < totalCount && g_managedBidsThisTurn < 2; i++) {
						if (Game.instance.Random.GetRand (0, 6) != 0) { //16% chance a bid will be placed for a player
							continue;
						}
                        
						int playerID = _transferList[i];
						int rating = Player.GetRatingQuick (playerID, Game.instance.CurrentDate);
						int ratingBanding = getPlayerRatingBanding (rating);
						int amountMinimum = 0;
						int clubRatingMinimum = 0;

						// The band's clubRatingMinimum is only applied in the fallback path below.
						// For example, band 4 admits only clubs averaging 89 or more. Bands
						// outside 0 to 5 keep the minimum at 0, so any candidate qualifies.
						switch (ratingBanding) {
						case 0:
						case 1:
							amountMinimum = Game.instance.Random.GetRand (0, 2); // amountMinimum is 0 or 1
							clubRatingMinimum = 0;
							break;
						case 2:
						case 3:
							amountMinimum = Game.instance.Random.GetRand (0, 3); // amountMinimum is 0 or 1 or 2
							clubRatingMinimum = 78; // now a bid will only be placed for the player by clubs that have a rating of at least 78
							break;
						case 4:
							amountMinimum = Game.instance.Random.GetRand (1, 4); // amountMinimum is 1, 2 or 3
							clubRatingMinimum = 89; // now a bid will only be placed for the player by clubs that have a rating of at least 89
							break;
						case 5:
							amountMinimum = Game.instance.Random.GetRand (2, 5); // amountMinimum is 2, 3 or 4
							clubRatingMinimum = 90; // now a bid will only be placed for the player by clubs that have a rating of at least 90
							break;
						}

						if (getUnprocessedBidCountForPlayer (playerID) == 0) { // only place one bid per player per turn
							// Clubs returned here are used before the rating-filtered candidate
							// list, and the rating minimum is not applied to them.
							List<short> clubsWithinWindow = getInterestedUnmanagedClubsForPlayer (playerID, managedClubID, null);

							// The fallback runs only when no interested club was found. It filters
							// the candidate list by average rating against the band minimum.
							if (clubsWithinWindow.Count == 0) {
								List<short> interesteClubsInCurrentWindow = new List<short> ();
								for (int j = 0; j < unmanagedClubmayBuyPlayerList.Count; j++) {
									int ave = Club.GetAverageRating (unmanagedClubmayBuyPlayerList [j]);
									if (ave >= clubRatingMinimum) {
										interesteClubsInCurrentWindow.Add (unmanagedClubmayBuyPlayerList [j]);
									}
								}
								if (interesteClubsInCurrentWindow.Count > 0) {
									// Sorts ascending by squad size so that clubs with fewer
									// players bid first. The comparer never returns 0, so clubs of
									// equal size have no fixed order.
									interesteClubsInCurrentWindow.Sort (delegate(short a, short b) {
										if (Club.GetNumPlayers (a) < Club.GetNumPlayers (b)) {
											return (-1);
										}
										return (1);
									});
									// Skips clubs that already hold an unprocessed bid or a failed
									// bid for this player. The break means only the first eligible
									// club bids.
									for (int j = 0; j < interesteClubsInCurrentWindow.Count; j++) {
										if (getUnprocessedBidIndex (playerID, interesteClubsInCurrentWindow [j]) == -1 &&
										   clubHasFailedBidForPlayer (playerID, interesteClubsInCurrentWindow [j]) == false) 
										{
											float bidAmount = calculateBidAmount (playerID, interesteClubsInCurrentWindow [j], true);
											placeTransferBid (interesteClubsInCurrentWindow [j], playerID, bidAmount);
											break;
										}
									}

								}
							} else {
								// Shuffling the interested clubs randomises which of them gets to
								// bid, instead of always the lowest ID.
								Extensions.Shuffle (clubsWithinWindow);
								for (int j = 0; j < clubsWithinWindow.Count; j++) {
									if (getUnprocessedBidIndex (playerID, clubsWithinWindow [j]) == -1 &&
									   clubHasFailedBidForPlayer (playerID, clubsWithinWindow [j]) == false)
									{

										float bidAmount = calculateBidAmount (playerID, clubsWithinWindow [j], true);
										placeTransferBid (clubsWithinWindow [j], playerID, bidAmount);
										break;
									}
								}
							}

						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when all of these hold: fewer than two managed bids have been made
		/// this turn, a managed club exists, its squad has more than 24 players, and fewer than
		/// four bids to it are dated within the last two weeks. For example, a 25-player squad with
		/// three recent bids can still receive a bid, but a fourth recent bid blocks further bids.
		/// </summary>
		static bool managedClubCanReceiveBid() {
			bool bCanReceive = false;
			List<TransferBid> _transferBids = instance.transferBids;
			int bidCount = _transferBids.Count;
			int unprocessedBidsThisWeek;
			DateTime dt;
			TransferBid curBid;
			short managedClubID;

			if (g_managedBidsThisTurn < 2) {
				bCanReceive = true;
			}

			if (bCanReceive) {
				managedClubID = Game.instance.ManagedClub [0].ClubID;
				if (managedClubID == 0) {
					return (false);
				}
				int numPlayers = Club.GetNumPlayers (managedClubID); 
				if (numPlayers <= 24) {
					return (false);
				}
				// The cutoff is two weeks back, so the counter below counts bids dated after that
				// point, whatever its name says.
				dt = Game.instance.CurrentDate.AddSeconds (-OTHER.SECONDS_IN_A_WEEK * 2); // get two weeks before today
				unprocessedBidsThisWeek = 0;
				for (int i = 0; i < bidCount; i++) {
					curBid = _transferBids [i];
					// This counts bids by date and target only, whatever their processed status,
					// so settled or rejected bids still use up the limit of four.
					if (curBid.clubidto == managedClubID && curBid.date > dt) {
						if (++unprocessedBidsThisWeek >= 4) {
							return (false);
						}
					}
				}
			}
			return (bCanReceive);
		}

		/// <summary>
		/// Returns true when any bid from clubId for this player has a status other than NONE,
		/// PENDING or 2. processManagedClubTransferListedPlayers uses this to keep a club from
		/// bidding again for the same player.
		/// </summary>
		static bool clubHasFailedBidForPlayer(int playerId, int clubId) {
			List<TransferBid> transferBids = instance.transferBids;
			int totalBidsCount = transferBids.Count;

			for (int i = 0; i < totalBidsCount; i++) {
				if (transferBids [i].playerid == playerId && transferBids [i].clubidfrom == clubId && 
				    transferBids [i].processed != BIDSTATUS.NONE &&
				    transferBids [i].processed != BIDSTATUS.PENDING &&
				    transferBids [i].processed != 2) {
					return (true);
				}
			}
			return (false);
		}

		/// <summary>
		/// A club is willing to sell only when it has more than 22 players and has not sold anyone
		/// after the six-weeks-ago cutoff. A club missing from g_ClubData passes the date test.
		/// </summary>
		static bool clubWillSellPlayers(short clubId, DateTime sixWeeksAgo) {
			if (Club.GetNumPlayers (clubId) <= 22) {
				return (false);
			}
			
			if (Game.instance.g_ClubData.ContainsKey (clubId)) {
				Club pc = Game.instance.g_ClubData [clubId];
				if (pc.LastTransferOutDate > sixWeeksAgo) {
					return (false);
				}
			}
			return (true);
		}

		/// <summary>
		/// Blocks buying if the club's last incoming transfer is after the cutoff. A club missing
		/// from g_ClubData is treated as willing to buy.
		/// </summary>
		static bool clubWillBuyPlayers(short clubId, DateTime oneWeekAgo) {
			if (Game.instance.g_ClubData.ContainsKey (clubId)) {
				Club pc = Game.instance.g_ClubData [clubId];
				if (pc.LastTransferInDate > oneWeekAgo) {
					return (false);
				}
			}
			return (true);
		}

		/// <summary>
		/// Gives how far the current date lies through the association's window, as a percentage.
		/// For example, a 30-day window on its 15th day gives 15 / 30 * 100 = 50. Dates before the
		/// start give negative values and dates after the end give more than 100. If either window
		/// date is unset (MinValue), the result is 100.
		/// </summary>
		public static double getCurrentTransferWindowPosition(short assocId) {
			DateTime dtStart;
			DateTime dtEnd;
			double totaldays;
			double days;
			double transferWindowPosition;

			dtStart = getCurrentTransferWindowStartDate (assocId);
			dtEnd = getCurrentTransferWindowEndDate (assocId);
			if (dtStart != DateTime.MinValue && dtEnd != DateTime.MinValue) {
				totaldays = (dtEnd - dtStart).TotalDays;
				days = (Game.instance.CurrentDate - dtStart).TotalDays;
				transferWindowPosition = (days / totaldays) * 100;
				return (transferWindowPosition);
			}

			return (100.0);
		}

		/// <summary>
		/// Indexes the start-date table directly without a presence check, unlike
		/// getPartnerAssociations, so assocId must already have an entry.
		/// </summary>
		static DateTime getCurrentTransferWindowStartDate(short assocId) {
			return (g_transferWindowCurrentStartDates [assocId]);
		}

		/// <summary>
		/// Callers receive null, not an empty list, when an association has no transfer partners.
		/// </summary>
		static List<short> getPartnerAssociations (short assocId) {
			if (g_internationalTransferAssociationPartners.ContainsKey (assocId)) {
				return	(g_internationalTransferAssociationPartners [assocId]);
			}
			return (null);
		}

		/// <summary>
		/// Counts pending outgoing bids as if they were already signings. For example, 95 players
		/// plus 6 open bids gives 101, which is over the cap, while exactly 100 is not.
		/// </summary>
		public static bool clubSquadCapReached (short clubId) {
			int numPlayers = Club.GetNumPlayers (clubId);
			int unprocessedBidsFromClub = getUnprocessedBidCountFromClub (clubId);
			if (numPlayers + unprocessedBidsFromClub > 100) {
				return (true);
			}
			return (false);
		}

		/// <summary>
		/// Counts only bids this club has made whose status is NONE or PENDING. Settled bids of any
		/// other status are ignored.
		/// </summary>
		static int getUnprocessedBidCountFromClub(int clubId) {
			List<TransferBid> transferBids = instance.transferBids;
			int totalBidsCount = transferBids.Count;
			int bidCount = 0;

			for (int i = 0; i < totalBidsCount; i++) {
				if (transferBids [i].clubidfrom == clubId) {
					if (transferBids [i].processed == BIDSTATUS.NONE     ||
						transferBids [i].processed == BIDSTATUS.PENDING) {
						++bidCount;
					}
				}
			}
			return (bidCount);
		}

		/// <summary>
		/// Player ID 0 is ignored. Otherwise the player's status record is reset and his transfer
		/// date is set to today. He is taken out of the first team, a message is posted, and then
		/// he joins the managed club from club 0 as a respawn. The contract length is generated
		/// first because the wage and expiry calls both need it. The youth academy then processes
		/// the new player.
		/// </summary>
		static void respawnPlayerToManagedClub (int playerId) {
			if (playerId == 0) {
				return;
			}
			ManagedClub mc = Game.instance.ManagedClub [0];
			short clubId = mc.ClubID;
			
			PlayerStatusInfo.Init (mc.PlayerStatus, playerId);
			Player.SetTransferDate (playerId, Game.instance.CurrentDate);
			Player.SetFirstTeam (playerId, false);
			Messages.Add (MSGTYPE.UNPICKEDRESPAWN, new object[] { playerId });
			int contLength = Player.GenerateNewContractLengthForUnmanagedClub (playerId, CLUB_TYPE.SMALL);
			
			transferPlayer (playerId, 0, clubId, TRANSFERTYPE.RESPAWN, Player.GenerateNewContractWages (playerId, clubId, (byte)contLength),
			                Player.ConvertContractYearsToDate (contLength, Game.instance.CurrentDate, Game.instance.g_ClubData [clubId].LeagueID), true);
			
			YouthAcademy.GetInstance ().ProcessNewAcademyPlayer (playerId);
		}

		/// <summary>
		/// First chooses the pool of respawned players in g_clubdata_transferlist[0]. A non-empty
		/// partner list is used as it is. An empty partner list is concatenated with allRespawns,
		/// and a null one is replaced by allRespawns. In both of those cases the pool holds
		/// allRespawns' players.
		/// </summary>
		static void giveRespawnsToSmallClubs (short clubid, List<int> partnerAssocRespawns, List<int> allRespawns, bool isManaged) {
			if (partnerAssocRespawns != null && partnerAssocRespawns.Count > 0) {
				Game.instance.g_clubdata_transferlist [0].List = partnerAssocRespawns;
			} else if (partnerAssocRespawns != null && partnerAssocRespawns.Count < 10) {
				Game.instance.g_clubdata_transferlist [0].List = partnerAssocRespawns.Concat (allRespawns).ToList ();
			} else {
				Game.instance.g_clubdata_transferlist [0].List = allRespawns;
			}
			if (Game.instance.g_clubdata_transferlist [0] != null && Game.instance.g_clubdata_transferlist [0].Count () > 0) {
				// When this lookup returns players, each of them joins the club as a respawn.
				// Otherwise at most one player is taken from the pool. Transfers happen only for
				// unmanaged clubs.
				List<int> playerPositionGK = getPlayersForClub (clubid, new List<short> { 0 }, null, 1);
				if (playerPositionGK.Count > 0) {
					for (int i = 0; i < playerPositionGK.Count; i++) {
						if (isManaged == false) {
							int contLength = Player.GenerateNewContractLengthForUnmanagedClub (playerPositionGK [i], CLUB_TYPE.SMALL);
							transferPlayer (playerPositionGK [i], 0, clubid, TRANSFERTYPE.RESPAWN, Player.GenerateNewContractWages (playerPositionGK [i], clubid, (byte)contLength),
							                Player.ConvertContractYearsToDate (contLength, Game.instance.CurrentDate, Game.instance.g_ClubData [clubid].LeagueID), true);
						}
					}
				} else {
					// Takes the first pool entry, skipping goalkeepers if the club already has
					// one. The break runs whether or not a transfer happened, so managed clubs
					// also stop at that entry.
					int numberpropserectus = Game.instance.g_clubdata_transferlist [0].Count ();
					bool haveGK = Club.HasGoalKeeper (clubid);
					for (int i = 0; i < numberpropserectus; i++) {
						if ((Player.GetPosition (Game.instance.g_clubdata_transferlist [0] [i]) & PlayerPos.GK) != 0) {
							if (haveGK == true) {
								continue;
							}
						}
						if (isManaged == false) {
							int propsectuscoupleID = Game.instance.g_clubdata_transferlist [0] [i];
							int contLength = Player.GenerateNewContractLengthForUnmanagedClub (propsectuscoupleID, CLUB_TYPE.SMALL);
							transferPlayer (propsectuscoupleID, 0, clubid, TRANSFERTYPE.RESPAWN, Player.GenerateNewContractWages (propsectuscoupleID, clubid, (byte)contLength),
							                Player.ConvertContractYearsToDate (contLength, Game.instance.CurrentDate, Game.instance.g_ClubData [clubid].LeagueID), true);
						}
						break;
					}
				}

				// If the club still has no goalkeeper, the first respawned goalkeeper in the pool
				// is given to it, and only one is taken.
				if (Club.HasGoalKeeper (clubid) == false) {
					for (int i = 0; i < Game.instance.g_clubdata_transferlist [0].Count (); i++) {
						if (PlayerData.GetRespawned (Game.instance.g_clubdata_transferlist [0] [i]) && (PlayerData.GetPosition (Game.instance.g_clubdata_transferlist [0] [i]) & PlayerPos.GK) != 0) {
							if (isManaged == false) {
								int propsectusGKID = Game.instance.g_clubdata_transferlist [0] [i];
								int contLength = Player.GenerateNewContractLengthForUnmanagedClub (propsectusGKID, CLUB_TYPE.SMALL);
								transferPlayer (propsectusGKID, 0, clubid, TRANSFERTYPE.RESPAWN, Player.GenerateNewContractWages (propsectusGKID, clubid, (byte)contLength),
								                Player.ConvertContractYearsToDate (contLength, Game.instance.CurrentDate, Game.instance.g_ClubData [clubid].LeagueID), true);
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts bids aimed at the managed club with status NONE or UNPROCESSOFFERS. This differs
		/// from the date-based count in managedClubCanReceiveBid.
		/// </summary>
		static int getManagedClubUnprocessedBids() {
			int amount = 0;
			short managedClubID = Game.instance.ManagedClub [0].ClubID;
			List<TransferBid> transferBids = instance.transferBids;
			int totalBidsCount = transferBids.Count;

			for (int i = 0; i < totalBidsCount; i++) {
				if (transferBids [i].processed == BIDSTATUS.NONE || 
					transferBids [i].processed == BIDSTATUS.UNPROCESSOFFERS) {
					if (transferBids [i].clubidto == managedClubID) {
						++amount;
					}
				}
			}

			return (amount);
		}

		static bool pendingTransferExists(int playerId) {
			return (PlayerData.GetPendingTransferExists (playerId));
		}

		/// <summary>
		/// No approach is made when the unprocessed-bid lookup with UNMANAGEDID.INDEX returns
		/// anything but UNMANAGEDID.INDEX. It is also refused when the player has fewer than
		/// OTHER.MIN_RETIREMENT_REMAINING years before retirement. A player at the managed club
		/// gets a loan bid, which goes through the same failed-bid and receive-limit checks as
		/// transfer bids. A player elsewhere moves on loan at once.
		/// </summary>
		static bool unmanagedClubMakeLoanApproach(int playerId, short currentClubId, short approachingClubId) {
			bool canApproach = true;

			if (getUnprocessedBidIndex (playerId, UNMANAGEDID.INDEX) != UNMANAGEDID.INDEX) {
				canApproach = false;
			} else {
				// Failing the retirement check returns false at once, so no approach is made.
				if (Player.GetRetirementAge (playerId) - Player.GetApproxAge (playerId) < OTHER.MIN_RETIREMENT_REMAINING) {
					canApproach = false;
					return (canApproach);
				}

				int managedClubID = Game.instance.ManagedClub [0].ClubID;
				if (managedClubID == currentClubId) {
					//if there is no transfer bid for playerId then make loan bid approach.
					if (getUnprocessedBidIndex (playerId, UNMANAGEDID.INDEX) == UNMANAGEDID.INDEX) {
						//if it can't claim it doesn't mean it has failed, it just means it can't make approach yet.
						if (clubHasFailedBidForPlayer (playerId, approachingClubId) == false && managedClubCanReceiveBid () == true) {
							placeLoanBid (approachingClubId, playerId, 0, 3);
						}
					} else {
						canApproach = false;
					}
				} else {
					//allow loans between unmanaged clubs here
					transferPlayer (playerId, currentClubId, approachingClubId, TRANSFERTYPE.LOAN, 0, DateTime.MinValue, true);
				}
			}
			return (canApproach);
		}

		/// <summary>
		/// Returns the player's current club first, when g_playerclub_int has a non-zero entry. It
		/// then adds each club from the history that he joined, in history order and without
		/// duplicates. Moves to NOCLUB, such as those ReleasePlayer records, are left out.
		/// </summary>
		public static List<short> getPlayerClubIds(int playerId) {
			List<short> clubIds = new List<short> ();
			int prevTransferCount = Game.instance.g_transferhistory.Count;
			short parentClubId;

			parentClubId = 0;
			if (Game.instance.g_playerclub_int.ContainsKey (playerId)) {
				parentClubId = Game.instance.g_playerclub_int [playerId];
			}

			if (parentClubId != 0) {
				clubIds.Add (parentClubId);
			}

			for (int i = 0; i < prevTransferCount; i++) {
				Transfer t = Game.instance.g_transferhistory [i];
				if (t.PlayersIn.Contains (playerId) && t.ClubIDNew != Club.NOCLUB) {
					if (clubIds.Contains (t.ClubIDNew) == false) {
						clubIds.Add (t.ClubIDNew);
					}
				}
			}
			return (clubIds);
		}

		/// <summary>
		/// Uses the same filter as getPlayerClubIds, so releases to NOCLUB are not listed.
		/// </summary>
		public static List<Transfer> getPlayerTransfers(int playerId) {
			List<Transfer> playerTransfers = new List<Transfer> ();
			List<Transfer> transferHistory = Game.instance.g_transferhistory;
			int prevTransferCount = transferHistory.Count;
			
			for (int i = 0; i < prevTransferCount; i++) {
				Transfer t = transferHistory [i];
				if (t.PlayersIn.Contains (playerId) && t.ClubIDNew != Club.NOCLUB) {
					if (playerTransfers.Contains (t) == false) {
						playerTransfers.Add (t);
					}
				}
			}

			return (playerTransfers);
		}

		/// <summary>
		/// Stores the user's contract offer on the current user's unprocessed bid for the player.
		/// If no such bid exists, it creates a fee-free bid with NOCLUB as its target. The old
		/// contract's demanded wages are kept, and its wagespw becomes previeousOffer. For example,
		/// a second offer after a first of 5000 gets previeousOffer 5000 and negotiationCount 1. A
		/// first offer keeps both at 0.
		/// </summary>
		public static void confirmContractOffer(int playerID, int squadStatus, int wagespw, int signingfee, int contractLength, DateTime contractExpiry,
		                                        int goalBonus, int appearanceBonus) {
			int clubId = Game.GetCurrentUserClubID ();
			int bidIndex = getUnprocessedBidIndex (playerID, clubId);
			TransferBid bid = null;

			if (bidIndex == -1) { // no bid on records so add one
				bid = new TransferBid ();
				bid.clubidfrom = (short)clubId;
				bid.clubidto = Club.NOCLUB;
				bid.playerid = playerID;
				bid.date = Game.instance.CurrentDate;
				bid.amount = 0;
				bid.processed = BIDSTATUS.PENDING;
				instance.transferBids.Add (bid);
			} else {
				bid = instance.transferBids [bidIndex];
			}

			int demandedWages = 0;
			int previousOffer = 0;
			short negotiationCount = 0;

			if (bid.contract != null) {
				demandedWages = bid.contract.demandedWages;
				previousOffer = bid.contract.wagespw;
				negotiationCount = (short)(bid.contract.negotiationCount + 1);
			}

			// The contract is replaced, not edited, so only the three values copied above carry
			// over from the earlier negotiation.
			bid.contract = new ContractInfo ();
			bid.contract.demandedWages = demandedWages;
			bid.contract.previeousOffer = previousOffer;
			bid.contract.negotiationCount = negotiationCount;
			bid.contract.wagespw = wagespw;
			bid.contract.signingFee = signingfee;
			bid.contract.contractLength = (byte)contractLength;
			bid.contract.contractExpiry = contractExpiry;
			bid.processed = BIDSTATUS.PENDING; // set to pending ready to receive counter offer
            
			addPlayerToInProgressList (bid.playerid);
            
			Player.AddToShortList (playerID, false);
			
            // remove previous contract negotiation messages referring to playerid
			List<Message> messages = Game.instance.ManagedClub [Game.instance.g_currUser].messages;
			// Removes older negotiation messages of types 208 and 211 for this player, matching on
			// Params[0]. Convert.ToInt32 accepts any numeric boxed type there.
			for (int i = 0; i < messages.Count; i++) {
				Message msg = messages [i];
				if (msg.Type == 208 || msg.Type == 211) {
					if (Convert.ToInt32 (msg.Params [0]) == bid.playerid) {
						Messages.DeleteAtIndex (i);
					}
				}
			}
			Messages.Add (212, new object[] { bid.playerid });
		}

		/// <summary>
		/// Does the same as confirmContractOffer, but finds the bid through
		/// getUnprocessedBidIndex_NEW and does not add the player to the shortlist.
		/// </summary>
		public static void confirmContractOffer_NEW(int playerID, int squadStatus, int wagespw, int signingfee, int contractLength, DateTime contractExpiry,
		                                        int goalBonus, int appearanceBonus) {
			int clubId = Game.GetCurrentUserClubID ();
			int bidIndex = getUnprocessedBidIndex_NEW (playerID, clubId);
			TransferBid bid = null;

			if (bidIndex == -1) { // no bid on records so add one
				bid = new TransferBid ();
				bid.clubidfrom = (short)clubId;
				bid.clubidto = Club.NOCLUB;
				bid.playerid = playerID;
				bid.date = Game.instance.CurrentDate;
				bid.amount = 0;
				bid.processed = BIDSTATUS.PENDING;
				instance.transferBids.Add (bid);
			} else {
				bid = instance.transferBids [bidIndex];
			}

			int demandedWages = 0;
			int previousOffer = 0;
			short negotiationCount = 0;

			if (bid.contract != null) {
				demandedWages = bid.contract.demandedWages;
				previousOffer = bid.contract.wagespw;
				negotiationCount = (short)(bid.contract.negotiationCount + 1);
			}

			bid.contract = new ContractInfo ();
			bid.contract.demandedWages = demandedWages;
			bid.contract.previeousOffer = previousOffer;
			bid.contract.negotiationCount = negotiationCount;
			bid.contract.wagespw = wagespw;
			bid.contract.signingFee = signingfee;
			bid.contract.contractLength = (byte)contractLength;
			bid.contract.contractExpiry = contractExpiry;
			bid.processed = BIDSTATUS.PENDING; // set to pending ready to receive counter offer

			addPlayerToInProgressList (bid.playerid);

			// remove previous contract negotiation messages referring to playerid
			List<Message> messages = Game.instance.ManagedClub [Game.instance.g_currUser].messages;
			for (int i = 0; i < messages.Count; i++) {
				Message msg = messages [i];
				if (msg.Type == 208 || msg.Type == 211) {
					if (Convert.ToInt32 (msg.Params [0]) == bid.playerid) {
						Messages.DeleteAtIndex (i);
					}
				}
			}
			Messages.Add (212, new object[] { bid.playerid });
		}

		/// <summary>
		/// Returns the first bid from any club with an ACCEPTED or COUNTEROFFER status. Its
		/// not-found value is UNMANAGEDID.INDEX, not -1, and callers must compare against that.
		/// </summary>
		public static int getImminentTransferBidIndex (int playerID) {
			List<TransferBid> transferBids = GetInstance ().transferBids;
			int bidCount = transferBids.Count;

			for (int i = 0; i < bidCount; i++) {
				if (transferBids [i].playerid == playerID) {
					if (transferBids [i].processed == BIDSTATUS.ACCEPTED || transferBids [i].processed == BIDSTATUS.COUNTEROFFER) {
						return (i);
					}
				}
			}
			return (UNMANAGEDID.INDEX);
		}

		/// <summary>
		/// Does nothing if the current user's club has no unprocessed bid for the player. Otherwise
		/// it clears the player's related messages and sends a withdrawal message that depends on
		/// the withdrawal type and the bid's state. Last, it removes the bid and takes the player
		/// off the in-progress list.
		/// </summary>
		public static void withdrawTransferBid(int playerID, int msgType) {
			short clubId = Game.GetCurrentUserClubID ();
			int bidIndex = getUnprocessedBidIndex (playerID, clubId);
			if (bidIndex == -1) {
				return;
			}
			TransferBid bid = GetInstance ().transferBids [bidIndex];

			List<Message> messages = Game.instance.ManagedClub [Game.instance.g_currUser].messages;
			for (int i = 0; i < messages.Count; i++) {
				Message msg = messages [i];
				// The direct (int) casts require the stored parameter to be a boxed int. Types 208
				// and 211 match on Params[0], and types 202 and 204 match on Params[1].
				if (msg.Type == 208 && (int)msg.Params [0] == bid.playerid) {
					Messages.DeleteAtIndex (i);
				}
			}
			for (int i = 0; i < messages.Count; i++) {
				Message msg = messages [i];
				if (msg.Type == 202 && (int)msg.Params [1] == bid.playerid) {
					Messages.DeleteAtIndex (i);
				}
			}
			for (int i = 0; i < messages.Count; i++) {
				Message msg = messages [i];
				if (msg.Type == 211 && (int)msg.Params [0] == bid.playerid) {
					Messages.DeleteAtIndex (i);
				}
			}
			for (int i = 0; i < messages.Count; i++) {
				Message msg = messages [i];
				if (msg.Type == 204 && (int)msg.Params [1] == bid.playerid) {
					Messages.DeleteAtIndex (i);
				}
			}
			
			// A sneaky withdrawal sends a message only while the bid's status is NONE or
			// CONFIRMTRANSFER_announcebid. Bids in other states are removed without notice.
			if (msgType == WithdrawType.SNEAKYBID) {
				if (bid.processed == BIDSTATUS.NONE || bid.processed == BIDSTATUS.CONFIRMTRANSFER_announcebid) {
					Messages.Add (234, new object[] { 
						bid.playerid, 
						Player.GetClubID (bid.playerid, Game.instance.CurrentDate), 
						clubId, 
						bid.clubidfrom
					});
				}
			} else if (msgType == WithdrawType.STANDARDBID) {
				// A bid amount of -5 takes precedence over the processed status when choosing the
				// standard withdrawal message.
				if (bid.amount == -5) {
					Messages.Add (MSGTYPE.CANCELCLAUSE, new object[] { bid.playerid, clubId });
				} else if (bid.processed == BIDSTATUS.PENDING) {
					Messages.Add (MSGTYPE.CONTRACTOFFERWITHDRAWN, new object[] { 
						bid.playerid, 
						Player.GetClubID (bid.playerid, Game.instance.CurrentDate), 
						clubId
					});
				} else {
					Messages.Add (MSGTYPE.WITHDRAWPROPOSEWAGECONTRACT, new object[] { bid.clubidfrom, bid.playerid });
				}
			}

			instance.transferBids.Remove (bid);
			removePlayerFromInProgressList (bid.playerid);
		}

		/// <summary>
		/// Works like withdrawTransferBid but for loan bids. Message cleanup is not done here, and
		/// a sneaky withdrawal always posts its message, whatever the bid's status.
		/// </summary>
		public static void withdrawLoanBid(int playerID, int msgType) {
			int clubId = Game.GetCurrentUserClubID ();
			LoanBid bid = GetLoanBid (clubId, playerID);
			if (bid == null) {
				return;
			}

			if (msgType == WithdrawType.SNEAKYBID) {
				Messages.Add (234, new object[] { 
					bid.playerid, 
					Player.GetClubID (bid.playerid, Game.instance.CurrentDate), 
					clubId, 
					bid.clubidfrom
				});
			} else if (msgType == WithdrawType.STANDARDBID) {
				if (bid.processed == BIDSTATUS.PENDING) {
					Messages.Add (MSGTYPE.CONTRACTOFFERWITHDRAWN, new object[] { 
						bid.playerid, 
						Player.GetClubID (bid.playerid, Game.instance.CurrentDate), 
						clubId
					});
				} else {
					Messages.Add (MSGTYPE.WITHDRAWPROPOSEWAGECONTRACT, new object[] { bid.clubidfrom, bid.playerid });
				}
			}

			instance.loanBids.Remove (bid);
			removePlayerFromInProgressList (bid.playerid);
		}

		/// <summary>
		/// Lists history entries in which the club is either side. Entries with Amount -4 and
		/// entries whose first player has retired are left out. Without currentSeason the cutoff
		/// stays MinValue, so all dates pass. With it, the season start is floored using a 30-day
		/// span and then moved to the first day of that month.
		/// </summary>
		public static List<Transfer> getClubTransfersCompleted(short clubID, bool currentSeason = false) {
			List<Transfer> transfer = Game.instance.g_transferhistory;
			List<Transfer> trans = new List<Transfer> ();
			int totalTransfers = transfer.Count;
			DateTime dtSeasonStart = DateTime.MinValue;
			if (currentSeason) {
				int assocId = Club.GetAssociationID(clubID);
				string currentSeasonID = Association.GetCurrentSeasonID(assocId);
				DateTime seasonStart = Association.GetSeasonStartDate(assocId, currentSeasonID);
				DateTime floorMonth = seasonStart.Floor(new TimeSpan(30, 0, 0, 0));
				dtSeasonStart = new DateTime(floorMonth.Year, floorMonth.Month, 1);
			}
			for (int i = 0; i < totalTransfers; i++) {
				Transfer temp = transfer [i];
				if (temp.ClubIDOld == clubID || temp.ClubIDNew == clubID) {
					if (temp.Amount != -4 && PlayerData.GetRetired (temp.PlayersIn [0]) == false && temp.Date >= dtSeasonStart) {
						trans.Add (temp);
					}
				}
			}
			return (trans);
		}
        
		/// <summary>
		/// Refuses (returns false) when the squad has fewer than 22 players. It also refuses when
		/// the player's position group is below its minimum: GK 3, DEF 6, MID 8, FOR 5. Only the
		/// first matching group in that order is checked. Further refusals come from a rating over
		/// 80, a pending transfer or open bid, or CanClubLetPlayerGo saying no. For example, a
		/// defender in a 25-man squad with 5 defenders cannot be released.
		/// </summary>
		public static bool ReleasePlayer(int playerID) {
			short clubID = Game.GetCurrentUserClubID ();
			int position = Player.GetPosition (playerID, true);
			bool squadCapReached = false;
			List<int> squad = Club.GetPlayers (clubID);
            
			if (squad.Count < 22) {
				squadCapReached = true;
			} else if ((position & PlayerPos.GK) != PlayerPos.NONE) {
				if (Helpers.GetPlayersByPos (squad, PlayerPos.GK).Count < 3) {
					squadCapReached = true;
				}
			} else if ((position & PlayerPos.DEF) != PlayerPos.NONE) {
				if (Helpers.GetPlayersByPos (squad, PlayerPos.DEF).Count < 6) {
					squadCapReached = true;
				}
			} else if ((position & PlayerPos.MID) != PlayerPos.NONE) {
				if (Helpers.GetPlayersByPos (squad, PlayerPos.MID).Count < 8) {
					squadCapReached = true;
				}
			} else if ((position & PlayerPos.FOR) != PlayerPos.NONE) {
				if (Helpers.GetPlayersByPos (squad, PlayerPos.FOR).Count < 5) {
					squadCapReached = true;
				}
			}

			if (squadCapReached == false) {
				if (Player.GetRatingQuick (playerID, Game.instance.CurrentDate) > 80) {
					squadCapReached = true;
				}
			}

			if (squadCapReached == false) {
				if (pendingTransferExists (playerID) || getUnprocessedBidCountForPlayer (playerID) > 0) {
					squadCapReached = true;
				}
			}

			if (squadCapReached == false) {
				if (CanClubLetPlayerGo(playerID) == false) {
					squadCapReached = true;
				}
			}
			if (squadCapReached) {
				return (false);
			}

			// The release is recorded as a fee-free move to NOCLUB before the squad is changed.
			// getPlayerClubIds and getPlayerTransfers skip such entries.
			Transfer transfer = new Transfer ();
			transfer.ClubIDOld = clubID;
			transfer.ClubIDNew = Club.NOCLUB;
			transfer.PlayersIn [0] = playerID;
			transfer.Amount = 0;
			transfer.Date = Game.instance.CurrentDate;
			Game.instance.g_transferhistory.Add (transfer);
			ClubPlayer.RemovePlayer (clubID, playerID);
			Game.instance.g_playerclub [playerID] = Club.NOCLUB;
			Player.SwapDepartingPlayerFromLineup (playerID, true);
			// The tactics screen exists only while it is open, so the redraw flag is set only when
			// it is present.
			if (UI.GetInstance().tacticsScreen != null) {
				UI.GetInstance ().tacticsScreen.redraw = true;
			}
			// The player is removed from the transfer and loan lists and the club's profile is
			// updated, so no later processing treats him as the club's player.
			removePlayerFromTransferList (playerID);
			removePlayerFromLoanList (playerID);
			updateClubTransferProfile (clubID, false);
			if (YouthAcademy.IsPlayerInYouthAcademy (playerID)) {
				YouthAcademy.RemovePlayerFromYouthPlayersList (playerID);
			}

			Messages.Add (MSGTYPE.RELEASEPLAYERFROMCLUB, new object[] { playerID, clubID });

			return (true);
		}

		/// <summary>
		/// Builds two groups of localized lines. Key 0 holds an overall verdict, and key 1 holds an
		/// age-and-ability note plus a squad-role note. Both compare the player with the current
		/// user's squad average, which uses integer division. For example, ratings 80, 84 and 85
		/// give 249 / 3 = 83, and an empty squad leaves the average at 0.
		/// </summary>
		public static Dictionary<int, List<string>> getAssistantManagerReport(int playerID) {
			Dictionary<int, List<string>> data = new Dictionary<int, List<string>> ();
			short clubID = Game.GetCurrentUserClubID ();
			bool isClubSquadPlayer = false;
			int clubAverageRating = 0;

			if (Player.GetClubID (playerID) == clubID) {
				isClubSquadPlayer = true;
			}

			List<int> squad = Club.GetPlayers (clubID);
			squad.Sort (CustomSort.SortByRatingQuickOnlyDesc);
			int squadSize = squad.Count;
			int playerRating = 0;
			Dictionary<int, int> ratings = new Dictionary<int, int> ();

			if (squadSize > 0) {
				for (int i = 0; i < squadSize; i++) {
					playerRating = Player.GetRatingQuick (squad [i], Game.instance.CurrentDate);
					clubAverageRating += playerRating;
					ratings.Add (squad [i], playerRating);
				}
				clubAverageRating /= squadSize;
			}
            
			playerRating = Player.GetRatingQuick (playerID, Game.instance.CurrentDate);
			int playerAge = Player.GetApproxAge (playerID);
			int playerPos = (int)Player.GetPosition (playerID, true);

			List<string> p1 = new List<string> ();
			
			// These checks apply only to players over 25. For example, with an average of 83, a
			// 28-year-old rated 77 is way below average (83 > 82), and one rated 80 is below
			// average.
			if (clubAverageRating > playerRating + 5 && playerAge > 25) { // a player is way below average if his rating is 5 below club average
				p1.Add (Translation.GetText ("asst-way-below-average"));
			} else if (clubAverageRating > playerRating && playerAge > 25) { // a player is below average if his rating is lower than club average
				p1.Add (Translation.GetText ("asst-below-average"));
			}
			
			if (playerRating > 90) {
				if (playerAge < 24) {
					p1.Add (Translation.GetText ("asst-best-young"));
				} else {
					p1.Add (Translation.GetText ("asst-best"));
				}
			} else if (playerRating > 87) {
				if (playerAge < 24) {
					p1.Add (Translation.GetText ("asst-vg-young"));
				} else {
					p1.Add (Translation.GetText ("asst-vg"));
				}
			}
			
			//if a player is boring
			if (p1.Count == 0) {
				if (playerAge >= 30) {
					p1.Add (Translation.GetText ("asst-past-best"));
				} else {
					p1.Add (Translation.GetText ("asst-no-op-player"));
				}
			}
			
			List<string> p3 = new List<string> ();
			
			// Goalkeepers get the peak labels at older ages than outfield players. A goalkeeper
			// aged 34 or 35 is still at his peak, while an outfield player that age is told he may
			// retire soon.
			if (playerAge > 33) {
				if (playerPos == PlayerPos.GK) {
					if (playerAge > 35) {
						p3.Add (Translation.GetText ("player-report-old-past-peak"));
					} else {
						p3.Add (Translation.GetText ("player-report-at-peak"));
					}
				} else {
					p3.Add (Translation.GetText ("player-report-old-retire-soon"));
				}
			} else if (playerAge > 30) {
				if (playerPos == PlayerPos.GK) {
					p3.Add (Translation.GetText ("player-report-at-peak"));
				} else {
					p3.Add (Translation.GetText ("player-report-old-past-peak"));
				}
			} else if (playerAge > 25) {
				if (playerPos != PlayerPos.GK) {
					p3.Add (Translation.GetText ("player-report-at-peak"));
				} else if (playerAge > 27) {
					p3.Add (Translation.GetText ("player-report-at-close-peak"));
				} else if (playerRating > 90) {
					p3.Add (Translation.GetText ("player-report-vhigh-rated-young-gk"));
				} else if (playerRating > 87) {
					p3.Add (Translation.GetText ("player-report-high-rated-young-gk"));
				} else if (playerRating > 82) {
					p3.Add (Translation.GetText ("player-report-average-young-gk"));
				} else {
					p3.Add (Translation.GetText ("player-report-poor-young-gk"));
				}
			} else if (playerAge > 22) {
				if (playerRating > 90) {
					p3.Add (Translation.GetText ("player-report-vhigh-rated-young"));
				} else if (playerRating > 87) {
					p3.Add (Translation.GetText ("player-report-high-rated-young"));
				} else if (playerRating > 82) {
					p3.Add (Translation.GetText ("player-report-average-young"));
				} else {
					p3.Add (Translation.GetText ("player-report-poor-young"));
				}
			} else if (playerAge > 21) {
				if (playerRating > 90) {
					p3.Add (Translation.GetText ("player-report-vhigh-rated-vyoung"));
				} else if (playerRating > 87) {
					p3.Add (Translation.GetText ("player-report-high-rated-vyoung"));
				} else if (playerRating > 82) {
					p3.Add (Translation.GetText ("player-report-good-rated-vyoung"));
				} else {
					p3.Add (Translation.GetText ("player-report-poor-vyoung"));
				}
			} else {
				if (playerRating > 90) {
					p3.Add (Translation.GetText ("player-report-vhigh-rated-vyoung"));
				} else if (playerRating > 87) {
					p3.Add (Translation.GetText ("player-report-high-rated-vvyoung"));
				} else if (playerRating > 80) {
					p3.Add (Translation.GetText ("player-report-good-rated-vvyoung"));
				} else {
					p3.Add (Translation.GetText ("player-report-unknown-vvyoung"));
				}
			}

			// The squad-role line uses a band of 2 around the average. For example, with an
			// average of 83, a rating of 85 should command a place, 81 should contend, and 80
			// should not. Players already in the squad get "should" wording, and other players get
			// "will" wording.
			if (isClubSquadPlayer) {
				if (playerRating >= clubAverageRating + 2) {
					p3.Add (Translation.GetText ("player-report-should-command-start"));
				} else if (playerRating >= clubAverageRating - 2) {
					p3.Add (Translation.GetText ("player-report-should-contend-start"));
				} else {
					p3.Add (Translation.GetText ("player-report-not-contend-team"));
				}
			} else {
				if (playerRating >= clubAverageRating + 2) {
					p3.Add (Translation.GetText ("player-report-will-command-start"));
				} else if (playerRating >= clubAverageRating - 2) {
					p3.Add (Translation.GetText ("player-report-will-contend-start"));
				} else {
					p3.Add (Translation.GetText ("player-report-not-contend-team"));
				}
			}

			data.Add (0, p1);
			data.Add (1, p3);

			return (data);
		}

		/// <summary>
		/// An unset date (MinValue) means today. The method returns the first history index where
		/// the player is PlayersIn[0] and the LoanEndDate is later than that date, or -1 when there
		/// is none.
		/// </summary>
		public static int getPlayersLoanIndex(int playerID, DateTime theDate) {
			if (theDate == DateTime.MinValue) {
				theDate = Game.instance.CurrentDate;
			}
			
			List<Transfer> transferHistory = Game.instance.g_transferhistory;
			for (int i = 0; i < transferHistory.Count; i++) {
				if (transferHistory [i].PlayersIn [0] == playerID && transferHistory [i].LoanEndDate > theDate) {
					return (i);
				}
			}
			return (-1);
		}

		/// <summary>
		/// Handles every running loan from the current user's club for this player. It returns the
		/// player to that club and marks the loan entry as ended today. It then records a recall in
		/// the history. The method returns true even when no loan matched.
		/// </summary>
		public static bool RecallPlayerFromLoan(int playerID) {
			DateTime currDate = Game.instance.CurrentDate;
			List<Transfer> transferHistory = Game.instance.g_transferhistory;
			short managedId = Game.GetCurrentUserClubID ();

			for (int i = 0; i < transferHistory.Count; i++) {
				if (transferHistory [i].PlayersIn [0] == playerID && transferHistory [i].ClubIDOld == managedId && transferHistory [i].LoanEndDate > currDate) {
					Transfer loanedPT = transferHistory [i];
					// Loans dated on or before the game's start date cannot be recalled. The
					// method returns false at once, before any state changes.
					if (loanedPT.Date <= Game.instance.StartDate) {
						return (false);
					}
					Game.instance.g_playerclub [playerID] = managedId;
					if (loanedPT.ClubIDNew != Club.NOCLUB) {
						ClubPlayer.RemovePlayer (loanedPT.ClubIDNew, playerID);
					}
					ClubPlayer.AddPlayer (managedId, playerID, currDate);
					PlayerStatusInfo.Init (Game.instance.ManagedClub [Game.instance.g_currUser].PlayerStatus, playerID);
					Messages.Add (MSGTYPE.RECALLFROMLOAN, new object[] { playerID, loanedPT.ClubIDNew });
					removePendingTransfer (playerID, loanedPT.LoanEndDate);
					Game.instance.g_PlayerData [playerID].LastTransferDate = DateTime.MinValue;
					// Setting LoanEndDate to today stops this entry from matching the "> currDate"
					// tests here and in getPlayersLoanIndex.
					loanedPT.LoanEndDate = currDate;
					Game.instance.g_PlayerData [playerID].OnLoan = false;
					addTransferToHistory (playerID, loanedPT.ClubIDOld, loanedPT.ClubIDNew, TRANSFERTYPE.RECALLFROMLOAN, currDate);
				}
			}
			return (true);
		}

		/// <summary>
		/// Handles the reverse of RecallPlayerFromLoan: loans into the current user's club go back
		/// to the lending club. There is no start-date check, no status reset and no message. The
		/// return is still recorded with the RECALLFROMLOAN transfer type, and the method always
		/// returns true.
		/// </summary>
		public static bool TerminatePlayerLoan(int playerID) {
			DateTime currDate = Game.instance.CurrentDate;
			List<Transfer> transferHistory = Game.instance.g_transferhistory;
			short managedId = Game.GetCurrentUserClubID ();

			for (int i = 0; i < transferHistory.Count; i++) {
				if (transferHistory [i].PlayersIn [0] == playerID && transferHistory [i].ClubIDNew == managedId && transferHistory [i].LoanEndDate > currDate) {
					Transfer loanedPT = transferHistory [i];
					Game.instance.g_playerclub [playerID] = loanedPT.ClubIDOld;
					if (loanedPT.ClubIDNew != Club.NOCLUB) {
						ClubPlayer.RemovePlayer (loanedPT.ClubIDNew, playerID);
					}
					ClubPlayer.AddPlayer (loanedPT.ClubIDOld, playerID, currDate);
					removePendingTransfer (playerID, loanedPT.LoanEndDate);
					Game.instance.g_PlayerData [playerID].LastTransferDate = DateTime.MinValue;
					// Ending the loan today stops this entry from counting as active in the loan
					// lookups.
					loanedPT.LoanEndDate = currDate;
					Game.instance.g_PlayerData [playerID].OnLoan = false;
					addTransferToHistory (playerID, loanedPT.ClubIDOld, loanedPT.ClubIDNew, TRANSFERTYPE.RECALLFROMLOAN, currDate);

				}
			}
			return (true);
		}
	}
}
