/*
 * Runs the daily transfer and loan market. A lazily created singleton holds the user's bids,
 * transfer list and loan list, while static state holds per-association transfer windows and the
 * list of Popular associations. initialise builds that static state once; ResetTransferData clears
 * it and drops the singleton, and processAll calls initialise again whenever the last-processed
 * date is DateTime.MinValue. Each day Process calls processAll once, or in phases 1 to 3 on the
 * last day of the managed club's window, after refreshing profiles, big players and tiers on a
 * window's first day. Inside processAll, unmanaged clubs in open windows buy players, bid for the
 * managed club's players and borrow from top-division clubs, and window messages for the managed
 * club's country come last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{

public partial class Transfers
{
	/// <summary>
	/// IDs of associations flagged Popular, filled by initialise and set back to null by
	/// ResetTransferData. processAll shuffles a copy of it every pass, so it must be built before
	/// the association loop runs.
	/// </summary>
	static List<short>	g_internationalTransferAssociations = null;
	/// <summary>
	/// Windows per association. When the top division has all four transfer dates, index 0 is that
	/// pre-season window and index 1 is the derived mid-season one. If the top division lacks
	/// dates, or the two windows overlap and index 0 is removed, only the derived window remains,
	/// at index 0.
	/// </summary>
	public static Dictionary<short, List<TransferWindow>> g_transferWindows = null;

	/// <summary>
	/// Cutoff dates recomputed at the start of every processAll call. They are passed to
	/// clubWillSellPlayers and clubWillBuyPlayers as the look-back limits.
	/// </summary>
	static DateTime sixWeeksAgo;
	static DateTime oneWeekAgo;

	/// <summary>
	/// Pending transfers grouped by date, with g_pendingTransfersProcessedUntil recording the date
	/// up to which they have been handled.
	/// </summary>
	public Dictionary<DateTime, PendingTransferList> g_pendingTransfers = new Dictionary<DateTime, PendingTransferList> ();
	public DateTime g_pendingTransfersProcessedUntil = DateTime.MinValue;

	/// <summary>
	/// Bids held on the singleton. A lookup matches a bid on the bidding club (clubidfrom) and the
	/// player; for loan bids, processed == 0 marks a bid still open.
	/// </summary>
	public List<TransferBid> transferBids = new List<TransferBid> ();
	public List<LoanBid> loanBids = new List<LoanBid> ();
	/// <summary>
	/// Player IDs the user has listed for transfer or loan. The IsOn... checks also merge in each
	/// AI club's own lists, so these two lists only reflect the user's choices.
	/// </summary>
	public List<int> transferList = new List<int> ();
	public List<int> loanList = new List<int> ();

	/// <summary>
	/// Planned transfers keyed by date, created empty with each new singleton.
	/// </summary>
	public Dictionary<DateTime, PlannedTransfersList> plannedTransfers = new Dictionary<DateTime, PlannedTransfersList> ();

	public Transfers()
	{
	}

	/// <summary>
	/// Creates the singleton on first use. After ResetTransferData nulls it, the next call returns
	/// a fresh, empty instance.
	/// </summary>
	public static Transfers GetInstance()
	{
		if (instance == null)
			instance = new Transfers ();
		return instance;
	}

	/// <summary>
	/// Linear scan for a bid by this club for this player. Unlike HasMadeLoanBid it ignores the
	/// processed flag, so bids that were already handled still count.
	/// </summary>
	public static bool HasMadeTransferBid(int clubID, int playerID)
	{
		List<TransferBid> bids = GetInstance().transferBids;

		bool ret = false;

		for (int index = 0; index < bids.Count; ++index)
		{
			if (bids [index].playerid == playerID && bids [index].clubidfrom == clubID)
			{
				ret = true;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Only an unprocessed loan bid (processed == 0) counts, so a club whose earlier loan bid was
	/// settled can bid again.
	/// </summary>
	public static bool HasMadeLoanBid(int clubID, int playerID)
	{
		List<LoanBid> bids = GetInstance().loanBids;

		bool ret = false;

		for (int index = 0; index < bids.Count; ++index)
		{
			if (bids [index].playerid == playerID && bids [index].clubidfrom == clubID && bids [index].processed == 0)
			{
				ret = true;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns the first bid in list order from this club for this player, processed or not, or
	/// null when none exists.
	/// </summary>
	public static TransferBid GetTransferBid(int clubID, int playerID)
	{
		TransferBid bid = null;

		List<TransferBid> bids = GetInstance().transferBids;
		for (int index = 0; index < bids.Count; ++index)
		{
			if (bids [index].playerid == playerID && bids [index].clubidfrom == clubID)
			{
				bid = bids [index];
				break;
			}
		}

		return bid;
	}

	public static LoanBid GetLoanBid(int clubID, int playerID)
	{
		LoanBid bid = null;

		List<LoanBid> bids = GetInstance().loanBids;
		for (int index = 0; index < bids.Count; ++index)
		{
			if (bids [index].playerid == playerID && bids [index].clubidfrom == clubID)
			{
				bid = bids [index];
				break;
			}
		}

		return bid;
	}

	/// <summary>
	/// Returns false when the player is already listed or moved too recently. 31,536,000 seconds is
	/// 365 days: a player whose transferDate was 200 days ago is rejected, and one whose
	/// transferDate was 400 days ago is added.
	/// </summary>
	public static bool AddToTransferList(int playerID)
	{
		bool added = false;
		if (!GetInstance().transferList.Contains(playerID))
		{
			if (Game.instance.CurrentDate - Player.GetStatus(playerID).transferDate >= TimeSpan.FromSeconds(31536000))
			{
				GetInstance().transferList.Add(playerID);
				added = true;
			}
		}

		return added;
	}

	/// <summary>
	/// Always returns true, whether or not the player was on the list.
	/// </summary>
	public static bool RemoveFromTransferList(int playerID)
	{
		GetInstance().transferList.Remove(playerID);

		return true;
	}

	/// <summary>
	/// The user's own list is always consulted. For any other club, that club's AI transfer list in
	/// g_clubdata_transferlist is OR-ed in. Free agents (club 0) and the user's club rely on the
	/// singleton list alone.
	/// </summary>
	public static bool IsOnTransferList(int playerID)
	{
		bool isOnTransferList = GetInstance().transferList.Contains(playerID);

		int clubID = Player.GetClubID(playerID);

		if (clubID != 0)
		{
			if (Game.instance.g_clubdata_transferlist != null)
			{
				if (Game.instance.g_clubdata_transferlist.ContainsKey(clubID))
				{
					if (clubID != Game.GetCurrentUserClubID())
					{
						isOnTransferList = isOnTransferList || (Game.instance.g_clubdata_transferlist[clubID].Contains(playerID));
					}
				}
			}
		}
		return isOnTransferList;
	}

	/// <summary>
	/// Always succeeds. The list does not reject duplicates, and List.Remove in RemoveFromLoanList
	/// drops only the first occurrence.
	/// </summary>
	public static bool AddToLoanList(int playerID)
	{
		GetInstance().loanList.Add(playerID);

		return true;
	}

	public static bool RemoveFromLoanList(int playerID)
	{
		GetInstance().loanList.Remove(playerID);

		return true;
	}

	/// <summary>
	/// Mirrors IsOnTransferList but uses each AI club's transfer-profile loan candidates. The
	/// user's club is excluded, so only its own loanList decides.
	/// </summary>
	public static bool IsOnLoanList(int playerID)
	{
		bool isonList = GetInstance().loanList.Contains(playerID);

		int clubID = Player.GetClubID(playerID);

		Dictionary<int, TransferProfile> clubTransferProfiles = Game.instance.g_clubdata_transferprofile;
		// g_clubdata_transferprofile is read without a null check, so it must exist before this is
		// called.
		if (clubTransferProfiles.ContainsKey(clubID))
		{
			if (clubID != Game.GetCurrentUserClubID())
			{
				TransferProfile profile = clubTransferProfiles[clubID];
				isonList = isonList || (profile.loanCandidates.Contains(playerID));
			}
		}

		return isonList;
	}

	public static void RemovePendingTransfersForClub(int clubID, bool includeLoanReturns)
	{
		Helpers.NotImplemented ();
	}

	/// <summary>
	/// Returns all static transfer state to its pre-initialise form. Because
	/// g_lastDateTransfersProcessed becomes MinValue, the next processAll call runs initialise
	/// again. The window date dictionaries are recreated empty, which
	/// SetupAssociationTransferWindows needs because it uses Dictionary.Add, and that throws on a
	/// duplicate key.
	/// </summary>
	public static void ResetTransferData()
	{
		g_lastDateTransfersProcessed = DateTime.MinValue;

		g_transferWindowEndDates = new Dictionary<short, DateTime>();
		g_transferWindowNextStartDates = new Dictionary<short, DateTime>();
		g_managedBidsThisTurn = 0;
		g_internationalTransferAssociations = null;
		g_transferWindows = null;

		g_transferWindowCurrentStartDates = new Dictionary<short, DateTime>();
		g_internationalTransferAssociationPartners = new Dictionary<short, List<short>>();
		g_internationalTransferLeaguePartners = new Dictionary<byte, List<byte>>();

		g_transfersinprogress = new List<int> ();
		g_transferBlackList = new List<int> ();

		g_sendTransferWindowClosedMessage = false;
		g_sendTransferWindowOpenMessage = false;

		// Dropping the singleton also discards the user's bids, transfer list and loan list,
		// because GetInstance will build a new instance.
		instance = null;
	}

	/// <summary>
	/// Only countries that have windows get a message. Its parameters are {isOpen, date, country}:
	/// the next opening date when closed, or the current window's end date when open. Budgets are
	/// recalculated only in the open case.
	/// </summary>
	public static void SendTransferWindowInfoMessages(int managedClubCountry)
	{
		if (transferWindowsExist((short)managedClubCountry))
		{
			if (outsideTransferWindow((short)managedClubCountry))
			{
				Messages.Add(MessageType.MESSAGE_TRANSFERWINDOW_OPEN_CLOSED, new object[] {false, getNextTransferWindowDate((short)managedClubCountry), managedClubCountry});
			}
			else
			{
				Messages.Add(MessageType.MESSAGE_TRANSFERWINDOW_OPEN_CLOSED, new object[] {true, getCurrentTransferWindowEndDate((short)managedClubCountry), managedClubCountry});

				ManagedClub.RecalculateBudgets(Game.instance.ManagedClub[Game.instance.g_currUser]);
			}
		}
	}

	/// <summary>
	/// Returns the start of the second stored window, the mid-season one, in the current year. It
	/// only returns a date when two windows exist, otherwise it returns DateTime.MinValue.
	/// </summary>
	public static DateTime GetMidSeasonTransferWindowDate(DateTime currentDate, short assocId)
	{
		if (Game.instance.g_CountryData.ContainsKey(assocId))
		{
			if (Game.instance.g_CountryData[assocId].Popular)
			{
				// g_transferWindows is null after ResetTransferData until
				// SetupAssociationTransferWindows runs, so this needs initialise to have run
				// first.
				if (g_transferWindows.ContainsKey(assocId))
				{
					int numWindows = g_transferWindows[assocId].Count;
					if (numWindows > 1)
					{
						int index = 1;

						return new DateTime(currentDate.Year, g_transferWindows[assocId][index].startMonth, g_transferWindows[assocId][index].startDay);
					}
				}
			}
		}

		return DateTime.MinValue;
	}

	/// <summary>
	/// Does nothing beyond recording the date unless g_transfersEnabled is set. Windows are built
	/// before partner associations, and the profile, transfer-list, big-player and tier refresh
	/// runs only for a new game, since a loaded game keeps its saved data.
	/// </summary>
	public static void initialise(DateTime currentDate, int managedClubCountry, bool isLoadGame)
	{
		g_lastDateTransfersProcessed = currentDate;

		if (g_transfersEnabled)
		{
			g_internationalTransferAssociations = new List<short> ();
			// Probes every short ID from 0 up to the dictionary's Count and keeps those that are
			// present and Popular. SetupAssociationTransferWindows walks the same ID range.
			for (short assocIndex = 0; assocIndex < Game.instance.g_CountryData.Count; ++assocIndex)
			{
				if (Game.instance.g_CountryData.ContainsKey(assocIndex))
				{
					if (Game.instance.g_CountryData[assocIndex].Popular)
					{
						g_internationalTransferAssociations.Add(assocIndex);
					}
				}
			}

			SetupAssociationTransferWindows();

			SetupPartnerAssociations();

			TransferProfileNew.Init();

			if (!isLoadGame)
			{
				updateTransferProfile(true);

				updateAllClubTransferList();

				setupBigPlayers();

				setupPlayersWhoWantToMoveToBiggerClub();

				RefreshTransferTiers();
			}
		}
	}

	/// <summary>
	/// For each Popular association, adds a pre-season window taken from the top division's dates
	/// when all four are set. It then derives a mid-season window from the largest SeasonOneStart
	/// and SeasonOneEnd values among the association's leagues, and records the end, next start and
	/// current start dates. It finally drops the pre-season window if it overlaps the mid-season
	/// one.
	/// </summary>
	static void SetupAssociationTransferWindows()
	{
		g_transferWindows = new Dictionary<short, List<TransferWindow>> ();

		for (short assocIndex = 0; assocIndex < Game.instance.g_CountryData.Count; ++assocIndex)
		{
			if (Game.instance.g_CountryData.ContainsKey(assocIndex))
			{
				if (Game.instance.g_CountryData[assocIndex].Popular)
				{
					LeagueData TopDiv = Association.GetTopDivision(assocIndex);

					// The list is added even when no window gets stored, so every Popular
					// association has a key. GetMidSeasonTransferWindowDate relies on this key.
					g_transferWindows.Add(assocIndex, new List<TransferWindow>());

					if (TopDiv != null &&
					    TopDiv.BeginTransferDay != -1 &&
					    TopDiv.BeginTransferMonth != -1 &&
					    TopDiv.EndTransferDay != -1 &&
					    TopDiv.EndTransferMonth != -1)
					{
						// Pre-season window from the top division's transfer dates
						TransferWindow window = new TransferWindow (TopDiv.BeginTransferDay, TopDiv.BeginTransferMonth, TopDiv.EndTransferDay, TopDiv.EndTransferMonth);
						g_transferWindows[assocIndex].Add(window);
					}

					// Find out if there's a mid-season break
					List<int> leagueIDsForAssoc = Game.instance.getLeagueIDsForAssoc(assocIndex);

					// Find due new end and begin transfer dates
					short endWindowDay = -1;
					// Both values start at -1 and are raised to the maximum across leagues.
					// SeasonOneStart is used as a month number for the window's end, and
					// SeasonOneEnd is used as a month number for its start.
					short beginWindowMonth = -1;
					if (leagueIDsForAssoc.Count > 0)
					{
						for (int i = 0; i < leagueIDsForAssoc.Count; i++)
						{
							int leagueId = leagueIDsForAssoc[i];

							endWindowDay = (short) Math.Max(endWindowDay, Game.instance.g_LeagueData[leagueId].SeasonOneStart);
							beginWindowMonth = (short) Math.Max(beginWindowMonth, Game.instance.g_LeagueData[leagueId].SeasonOneEnd);
						}
						
						short year = (short) Game.instance.CurrentDate.Year;
						// A value of 1 would make the start month 0. It is shifted to 13 with the
						// previous year, so the start month becomes 12 of that year.
						if (beginWindowMonth == 1)
						{
							year -= 1;
							beginWindowMonth = 13;
						}
						
						// The window begins on the last day of the month before beginWindowMonth.
						// For example, a maximum SeasonOneEnd of 1 becomes month 13, so
						// DaysInMonth(year - 1, 12) = 31 gives a start of 31/12.
						short beginWindowDay = (short) DateTime.DaysInMonth(year, beginWindowMonth - 1);
						// The window ends on the last day of the month after endWindowDay. For
						// example, a maximum SeasonOneStart of 1 gives DaysInMonth(currentYear,
						// 2), which is 28 or 29, as the end day of February.
						short endInternationalWindowDay = (short) DateTime.DaysInMonth(Game.instance.CurrentDate.Year, endWindowDay + 1);

						// All leagues have a mid-season transfer window
						g_transferWindows[assocIndex].Add(new TransferWindow(beginWindowDay, (short)(beginWindowMonth-1), endInternationalWindowDay, (short)(endWindowDay + 1)));
	
						// Dictionary.Add throws on a duplicate key, so these dictionaries must be
						// empty on entry, as ResetTransferData leaves them.
						g_transferWindowEndDates.Add(assocIndex, calculateCurrentTransferWindowEndDate(assocIndex));
						g_transferWindowNextStartDates.Add(assocIndex, calculateNextTransferWindowDate(assocIndex));
					}
					
					// An association with no leagues gets no end date, so its current start date
					// is stored as MinValue.
					if (g_transferWindowEndDates.ContainsKey(assocIndex) &&
					    g_transferWindowEndDates[assocIndex] != DateTime.MinValue)
					{
						// Set start date to a week before game start
						g_transferWindowCurrentStartDates.Add(assocIndex, Game.instance.StartDate.AddSeconds(-604800));
					}
					else
					{
						// MinValue marks an association whose current window start is unknown.
						g_transferWindowCurrentStartDates.Add(assocIndex, DateTime.MinValue);
					}

					if (g_transferWindows[assocIndex].Count > 1)
					{
						TransferWindow windowOne = g_transferWindows[assocIndex][0];
						TransferWindow windowTwo = g_transferWindows[assocIndex][1];

						// The test compares months only: the windows count as overlapping when the
						// first window's start month or end month falls within the second's month
						// range. Days are ignored.
						if (((windowOne.startMonth >= windowTwo.startMonth &&
							windowOne.startMonth <= windowTwo.endMonth) ||
						 (windowOne.endMonth >= windowTwo.startMonth &&
						  windowOne.endMonth <= windowTwo.endMonth)))
						{
							// Windows overlap, keep only the second one
							g_transferWindows[assocIndex].RemoveAt(0);
							Debug.Log("Removing Mid-Season Transfer Window for " + CountryData.GetName(assocIndex));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the managed club's message count changed during the day, so a message
	/// added and another deleted in the same day gives false. Window state is judged for the
	/// association of ManagedClub[0].
	/// </summary>
	public static bool Process()
	{
		int numMessages = Game.instance.ManagedClub[0].messages.Count;

		g_managedBidsThisTurn = 0;

		// On the first day of a transfer window, update transfer profiles, big player lists and transfer tiers
		bool isFirstDayOfTransferWindow = Transfers.isFirstDayOfTransferWindow((short)Game.instance.ManagedClub[0].AssociationID, Game.instance.CurrentDate);
		// On the first day of a window the same refresh as a new game's initialise runs, followed
		// by a budget reset for the current user's club.
		if (isFirstDayOfTransferWindow)
		{
			updateTransferProfile(false);

			updateAllClubTransferList();

			setupBigPlayers();

			setupPlayersWhoWantToMoveToBiggerClub();

			RefreshTransferTiers();

			ManagedClub.NewBudgets(Game.instance.ManagedClub[Game.instance.g_currUser], false);
		}

		// Process all transfer bids etc.
		bool isLastDayOfTransferWindow = Transfers.isLastDayOfTransferWindow((short)Game.instance.ManagedClub[0].AssociationID, Game.instance.CurrentDate);
		// Phase 1 runs every day, including the AI market. Phases 2 and 3 run only on the window's
		// last day.
		Transfers.processAll(isLastDayOfTransferWindow, 1);

		// Last day of a transfer window, run the remaining phases
		if (isLastDayOfTransferWindow)
		{
			Transfers.processAll(isLastDayOfTransferWindow, 2);
		}

		if (isLastDayOfTransferWindow)
		{
			Transfers.processAll(isLastDayOfTransferWindow, 3);
			Transfers.processAll(isLastDayOfTransferWindow, 3);
		}

		return (numMessages != Game.instance.ManagedClub[0].messages.Count);
	}

	/// <summary>
	/// The first call only initialises the state and returns false. Later calls process windows,
	/// pending transfers, bids, loans and contract offers, then run the market unless lastDayPhase
	/// is 3. The AI buying and loan loop runs only for phases 0 and 1, and the window messages for
	/// the managed country close the pass.
	/// </summary>
	public static bool processAll(bool isLastDay = false, int lastDayPhase = 0)
	{
		DateTime dateToday = Game.instance.CurrentDate;

		// 3,628,800 seconds is 42 days, the cutoff passed to clubWillSellPlayers.
		sixWeeksAgo = Game.instance.CurrentDate.AddSeconds(-3628800);
		oneWeekAgo = Game.instance.CurrentDate.AddSeconds(-1814400);

		bool isTransfersEnabled = false;

		int maxClubIndex = Game.instance.g_ClubDataLastClubIndex;
		short managedClubID = Game.instance.ManagedClub[0].ClubID;
		int managedClubCountry = Club.GetAssociationID(managedClubID);

		Dictionary<short, Club> ClubData = Game.instance.g_ClubData;

		// Initialise on the first run
		if (g_lastDateTransfersProcessed == DateTime.MinValue)
		{
			// initialise sets g_lastDateTransfersProcessed to today, so isTransfersEnabled stays
			// false this call and the next call does the actual processing.
			initialise(dateToday, managedClubCountry, false);
		}
		else
		{
			g_lastDateTransfersProcessed = dateToday;
			isTransfersEnabled = true;
		}

		if (!isTransfersEnabled)
		{
			return false;
		}

		// Window dates are updated first, so the window checks below and the position-in-window
		// calculation see today's state.
		updateTransferWindows();

		processPendingTransfers();

		processTransferBids(isLastDay, lastDayPhase);
		processLoanBids(isLastDay, lastDayPhase);

		processContractOffers();

		if (lastDayPhase != 3)
		{
			// Players are split into respawned players and unretired free agents (club 0). These
			// pools are then offered to buyers in each association through the dummy clubs 0 and
			// -1.
			List<int> respawns = new List<int>();
			List<int> freeAgents = new List<int>();

			List<int> allPlayers = Game.instance.g_PlayerData.Keys.ToList();
			for (int index = 0; index < allPlayers.Count; ++index)
			{
				int playerId = allPlayers[index];

				if (PlayerData.GetRespawned(playerId))
				{
					respawns.Add(playerId);
				}
				else if (!PlayerData.GetRetired(playerId) && Player.GetClubID(playerId) == 0)
				{
					freeAgents.Add(playerId);
				}
			}

			// A true value is treated as outside the window: buyers in such associations are
			// skipped, and sellers must map to false. Every Popular association is indexed
			// directly, so each needs an entry.
			Dictionary<int, bool> inTransferWindowDic = getAssocsOutsideTransferWindow();
			bool endUserInTransferWindow = true;

			// Go through the managed club's transfer list and send out notifications
			processManagedClubTransferListedPlayers();

			// If the managed club starts a day with under 100 players then respawn some
			if (Club.GetNumPlayers(managedClubID) < 100)
			{
				processManagedClubYouthAcademyRespawns();
			}

			if (lastDayPhase < 2)
			{
				// Shuffling the associations varies which country's clubs get first pick of shared
				// sellers on each day.
				List<short> shuffledInternationalAssociations = new List<short>(g_internationalTransferAssociations);
				shuffledInternationalAssociations.Shuffle();

				List<short> clubIDsClubsPotentiallyWillSell = new List<short>();
				List<short> clubIDsClubsPotentiallyWillSellTopClubs = new List<short>();
				List<short> playerBuyers = new List<short>();

				// Declared outside the association loop, so at most three successful big bids can
				// be placed per processAll call across all associations.
				short userAttempts = 0;

				// 1. Cluster clubs into countries
				for (int assocIndex = 0; assocIndex < shuffledInternationalAssociations.Count; ++assocIndex)
				{
					short buyersAssocID = shuffledInternationalAssociations[assocIndex];
					
					// When the managed club's own country is outside its window,
					// endUserInTransferWindow is cleared here. This later selects the
					// window-opening messages.
					if (inTransferWindowDic[buyersAssocID])
					{
						if (buyersAssocID == managedClubCountry)
						{
							endUserInTransferWindow = false;
						}
					}
					else
					{
						// 2. Build a list of all clubs in sellers countries, shuffle it and place managed club first
						clubIDsClubsPotentiallyWillSell.Clear ();
						clubIDsClubsPotentiallyWillSellTopClubs.Clear ();
						
						// Club IDs run from 1 to one below g_ClubDataLastClubIndex. Club.Exists
						// filters out gaps.
						for (int clubIndex = 1; clubIndex < maxClubIndex; ++clubIndex)
						{
							short sellersClubID = (short) clubIndex;
							short sellersAssocID = Club.GetAssociationID(sellersClubID);
							
							// A seller must be in an open window, be in an association the buyer's
							// country will buy from, and be willing to sell based on the 42-day
							// cutoff. Sellers with AverageRating 90 or more are also kept in a
							// separate top-club list for big transfers.
							if (Club.Exists(sellersClubID) &&
							    inTransferWindowDic.ContainsKey(sellersAssocID) &&
							    !inTransferWindowDic[sellersAssocID] &&
							    Transfers.willBuyFromAssociation(buyersAssocID, sellersAssocID) &&
							    Transfers.clubWillSellPlayers(sellersClubID, sixWeeksAgo))
							{
								clubIDsClubsPotentiallyWillSell.Add(sellersClubID);
								
								if (ClubData[sellersClubID].AverageRating >= 90)
								{
									clubIDsClubsPotentiallyWillSellTopClubs.Add(sellersClubID);
								}
							}
						}
						
						clubIDsClubsPotentiallyWillSell.Shuffle();
						// The managed club is moved to the front of the shuffled sellers, so its
						// players are considered first by getPlayersForClub.
						if (managedClubID != 0)
						{
							int favourite = clubIDsClubsPotentiallyWillSell.IndexOf(managedClubID);
							if (favourite != -1)
							{
								clubIDsClubsPotentiallyWillSell.Splice(favourite, 1);
								clubIDsClubsPotentiallyWillSell.Insert(0, managedClubID);
							}
						}
						
						// 3. Build a list of clubs in the buyers country and shuffle it
						List<short> clubIDsClubsPotentiallyHaveMoney = new List<short>();
						short numClubsHaveMoney = 0;
						
						// Buyers are clubs in the buying association other than the managed club
						// that clubWillBuyPlayers accepts. The managed club never buys here.
						for (int clubIndex = 1; clubIndex < maxClubIndex; ++clubIndex)
						{
							short buyersClubID = (short) clubIndex;
							if (Club.Exists(buyersClubID))
							{
								if (buyersClubID != managedClubID)
								{
									if (Club.GetAssociationID(buyersClubID) == buyersAssocID)
									{
										if (Transfers.clubWillBuyPlayers(buyersClubID, oneWeekAgo))
										{
											clubIDsClubsPotentiallyHaveMoney.Add(buyersClubID);
											numClubsHaveMoney += 1;
										}
									}
								}
							}
						}
						
						clubIDsClubsPotentiallyHaveMoney.Shuffle();

						// Work out % through any transfer window to see how many buyers to use.
						double buyersFilterDouble = getCurrentTransferWindowPosition(buyersAssocID);
						// Buyers taking part scale with progress through the window. For example,
						// 40 clubs with money at position 25 gives ceil(40 × 0.25) = 10 buyers,
						// and position 0 gives none. The Min keeps the count within the list size.
						int numBuyersNeedToCall = (int) Math.Ceiling(numClubsHaveMoney * (buyersFilterDouble / 100d));
						numBuyersNeedToCall = Math.Min(numClubsHaveMoney, numBuyersNeedToCall);
						numClubsHaveMoney = (short) numBuyersNeedToCall;

						// Before a club picks players, see who it can get with big transfer money
						List<short> interestedClubs = new List<short>();
						// Big transfers happen only between 30% and 90% of the window, for the
						// listed association IDs, while fewer than 20 clubs have made one. At most
						// one can happen every two days.
						if (buyersFilterDouble >= 30 && buyersFilterDouble <= 90)
						{
							if (buyersAssocID == 81 ||
							    buyersAssocID == 64 ||
							    buyersAssocID == 68 ||
							    buyersAssocID == 74 ||
							    buyersAssocID == 107 ||
							    buyersAssocID == 42)
							{
								if (g_bigTransferClubs.Count < 20)
								{
									int seconds = Game.instance.CurrentDate.GetEpochSeconds();
									if (g_bigTransferDate == 0 ||
									    (seconds - g_bigTransferDate) > 172800) // Only one big transfer every 2 days
									{
										g_bigPlayersList.Shuffle();

										// Each eligible big player, meaning one who is not on
										// loan, not banned, has no open bids and is not in
										// progress, is offered to interested clubs drawn from the
										// top-selling clubs.
										for (int playerplayerListIndex = 0; playerplayerListIndex < g_bigPlayersList.Count && userAttempts < 3; ++playerplayerListIndex)
										{
											if ((!PlayerData.GetOnLoan(g_bigPlayersList[playerplayerListIndex])) &&
											    (!playerIsTransferBanned(g_bigPlayersList[playerplayerListIndex])) &&
											    (getUnprocessedBidCountForPlayer(g_bigPlayersList[playerplayerListIndex]) == 0) &&
											    (!isPlayerOnInProgressList(g_bigPlayersList [playerplayerListIndex])))
											{
												interestedClubs = getInterestedUnmanagedClubsForPlayer(g_bigPlayersList[playerplayerListIndex],
												                                                       Player.GetClubID(g_bigPlayersList [playerplayerListIndex]),
												                                                       clubIDsClubsPotentiallyWillSellTopClubs);
												for (int interestedClubsIndex = 0; interestedClubsIndex < interestedClubs.Count; ++interestedClubsIndex)
												{
													// If this club hasn't made a big transfer yet, rates the player above 45, has a reputation
													// of at least 20 and will buy players, then have a crack at this player.
													if (g_bigTransferClubs.IndexOf(interestedClubs[interestedClubsIndex]) == -1 &&
													    GetPlayerRatingForClub(g_bigPlayersList[playerplayerListIndex], interestedClubs[interestedClubsIndex]) > 45 &&
													    Club.GetReputation(interestedClubs[interestedClubsIndex]) >= 20 &&
													    clubWillBuyPlayers(interestedClubs[interestedClubsIndex], oneWeekAgo))
													{
														// A club skips the player if it is a rival of the
														// player's club, or if CompareClubTo does not rank
														// it strictly above that club. A player with no club
														// (0) skips only the ranking test.
														short bigPlayerClub = Player.GetClubID(g_bigPlayersList[playerplayerListIndex], Game.instance.CurrentDate);
														
														if (Club.AreRivals(interestedClubs[interestedClubsIndex], bigPlayerClub))
														{
															continue;
														}
														
														if (bigPlayerClub > 0)
														{
															if (CompareClubTo(ClubData[interestedClubs[interestedClubsIndex]], ClubData[bigPlayerClub]) <= 0)
															{
																continue;
															}
														}
														
														// Place a bid without checking budgets
														if (placeTransferBid(interestedClubs[interestedClubsIndex], g_bigPlayersList[playerplayerListIndex],
														                     calculateBidAmount(g_bigPlayersList[playerplayerListIndex], interestedClubs[interestedClubsIndex])))
														{
															g_bigTransfersMadeThisYear += 1;
															userAttempts += 1;
															g_bigTransferDate = Game.instance.CurrentDate.GetEpochSeconds();
															g_bigTransferClubs.Add(interestedClubs[interestedClubsIndex]);
														}
														
														// The break stops after the first club that passes
														// the checks, whether its bid was placed or not.
														// Each big player therefore gets at most one bid
														// attempt per pass.
														break;
													}
												}
											}
										}
									}
								}
							}
						}

						// List of associations to buy from needs to include links to partner assocs
						List<short> partnerAssocsToBuyFrom = getPartnerAssociations(buyersAssocID);
						// The buyer's own association is added to its partners, so respawns and
						// loan lenders can come from home as well as from partners.
						if (partnerAssocsToBuyFrom == null)
						{
							partnerAssocsToBuyFrom = new List<short> { buyersAssocID };
						}
						else
						{
							partnerAssocsToBuyFrom.Add(buyersAssocID);
						}
						
						List<int> playerIDs = new List<int>();

						// We store respawns and free agents in dummy clubs 0 and -1 resp. Distribute them around all potential clubs.
						if (!Game.instance.g_clubdata_transferlist.ContainsKey(0))
						{
							Game.instance.g_clubdata_transferlist.Add(0, new ListInt());
						}
						// Both dummy lists are rebuilt for each buying association. Respawns are
						// kept if their country is in the partner list, and free agents if they
						// are from the buyer's country or rated above 88.
						Game.instance.g_clubdata_transferlist [0].List = new List<int>();
						List<int> clubDataRespawnPlayers = Game.instance.g_clubdata_transferlist [0].List;
						for (int index=0; index < respawns.Count;++index)
						{
							int playerID = respawns [index];
							if (PlayerData.GetRespawned(playerID))
							{
								if (partnerAssocsToBuyFrom.IndexOf(PlayerData.GetCountryDataID(playerID)) != -1)
								{
									clubDataRespawnPlayers.Add(playerID);
								}
							}
						}

						if (!Game.instance.g_clubdata_transferlist.ContainsKey(-1))
						{
							Game.instance.g_clubdata_transferlist.Add(-1, new ListInt());
						}
						Game.instance.g_clubdata_transferlist [-1].List = new List<int>();
						List<int> clubDataFreeAgentPlayers = Game.instance.g_clubdata_transferlist [-1].List;
						for (int index=0; index < freeAgents.Count;++index)
						{
							int playerID = freeAgents[index];
							if (PlayerData.GetCountryDataID(playerID) == buyersAssocID || Player.GetRatingQuick (playerID) > 88)
							{
								clubDataFreeAgentPlayers.Add(playerID);
							}
						}            
						clubDataFreeAgentPlayers.Shuffle();

						// While lists of these players can be huge, only consider a portion of them to ease processing
						clubDataFreeAgentPlayers = clubDataFreeAgentPlayers.GetRange(0, Math.Min(100, clubDataFreeAgentPlayers.Count));
						
						if (clubDataRespawnPlayers != null)
						{
							if (clubDataRespawnPlayers.Count > 0)
							{
								// Respawns (club 0) go to the front of the sellers list. Free
								// agents (club -1) go to a random position from GetRand(1, min(9,
								// count)), so they come near the front but after the first seller.
								clubIDsClubsPotentiallyWillSell.Insert(0, 0);
							}
						}
						if (clubDataFreeAgentPlayers != null)
						{
							if (clubDataFreeAgentPlayers.Count > 0)
							{
								clubIDsClubsPotentiallyWillSell.Insert(Game.instance.Random.GetRand(1, Math.Min(9, clubIDsClubsPotentiallyWillSell.Count)), -1);
							}
						}
						
						// Only the first numClubsHaveMoney shuffled buyers act, which is the
						// window-scaled count computed above.
						for (int clubPlayerIndexIndex = 0; clubPlayerIndexIndex < numClubsHaveMoney; ++clubPlayerIndexIndex)
						{
							short buyerClubID = clubIDsClubsPotentiallyHaveMoney[clubPlayerIndexIndex];
							
							// Only consume respawns for clubs with 22 players or fewer
							if (Club.GetNumPlayers(buyerClubID) <= 22)
							{
								giveRespawnsToSmallClubs(buyerClubID, clubDataRespawnPlayers, respawns, false);
							}
							
							// Each buyer shops once a week, on the weekday equal to its ID mod 7,
							// with Sunday as 0. For example, club 15 gives 15 % 7 = 1, so it shops
							// on Mondays. On the window's last day every buyer shops.
							if (buyerClubID % 7 == (int) Game.instance.CurrentDate.DayOfWeek || isLastDay)
							{
								playerIDs = getPlayersForClub(buyerClubID, clubIDsClubsPotentiallyWillSell, null, 1);
							}
							else
							{
								playerIDs = null;
							}
							
							if (playerIDs != null)
							{
								for (int playerIDIndex = 0; playerIDIndex < playerIDs.Count; ++playerIDIndex)
								{
									int playerID = playerIDs[playerIDIndex];
									
									short playerClubID = Player.GetClubID(playerID, Game.instance.CurrentDate);
									
									float amount = 0;
									
									// Free agents and respawns (club 0) keep a bid amount of 0.
									if (playerClubID != 0)
									{
										amount = calculateBidAmount(playerID, buyerClubID, Transfers.IsOnTransferList(playerID));
									}
									
									// Players at the managed club become a bid for the user to
									// answer instead of a direct move. Only one such bid per buyer
									// per pass is made.
									if (playerClubID == managedClubID)
									{
										if (managedClubCanReceiveBid())
										{
											// Amounts are rounded to the nearest 10,000 up to 1M,
											// to the nearest 100,000 up to 5M, and to the nearest
											// 1M above that. For example, 2,340,000 becomes
											// 2,300,000.
											if (amount <= 1000000) // 1M
												amount = Helpers.toNearest(amount, 10000);
											else if (amount <= 5000000) // 5M
												amount = Helpers.toNearest(amount, 100000);
											else
												amount = Helpers.toNearest(amount, 1000000);
											
											// A rounded amount of 0 becomes 1,000, so the managed
											// club never receives a zero bid.
											if (amount == 0)
											{
												amount = 1000;
											}
											
											// Place a bid without checking budgets
											placeTransferBid(buyerClubID, playerID, amount);
											
											break;
										}
									}
									else
									{
										// Players rated 92 or more, or on the user's shortlist,
										// also go through the bid path, limited to fewer than
										// three open bids per player. Every other player is moved
										// directly by transferPlayer.
										if (Player.GetRatingQuick (playerID, Game.instance.CurrentDate) >= 92 || Player.IsOnShortList (playerID))
										{
											if (getUnprocessedBidCountForPlayer(playerID) < 3)
											{
												placeTransferBid(buyerClubID, playerID, amount);
												
												break;
											}
										}
										else
										{
											// Respawned players are transferred with an amount of
											// -3 instead of a fee.
											if (PlayerData.GetRespawned(playerID))
											{
												amount = -3;
											}
											
											int playerNewContractYears = Player.GenerateNewContractLengthForUnmanagedClub(playerID, 1);
											int playerNewWages = Player.GenerateNewContractWages (playerID, buyerClubID, (byte)playerNewContractYears);
											DateTime newContractExpiryDate = Player.ConvertContractYearsToDate(playerNewContractYears, Game.instance.CurrentDate, Game.instance.g_ClubData[buyerClubID].LeagueID);
											
											Transfer transfer = transferPlayer(playerID, playerClubID, buyerClubID, (int) amount, playerNewWages, newContractExpiryDate, true);
											if (transfer != null)
											{
												// After a sale, a club that no longer passes
												// clubWillSellPlayers is removed from the sellers,
												// so later buyers skip it. The direct path has no
												// break, so one buyer can sign several players.
												if (playerClubID != 0) // Respawns and free agents don't count
												{
													if (!clubWillSellPlayers(playerClubID, sixWeeksAgo))
													{
														if (clubIDsClubsPotentiallyWillSell.IndexOf(playerClubID) != -1)
														{
															clubIDsClubsPotentiallyWillSell.Splice(clubIDsClubsPotentiallyWillSell.IndexOf(playerClubID), 1);
														}
													}
												}
											}
										}
									}
								}
							}
							
							TransferProfile profile = Game.instance.getTransferProfile(buyerClubID);
							if (profile != null)
							{
								// A position counts as weak when the squad's top-player average,
								// truncated to int, is at least one above that position's average.
								// For example, 70 against a keeper average of 68.5 flags keepers.
								int ratingBase = (int) profile.topPlayersRatingAverage;
								bool goalkeeperBelow = false;
								bool defenderBelow = false;
								bool midfielderBelow = false;
								bool attackerBelow = false;
								
								if (ratingBase - profile.topKeeperRatingAverage >= 1)
								{
									goalkeeperBelow = true;
								}
								
								if (ratingBase - profile.topDefenderRatingAverage >= 1)
								{
									defenderBelow = true;
								}
								
								if (ratingBase - profile.topMidfielderRatingAverage >= 1)
								{
									midfielderBelow = true;
								}
								
								if (ratingBase - profile.topForwardRatingAverage >= 1)
								{
									attackerBelow = true;
								}
								
								if (goalkeeperBelow || defenderBelow || midfielderBelow || attackerBelow)
								{
									// OK, push a loan request for players that might be above them
									int buyingClubAssocID = Club.GetAssociationID(buyerClubID);
									List<short> higherDivisionClubs = Association.GetTopDivisionClubs(buyingClubAssocID);
									// Lenders are the top-division clubs of the buyer's
									// association. A buyer in division 1 also gets the top
									// divisions of every partner association.
									int buyingClubAssocIDToLeagueIndex = LeagueData.GetDivision(Game.instance.g_ClubData[buyerClubID].LeagueID);
									
									for (int partnerIDsIndex = 0; partnerIDsIndex < partnerAssocsToBuyFrom.Count; ++partnerIDsIndex)
									{
										// Add the extra countries to the list
										if (partnerAssocsToBuyFrom[partnerIDsIndex] != buyingClubAssocID && buyingClubAssocIDToLeagueIndex == 1)
										{
											higherDivisionClubs = higherDivisionClubs.Concat(Association.GetTopDivisionClubs(partnerAssocsToBuyFrom[partnerIDsIndex])).ToList();
										}
									}
									
									bool done = false;
									
									// Lenders are scanned until one loan approach succeeds,
									// because done ends the loop. A failed approach moves on to
									// the next lender.
									for (int higherDivisionClubs2Index = 0, higherDivisionClubs2Length=higherDivisionClubs.Count; higherDivisionClubs2Index < higherDivisionClubs2Length && !done; ++higherDivisionClubs2Index)
									{
										short higherClubID = higherDivisionClubs[higherDivisionClubs2Index];
										
										// Skip own club
										if (higherClubID == buyerClubID)
										{
											continue;
										}
										
										// Check it hasn't tried to borrow anyone in last week
										if ((Game.instance.CurrentDate - Game.instance.getLastLoanDate(higherClubID)).TotalSeconds < 604800)
										{
											// 604,800 seconds is seven days since the lender's
											// last loan date.
											continue;
										}
										
										// Skip rivals
										if (Club.AreRivals(higherClubID, buyerClubID))
										{
											continue;
										}
										
										// Skip small clubs
										if (Club.GetNumPlayers(higherClubID) <= 22)
										{
											continue;
										}
										
										TransferProfile theirProfile = Game.instance.getTransferProfile(higherClubID);
										if (theirProfile == null)
										{
											continue;
										}

										// A copy is taken so that removing stale entries from the
										// lender's profile below does not disturb this iteration.
										List<int> loanCandidatesPrimary = new List<int>(theirProfile.loanCandidates);
										// When the user's club is the lender, it is skipped if it
										// has four or more open bids, or if its player count minus
										// those bids is below 22. Otherwise the user's own loan
										// list is put ahead of the profile's candidates.
										if (higherClubID == managedClubID)
										{
											int numBidsUnprocessedForManagedClub = getManagedClubUnprocessedBids();
											if (numBidsUnprocessedForManagedClub >= 4)
											{
												continue;
											}
											
											if ((Club.GetNumPlayers(managedClubID) - numBidsUnprocessedForManagedClub) < 22)
											{
												continue;
											}
											
											loanCandidatesPrimary = instance.loanList.Concat(loanCandidatesPrimary).ToList();
										}
										
										// Look for a loan candidate who would strengthen a weaker position
										for (int loanCandidatesPrimaryIndex = 0, loanCandidatesPrimaryLength =loanCandidatesPrimary.Count; loanCandidatesPrimaryIndex < loanCandidatesPrimaryLength; ++loanCandidatesPrimaryIndex)
										{
											int transferListPlayerId = loanCandidatesPrimary[loanCandidatesPrimaryIndex];
											
											// Candidates who are now free agents, or who belong to
											// another club, are removed from the lender's profile
											// list and skipped.
											int loanCandidateClubId = Player.GetClubID(transferListPlayerId, Game.instance.CurrentDate);
											if (loanCandidateClubId == 0)
											{
												// The loan candidate is a free agent, drop it from the loan candidates
												int loanCandidateOnLoanIndex = Game.instance.getTransferProfile(higherClubID).loanCandidates.IndexOf(transferListPlayerId);
												if (loanCandidateOnLoanIndex != -1)
												{
													Game.instance.getTransferProfile(higherClubID).loanCandidates.Splice(loanCandidateOnLoanIndex, 1);
												}
												// We take the next candidate
											}
											else if (Player.GetClubID(transferListPlayerId, Game.instance.CurrentDate) != higherClubID)
											{
												// The loan candidate has moved to another club since we inserted it
												// in the assigned club's profile loan candidates list
												int loanCandidateInOldClubIndex = Game.instance.getTransferProfile(higherClubID).loanCandidates.IndexOf(transferListPlayerId);
												if (loanCandidateInOldClubIndex != -1)
												{
													Game.instance.getTransferProfile(higherClubID).loanCandidates.Splice(loanCandidateInOldClubIndex, 1);
												}
												// We take the next candidate
											}
											else
											{
												// Retired, already loaned, bid on within the last
												// seven days, pending-transfer or shortlisted
												// players are skipped.
												if (PlayerData.GetRetired(transferListPlayerId))
												{
													continue;
												}
												
												if (PlayerData.GetOnLoan(transferListPlayerId))
												{
													continue;
												}
												
												// If it's less than a week since last bid, skip.
												if (Game.instance.CurrentDate < getLastBidDate(transferListPlayerId).AddDays(7))
												{
													continue;
												}
												
												if (pendingTransferExists(transferListPlayerId) || Player.IsOnShortList(transferListPlayerId))
												{
													continue;
												}
												
												int position = PlayerData.GetPosition(transferListPlayerId); // position bitfield
												
												// Check for matches with profile.
												int playerRating = Player.GetRatingQuick(transferListPlayerId);
												// Positions are tested in order GK, DEF, MID, FWD,
												// and the first match gets the approach. The rating
												// must be above the weak position's average and
												// below the average plus 6, truncated. For example,
												// an average of 68.5 allows ratings 69 to 73.
												if (goalkeeperBelow &&
												    (position & Constants.CONST_POSITION_MASK_GK) != 0 &&
												    playerRating > profile.topKeeperRatingAverage &&
												    playerRating < (int)(profile.topKeeperRatingAverage + 6))
												{
													done = unmanagedClubMakeLoanApproach(transferListPlayerId, higherClubID, buyerClubID);
													break;
												}
												else if (defenderBelow &&
												         ((position & Constants.CONST_POSITION_MASK_DEF) != 0) &&
												         playerRating > profile.topDefenderRatingAverage &&
												         playerRating < (int)(profile.topDefenderRatingAverage + 6))
												{
													done = unmanagedClubMakeLoanApproach(transferListPlayerId, higherClubID, buyerClubID);
													break;
												}
												else if (midfielderBelow &&
												         ((position & Constants.CONST_POSITION_MASK_MID) != 0) &&
												         playerRating > profile.topMidfielderRatingAverage &&
												         playerRating < (int)(profile.topMidfielderRatingAverage + 6))
												{
													done = unmanagedClubMakeLoanApproach(transferListPlayerId, higherClubID, buyerClubID);
													break;
												}
												else if (attackerBelow &&
												         ((position & Constants.CONST_POSITION_MASK_FWD) != 0) &&
												         playerRating > profile.topForwardRatingAverage &&
												         playerRating < (int)(profile.topForwardRatingAverage + 6))
												{
													done = unmanagedClubMakeLoanApproach(transferListPlayerId, higherClubID, buyerClubID);
													break;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// endUserInTransferWindow starts true and is cleared only by the association loop. On
			// passes where that loop does not run, the open-window branch is taken.
			int numDays;

			// Only do this for one human club (otherwise, save game changing opens us up to getting through all windows quickly)
			if (endUserInTransferWindow)
			{
				DateTime endDate = getCurrentTransferWindowEndDate((short)managedClubCountry);
				
				// The whole-day count is truncated. Closing warnings go out at exactly 7, 3 and 1
				// days before the end date.
				numDays = (int)(endDate - dateToday).TotalDays;
				
				switch (numDays)
				{
				case 7: case 3: case 1:
					Messages.Add(MessageType.MESSAGE_TRANSFER_WINDOW_CLOSING, new object[] {managedClubCountry, endDate, numDays});
					break;
				}
				
				// Each branch arms the other branch's flag and fires its own at most once. This
				// sends a single open or closed message when the managed country's window changes
				// state.
				g_sendTransferWindowClosedMessage = true;
				if (g_sendTransferWindowOpenMessage)
				{
					g_sendTransferWindowOpenMessage = false;
					Messages.Add(MessageType.MESSAGE_TRANSFERWINDOW_OPEN_CLOSED, new object[] {true, endDate, managedClubCountry});
				}
			}
			else
			{
				DateTime newStartDate = getNextTransferWindowDate((short)managedClubCountry);
				numDays = (int)(newStartDate - dateToday).TotalDays;
				
				switch (numDays)
				{
				case 7: case 1:
					Messages.Add(MessageType.MESSAGE_TRANSFER_WINDOW_OPENING, new object[] {managedClubCountry, newStartDate, numDays});
					break;
				}
				
				// Opening warnings go out at exactly 7 and 1 days before the next start date.
				g_sendTransferWindowOpenMessage = true;
				if (g_sendTransferWindowClosedMessage)
				{
					g_sendTransferWindowClosedMessage = false;
					Messages.Add(MessageType.MESSAGE_TRANSFERWINDOW_OPEN_CLOSED, new object[] {false, newStartDate, managedClubCountry});
				}
			}
		}
		return true;
	}

	/// <summary>
	/// clubidfrom is the bidding club and clubidto is the player's club. If neither is the managed
	/// club, the bid is only marked processed = 3. Otherwise the player goes on the in-progress
	/// list, the bid is marked processed = 1, and stale messages about it are deleted.
	/// </summary>
	public static void acceptTransferBid(TransferBid bid, bool chairmanAccepts = false)
	{
		int managedClubID = Game.instance.ManagedClub[0].ClubID;

		if (bid.clubidto != managedClubID && bid.clubidfrom != managedClubID)
		{
			bid.processed = 3;     
		}
		else
		{
			addPlayerToInProgressList(bid.playerid);
			
			bid.processed = 1;
			List<Message> managedClubMessages = Game.instance.ManagedClub[0].messages;
			
			// This is the managed club as seller. Earlier bid messages of types 233 and 203 for
			// this player are deleted, other unprocessed bids for the player are removed, and the
			// user is notified unless the chairman accepted.
			if (bid.clubidto == managedClubID)
			{
				int index = managedClubMessages.Count;
				
				// The loop walks from the last message down, so a deletion does not move any
				// message still to be checked. A message whose parameters don't fit the casts
				// throws and is skipped by the empty catch.
				while (index > 0)
				{
					--index;
					try
					{
						Message message = managedClubMessages[index];
						int messagePlayerID = (int)message.Params[1];
						if ((message.Type == 233 && messagePlayerID == bid.playerid) || ( message.Type == 203 && messagePlayerID == bid.playerid))
						{                       
							Messages.DeleteAtIndex(index);
						}
					}
					catch (Exception)
					{
					}
				}
				
				removeUnprocessedTransferBids(bid.playerid, 0);
				
				if (!chairmanAccepts)
				{
					Messages.Add(MessageType.MESSAGE_TRANSFER_PLAYER_ACCEPT, new object[] {bid.clubidto, bid.playerid, bid.amount, bid.clubidfrom});
				}
			}
			else
			{
				// This is the managed club as buyer. Type 202 messages are deleted when Params[1]
				// is the player and Params[4] is the bidding club.
				int index = managedClubMessages.Count;
				while (index > 0)
				{
					--index;
					
					try
					{
						Message message = managedClubMessages[index];
						
						if (message.Type == 202)
						{
							int messagePlayerID = (int)message.Params[1];
							
							short clubIDFrom = (short) message.Params[4];

							if (clubIDFrom == bid.clubidfrom && messagePlayerID == bid.playerid)
							{
								Messages.DeleteAtIndex(index);
							}
						}
					}
					catch (Exception)
					{
					}
				}
				
				// After acceptance the user is sent to the player's contract negotiation tab.
				Messages.Add(MessageType.MESSAGE_TRANSFER_PLAYER_ACCEPT, new object[] {bid.clubidto, bid.playerid, bid.amount});
				Messages.Add(MessageType.MESSAGE_TRANSFER_REQUEST_DRAW_TAB, new object[] {bid.playerid, Translation.GetText("string-negotiate-contract"), "MENU_player_drawtab"});
			}
		}
	}

	/// <summary>
	/// A lower transferTier ranks higher. Equal tiers fall back to AverageRating. Returns 1 when
	/// club ranks above compareClub, -1 when below and 0 when tied. For example, tier 1 beats tier
	/// 2 whatever the ratings.
	/// </summary>
	public static short CompareClubTo(Club club, Club compareClub)
	{
		if (club.transferTier < compareClub.transferTier)
		{
			return 1;
		}

		if (club.transferTier > compareClub.transferTier)
		{
			return -1;
		}

		if (club.AverageRating > compareClub.AverageRating)
		{
			return 1;
		}

		if (club.AverageRating < compareClub.AverageRating)
		{
			return -1;
		}

		return 0;
	}

	private static int[] clubPlayerArray = null;
	private static List<int> clubPlayerList = null;

	/// <summary>
	/// The singleton returned by GetInstance. processAll also reads loanList through it directly.
	/// </summary>
	public static Transfers instance = null;
}
}
