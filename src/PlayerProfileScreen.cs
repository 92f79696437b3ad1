/*
 * Builds and drives a player profile panel. It finds named child objects under its own transform,
 * fills them with translated labels and the chosen player's data, and attaches button listeners.
 * It then shows or hides action buttons depending on whether the player is on loan to the managed
 * club, on loan from it, one of its own players, or someone else's. InitPlayerProfileScreen must
 * run first: it stores player and loan state in static fields and builds the tab, action and bonus
 * dictionaries in an order the later steps index into. ShowPlayer then draws the content, and
 * SwitchTab swaps the visible panel and re-evaluates the bid buttons on every switch. Paid boosts
 * post a credit request and change game data only in their response callback, which reads the
 * static playerID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;
using SimpleJSON;


namespace cyberio {
	/// <summary>
	/// MonoBehaviour on the profile panel root. Every transform.Find path below is relative to this
	/// object, so a renamed or missing child makes the matching lookup return null and the
	/// following GetComponent or gameObject access throw.
	/// </summary>
	public class PlayerProfileScreen : MonoBehaviour {
		public GameObject playerCardPrefab;
		/// <summary>
		/// Editor-assigned star sprites used by DrawCoachReportStarRating, which picks full, half
		/// or empty for each of the five facility stars.
		/// </summary>
		public Sprite goldStarImg;
		public Sprite halfGoldStarImg;
		public Sprite noStarImg;

		/// <summary>
		/// The active player card, found by path in either init method; IsChinaBuild selects the
		/// PlayerCardChina object. SwitchTab turns it off for tabs whose content would overlap it.
		/// </summary>
		private GameObject playerCard;
		private GameObject playerProfileNavBar;
		private GameObject playerProfileBottomBar;
		/// <summary>
		/// Nav buttons keyed by tab. Only Profile, Stats, Awards and CoachReport get entries, so
		/// SwitchTab skips Contract, SquadSelect and ComparePlayer when it selects or unselects
		/// buttons; indexing those keys here would throw.
		/// </summary>
		private Dictionary<PlayerTabs, GameObject> tabButtons;
		/// <summary>
		/// One button per PlayerActions value, filled in InitActionsMenu. Every enum value has an
		/// entry, so later code can index any action without a ContainsKey check.
		/// </summary>
		private Dictionary<PlayerActions, GameObject> playerActions;
		/// <summary>
		/// Last tab chosen through SwitchTab.
		/// </summary>
		private PlayerTabs currentTab;
		/// <summary>
		/// Parent object of all action buttons; ToggleActionsTabs shows or hides it as a whole.
		/// </summary>
		private GameObject actionsTabs;

		/// <summary>
		/// Contract sub-screen component taken from the Contract content. It is static so the
		/// static InitBonusActionsMenu can hand it the sign and cash buttons.
		/// </summary>
		private static PlayerProfileContractScreen contractScreen;
		/// <summary>
		/// PlayerBio object inside the Profile content. It is static because both
		/// InitBonusActionsMenu and the static DrawProfileContent write into it, and
		/// DrawProfileContent needs it to have been set.
		/// </summary>
		private static GameObject bonusTab;
		private static Dictionary<BonusActions, GameObject> bonusActions;

		private SquadList squadList;

		/// <summary>
		/// Ownership and loan context shared by all instances and by the static boost callbacks.
		/// InitPlayerProfileScreen sets it; ShowPlayer and the card-only init also overwrite
		/// playerID and clubID.
		/// </summary>
		private static bool ownPlayer = false;
		private static bool isOutOnLoan = false;
		/// <summary>
		/// Player shown by the screen. Every listener and callback reads it when it fires, not when
		/// it was attached, so it always targets the player most recently set here.
		/// </summary>
		public static int playerID;
		/// <summary>
		/// Club the player is registered with. A value of 0 means no club: transfer bids become
		/// contract offers, and the loan bid, transfer bid and contract boxes are hidden.
		/// </summary>
		private static short clubID;
		/// <summary>
		/// Lending and borrowing clubs taken from the active loan record. They are compared with
		/// the managed club to tell "on loan to us" from "on loan from us".
		/// </summary>
		private static short parentClubID;
		private static short loanClubID;
		private static DateTime loanEndDate;
		/// <summary>
		/// Content panel for each tab. InitNavBar creates it, and it stays null until then, so
		/// every draw method and the static bonus code depend on InitNavBar having run.
		/// </summary>
		private static Dictionary<PlayerTabs, GameObject> tabContent = null;

		/// <summary>
		/// Set by the static boost methods before the request is posted. The callback uses them to
		/// choose between in-screen effects and closing a modal while playing effects on
		/// ParticleObject, then resets them.
		/// </summary>
		public static bool skipAnimation = false;
		public static bool skipParticles = false;
		/// <summary>
		/// Object with StartEffect and AfterEffect particle children that a caller must assign
		/// before a skip-animation boost. The callback tints and plays them, then clears the
		/// reference.
		/// </summary>
		public static GameObject ParticleObject;

		/// <summary>
		/// Derived by GetReportStatus from whether a report exists for playerID and whether its end
		/// date has passed.
		/// </summary>
		private enum CoachReportStatus{
			None,
			InProgress,
			Completed
		}

		/// <summary>
		/// Keys for playerActions. Each maps to a child of ActionButtons; MakeContractOffer uses
		/// the child named OfferContract, MoveToFirst uses MoveToFirstTeam and GetCoachReport uses
		/// CoachReport.
		/// </summary>
		public enum PlayerActions{
			AddToTransferList,
			RemoveFromTransferList,
			AddToLoanList,
			RemoveFromLoanList,
			ReleasePlayer,
			ComparePlayer,
			ScoutPlayer,
			AddToShortlist,
			RemoveFromShortlist,
			MakeContractOffer,
			MakeTransferBid,
			MakeLoanBid,
			MoveToReserve,
			MoveToFirst,
			RespondToBid,
			RecallFromLoan,
			WithdrawBid,
			GetCoachReport,
			OfferNewContract,
			WithdrawContract,
			TerminateLoan
		}

		/// <summary>
		/// Keys for the bonus buttons. SignPlayer and CashInjection sit in the Contract content;
		/// HealPlayer, BoostMoral and BoostFitness sit in the Profile bio's BoostPanel.
		/// </summary>
		public enum BonusActions {
			SignPlayer,
			HealPlayer,
			BoostMoral,
			BoostFitness,
			CashInjection
		}

		/// <summary>
		/// Keys for tabContent. The Awards content holds the attribute grids drawn by
		/// DrawAttributesContent, and only Profile, Stats, Awards and CoachReport have nav buttons.
		/// </summary>
		public enum PlayerTabs{
			Profile,
			Stats,
			Awards,
			Contract,
			SquadSelect,
			ComparePlayer,
			CoachReport
		}

		/// <summary>
		/// Card-only setup. It stores playerID and clubID but leaves ownPlayer, the loan fields and
		/// all dictionaries unchanged, and it looks the card up under CardHolder rather than the
		/// path used by the full setup.
		/// </summary>
		public void InitPlayerProfileScreenCard(bool isOwnPlayer, int playerid, short clubid) {
			playerID = playerid;
			clubID = clubid;
			int managedClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;

			playerCard = Game.instance.IsChinaBuild ? transform.Find ("BottomPanel/Container/PlayerCardContainer/CardHolder/PlayerCardChina").gameObject : transform.Find ("BottomPanel/Container/PlayerCardContainer/CardHolder/PlayerCard").gameObject;
			playerCard.SetActive (true);

			// The attribute panel must be initialised before DrawPlayerCard draws mini attributes
			// into it.
			playerCard.GetComponent<PlayerCard> ().InitAttributesPanel ();

			DrawPlayerCard (playerid);
		}

		/// <summary>
		/// Full setup. The calls run in a fixed order because each indexes what the one before
		/// built: InitNavBar creates tabContent and tabButtons, InitScreens takes the contract
		/// component, InitActionsMenu builds playerActions, InitBonusActionsMenu passes buttons to
		/// contractScreen, and InitCoachReport toggles playerActions entries.
		/// </summary>
		public void InitPlayerProfileScreen(bool isOwnPlayer, int playerid, short clubid) {
			ownPlayer = isOwnPlayer;
			playerID = playerid;
			clubID = clubid;
			// Cleared so a borrowing club stored for an earlier player cannot match the managed
			// club in the loan branches.
			loanClubID = 0;
			isOutOnLoan = PlayerData.GetOnLoan(playerid);
			playerCard = Game.instance.IsChinaBuild ? transform.Find ("BottomPanel/Container/PlayerCardContainer/PlayerCardChina").gameObject : transform.Find ("BottomPanel/Container/PlayerCardContainer/PlayerCard").gameObject;
			playerCard.SetActive (true);
			if(isOutOnLoan){
				// Finds the loan transfer for this player that is active on the current date. A
				// result of -1 means no record, and the loan fields below are then left unchanged.
				int index = Transfers.getPlayersLoanIndex(playerID, Game.instance.CurrentDate);
				if(index != -1){
					Transfer transfer = Game.instance.g_transferhistory[index];
					// ClubIDOld is the lending club and ClubIDNew the borrowing one.
					// InitActionsMenu, InitBonusActionsMenu and ShowPlayer use this pairing to
					// tell the two loan cases apart.
					parentClubID = transfer.ClubIDOld;
					loanClubID = transfer.ClubIDNew;
					loanEndDate = transfer.LoanEndDate;
				}
			}

			InitNavBar ();
			InitScreens ();
			InitActionsMenu ();
			InitBonusActionsMenu ();
			// Coach report setup runs only for own players who are not out on loan. In every other
			// case the CoachReport tab and button keep their current state.
			if(isOwnPlayer && !isOutOnLoan){
				InitCoachReport();
			}
			playerCard.GetComponent<PlayerCard> ().InitAttributesPanel ();			
		}

		/// <summary>
		/// Finds the nav bar and content panels, sets their translated labels and attaches the tab
		/// listeners. The desktop branch hides the Awards button and gives it no listener, because
		/// desktop shows the attribute grids together with the Profile tab. The mobile branch
		/// labels that button as attributes and makes it a normal tab. Listeners are added rather
		/// than replaced, so a second call on the same instance adds another listener to each
		/// button.
		/// </summary>
		private void InitNavBar(){
			if (Game.isDesktop) {
				playerProfileNavBar = transform.Find ("BottomPanel/ProfileNavBar").gameObject;

				GameObject playerProfileBottomBar = transform.Find ("BottomPanel/Container").gameObject;
				GameObject profileNavTab = playerProfileNavBar.transform.Find ("ProfileTab").gameObject;

				GameObject playerCardScreen = playerProfileBottomBar.transform.Find ("PlayerCardContainer/PlayerCard").gameObject;
				GameObject playerProfileScreen = playerProfileBottomBar.transform.Find ("ProfileContent").gameObject;
				GameObject playerActionScreen = playerProfileBottomBar.transform.Find ("ActionButtons").gameObject;
				GameObject AwardsScreen = playerProfileBottomBar.transform.Find ("AwardsContent").gameObject;

				tabButtons = new Dictionary<PlayerTabs, GameObject> ();
				tabButtons.Add(PlayerTabs.Profile, playerProfileNavBar.transform.Find ("ProfileTab").gameObject);
				tabButtons.Add(PlayerTabs.Stats, playerProfileNavBar.transform.Find ("StatsTab").gameObject);
				tabButtons.Add(PlayerTabs.Awards, playerProfileNavBar.transform.Find ("AwardsTab").gameObject);
				tabButtons.Add(PlayerTabs.CoachReport, playerProfileNavBar.transform.Find ("CoachReportTab").gameObject);
				// Hidden on desktop. SwitchTab activates and draws the Awards content whenever the
				// Profile tab is chosen there.
				tabButtons[PlayerTabs.Awards].SetActive(false);

				playerProfileNavBar.transform.Find ("ProfileTab/Text").GetComponentInChildren<Text>().text = Translation.GetText ("profile");
				playerProfileNavBar.transform.Find ("StatsTab/Text").GetComponentInChildren<Text>().text = Translation.GetText ("stats");

				// Every tab value gets a content panel here, including tabs without nav buttons,
				// so SwitchTab can index tabContent for any tab.
				tabContent = new Dictionary<PlayerTabs, GameObject>();
				tabContent.Add(PlayerTabs.Profile, transform.Find("BottomPanel/Container/ProfileContent").gameObject);
				tabContent.Add(PlayerTabs.Stats, transform.Find("BottomPanel/Container/StatsContent").gameObject);
				tabContent.Add(PlayerTabs.Awards, transform.Find("BottomPanel/Container/AwardsContent").gameObject);
				tabContent.Add(PlayerTabs.Contract, transform.Find("BottomPanel/Container/ContractContent").gameObject);
				tabContent.Add(PlayerTabs.SquadSelect, transform.Find("BottomPanel/Container/SquadContent").gameObject);
				tabContent.Add(PlayerTabs.ComparePlayer, transform.Find("BottomPanel/Container/ComparePlayer").gameObject);
				tabContent.Add(PlayerTabs.CoachReport, transform.Find("BottomPanel/Container/CoachReportContent").gameObject);

				//contract screen
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/Summary/PlayerValueTitle").GetComponentInChildren<Text>().text = Translation.GetText ("incoming-bid-player-value");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/Summary/OfferValueTitle").GetComponentInChildren<Text>().text = Translation.GetText ("incoming-bid-offer-value");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/Summary/BalanceTitle").GetComponentInChildren<Text>().text = Translation.GetText ("current-balance");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/ConfirmBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("submit-transfer-bid");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/WithdrawBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("withdraw-bid");

				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/ConfirmBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("confim-offer");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/OfferValueTitle").GetComponentInChildren<Text>().text = Translation.GetText ("wages");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/DurationTitle").GetComponentInChildren<Text>().text = Translation.GetText ("duration");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/SigningOnFeeTitle").GetComponentInChildren<Text>().text = Translation.GetText ("signing-on-fee");
				// Only the desktop layout has a compensation fee label to translate.
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/CompensationFeeTitle").GetComponentInChildren<Text>().text = Translation.GetText ("compensation-fee");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/Panel/title").GetComponentInChildren<Text>().text = Translation.GetText ("negotiate-contract");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/LoanOptions/WithdrawBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("withdraw-bid");

				//current contract box
				tabContent[PlayerTabs.Profile].transform.Find("LoanPanel/LoanHeading/Text").GetComponentInChildren<Text>().text = Translation.GetText ("on-loan-from");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/LoanOptions/ConfirmBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("submit-loan-bid");
				tabContent[PlayerTabs.Contract].transform.Find("SignPlayer/Text").GetComponentInChildren<Text>().text = Translation.GetText ("cheat-buy-player-title");

				//SquadScreen
				tabContent [PlayerTabs.SquadSelect].transform.Find ("SquadContainer/PlayerGeneralHeaders/Pos").GetComponentInChildren<Text> ().text = Translation.GetText ("Squad-Position");
				tabContent [PlayerTabs.SquadSelect].transform.Find ("SquadContainer/PlayerGeneralHeaders/Name").GetComponentInChildren<Text> ().text = Translation.GetText ("Squad-Name");
				tabContent [PlayerTabs.SquadSelect].transform.Find ("SquadContainer/PlayerGeneralHeaders/Rating").GetComponentInChildren<Text> ().text = Translation.GetText ("Squad-Rating");


				// Each lambda captures only a constant tab value, so each button switches to its
				// own tab however often it is clicked.
				tabButtons [PlayerTabs.Profile].GetComponent<Button> ().onClick.AddListener (() => {
					SwitchTab(PlayerTabs.Profile);
				});

				tabButtons [PlayerTabs.Stats].GetComponent<Button> ().onClick.AddListener (() => {
					SwitchTab(PlayerTabs.Stats);
				});

				tabButtons [PlayerTabs.CoachReport].GetComponent<Button>().onClick.AddListener(() => {
					SwitchTab(PlayerTabs.CoachReport);
				});

			} else {
				playerProfileNavBar = transform.Find ("BottomPanel/ProfileNavBar").gameObject;

			tabButtons = new Dictionary<PlayerTabs, GameObject> ();
			tabButtons.Add(PlayerTabs.Profile, playerProfileNavBar.transform.Find ("ProfileTab").gameObject);
			tabButtons.Add(PlayerTabs.Stats, playerProfileNavBar.transform.Find ("StatsTab").gameObject);
			tabButtons.Add(PlayerTabs.Awards, playerProfileNavBar.transform.Find ("AwardsTab").gameObject);
			tabButtons.Add(PlayerTabs.CoachReport, playerProfileNavBar.transform.Find ("CoachReportTab").gameObject);

				playerProfileNavBar.transform.Find ("ProfileTab/Text").GetComponentInChildren<Text>().text = Translation.GetText ("profile");
				playerProfileNavBar.transform.Find ("StatsTab/Text").GetComponentInChildren<Text>().text = Translation.GetText ("stats");
				// On mobile the Awards button is labelled with the attributes text, because that
				// panel holds the attribute grids.
				playerProfileNavBar.transform.Find ("AwardsTab/Text").GetComponentInChildren<Text>().text = Translation.GetText ("attributes");

				tabContent = new Dictionary<PlayerTabs, GameObject>();
				tabContent.Add(PlayerTabs.Profile, transform.Find("BottomPanel/Container/ProfileContent").gameObject);
				tabContent.Add(PlayerTabs.Stats, transform.Find("BottomPanel/Container/StatsContent").gameObject);
				tabContent.Add(PlayerTabs.Awards, transform.Find("BottomPanel/Container/AwardsContent").gameObject);
				tabContent.Add(PlayerTabs.Contract, transform.Find("BottomPanel/Container/ContractContent").gameObject);
				tabContent.Add(PlayerTabs.SquadSelect, transform.Find("BottomPanel/Container/SquadContent").gameObject);
				tabContent.Add(PlayerTabs.ComparePlayer, transform.Find("BottomPanel/Container/ComparePlayer").gameObject);
				tabContent.Add(PlayerTabs.CoachReport, transform.Find("BottomPanel/Container/CoachReportContent").gameObject);

				//contract screen
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/Summary/PlayerValueTitle").GetComponentInChildren<Text>().text = Translation.GetText ("incoming-bid-player-value");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/Summary/OfferValueTitle").GetComponentInChildren<Text>().text = Translation.GetText ("incoming-bid-offer-value");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/Summary/BalanceTitle").GetComponentInChildren<Text>().text = Translation.GetText ("current-balance");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/ConfirmBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("submit-transfer-bid");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/TransferOptions/WithdrawBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("withdraw-bid");

				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/ConfirmBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("confim-offer");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/OfferValueTitle").GetComponentInChildren<Text>().text = Translation.GetText ("wages");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/DurationTitle").GetComponentInChildren<Text>().text = Translation.GetText ("duration");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/TransferOptions/SigningOnFeeTitle").GetComponentInChildren<Text>().text = Translation.GetText ("signing-on-fee");
				tabContent[PlayerTabs.Contract].transform.Find("NegotiateContract/Panel/title").GetComponentInChildren<Text>().text = Translation.GetText ("negotiate-contract");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/LoanOptions/WithdrawBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("withdraw-bid");

				//current contract box
				tabContent[PlayerTabs.Profile].transform.Find("LoanPanel/LoanHeading/Text").GetComponentInChildren<Text>().text = Translation.GetText ("on-loan-from");
				tabContent[PlayerTabs.Contract].transform.Find("TransferBid/LoanOptions/ConfirmBtn/Text").GetComponentInChildren<Text>().text = Translation.GetText ("submit-loan-bid");
				tabContent[PlayerTabs.Contract].transform.Find("SignPlayer/Text").GetComponentInChildren<Text>().text = Translation.GetText ("cheat-buy-player-title");

				//SquadScreen
				tabContent [PlayerTabs.SquadSelect].transform.Find ("SquadContainer/PlayerGeneralHeaders/Pos").GetComponentInChildren<Text> ().text = Translation.GetText ("Squad-Position");
				tabContent [PlayerTabs.SquadSelect].transform.Find ("SquadContainer/PlayerGeneralHeaders/Name").GetComponentInChildren<Text> ().text = Translation.GetText ("Squad-Name");
				tabContent [PlayerTabs.SquadSelect].transform.Find ("SquadContainer/PlayerGeneralHeaders/Rating").GetComponentInChildren<Text> ().text = Translation.GetText ("Squad-Rating");




				tabButtons [PlayerTabs.Profile].GetComponent<Button> ().onClick.AddListener (() => {
					SwitchTab(PlayerTabs.Profile);
				});

				tabButtons [PlayerTabs.Stats].GetComponent<Button> ().onClick.AddListener (() => {
					SwitchTab(PlayerTabs.Stats);
				});

				tabButtons [PlayerTabs.Awards].GetComponent<Button>().onClick.AddListener(() => {
					SwitchTab(PlayerTabs.Awards);
				});

				tabButtons [PlayerTabs.CoachReport].GetComponent<Button>().onClick.AddListener(() => {
					SwitchTab(PlayerTabs.CoachReport);
				});
			}
		}

		/// <summary>
		/// Needs tabContent from InitNavBar. The contract screen is initialised with the ownership
		/// flag and player id stored just before, and InitBonusActionsMenu later writes into this
		/// component.
		/// </summary>
		private void InitScreens(){
			contractScreen = tabContent [PlayerTabs.Contract].GetComponent<PlayerProfileContractScreen> ();
			contractScreen.Init (ownPlayer, playerID);
		}

		/// <summary>
		/// Registers, labels and wires every action button, then decides visibility in two passes.
		/// First four buttons are hidden for everyone. Then one of four branches shows or hides the
		/// rest: borrowed by the managed club, lent out by it, own player, or anyone else. Handlers
		/// read the static playerID and clubID when clicked.
		/// </summary>
		private void InitActionsMenu(){
			// Captured by the contract offer handler to rate the player for this club and to name
			// the club in its refusal toast.
			short managedClubID = Game.GetCurrentUserClubID();
			actionsTabs = transform.Find ("BottomPanel/Container/ActionButtons").gameObject;

			playerActions = new Dictionary<PlayerActions, GameObject> ();
			playerActions.Add (PlayerActions.AddToTransferList, actionsTabs.transform.Find ("AddToTransferList").gameObject);
			playerActions.Add (PlayerActions.RemoveFromTransferList, actionsTabs.transform.Find ("RemoveFromTransferList").gameObject);
			playerActions.Add (PlayerActions.AddToLoanList, actionsTabs.transform.Find ("AddToLoanList").gameObject);
			playerActions.Add (PlayerActions.RemoveFromLoanList, actionsTabs.transform.Find ("RemoveFromLoanList").gameObject);
			playerActions.Add (PlayerActions.AddToShortlist, actionsTabs.transform.Find ("AddToShortlist").gameObject);
			playerActions.Add (PlayerActions.RemoveFromShortlist, actionsTabs.transform.Find ("RemoveFromShortlist").gameObject);
			playerActions.Add (PlayerActions.ComparePlayer, actionsTabs.transform.Find ("ComparePlayer").gameObject);
			playerActions.Add (PlayerActions.ReleasePlayer, actionsTabs.transform.Find ("ReleasePlayer").gameObject);
			playerActions.Add (PlayerActions.ScoutPlayer, actionsTabs.transform.Find ("ScoutPlayer").gameObject);
			playerActions.Add (PlayerActions.MakeContractOffer, actionsTabs.transform.Find ("OfferContract").gameObject);
			playerActions.Add (PlayerActions.MakeTransferBid, actionsTabs.transform.Find ("MakeTransferBid").gameObject);
			playerActions.Add (PlayerActions.WithdrawBid, actionsTabs.transform.Find ("WithdrawBid").gameObject);
			playerActions.Add (PlayerActions.MakeLoanBid, actionsTabs.transform.Find ("MakeLoanBid").gameObject);
			playerActions.Add (PlayerActions.MoveToReserve, actionsTabs.transform.Find ("MoveToReserve").gameObject);
			playerActions.Add (PlayerActions.MoveToFirst, actionsTabs.transform.Find ("MoveToFirstTeam").gameObject);
			playerActions.Add (PlayerActions.RespondToBid, actionsTabs.transform.Find ("RespondToBid").gameObject);
			playerActions.Add (PlayerActions.RecallFromLoan, actionsTabs.transform.Find ("RecallFromLoan").gameObject);
			playerActions.Add (PlayerActions.GetCoachReport, actionsTabs.transform.Find ("CoachReport").gameObject);
			playerActions.Add (PlayerActions.OfferNewContract, actionsTabs.transform.Find ("OfferNewContract").gameObject);
			playerActions.Add (PlayerActions.WithdrawContract, actionsTabs.transform.Find ("WithdrawContract").gameObject);
			playerActions.Add (PlayerActions.TerminateLoan, actionsTabs.transform.Find ("TerminateLoan").gameObject);

			actionsTabs.transform.Find ("AddToTransferList").GetComponentInChildren<Text> ().text = Translation.GetText ("add-to-transfer-list");
			actionsTabs.transform.Find ("RemoveFromTransferList").GetComponentInChildren<Text> ().text = Translation.GetText ("remove-from-transfer-list");
			actionsTabs.transform.Find ("AddToLoanList").GetComponentInChildren<Text> ().text = Translation.GetText ("add-to-loan-list");
			actionsTabs.transform.Find ("RemoveFromLoanList").GetComponentInChildren<Text> ().text = Translation.GetText ("remove-from-loan-list");
			actionsTabs.transform.Find ("AddToShortlist").GetComponentInChildren<Text> ().text = Translation.GetText ("add-to-shortlist");
			actionsTabs.transform.Find ("RemoveFromShortlist").GetComponentInChildren<Text> ().text = Translation.GetText ("remove-from-shortlist");
			actionsTabs.transform.Find ("ComparePlayer").GetComponentInChildren<Text> ().text = Translation.GetText ("compare-player");
			actionsTabs.transform.Find ("ReleasePlayer").GetComponentInChildren<Text> ().text = Translation.GetText ("msg-player-release-title");
			actionsTabs.transform.Find ("ScoutPlayer").GetComponentInChildren<Text> ().text = Translation.GetText ("scout-player");
			actionsTabs.transform.Find ("OfferContract").GetComponentInChildren<Text> ().text = Translation.GetText ("offer-contract");
			actionsTabs.transform.Find ("MakeTransferBid").GetComponentInChildren<Text> ().text = Translation.GetText ("make-transfer-bid");
			actionsTabs.transform.Find ("WithdrawBid").GetComponentInChildren<Text> ().text = Translation.GetText ("withdraw-bid");
			actionsTabs.transform.Find ("MakeLoanBid").GetComponentInChildren<Text> ().text = Translation.GetText ("make-loan-bid");
			actionsTabs.transform.Find ("MoveToReserve").GetComponentInChildren<Text> ().text = Translation.GetText ("move-to-reserve");
			actionsTabs.transform.Find ("MoveToFirstTeam").GetComponentInChildren<Text> ().text = Translation.GetText ("move-to-first");
			actionsTabs.transform.Find ("RespondToBid").GetComponentInChildren<Text> ().text = Translation.GetText ("respond-to-bid");
			actionsTabs.transform.Find ("RecallFromLoan").GetComponentInChildren<Text> ().text = Translation.GetText ("recall-from-loan");
			actionsTabs.transform.Find ("CoachReport").GetComponentInChildren<Text> ().text = Translation.GetText ("get-coach-report");
			actionsTabs.transform.Find ("OfferNewContract").GetComponentInChildren<Text> ().text = Translation.GetText ("offer-new-contract");
			actionsTabs.transform.Find ("WithdrawContract").GetComponentInChildren<Text> ().text = Translation.GetText ("withdraw-contract-offer");
			actionsTabs.transform.Find ("TerminateLoan").GetComponentInChildren<Text> ().text = Translation.GetText ("terminate-loan");

			// Each button gets one listener per call to this method; the handlers below do their
			// own checks when clicked.
			Button scoutBtn = playerActions [PlayerActions.ScoutPlayer].GetComponent<Button>();
			scoutBtn.onClick.AddListener (() => {
				ScoutPlayer();
			});

			Button addTransferListBtn = playerActions [PlayerActions.AddToTransferList].GetComponent<Button>();
			addTransferListBtn.onClick.AddListener (() => {
				AddToTransferList();
			});

			Button removeTransferListBtn = playerActions [PlayerActions.RemoveFromTransferList].GetComponent<Button> ();
			removeTransferListBtn.onClick.AddListener (() => {
				RemoveFromTransferList();
			});

			Button addLoanListBtn = playerActions [PlayerActions.AddToLoanList].GetComponent<Button>();
			addLoanListBtn.onClick.AddListener (() => {
				AddToLoanList();
			});

			Button removeLoanListBtn = playerActions [PlayerActions.RemoveFromLoanList].GetComponent<Button> ();
			removeLoanListBtn.onClick.AddListener (() => {
				RemoveFromLoanList();
			});

			Button addShortlistBtn = playerActions [PlayerActions.AddToShortlist].GetComponent<Button>();
			addShortlistBtn.onClick.AddListener (() => {
				AddToShortlist();
			});

			Button removeShortlistBtn = playerActions [PlayerActions.RemoveFromShortlist].GetComponent<Button> ();
			removeShortlistBtn.onClick.AddListener (() => {
				RemoveFromShortlist();
			});

			Button makeTransferBidBtn = playerActions [PlayerActions.MakeTransferBid].GetComponent<Button> ();
			makeTransferBidBtn.onClick.AddListener (() => {
				// Players aged 37 or more get a retirement toast and nothing else; the contract
				// offer and renewal handlers apply the same age check.
				if(Player.GetAge(playerID) >= 37){
					Helpers.ShowToast(Translation.TemplateReplace(Translation.GetText("player-retire-end-season"), new Dictionary<string, string> {
						{"Player Name", Player.GetName(playerID, false)}
					}));
					return;
				}
				// A player with a club gets the transfer bid form. A free agent (clubID 0) gets
				// the contract offer form instead, on the same Contract tab.
				if(clubID != 0){
					contractScreen.ChangeOfferType(PlayerProfileContractScreen.OfferTypes.Transfer);
					SwitchTab(PlayerTabs.Contract);
				} else {
					contractScreen.ChangeOfferType(PlayerProfileContractScreen.OfferTypes.Contract);
					SwitchTab(PlayerTabs.Contract);
				}
			});

			Button withdrawTransferBidBtn = playerActions [PlayerActions.WithdrawBid].GetComponent<Button>();
			withdrawTransferBidBtn.onClick.AddListener (() => {
				contractScreen.WithdrawTransferBid();
			});

			Button makeLoanBidBtn = playerActions [PlayerActions.MakeLoanBid].GetComponent<Button> ();
			makeLoanBidBtn.onClick.AddListener (() => {
				SwitchTab(PlayerTabs.Contract);
				contractScreen.ChangeOfferType(PlayerProfileContractScreen.OfferTypes.Loan);
			});

			Button makeContractOfferBtn = playerActions [PlayerActions.MakeContractOffer].GetComponent<Button> ();
			makeContractOfferBtn.onClick.AddListener (() => {
				if(Player.GetAge(playerID) >= 37){
					Helpers.ShowToast(Translation.TemplateReplace(Translation.GetText("player-retire-end-season"), new Dictionary<string, string> {
						{"Player Name", Player.GetName(playerID, false)}
					}));
					return;
				} else if(Transfers.GetPlayerRatingForClub(playerID, managedClubID, true) <= 40){
					// A rating for the managed club of 40 or less means refusal, shown as a
					// rejected-contract toast naming the player and the club. For example, 40 is
					// refused and 41 opens negotiations.
					Helpers.ShowToast(Helpers.TemplateReplace(Translation.GetText("msg-transfer-contract-rejected-title"),
						new Dictionary<string, string>{
							{"Player Name", Player.GetName(playerID, false)}, 
							{"Club Name", Club.GetName(managedClubID)}
						}));
					return;
				} else{
					ShowContractNegotiations();
				}
			});

			Button releaseBtn = playerActions [PlayerActions.ReleasePlayer].GetComponent<Button> ();
			releaseBtn.onClick.AddListener (() => {
				// The release goes straight to Player.ReleasePlayer; this handler adds no
				// confirmation step.
				Player.ReleasePlayer(playerID);
			});

			Button moveToReserveBtn = playerActions [PlayerActions.MoveToReserve].GetComponent<Button> ();
			moveToReserveBtn.onClick.AddListener (() => {
				MoveToReserveTeam();
			});

			Button moveToFirstBtn = playerActions [PlayerActions.MoveToFirst].GetComponent<Button> ();
			moveToFirstBtn.onClick.AddListener (() => {
				MoveToFirstTeam();
			});

			Button respondToBidBtn = playerActions [PlayerActions.RespondToBid].GetComponent<Button> ();
			respondToBidBtn.onClick.AddListener (() => {
				SwitchTab (PlayerTabs.Contract);
				contractScreen.ChangeOfferType (PlayerProfileContractScreen.OfferTypes.Respond);
			});

			Button compareBtn = playerActions [PlayerActions.ComparePlayer].GetComponent<Button> ();
			compareBtn.onClick.AddListener (() => {
				InitSelectSquad ();
			});

			Button recallBtn = playerActions [PlayerActions.RecallFromLoan].GetComponent<Button> ();
			recallBtn.onClick.AddListener (() => {
				RecallFromLoan();
			});

			// A Scout built with id -1 is used here only to count the coach assignments currently
			// running.
			Scout scout = new Scout (-1);

			int activeCoachAssignments = scout.GetNumberOfActiveCoachAssignments ();
			Button assignBtn = playerActions [PlayerActions.GetCoachReport].GetComponent<Button> ();
			// The limit of three is checked once, when the menu is built. If three reports are
			// already running, the button only shows a toast naming the limit, and the count is
			// not re-checked on later clicks.
			int maximumCoachReportsInProgress = 3;

			if (activeCoachAssignments >= maximumCoachReportsInProgress) {
				assignBtn.onClick.AddListener (() => {
					Helpers.ShowToast(Translation.TemplateReplace(Translation.GetText("coaching-report-maximum-allowed"), new Dictionary<string, string> {
						{"n", maximumCoachReportsInProgress.ToString()}
					}));
				});
				Debug.Log("Scout::ProcessCoachAssignment() error maximum of 3 coaches already out on assignments ");
			} else {
				assignBtn.onClick.AddListener (() => {
					GetNewCoachReport ();
				});
			}

			Button offerNewContract = playerActions [PlayerActions.OfferNewContract].GetComponent<Button> ();
			offerNewContract.onClick.AddListener (() => {
				if(Player.GetAge(playerID) >= 37){
					Helpers.ShowToast(Translation.TemplateReplace(Translation.GetText("player-retire-end-season"), new Dictionary<string, string> {
						{"Player Name", Player.GetName(playerID, false)}
					}));
				} else if(!contractScreen.CanOfferNewContract()){
					// The contract screen's CanOfferNewContract decides whether the player will
					// talk. If it returns false, a toast replaces the negotiation.
					Helpers.ShowToast(Translation.TemplateReplace(Translation.GetText("player-will-not-discuss-contract"), new Dictionary<string, string> {
						{"Player Name", Player.GetName(playerID, false)}
					}));
				} else{
					ShowContractNegotiations();
				}
			});

			Button withdrawContractOffer = playerActions [PlayerActions.WithdrawContract].GetComponent<Button> ();
			withdrawContractOffer.onClick.AddListener (() => {
				contractScreen.WithdrawNewContract ();
			});

			Button terminateLoan = playerActions [PlayerActions.TerminateLoan].GetComponent<Button> ();
			terminateLoan.onClick.AddListener (() => {
				contractScreen.TerminateLoan ();
			});

			// These four start hidden for every player; the branches below switch individual ones
			// back on.
			playerActions [PlayerActions.WithdrawContract].SetActive (false);
			playerActions [PlayerActions.MakeContractOffer].SetActive (false);
			playerActions [PlayerActions.RecallFromLoan].SetActive (false);
			playerActions [PlayerActions.TerminateLoan].SetActive (false);

			// Case 1, the player is borrowed by the managed club. TerminateLoan is shown, and of
			// the rest only ComparePlayer, GetCoachReport and one of the two team-move buttons
			// stay visible.
			if (isOutOnLoan && loanClubID == managedClubID) {
				// on loan to us
				playerActions[PlayerActions.TerminateLoan].SetActive(true);
				playerActions[PlayerActions.RecallFromLoan].SetActive(false);
				playerActions[PlayerActions.AddToShortlist].SetActive(false);
				playerActions[PlayerActions.RemoveFromShortlist].SetActive(false);
				playerActions[PlayerActions.ScoutPlayer].SetActive(false);
				playerActions[PlayerActions.MakeTransferBid].SetActive(false);
				playerActions[PlayerActions.WithdrawBid].SetActive(false);
				playerActions[PlayerActions.MakeLoanBid].SetActive(false);
				// A first-team player keeps only the move-to-reserve button, and a reserve player
				// only the move-to-first button.
				if(Player.GetFirstTeam(playerID)){
					playerActions[PlayerActions.MoveToFirst].SetActive(false);
				} else {
					playerActions[PlayerActions.MoveToReserve].SetActive(false);
				}
				playerActions[PlayerActions.RespondToBid].SetActive(false);
				playerActions[PlayerActions.AddToTransferList].SetActive(false);
				playerActions[PlayerActions.RemoveFromTransferList].SetActive(false);
				playerActions[PlayerActions.AddToLoanList].SetActive(false);
				playerActions[PlayerActions.RemoveFromLoanList].SetActive(false);
				playerActions[PlayerActions.ReleasePlayer].SetActive(false);
				playerActions[PlayerActions.OfferNewContract].SetActive(false);
			} else if(isOutOnLoan && parentClubID == managedClubID) {
				// on loan from us
				playerActions[PlayerActions.RecallFromLoan].SetActive(true);
				playerActions[PlayerActions.AddToShortlist].SetActive(false);
				playerActions[PlayerActions.RemoveFromShortlist].SetActive(false);
				playerActions[PlayerActions.ScoutPlayer].SetActive(false);
				playerActions[PlayerActions.MakeTransferBid].SetActive(false);
				playerActions[PlayerActions.MakeLoanBid].SetActive(false);
				playerActions[PlayerActions.MoveToFirst].SetActive(false);
				playerActions[PlayerActions.MoveToReserve].SetActive(false);
				playerActions[PlayerActions.RespondToBid].SetActive(false);
				playerActions[PlayerActions.AddToTransferList].SetActive(false);
				playerActions[PlayerActions.RemoveFromTransferList].SetActive(false);
				playerActions[PlayerActions.AddToLoanList].SetActive(false);
				playerActions[PlayerActions.RemoveFromLoanList].SetActive(false);
				playerActions[PlayerActions.ReleasePlayer].SetActive(false);
				playerActions[PlayerActions.WithdrawBid].SetActive(false);
				playerActions[PlayerActions.GetCoachReport].SetActive(false);
			} else if (ownPlayer) {
				playerActions[PlayerActions.AddToShortlist].SetActive(false);
				playerActions[PlayerActions.RemoveFromShortlist].SetActive(false);
				playerActions[PlayerActions.ScoutPlayer].SetActive(false);
				playerActions[PlayerActions.MakeTransferBid].SetActive(false);
				playerActions[PlayerActions.MakeLoanBid].SetActive(false);
				playerActions[PlayerActions.WithdrawBid].SetActive(false);
				if(Player.GetFirstTeam(playerID)){
					playerActions[PlayerActions.MoveToFirst].SetActive(false);
				} else {
					playerActions[PlayerActions.MoveToReserve].SetActive(false);
				}
				playerActions[PlayerActions.RespondToBid].SetActive(false);
				// Passing -1 looks for an unprocessed bid from any club. If that bid's amount is
				// -5, OfferNewContract is swapped for WithdrawContract; RefreshActionTabButtons
				// repeats this test with the managed club's id.
				int idIndex_1 = Transfers.getUnprocessedBidIndex(playerID, -1);
				if (idIndex_1 != -1) {
					TransferBid bid_1 = Transfers.GetInstance().transferBids [idIndex_1];
					if (bid_1.amount == -5) {
						playerActions[PlayerActions.OfferNewContract].SetActive(false);
						playerActions[PlayerActions.WithdrawContract].SetActive(true);
					}
				}
				// A transfer ban, or a transfer already pending on the current date, hides
				// AddToTransferList. ShowOwnPlayerActionTabs applies the same rule again when the
				// player is shown.
				if (Transfers.playerIsTransferBanned (playerID) || Transfers.getPendingTransfer (playerID, Game.instance.CurrentDate) != null) {
					playerActions[PlayerActions.AddToTransferList].SetActive(false);
				}
			} else {
				// player not ours
				playerActions[PlayerActions.AddToTransferList].SetActive(false);
				// Case 4, another club's player or a free agent. All squad-management buttons are
				// hidden, then the checks below adjust the bid buttons, and later checks can hide
				// what earlier ones showed.
				playerActions[PlayerActions.RemoveFromTransferList].SetActive(false);
				playerActions[PlayerActions.AddToLoanList].SetActive(false);
				playerActions[PlayerActions.RemoveFromLoanList].SetActive(false);
				playerActions[PlayerActions.ReleasePlayer].SetActive(false);
				playerActions[PlayerActions.MoveToReserve].SetActive(false);
				playerActions[PlayerActions.MoveToFirst].SetActive(false);
				playerActions[PlayerActions.RespondToBid].SetActive(false);
				playerActions[PlayerActions.WithdrawBid].SetActive(false);
				playerActions[PlayerActions.GetCoachReport].SetActive(false);
				playerActions[PlayerActions.OfferNewContract].SetActive(false);

				// Index of an unprocessed bid by the managed club on this player, or -1 when there
				// is none.
				int idIndex = Transfers.getUnprocessedBidIndex (playerID, managedClubID);
				if (idIndex != -1) {
					TransferBid bid = Transfers.GetInstance ().transferBids [idIndex];
					// Bid buttons switch to withdraw mode only for a player with a club, and only
					// when the bid has processed value 1, comes from the managed club and has no
					// contract, or has processed value 13. A contract with zero weekly wages keeps
					// MakeContractOffer hidden.
					if (clubID == 0 || (bid.processed == 1 && (bid.clubidfrom == managedClubID && bid.contract == null) || bid.processed == 13)) {
						if (clubID != 0) {
							if (bid.contract != null && bid.contract.wagespw == 0) {
								playerActions [PlayerActions.MakeContractOffer].SetActive (false);
							} else {
								playerActions [PlayerActions.MakeContractOffer].SetActive (true);
							}
							playerActions [PlayerActions.MakeTransferBid].SetActive (false);
							playerActions [PlayerActions.MakeLoanBid].SetActive (false);
							playerActions [PlayerActions.WithdrawBid].SetActive (true);
						}
					}
				}

				// A transfer pending on the current date blocks any new transfer or loan bid.
				if (Transfers.getPendingTransfer (playerID, Game.instance.CurrentDate) != null) {
					playerActions [PlayerActions.MakeTransferBid].SetActive (false);
					playerActions [PlayerActions.MakeLoanBid].SetActive (false);
				}

				// A player out on loan elsewhere cannot receive transfer or loan bids from this
				// screen.
				if (isOutOnLoan) {
					playerActions [PlayerActions.MakeTransferBid].SetActive (false);
					playerActions [PlayerActions.MakeLoanBid].SetActive (false);
				}

				// IsPlayerBeingScouted returns a search index, or -1 when no search is running, so
				// any index of 0 or more hides the scout button.
				if (Scouting.IsPlayerBeingScouted (playerID) > -1) {
					playerActions [PlayerActions.ScoutPlayer].SetActive (false);
				}

				// Free agents cannot be bid for. The contract offer button appears only when the
				// managed club has no outstanding bid on the player.
				if (clubID == 0) {
					playerActions [PlayerActions.MakeLoanBid].SetActive (false);
					playerActions [PlayerActions.MakeTransferBid].SetActive (false);
					if (idIndex == -1) {
						playerActions [PlayerActions.MakeContractOffer].SetActive (true);
					}
				}

				if (!Transfers.playerIsTransferBanned (playerID)) {
					playerActions [PlayerActions.MakeTransferBid].SetActive (false);
				}
			}
		}
			
		/// <summary>
		/// Generates the report at once and stores it under playerID. Any earlier report is removed
		/// first, because Dictionary.Add throws on a duplicate key. The request button is then
		/// hidden and the CoachReport tab opened, where GetReportStatus reads the new report's end
		/// date.
		/// </summary>
		private void GetNewCoachReport(){
			CoachReport report = GenerateCoachReport ();
			if (Game.instance.g_coachReports.Keys.Contains (playerID)) {
				Game.instance.g_coachReports.Remove (playerID);
			}

			Game.instance.g_coachReports.Add (playerID, report);

			playerActions [PlayerActions.GetCoachReport].SetActive (false);
			SwitchTab (PlayerTabs.CoachReport);
		}

		/// <summary>
		/// GenerateReport returns the finished report object, which replaces the freshly
		/// constructed instance.
		/// </summary>
		private CoachReport GenerateCoachReport(){
			CoachReport c = new CoachReport ();
			c = c.GenerateReport (playerID);
			return c;
		}

		/// <summary>
		/// With a stored report, the CoachReport tab and content are shown. A completed report lets
		/// the user order a new one. A report still in progress hides the request button and
		/// rewires the complete button, clearing old listeners first so repeated calls do not stack
		/// charges. Without a report, the tab is hidden and the request button shown. Labels are
		/// translated in every case.
		/// </summary>
		private void InitCoachReport(){
			if (Game.instance.g_coachReports.ContainsKey (playerID)) {
				tabButtons [PlayerProfileScreen.PlayerTabs.CoachReport].SetActive(true);
				tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].SetActive (true);
				switch (GetReportStatus ()) {
				case CoachReportStatus.Completed:
					playerActions [PlayerActions.GetCoachReport].SetActive (true);
					break;
				case CoachReportStatus.InProgress:
					playerActions [PlayerActions.GetCoachReport].SetActive (false);
					Button btn = tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("ReportInProgress/InProgressReport/CompleteReportBtn").GetComponent<Button>();
					btn.onClick.RemoveAllListeners ();
					btn.onClick.AddListener (() => {
						CompleteReport (playerID);
					});
					break;
				}
			} else {
				tabButtons [PlayerProfileScreen.PlayerTabs.CoachReport].SetActive(false);
				tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].SetActive (false);
				playerActions [PlayerActions.GetCoachReport].SetActive (true);
			}
			TranslateCoachReport ();
		}

		/// <summary>
		/// Fills the fixed labels of the report panels, the tab button and the request button.
		/// InitCoachReport calls it after it has decided visibility.
		/// </summary>
		private void TranslateCoachReport(){
			tabContent [PlayerTabs.CoachReport].transform.Find ("ReportInProgress/ReportPanel/Text").GetComponent<Text> ().text = Translation.GetText ("coach-report-in-progress");
			tabContent [PlayerTabs.CoachReport].transform.Find ("ReportInProgress/InProgressReport/title").GetComponent<Text> ().text = Translation.GetText ("coach-report-in-progress");
			tabContent [PlayerTabs.CoachReport].transform.Find ("ReportInProgress/InProgressReport/CompleteReportBtn/Text").GetComponent<Text> ().text = Translation.GetText ("complete-coach-report");

			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/ReportPanel/Text").GetComponent<Text> ().text = Translation.GetText ("coach-report-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/CoachingRatingPanel/title").GetComponent<Text> ().text = Translation.GetText ("coaching-facility-rating-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/ReportDatePanel/title").GetComponent<Text> ().text = Translation.GetText ("date-of-report-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/CurrentAbilityPanel/title").GetComponent<Text> ().text = Translation.GetText ("current-ability-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/CurrentOverall/title").GetComponent<Text> ().text = Translation.GetText ("current-overall-rating-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/PotentialAbilityPanel/title").GetComponent<Text> ().text = Translation.GetText ("potential-ability-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/PotentialAbilityPanel/title").GetComponent<Text> ().text = Translation.GetText ("potential-ability-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/PotentialOverall/title").GetComponent<Text> ().text = Translation.GetText ("potential-overall-rating-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/KeyPosition/title").GetComponent<Text> ().text = Translation.GetText ("key-position-title");
			tabContent [PlayerTabs.CoachReport].transform.Find ("Report/SecondaryPositions/title").GetComponent<Text> ().text = Translation.GetText ("secondary-position-title");

			tabContent [PlayerTabs.CoachReport].transform.Find ("SimilarPlayers/SimilarPlayersPanel/Text").GetComponent<Text> ().text = Translation.GetText ("similar-player-title");

			tabButtons [PlayerTabs.CoachReport].transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("coach-report-title");
			playerActions [PlayerActions.GetCoachReport].transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("get-coach-report");
		}

		/// <summary>
		/// Charges credits to finish an in-progress report early. The balance is checked locally
		/// first. The request carries the computed cost and the club data id of the first managed
		/// club, and CompleteCoachReportCallback handles the result.
		/// </summary>
		private void CompleteReport(int PlayerID){
			int completeReportCost = GetCompleteCoachReportCost();
			if (Game.instance.SMCredits >= completeReportCost) {
				UI.GetInstance().ShowGenericLoading();
				AjaxRequest ajax = new AjaxRequest();
				var data = new Dictionary<string, string>();
				data.Add("action", "sync");
				data.Add("productname", "completecoachreport");
				data.Add("credits", completeReportCost.ToString());
				data.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());
				ajax.Post(data, CompleteCoachReportCallback);
			} else {
				ShowNotEnoughCreditsModal();
			}
		}

		/// <summary>
		/// Runs when the request returns. It activates the report boost for playerID, redraws the
		/// tab and hides the loading overlay, then parses the JSON response.
		/// </summary>
		private void CompleteCoachReportCallback(WWW response){
			Game.instance.g_coachReports [playerID].ActivateReportBoost (playerID);
			DrawCoachreport ();
			UI.GetInstance().HideGenericLoading();
			JSONNode ajax = JSON.Parse(response.text);
			bool success = ajax["success"].AsBool;
			// On success the server's balance replaces the local credit count, a toast confirms, a
			// game message for the player is queued, the bottom bar refreshes and the current save
			// slot is written.
			if (success) {
				int newSmCreditBalance = ajax["balance"].AsInt;
				Game.instance.SaveSMCreditValue(newSmCreditBalance);
				Helpers.ShowToast(Translation.GetText("coach-report-instantly-completed-title"));
				int clubid = Game.GetCurrentUserClubID ();
				Messages.Add(22, new object[] { (byte)15, playerID });
				UI.GetInstance().updateBottomBar();
				Save.SaveData(Save.currentSlot, true);
			} else {
				Helpers.ShowToast(Translation.GetText("not-enough-credits"));
			}
		}

		/// <summary>
		/// The price is 200 spread over 30 days, charged in whole credits per remaining day. 200 /
		/// 30 is 6 by integer division, so 10 days left costs 60 and 30 days costs 180. Zero days
		/// left gives a cost of 0.
		/// </summary>
		private int GetCompleteCoachReportCost(){
			int completeReportCost = 200;
			int daysRemaining = GetDaysRemainingUntilCoachReportComplete();
			int workingOut = completeReportCost / 30;
			completeReportCost = workingOut * daysRemaining;

			return completeReportCost;
		}

		/// <summary>
		/// Turns rating, potential, position group and age in months into a credit price, floored
		/// to whole thousands with a minimum of 1000. Example: rating 75, group 2, age 300 months
		/// gives band 16, so 6 x 50 = 300; x 0.9 = 270; x (1 - 0.002 x 36) = 250.56; no late-age
		/// step before 336 months; floor 250; x 1000 = 250000.
		/// </summary>
		private int getPlayerCreditValue(int playerid){ 
			int rating = Player.GetRating(playerid); 
			int potential = (int)Player.GetPotential(playerid); 
			int potentialAge = Player.GetPotentialAge(playerid); 
			int ageInMonths = Player.GetAgeInMonths(playerid, Game.instance.CurrentDate); 
			int position = Player.GetPosition(playerid); 
			int positionBits = Player.GetPosition(playerid); 

			// A player below his potential and younger than his potential age is valued on a
			// raised rating. Under 22 years that is the average of the two; otherwise it is the
			// full potential.
			if (potential > rating && potentialAge * 12 > ageInMonths) {
				if (ageInMonths / 12 < 22) {
					// The sum is halved as an int before the float conversion. For example, rating
					// 70 and potential 81 give 151 / 2 = 75, so the rating used is 75.
					float averageRating = (float)((int)(potential + rating) / 2);
					rating = (int)System.Math.Ceiling((double)averageRating);
				} else {
					rating = potential;
				}
			}
			// The group starts at 2 and is overwritten by each mask that matches, tested in the
			// order below, so the last matching mask wins. Any player with the lowest bit set ends
			// in group 0. The group then indexes groupFactor and groupDeclinePerMonth.
			int positionGroup = 2;
			if((positionBits & 57344) > 0){
				positionGroup = 3;
			}
			if((positionBits & 7168) > 0){
				positionGroup = 3;
			}
			if((positionBits & 896) > 0){
				positionGroup = 2;
			}
			if((positionBits & 112) > 0){
				positionGroup = 2;
			}
			if((positionBits & 14) > 0){
				positionGroup = 1;
			}
			if((positionBits & 1) > 0){
				positionGroup = 0;
			}
				
			double creditValue;
			// Multipliers and monthly decline rates, indexed by position group 0 to 3.
			double[] groupFactor = new double[]{ 0.8, 0.9, 0.9, 1.1}; 
			double[] groupDeclinePerMonth = new double[]{ 0.001, 0.002, 0.002, 0.003}; 
			// Ordinary decline starts after 264 months of age, and each extra month removes the
			// group's rate from the multiplier.
			int declineStartMonths = 264; 
			// Six ratings have fixed base values; every other rating goes through the band formula
			// below.
			if (rating == 70) { 
				creditValue = 75.0;
			} else if (rating == 80) { 
				creditValue = 750.0;
			} else if (rating == 87) {
				creditValue = 5000.0;
			} else if (rating == 88) {
				creditValue = 7500.0;
			} else if (rating == 89) {
				creditValue = 10000.0;
			} else if (rating == 90) {
				creditValue = 15000.0;
			} else {
				// The band is rating minus 59, priced in steps. Above 30 it loses 30 and is
				// multiplied by 10000 (95 gives 60000, 91 gives 20000). Above 28 it loses 20,
				// times 1000. Above 20 it loses 20, times 500 (84 gives 2500). Above 10 it loses
				// 10, times 50. Otherwise times 5 (65 gives 30). Ratings of 59 or less give zero
				// or negative values.
				int ratingBand = rating - 59; 
				if (ratingBand > 34) { 
					ratingBand -= 30; 
					creditValue = (double)(ratingBand * 10000); 
				} else if (ratingBand > 30) { 
					ratingBand -= 30; 
					creditValue = (double)(ratingBand * 10000); 
				} else if (ratingBand > 28) { 
					ratingBand -= 20; 
					creditValue = (double)(ratingBand * 1000); 
				} else if (ratingBand > 20) { 
					ratingBand -= 20; 
					creditValue = (double)(ratingBand * 500); 
				} else if (ratingBand > 10) { 
					ratingBand -= 10; 
					creditValue = (double)(ratingBand * 50); 
				} else { 
					creditValue = (double)(ratingBand * 5); 
				} 
			} 
			creditValue *= groupFactor[positionGroup]; 
			// Ages up to 264 months are clamped to zero months past decline, so the age multiplier
			// stays 1.0.
			int monthsPastDecline = ageInMonths - declineStartMonths; 
			if (monthsPastDecline < 0) { 
				monthsPastDecline = 0; 
			} 
			creditValue *= 1.0 - groupDeclinePerMonth[positionGroup] * (double)monthsPastDecline; 
			// A second, steeper decline starts at 360 months for group 0 and at 336 for the other
			// groups.
			if (positionGroup == 0) {
				monthsPastDecline = ageInMonths - 360; 
			} else {
				monthsPastDecline = ageInMonths - 336; 
			}
			// For ratings up to 92, each full 24 months past that point divides the value by 1.5,
			// and the leftover months cost 1% each. Example: 372 months in group 1 is 36 past 336,
			// giving one division and then x 0.88 for 12 months. Exactly 48 months divides only
			// once, because the loop stops at 24 and the remainder is 0.
			if (rating <= 92 && monthsPastDecline > 0) { 
				int remainderMonths = monthsPastDecline % 24; 
				while (monthsPastDecline > 24) { 
					creditValue /= 1.5; 
					monthsPastDecline -= 24; 
				} 
				creditValue *= 1.0 - 0.01 * (double)remainderMonths; 
			} 
			// Fractions are dropped before scaling to thousands, and anything under 1000,
			// including zero or negative results, becomes 1000.
			creditValue = System.Math.Floor(creditValue); 
			creditValue *= 1000.0; 
			if (creditValue < 1000.0) { 
				creditValue = 1000.0; 
			} 
			return (int)creditValue; 
		} 

		/// <summary>
		/// Builds the paid-action buttons for the shown player from static state, so InitNavBar and
		/// InitScreens must have run. The heal, morale and fitness callbacks run it again to
		/// refresh button states. The heal cost is computed here and captured by the listener, so a
		/// click charges the cost from when the menu was last built. The last step passes the sign
		/// and cash buttons to contractScreen.
		/// </summary>
		public static void InitBonusActionsMenu(){
			int clubid = Game.GetCurrentUserClubID ();
			bonusTab = tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio").gameObject;
			bonusTab.transform.Find ("BioPanel/Text").GetComponent<Text> ().text = Translation.GetText ("player-bio");
			bonusActions = new Dictionary<BonusActions, GameObject> ();
			bonusActions.Add (BonusActions.SignPlayer, tabContent [PlayerTabs.Contract].transform.Find ("SignPlayer").gameObject);
			bonusActions.Add (BonusActions.CashInjection, tabContent [PlayerTabs.Contract].transform.Find ("CashInjection").gameObject);
			bonusActions.Add (BonusActions.HealPlayer, bonusTab.transform.Find ("BoostPanel/HealPlayer").gameObject);
			bonusActions.Add (BonusActions.BoostMoral, bonusTab.transform.Find ("BoostPanel/BoostMorale").gameObject);
			bonusActions.Add (BonusActions.BoostFitness, bonusTab.transform.Find ("BoostPanel/BoostFitness").gameObject);
			bonusTab.transform.Find ("BoostPanel/BoostFitness/Text").GetComponent<Text> ().text = Translation.GetText ("boost-fitness");
			bonusTab.transform.Find ("BoostPanel/BoostMorale/Text").GetComponent<Text> ().text = Translation.GetText ("Boost-Morale-Title");
			bonusTab.transform.Find ("BoostPanel/HealPlayer/Text").GetComponent<Text> ().text = Translation.GetText ("Heal-Player-Title");

			Button signPlayerBtn = bonusActions [BonusActions.SignPlayer].GetComponent<Button> ();
			signPlayerBtn.onClick.AddListener (() => {
				// Signs the player for the registered clubID, read when the button is clicked.
				Player.SignPlayer(playerID, clubID, false);
			});

			Button cashInjectionBtn = bonusActions [BonusActions.CashInjection].GetComponent<Button> ();
			bonusActions [BonusActions.CashInjection].transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("cash-injection");
			cashInjectionBtn.onClick.AddListener (() =>
				{
					// Opens the shop on its cash page and closes every open modal, since the
					// profile may itself be shown in a modal.
					UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN,ShopScreen.ScreenTypes.Cash);
					ModalController.Instance().CloseAllModals();
				}
			);

			Button healPlayerBtn = bonusActions [BonusActions.HealPlayer].GetComponent<Button> ();
			// Listeners are cleared first because this method runs again after each boost;
			// otherwise each click would open several confirmations.
			healPlayerBtn.onClick.RemoveAllListeners ();
			// The cost is 0 for a player who is not injured. For own uninjured players the heal
			// button is hidden further down.
			double cost = Player.IsInjured (playerID, Game.instance.CurrentDate) ? Player.getHealCost (playerID) : 0;
			healPlayerBtn.onClick.AddListener (() => {
				// While Game.ShowOffineText is set, each boost button shows a server error toast
				// instead of the confirm modal.
				if(!Game.ShowOffineText){
					ModalController.Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () => {
						ModalController.Instance().CloseModal();
						HealPlayer(cost);
					});	
				} else {
					Helpers.ShowToast (Translation.GetText ("error-server"));
				}
			});
			bonusActions [BonusActions.HealPlayer].transform.Find ("CreditsText").GetComponent<Text>().text = cost.ToString();

			Button boostFitnessBtn = bonusActions [BonusActions.BoostFitness].GetComponent<Button> ();
			boostFitnessBtn.onClick.RemoveAllListeners ();
			boostFitnessBtn.onClick.AddListener (() => {
				if(!Game.ShowOffineText){
					ModalController.Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () => {
						ModalController.Instance().CloseModal();
						BoostFitness();
					});	
				} else {
					Helpers.ShowToast (Translation.GetText ("error-server"));
				}
			});
			// Morale and fitness boosts have a fixed price of 25 credits, the same amount
			// BoostMoral and BoostFitness check and send.
			bonusActions [BonusActions.BoostFitness].transform.Find ("CreditsText").GetComponent<Text>().text = (25).ToString();

			Button boostMoralBtn = bonusActions [BonusActions.BoostMoral].GetComponent<Button> ();
			boostMoralBtn.onClick.RemoveAllListeners ();
			boostMoralBtn.onClick.AddListener (() => {
				if(!Game.ShowOffineText){
					ModalController.Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () => {
						ModalController.Instance().CloseModal();
						BoostMoral();
					});	
				} else {
					Helpers.ShowToast(Translation.GetText("error-server"));
				}
			});
			bonusActions [BonusActions.BoostMoral].transform.Find ("CreditsText").GetComponent<Text>().text = (25).ToString();

			// The sign price is the player's shop value converted to credits and formatted with
			// grouping separators; for example, 12500 shows as 12,500 under an English culture.
			bonusActions[BonusActions.SignPlayer].transform.Find ("CreditsText").GetComponent<Text> ().text = 
				string.Format("{0:#,###0}" ,Player.GetCreditPlayerValue(Player.GetValueForShop(playerID, Game.instance.CurrentDate)));
			
			// Lent out by the managed club: no boosts and no sign button. On mobile the fitness
			// bar is filled from the player's current fitness.
			if(isOutOnLoan && parentClubID == clubid){
				// on loan from us
				healPlayerBtn.gameObject.SetActive(false);
				boostFitnessBtn.gameObject.SetActive(false);
				boostMoralBtn.gameObject.SetActive(false);
				bonusActions[BonusActions.SignPlayer].SetActive(false);
				// fetch latest fitness values
				float playerFitness = Player.GetFitness (playerID, Game.instance.CurrentDate);
				if (!Game.isDesktop) {
					bonusTab.transform.Find ("Fitness/progbar").GetComponent<ProgressBar> ().maxAmount = 100f;
					bonusTab.transform.Find ("Fitness/progbar").GetComponent<ProgressBar> ().targetAmount = playerFitness;
					bonusTab.transform.Find ("Fitness/progbar/Image").GetComponent<Image> ().color = Game.instance.getColourForText (playerFitness / 10);
				}
			} else if(ownPlayer) {
				// For an own player the values come from the managed club's PlayerStatus entry,
				// which must exist for playerID.
				ManagedClub g_Club = Game.GetCurrentUserClub (Game.instance.g_currUser);
				PlayerStatusInfo status = g_Club.PlayerStatus [playerID];
				bonusActions[BonusActions.SignPlayer].SetActive(false);
				if(!Player.IsInjured(playerID, Game.instance.CurrentDate)){
					bonusActions[BonusActions.HealPlayer].SetActive(false);
				}

				// Fitness at 100 disables the fitness boost and stops its shine. The callback caps
				// fitness at 100, so another boost would add nothing.
				if(status.fitness == 100){
					// disable button
					boostFitnessBtn.interactable = false;
					boostFitnessBtn.transform.Find("ButtonShine").GetComponent<Image>().enabled = false;
					boostFitnessBtn.transform.Find("ButtonShine").GetComponent<Animator>().enabled = false;
				} else {
					boostFitnessBtn.transform.Find("ButtonShine").GetComponent<Image>().enabled = true;
					boostFitnessBtn.transform.Find("ButtonShine").GetComponent<Animator>().enabled = true;
				}

				// Morale of 9 or more disables the morale boost. The callback adds 2 and caps at
				// 10, so from 9 only one point could be gained.
				if(status.morale >= 9){
					// disable button
					boostMoralBtn.interactable = false;
					boostMoralBtn.transform.Find("ButtonShine").GetComponent<Image>().enabled = false;
					boostMoralBtn.transform.Find("ButtonShine").GetComponent<Animator>().enabled = false;
				} else {
					boostMoralBtn.transform.Find("ButtonShine").GetComponent<Image>().enabled = true;
					boostMoralBtn.transform.Find("ButtonShine").GetComponent<Animator>().enabled = true;
				}

				if(!Game.isDesktop){
					bonusTab.transform.Find ("Fitness/progbar").GetComponent<ProgressBar> ().maxAmount = 100f;
					bonusTab.transform.Find ("Fitness/progbar").GetComponent<ProgressBar> ().targetAmount = status.fitness;
					// The bar colour comes from fitness scaled to 0–10; for example, 75 becomes
					// 7.5.
					bonusTab.transform.Find ("Fitness/progbar/Image").GetComponent<Image> ().color = Game.instance.getColourForText (status.fitness / 10f);
				}
			} else {
				// Another club's player or a free agent: no boosts are shown.
				healPlayerBtn.gameObject.SetActive(false);
				boostMoralBtn.gameObject.SetActive(false);
				boostFitnessBtn.gameObject.SetActive(false);
				// The sign button stays visible for a player on loan elsewhere but cannot be
				// pressed.
				if(isOutOnLoan){
					signPlayerBtn.interactable = false;
				}

				float playerFitness = Player.GetFitness (playerID, Game.instance.CurrentDate);
				if (!Game.isDesktop) {
					bonusTab.transform.Find ("Fitness/progbar").GetComponent<ProgressBar> ().maxAmount = 100f;
					bonusTab.transform.Find ("Fitness/progbar").GetComponent<ProgressBar> ().targetAmount = playerFitness;
					bonusTab.transform.Find ("Fitness/progbar/Image").GetComponent<Image> ().color = Game.instance.getColourForText (playerFitness / 10);
				}
			}
			// The contract screen receives the same objects so it can show or hide them for its
			// own offer types.
			contractScreen.signPlayerBtn = bonusActions [BonusActions.SignPlayer];
			contractScreen.cashInjectionBtn = bonusActions [BonusActions.CashInjection];
		}

		/// <summary>
		/// Redraws everything for a player id. It refreshes playerID and clubID from the player's
		/// current club but reads ownPlayer, isOutOnLoan and loanClubID as the last
		/// InitPlayerProfileScreen left them. It fills the card, name, profile, scout report and
		/// contract content, sets the matching action buttons, and always ends on the Profile tab,
		/// whose SwitchTab also re-evaluates the bid buttons.
		/// </summary>
		public void ShowPlayer(int id) {
			playerID = id;
			clubID = Player.GetClubID (playerID);
			int managedClubId = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;
			if(clubID != 0){
				// Writes the computed wages to the Unity console for players who have a club.
				UnityEngine.MonoBehaviour.print ((object)Player.CalcWages (playerID, clubID, Game.instance.CurrentDate));
			}
			if(clubID == managedClubId){
				Player.GetFavouriteTeamMates (id);
			}
			bool isDvctestPlayer = PlayerData.GetPendingTransferExists(id);

			DrawPlayerCard (playerID);

			transform.Find("TopPanel/Player Name").GetComponent<Text>().text = Player.GetName(playerID, true);
			DrawProfileContent (playerID);
			DrawScoutReportContent (playerID);
			contractScreen.DrawContent (playerID);

			// Players borrowed by the managed club get no extra button pass. Own players get the
			// transfer and loan list toggles; everyone else gets the shortlist toggles.
			if (isOutOnLoan && loanClubID == managedClubId) {
				SwitchTab (PlayerTabs.Profile);
			} else if (ownPlayer) {
				ShowOwnPlayerActionTabs (playerID);
				SwitchTab (PlayerTabs.Profile);
			} else {
				ShowOtherPlayerActionTabs ();
				SwitchTab (PlayerTabs.Profile);
			}
		}

		/// <summary>
		/// Fills details, mini attributes and image on whichever card object was found during init;
		/// the parameter hides the static field of the same name.
		/// </summary>
		private void DrawPlayerCard(int playerID) {
			playerCard.GetComponent<PlayerCard> ().FillPlayerDetails (playerID, null);
			playerCard.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (playerID, false);
			playerCard.GetComponent<PlayerCard> ().GetPlayerImage (playerID);
		}

		/// <summary>
		/// Writes the bio, status and loan panels of the Profile content for a player id. Because
		/// it is static, it reads tabContent, bonusTab, clubID and the loan fields, so InitNavBar
		/// and InitBonusActionsMenu must have run. List changes and boost callbacks call it again
		/// to refresh the values shown.
		/// </summary>
		private static void DrawProfileContent(int playerID){
			// player bio
			tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio/Nationality/Text").GetComponent<Text> ().text = CountryData.GetNationality (PlayerData.GetCountryDataID (playerID));
			tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio/Nationality/Flag").GetComponent<Image> ().sprite = ImageController.GetCountryFlag (CountryData.GetCode (PlayerData.GetCountryDataID (playerID)));
			tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio/Foot/Text").GetComponent<Text> ().text = Helpers.GetPreferredFootString(PlayerData.GetFoot (playerID));
			// Foot values 0, 1 and 2 activate the right, left and both-feet icons; any other value
			// activates none.
			switch(PlayerData.GetFoot(playerID)){
			case 0:
				tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio/Foot/rightfoot").gameObject.SetActive (true);
				break;
			case 1:
				tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio/Foot/leftfoot").gameObject.SetActive (true);
				break;
			case 2:
				tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio/Foot/bothfeet").gameObject.SetActive (true);
				break;
			}
			// Wages are computed against the static clubID.
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/ContractBox/WageValue").GetComponent<Text>().text = Helpers.GetValueText (Player.GetWages(playerID, clubID), true);

			string cultureString = Helpers.GetLocale ();
			// Shows the time remaining and, on a second line, the expiry date as day, short month
			// and year in the culture named by Helpers.GetLocale.
			string days = Helpers.GetTimeRemaining (Game.instance.CurrentDate, Player.GetContractExpiryDate (playerID)) + "\n" + Player.GetContractExpiryDate(playerID).ToString("d MMM yyyy", CultureInfo.CreateSpecificCulture(cultureString));
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/ContractLength/ContractValue").GetComponent<Text>().text = days;
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/AgeBox/Value").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/AgeBox/Dob").GetComponent<Text>().text = Helpers.FormatShortDateForVersion(PlayerData.GetDateOfBirth(playerID));
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/Weight/Value").GetComponent<Text>().text = PlayerData.GetWeight(playerID).ToString () + " " + Translation.GetText("stat-kg");
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/Height/Value").GetComponent<Text>().text = PlayerData.GetHeight(playerID).ToString () + " " + Translation.GetText("stat-cm");
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/Morale/Value").GetComponent<Text>().text = Player.GetMoraleName(Player.GetMorale(playerID, Game.instance.CurrentDate));
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/Morale/Image").GetComponent<Image>().sprite = UI.GetInstance().GetMoralSprite(Player.GetMorale(playerID, Game.instance.CurrentDate));
			tabContent[PlayerTabs.Profile].transform.Find("PlayerBio/Fitness/Value").GetComponent<Text>().text = Player.GetFitness(playerID, Game.instance.CurrentDate).ToString () + "%";

			bonusTab.transform.Find ("Nationality/title").GetComponent<Text>().text = Translation.GetText ("nationality");
			bonusTab.transform.Find ("Foot/title").GetComponent<Text> ().text = Translation.GetText ("Squad-Foot");
			bonusTab.transform.Find ("AgeBox/title").GetComponent<Text> ().text = Translation.GetText ("Squad-Age");
			bonusTab.transform.Find ("Height/title").GetComponent<Text> ().text = Translation.GetText ("player-height");
			bonusTab.transform.Find ("Weight/title").GetComponent<Text> ().text = Translation.GetText ("player-weight");
			bonusTab.transform.Find ("Fitness/title").GetComponent<Text> ().text = Translation.GetText ("training-type-fitness");
			bonusTab.transform.Find ("Morale/title").GetComponent<Text> ().text = Translation.GetText ("Squad-Morale");
			bonusTab.transform.Find ("ContractBox/wagestitle").GetComponent<Text> ().text = Translation.GetText ("wages");
			bonusTab.transform.Find ("ContractLength/contracttitle").GetComponent<Text> ().text = Translation.GetText ("contract-expiry");

			bonusTab.transform.Find ("FormBox/title").GetComponent<Text>().text = Translation.GetText ("Squad-Form");


			// player status
			tabContent[PlayerTabs.Profile].transform.Find("PlayerStatus/StatusPanel/Text").GetComponent<Text>().text = Translation.GetText ("player-status");

			GameObject formBox = tabContent [PlayerTabs.Profile].transform.Find ("PlayerBio/FormBox").gameObject;

			// Each form entry fills a text named rating1, rating2 and so on. A zero shows "-" but
			// is still coloured. The form list must not be longer than the number of rating texts,
			// or Find returns null and the next call throws.
			List<byte> form = Player.GetPlayerForm (playerID);
			for (int i = 0; i < form.Count; i++) {
				formBox.transform.Find ("rating" + (i + 1)).GetComponent<Text> ().text = form [i] > 0 ? form [i].ToString () : "-";
				formBox.transform.Find ("rating" + (i + 1)).GetComponent<Text> ().color = Game.instance.getColourForText (form [i]);
			}

			tabContent[PlayerTabs.Profile].transform.Find("Position/Value").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
			// Injuries ending more than 10 days from now show weeks rounded up; shorter ones show
			// days rounded up. For example, 17 days shows 3 weeks and 8.2 days shows 9 days.
			if(Player.IsInjured(playerID, Game.instance.CurrentDate)){
				DateTime injuryEndDate = Player.getInjuryReturnDate(playerID);
				TimeSpan diff = injuryEndDate - Game.instance.CurrentDate;
				if(diff.TotalDays > 10){
					tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/numberofweeks").GetComponent<Text> ().text = (Math.Ceiling(diff.TotalDays/7)).ToString() + " " + Translation.GetText("weeks");
				} else {
					string dtext = Translation.TemplateReplace(Translation.GetText ("number-of-days"),
						new Dictionary<string, string>{
							{ "number", Math.Ceiling(diff.TotalDays).ToString()}
						});
					tabContent [PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/numberofweeks").GetComponent<Text> ().text = dtext;
				}
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/returndate").GetComponent<Text> ().text = injuryEndDate.ToString("dd/MM/yyyy");
				tabContent [PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/InjuryName").GetComponent<Text> ().text = Player.getInjuryName (playerID);
			} else {
				tabContent [PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/returndate").GetComponent<Text> ().text = string.Empty;
				tabContent [PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/InjuryName").GetComponent<Text> ().text = string.Empty;
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/numberofweeks").GetComponent<Text> ().text = Translation.GetText ("None");
			}

			// Suspension is checked against the competition of the club's next fixture; with no
			// fixture, both ids stay -1.
			int competitionType = -1;
			int competitionId = -1;
			NextFixtureInfo nextFixtureInfo = Game.instance.GetNextFixture (clubID);
			if (nextFixtureInfo != null) {
				competitionType = (int)nextFixtureInfo.fixture.competitiontype;
				competitionId = nextFixtureInfo.fixture.competitionid;
			}

			if(Player.IsSuspended(playerID, Player.GetAssociationID (playerID), competitionType, competitionId)){
				int numGames = Player.getSuspendedNumGames (playerID, Player.GetAssociationID (playerID), competitionType, competitionId);
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Suspension/Suspension/numberofweeks").GetComponent<Text> ().text = numGames.ToString() + " " + Translation.GetText("games");
			} else {
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Suspension/Suspension/numberofweeks").GetComponent<Text> ().text = Translation.GetText ("None");
			}

			// Only one status label is shown, in this priority: transfer listed, loan listed,
			// transfer banned, out on loan, transfer pending, otherwise not listed.
			if(Transfers.IsOnTransferList(playerID)){
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Transferlisted/Transferlisted/text").GetComponent<Text> ().text = Translation.GetText ("transfer-listed");
			} else if(Transfers.IsOnLoanList(playerID)){
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Transferlisted/Transferlisted/text").GetComponent<Text> ().text = Translation.GetText ("loan-listed");
			} else if(Transfers.playerIsTransferBanned(playerID)){
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Transferlisted/Transferlisted/text").GetComponent<Text> ().text = Translation.GetText ("transfer-banned");
			} else if(isOutOnLoan){
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Transferlisted/Transferlisted/text").GetComponent<Text> ().text = Translation.GetText ("loan");
			} else if (Transfers.getPendingTransfer (playerID, Game.instance.CurrentDate) != null) {
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Transferlisted/Transferlisted/text").GetComponent<Text> ().text = Translation.GetText ("transfer-pending");
			} else {
				tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Transferlisted/Transferlisted/text").GetComponent<Text> ().text = Translation.GetText ("not-listed");
			}

			// A player with no club has no contract, so the wage and expiry boxes are hidden.
			if (Player.GetClubID (playerID) == 0) {
				bonusTab.transform.Find ("ContractBox").gameObject.SetActive (false);
				bonusTab.transform.Find ("ContractLength").gameObject.SetActive (false);
			}

			// The loan panel shows the lending club's name, the loan end date and its logo. The
			// logo loads in a coroutine started on the Game instance and needs a g_ClubData entry
			// for parentClubID.
			if(isOutOnLoan){
				GameObject loanPanel =  tabContent[PlayerTabs.Profile].transform.Find ("LoanPanel").gameObject;
				loanPanel.SetActive(true);
				loanPanel.transform.Find("LoanClub").GetComponent<Text>().text = Club.GetName(parentClubID);
				loanPanel.transform.Find("Date").GetComponent<Text>().text = loanEndDate.ToString("dd/MM/yyyy");
				string fileName = Game.instance.g_ClubData[parentClubID].LogoFilename;
				Game.instance.StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(fileName), fileName, loanPanel.transform.Find("TeamImage").GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://img.example/images/logos/clubs/"));
			}
		}

		/// <summary>
		/// Places markers on the profile pitch for each of the 11 slots of formation 20 that the
		/// player's position bits can cover. A slot with best distance 0 gets the default marker,
		/// one under 15 gets a marker recoloured from its hex string, and others get none. Markers
		/// are cloned from posHelper and named Pos plus the slot index.
		/// </summary>
		private void DrawPitchPositions(){
			int defaultFormationIndex = 20;
			GameObject formationPitch = tabContent[PlayerTabs.Profile].transform.Find("Position/Pitch").gameObject;
			GameObject locationMarker = formationPitch.transform.Find("posHelper").gameObject;
			FormationPosData[] formationData = FormationData.g_formations[defaultFormationIndex];
			int playerPosition = Player.GetPosition (playerID);

			int x_max = 7;
			int y_max = 9;

			Vector2 pitchDimensions = formationPitch.GetComponent<RectTransform> ().sizeDelta;
			// The pitch is split into a 7 by 9 grid, and the offsets are half a cell, so a cell's
			// centre lies at offset x (2 x index + 1). With a pitch 350 wide, xOffset is 25 and
			// column 3 centres at 175.
			float xOffset = pitchDimensions.x / x_max / 2;
			float yOffset = pitchDimensions.y / y_max / 2;

			for (int i = 0; i < 11; i++) {
				int x_pos = formationData [i].pos [0];
				int y_pos = formationData [i].pos [1];
				int low_dist_pos = 100;
				int bit = 1;

				FormationPosData posData = FormationData.g_formations [defaultFormationIndex] [i];
				// Only slots whose grid cell shares a bit with the player's position are
				// considered.
				if ((playerPosition & FormationData.g_black_gridpos [y_pos, x_pos]) != 0) {
					// Walks the 16 position bits, starting at the lowest and shifting left each
					// pass, and keeps the smallest distance for any bit the player has. The
					// distance stays 100 when none match, which places no marker.
					for (int multiPosNumber = 0; multiPosNumber < 16; multiPosNumber++) {
						if (multiPosNumber > 0)
							bit <<= 1;
						if ((playerPosition & bit) != 0) {
							int low_dist = FormationData.Grid_outtapos_multi[multiPosNumber, y_pos, x_pos];
							if (low_dist < low_dist_pos)
								low_dist_pos = low_dist;
						}
					}

					// The column is mirrored, so pitch columns run in the opposite direction to
					// the formation data.
					int reverseX = SwitchPosXFormationData (posData.pos [0]);
					if (low_dist_pos == 0) {
						GameObject newmarker = (GameObject)UnityEngine.Object.Instantiate(locationMarker);
						newmarker.transform.SetParent(formationPitch.transform);
						newmarker.transform.localScale = locationMarker.transform.localScale;
						newmarker.transform.name = "Pos" + i;
						newmarker.SetActive(true);
						newmarker.GetComponent<RectTransform>().anchoredPosition = new Vector2(xOffset * 2 * reverseX + xOffset, yOffset * 2 * posData.pos[1] + yOffset);
					} else if (low_dist_pos < 15) {
						GameObject newmarker = (GameObject)UnityEngine.Object.Instantiate(locationMarker);
						newmarker.transform.SetParent(formationPitch.transform);
						newmarker.transform.localScale = locationMarker.transform.localScale;
						newmarker.transform.name = "Pos" + i;
						newmarker.SetActive(true);
						newmarker.GetComponent<Image>().color = Helpers.HexToColour("FF6200FF");
						newmarker.GetComponent<RectTransform>().anchoredPosition = new Vector2(xOffset * 2 * reverseX + xOffset, yOffset * 2 * posData.pos[1] + yOffset);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors a column across the 7 columns, so 6 becomes 0 and 0 becomes 6 (the same as 6 -
		/// x). Values outside 0–6 map to 0.
		/// </summary>
		private int SwitchPosXFormationData(int posX){
			switch (posX) {
			case 6:
				return 0;
			case 5:
				return 1;
			case 4:
				return 2;
			case 3:
				return 3;
			case 2:
				return 4;
			case 1:
				return 5;
			case 0:
				return 6;
			default:
				return 0;
			}
		}

		// statsScreen
		private void DrawStatsContent(int playerID){
			// Entry 0 of the list feeds the current-season summary. With an empty list, every
			// summary value shows the not-applicable text and the red card value and icon are
			// hidden; the whole list then becomes table rows.
			List<PlayerStats> playerAndCareerStats = Player.GetStats(playerID);
			bool statsExist = playerAndCareerStats.Count > 0;
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/Assists/Value").GetComponent<Text>().text = statsExist ? playerAndCareerStats[0].Ass.ToString() : Translation.GetText ("not-applicable");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/Goals/Value").GetComponent<Text>().text = statsExist ? playerAndCareerStats[0].GS.ToString() : Translation.GetText ("not-applicable");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/Apps/Value").GetComponent<Text>().text = statsExist ? playerAndCareerStats[0].App.ToString() + " (" + playerAndCareerStats[0].SubApp.ToString() + ")" : Translation.GetText ("not-applicable");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/Cards/yellowVal").GetComponent<Text>().text = statsExist ? playerAndCareerStats[0].YC.ToString() : Translation.GetText ("not-applicable");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/Cards/redVal").GetComponent<Text>().text = statsExist ? playerAndCareerStats[0].RC.ToString() : Translation.GetText ("not-applicable");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/AvgRating/Value").GetComponent<Text>().text = statsExist ? playerAndCareerStats[0].AvP.ToString("N2") : Translation.GetText ("not-applicable");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/MOTM/Value").GetComponent<Text>().text = statsExist ? playerAndCareerStats[0].MoM.ToString() : Translation.GetText ("not-applicable");

			if (!statsExist) {
				tabContent [PlayerTabs.Stats].transform.Find ("CurrentSeasonsStats/Cards/redVal").gameObject.SetActive (false);
				tabContent [PlayerTabs.Stats].transform.Find ("CurrentSeasonsStats/Cards/red").gameObject.SetActive (false);
			}

			tabContent [PlayerTabs.Stats].transform.Find ("CurrentSeasonsStats/Goals/Panel/title").GetComponentInChildren<Text> ().text = Translation.GetText ("playerinfo-goal");
			tabContent [PlayerTabs.Stats].transform.Find ("CurrentSeasonsStats/Assists/Panel/title").GetComponentInChildren<Text> ().text = Translation.GetText ("playerinfo-assist");
			tabContent [PlayerTabs.Stats].transform.Find ("CurrentSeasonsStats/Apps/Panel/title").GetComponentInChildren<Text> ().text = Translation.GetText ("appearance");
			tabContent [PlayerTabs.Stats].transform.Find ("CurrentSeasonsStats/Cards/Panel/title").GetComponentInChildren<Text> ().text = Translation.GetText ("cards");

			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/Goals/Panel/title").GetComponentInChildren<Text>().text = Translation.GetText("playerinfo-goal");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/AvgRating/Panel/title").GetComponentInChildren<Text>().text = Translation.GetText("Squad-AvgPerformance");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/MOTM/Panel/title").GetComponentInChildren<Text>().text = Translation.GetText("playerinfo-manofmatch");
			tabContent[PlayerTabs.Stats].transform.Find("CurrentSeasonsStats/Current Season Overview/Panel/title").GetComponentInChildren<Text>().text = Translation.GetText("current-season-overview");

			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/Season").GetComponentInChildren<Text>().text = Translation.GetText("gn-Season");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/Club").GetComponentInChildren<Text>().text = Translation.GetText("club");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/Comp").GetComponentInChildren<Text>().text = Translation.GetText("player-fee");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/App").GetComponentInChildren<Text>().text = Translation.GetText("Squad-Apps");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/GS").GetComponentInChildren<Text>().text = Translation.GetText("Squad-GoalsScored");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/Ass").GetComponentInChildren<Text>().text = Translation.GetText("player-assists");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/MoM").GetComponentInChildren<Text>().text = Translation.GetText("MoM");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/Ass").GetComponentInChildren<Text>().text = Translation.GetText("player-assists");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/AvP").GetComponentInChildren<Text>().text = Translation.GetText("Squad-AvgPerformance");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/Ass").GetComponentInChildren<Text>().text = Translation.GetText("player-assists");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/YC").GetComponentInChildren<Text>().text = Translation.GetText("player-yellow-cards");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/RC").GetComponentInChildren<Text>().text = Translation.GetText("player-red-cards");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/OG").GetComponentInChildren<Text>().text = Translation.GetText("player-own-goals");
			tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/PlayerGeneralHeaders/CS").GetComponentInChildren<Text>().text = Translation.GetText("player-clean-sheets");

			GameObject playerStatsPanel = tabContent[PlayerTabs.Stats].transform.Find("StatsContainer/ScrollView/PlayerStatsPanel").gameObject;
			GameObject helper = playerStatsPanel.transform.Find("PlayerRow").gameObject;

			List<Transfer> transfers = Transfers.getPlayerTransfers(playerID);

			// Removes every row except the first child, the PlayerRow template. Destroy completes
			// at the end of the frame, so childCount is read once before the loop.
			int items = playerStatsPanel.transform.childCount;
			for (int i = 1; i < items; i++) {
				GameObject obj = playerStatsPanel.transform.GetChild(i).gameObject;
				GameObject.Destroy(obj);
			}


			// Rows are built from the last list entry to the first.
			for (int i = playerAndCareerStats.Count - 1; i >= 0; i--) {
				short clubid = Player.GetClubID (playerID);
				int associationId = Club.GetAssociationID (clubid);
				string startSeason = Association.GetCurrentSeasonID (associationId);
				// The club's current season start is rounded down by the Floor helper with a
				// 30-day span and moved to the first of its month. Transfers into the row's club
				// on or after that date provide the fee shown.
				DateTime associationStart = Association.GetSeasonStartDate (associationId, startSeason).Floor (new TimeSpan (30, 0, 0, 0));
				DateTime startDate = new DateTime (associationStart.Year, associationStart.Month, 1);
				PlayerStats stat = playerAndCareerStats [i];

				List<Transfer> t = transfers.Where (x => x.ClubIDNew == stat.ClubID && x.Date >= startDate).ToList ();

				GameObject entry = (GameObject)GameObject.Instantiate(helper);
				entry.transform.SetParent(playerStatsPanel.transform);
        		entry.transform.localScale = helper.transform.localScale;
        		entry.SetActive(true);

        		entry.transform.name = "Stat" + i;

        		entry.transform.Find("PlayerContent/Season").GetComponent<Text>().text = Game.instance.g_season.SeasonID;
        		entry.transform.Find("PlayerContent/Club").GetComponent<Text>().text = Club.GetName(stat.ClubID);
				// stat is declared inside the loop, so each row's club button opens that row's
				// club.
				entry.transform.Find("PlayerContent/Club").GetComponent<Button>().onClick.AddListener(delegate {
					UI.GetInstance().DrawClubScreen(stat.ClubID);
					ModalController.Instance().CloseAllModals();
				});
				// Fee cell: amounts -1 and -2 show the loan text, -3 youth, -4 Retired, and any
				// other amount is formatted as money. With no matching transfer the cell is left
				// empty.
				if (t != null && t.Count > 0) {
					if (t [0].Amount == -1) {
						entry.transform.Find ("PlayerContent/Fee").GetComponent<Text> ().text = Translation.GetText ("loan");
					} else if (t [0].Amount == -2) {
						entry.transform.Find ("PlayerContent/Fee").GetComponent<Text> ().text = Translation.GetText ("loan");
					} else if (t [0].Amount == -3) {
						entry.transform.Find ("PlayerContent/Fee").GetComponent<Text> ().text = Translation.GetText ("youth");
					} else if (t [0].Amount == -4) {
						entry.transform.Find ("PlayerContent/Fee").GetComponent<Text> ().text = "Retired";
					} else {
						entry.transform.Find ("PlayerContent/Fee").GetComponent<Text> ().text = Helpers.GetValueText (t [0].Amount, true);
					}
				} else {
						entry.transform.Find ("PlayerContent/Fee").GetComponent<Text> ().text = string.Empty;
				}
				entry.transform.Find("PlayerContent/App").GetComponent<Text>().text = stat.App.ToString() + " (" + stat.SubApp.ToString()+ ")";
				entry.transform.Find("PlayerContent/GS").GetComponent<Text>().text = stat.GS.ToString();
				entry.transform.Find("PlayerContent/Ass").GetComponent<Text>().text = stat.Ass.ToString();
				entry.transform.Find("PlayerContent/MoM").GetComponent<Text>().text = stat.MoM.ToString();
				entry.transform.Find("PlayerContent/AvP").GetComponent<Text>().text = stat.AvP.ToString("N2");
				entry.transform.Find("PlayerContent/YC").GetComponent<Text>().text = stat.YC.ToString();
				entry.transform.Find("PlayerContent/RC").GetComponent<Text>().text = stat.RC.ToString();
				entry.transform.Find ("PlayerContent/OG").GetComponent<Text> ().text = stat.OG.ToString();
				entry.transform.Find ("PlayerContent/CS").GetComponent<Text> ().text = stat.CS.ToString();
			}
		}

		/// <summary>
		/// Builds name/value pairs for technical, physical and mental attributes in the display
		/// order for keepers or outfield players, skipping any attribute whose display value is 0,
		/// then redraws the three grids in the Awards content.
		/// </summary>
		private void DrawAttributesContent(int playerID) {

			PlayerAttributes attributes = Attributes.GetAttributesForDisplay (playerID);

			int[] orderedTechnicalAttributeEnumIds = null;
			int[] orderedPhysicalAttributeEnumIds = null;
			int[] orderedMentalAttributeEnumIds = null;

			Dictionary<int, KeyValuePair<string, int>> technicalAttributes = new Dictionary<int, KeyValuePair<string, int>>();
			Dictionary<int, KeyValuePair<string, int>> physicalAttributes = new Dictionary<int, KeyValuePair<string, int>>();
			Dictionary<int, KeyValuePair<string, int>> mentalAttributes = new Dictionary<int, KeyValuePair<string, int>>();

			orderedTechnicalAttributeEnumIds = AttributesFunctions.GetTechnicalAttributesDisplayOrder(attributes.isKeeper);
			orderedPhysicalAttributeEnumIds = AttributesFunctions.GetPhysicalAttributesDisplayOrder(attributes.isKeeper);
			orderedMentalAttributeEnumIds = AttributesFunctions.GetMentalAttributesDisplayOrder(attributes.isKeeper);

			foreach(int attributeEnumId in orderedTechnicalAttributeEnumIds) {
				if(attributes.attrsDisplay[attributeEnumId] != 0) {
					technicalAttributes.Add(attributeEnumId, new KeyValuePair<string, int>(
						Attributes.attributeIdToFullName(attributeEnumId, attributes.isKeeper), attributes.attrsDisplay[attributeEnumId]
					));
				}
			}
			foreach(int attributeEnumId in orderedPhysicalAttributeEnumIds) {
				if(attributes.attrsDisplay[attributeEnumId] != 0) {
					physicalAttributes.Add(attributeEnumId, new KeyValuePair<string, int>(
						Attributes.attributeIdToFullName(attributeEnumId, attributes.isKeeper), attributes.attrsDisplay[attributeEnumId]
					));
				}
			}
			foreach(int attributeEnumId in orderedMentalAttributeEnumIds) {
				if(attributes.attrsDisplay[attributeEnumId] != 0) {
					mentalAttributes.Add(attributeEnumId, new KeyValuePair<string, int>(
						Attributes.attributeIdToFullName(attributeEnumId, attributes.isKeeper), attributes.attrsDisplay[attributeEnumId]
					));
				}
			}


			// draw technical attributes
			GameObject attributeHelper = tabContent[PlayerTabs.Awards].transform.Find("Technical/AttributeGrid").gameObject;
			GameObject technialAttributesPanel = attributeHelper.transform.Find("Attributepanel").gameObject;
			drawAttributeRows (technialAttributesPanel, attributeHelper, technicalAttributes);

			// draw mental attributes
			GameObject mentalhelper = tabContent[PlayerTabs.Awards].transform.Find("mental/attributegridmental").gameObject;
			GameObject mentalAttrPanel = mentalhelper.transform.Find("Panel").gameObject;
			drawAttributeRows (mentalAttrPanel, mentalhelper, mentalAttributes);

			// draw physical attributes
			GameObject physicalhelper = tabContent[PlayerTabs.Awards].transform.Find("physical/attributegridphysical").gameObject;
			GameObject phyicalAttrPanel = physicalhelper.transform.Find("Panel").gameObject;

			drawAttributeRows (phyicalAttrPanel, physicalhelper, physicalAttributes);


			tabContent[PlayerTabs.Awards].transform.Find("Technical/Panel/title").GetComponent<Text>().text = Translation.GetText("attr-type-technical");

			tabContent[PlayerTabs.Awards].transform.Find("mental/Panel/title").GetComponent<Text>().text = Translation.GetText("attr-type-mental");

			tabContent[PlayerTabs.Awards].transform.Find("physical/Panel/title").GetComponent<Text>().text = Translation.GetText("attr-type-physical");
		}

		/// <summary>
		/// Clears every child of the grid except the first, then clones the first argument, the row
		/// template, once per pair, parented to the grid.
		/// </summary>
		private void drawAttributeRows(GameObject helper, GameObject parent, Dictionary<int, KeyValuePair<string, int>> data){
			int items = parent.transform.childCount;
			for (int i = 1; i < items; i++) {
				GameObject obj = parent.transform.GetChild (i).gameObject;
				GameObject.Destroy (obj);
			}

			foreach(KeyValuePair<string, int> kvp in data.Values){
				GameObject attributeEntry = (GameObject)GameObject.Instantiate (helper);
				attributeEntry.transform.SetParent (parent.transform);
				attributeEntry.transform.localScale = helper.transform.localScale;
				attributeEntry.SetActive (true);

				// Zeros were filtered out earlier, so only negative values reach the
				// hidden-attribute string; the colour is still taken from the raw value.
				string attributevalue = kvp.Value > 0 ? kvp.Value.ToString () : AttributesFunctions.GetHiddenAttributeDisplayString ();
				attributeEntry.transform.Find ("Text").GetComponent<Text> ().text = kvp.Key;
				attributeEntry.transform.Find ("Image/Text").GetComponent<Text> ().text = attributevalue;
				attributeEntry.transform.Find ("Image").GetComponent<Image> ().color = Attributes.getAttributeValueColour(kvp.Value);
			}
		}

		// ScoutReport
		private void DrawScoutReportContent(int playerId){
			// Shows a finished scout report when the player is in g_PlayersScouted and a report is
			// found, or a countdown with an instant-finish button when a search is running. If
			// neither applies, the holder keeps its previous state.
			GameObject scoutReportHolder = transform.Find ("BottomPanel/Container/ProfileContent/PlayerScoutReport").gameObject;
			scoutReportHolder.transform.Find ("TopPanel/Text").GetComponent<Text> ().text = Translation.GetText ("scout-report");

			ScoutSearchPlayer scoutedReport;
			if (Game.instance.g_PlayersScouted.ContainsKey (playerId)) {
				scoutedReport = Scouting.FindPlayerReportWithinScoutReports (playerId);
				if (scoutedReport != null) {
					string report = ScoutScreen.GetPlayerScoutResultString (scoutedReport);
					scoutReportHolder.transform.Find ("TopPanel/Text").GetComponent<Text> ().text = Translation.GetText ("scout-report");
					scoutReportHolder.transform.Find ("ReportText").GetComponent<Text> ().text = report;
					scoutReportHolder.transform.Find ("ReportText").gameObject.SetActive (true);
					scoutReportHolder.transform.Find ("InProgress").gameObject.SetActive (false);
					scoutReportHolder.SetActive (true);
				}
			} else {
				// Days left are the assignment duration minus the days since the search began; for
				// example, a 14-day assignment started 5 days ago shows 9 days.
				int idx = Scouting.IsPlayerBeingScouted (playerId);
				if (idx > -1) {
					ScoutSearch search = Game.instance.g_ScoutingSearch [idx];
					Scout scout = Game.instance.g_Scouts [search.staffid];
					int scoutDuration = scout.GetAssignmentDuration ((ScoutAssignmentTypes)search.type);
					int scoutReportIn = scoutDuration - ((Game.instance.CurrentDate - search.datestart).Days);
					string days = Translation.GetText ("number-of-days").Replace ("{number}", scoutReportIn.ToString ());
					scoutReportHolder.transform.Find ("InProgress/Duration").GetComponent<Text> ().text = Translation.GetText ("scout-report-in-progress") + " - " + days;
					scoutReportHolder.transform.Find ("InProgress/InstantScout/Text").GetComponent<Text> ().text = Translation.GetText("finish");
					scoutReportHolder.transform.Find ("InProgress/InstantScout/CreditsText").GetComponent<Text> ().text = Scouting.GetInstantReportCost().ToString();
					// The listener captures idx and reads the search at that index again when
					// clicked.
					scoutReportHolder.transform.Find ("InProgress/InstantScout").GetComponent<Button> ().onClick.AddListener (() => {
						Scouting.BuyFinishReport (Game.instance.g_ScoutingSearch [idx].searchid, playerId);
					});
					scoutReportHolder.transform.Find ("ReportText").gameObject.SetActive (false);
					scoutReportHolder.transform.Find ("InProgress").gameObject.SetActive (true);
					scoutReportHolder.SetActive (true);
				}
			}

			// Hides any scoutScreen object found in the scene unless the scouts screen is the
			// current screen.
			if (GameObject.Find ("scoutScreen") && UI.GetInstance().g_currentscreen != (int)Constants.Screens.SCOUTS_SCREEN) {
				GameObject.Find ("scoutScreen").SetActive (false);
			}
		}

		/// <summary>
		/// Hides both transfer-list and both loan-list buttons.
		/// </summary>
		private void showLoanedPlayerActionTabs(int playerID){
			playerActions [PlayerProfileScreen.PlayerActions.AddToTransferList].gameObject.SetActive (false);
			playerActions [PlayerProfileScreen.PlayerActions.RemoveFromTransferList].gameObject.SetActive (false);
			playerActions [PlayerProfileScreen.PlayerActions.AddToLoanList].gameObject.SetActive (false);
			playerActions [PlayerProfileScreen.PlayerActions.RemoveFromLoanList].gameObject.SetActive (false);
		}

		/// <summary>
		/// For an own player the transfer toggle shows add or remove depending on the current
		/// listing; a ban or a pending transfer hides both. The loan toggle follows the same
		/// pattern, but only a pending transfer hides it.
		/// </summary>
		private void ShowOwnPlayerActionTabs(int playerID){
			if (!Transfers.playerIsTransferBanned (playerID) && Transfers.getPendingTransfer (playerID, Game.instance.CurrentDate) == null) {
				if (Transfers.IsOnTransferList (playerID)) {
					playerActions [PlayerProfileScreen.PlayerActions.AddToTransferList].gameObject.SetActive (false);
					playerActions [PlayerProfileScreen.PlayerActions.RemoveFromTransferList].gameObject.SetActive (true);
				} else {
					playerActions [PlayerProfileScreen.PlayerActions.RemoveFromTransferList].gameObject.SetActive (false);
					playerActions [PlayerProfileScreen.PlayerActions.AddToTransferList].gameObject.SetActive (true);
				}
			} else {
				playerActions [PlayerProfileScreen.PlayerActions.RemoveFromTransferList].gameObject.SetActive (false);
				playerActions [PlayerProfileScreen.PlayerActions.AddToTransferList].gameObject.SetActive (false);
			}
			if (Transfers.getPendingTransfer (playerID, Game.instance.CurrentDate) == null) {
				if (Transfers.IsOnLoanList (playerID)) {
					playerActions [PlayerProfileScreen.PlayerActions.AddToLoanList].gameObject.SetActive (false);
					playerActions [PlayerProfileScreen.PlayerActions.RemoveFromLoanList].gameObject.SetActive (true);
				} else {
					playerActions [PlayerProfileScreen.PlayerActions.AddToLoanList].gameObject.SetActive (true);
					playerActions [PlayerProfileScreen.PlayerActions.RemoveFromLoanList].gameObject.SetActive (false);
				}
			} else {
				playerActions [PlayerProfileScreen.PlayerActions.AddToLoanList].gameObject.SetActive (false);
				playerActions [PlayerProfileScreen.PlayerActions.RemoveFromLoanList].gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// For a player not owned, shows add or remove shortlist depending on current membership,
		/// unless he is lent out by the managed club.
		/// </summary>
		public void ShowOtherPlayerActionTabs(){
			int clubid = Game.GetCurrentUserClubID ();
			if (!isOutOnLoan || parentClubID != clubid) {
				if (Player.IsOnShortList (playerID)) {
					playerActions [PlayerProfileScreen.PlayerActions.AddToShortlist].SetActive (false);
					playerActions [PlayerProfileScreen.PlayerActions.RemoveFromShortlist].SetActive (true);
				} else {
					playerActions [PlayerProfileScreen.PlayerActions.AddToShortlist].SetActive (true);
					playerActions [PlayerProfileScreen.PlayerActions.RemoveFromShortlist].SetActive (false);
				}
			}
		}

		/// <summary>
		/// Re-evaluates bid and contract buttons from current transfer data. SwitchTab calls it
		/// after every switch, so the buttons follow bids made or withdrawn on the Contract tab.
		/// </summary>
		public void RefreshActionTabButtons(){
			if (ownPlayer) {
				// own player
				int idIndex = Transfers.getUnprocessedBidIndex (playerID, Game.instance.ManagedClub [Game.instance.g_currUser].ClubID);
				// For an own player, a managed-club bid of -5 keeps WithdrawContract showing. A
				// different bid amount changes neither button; no bid brings OfferNewContract back
				// unless the player is out on loan.
				if (idIndex != -1) {
					TransferBid bid = Transfers.GetInstance().transferBids [idIndex];
					if (bid.amount == -5) {
						playerActions [PlayerActions.OfferNewContract].SetActive (false);
						playerActions [PlayerActions.WithdrawContract].SetActive (true);
					}
				} else {
					if (!isOutOnLoan) {
						playerActions [PlayerActions.OfferNewContract].SetActive (true);
					}
					playerActions [PlayerActions.WithdrawContract].SetActive (false);
				}
			} else {
				// not our player
				if(!isOutOnLoan){
					// For other players not on loan, a transfer bid requires no bid or loan bid
					// from the managed club, no ban and no pending transfer. WithdrawBid needs a
					// bid and a player with a club.
					int managedClubID = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;
					bool hasBidOnPlayer = !(Transfers.getUnprocessedBidIndex (playerID, managedClubID) == -1);
					bool hasLoanBidOnPlayer = Transfers.HasMadeLoanBid (managedClubID, playerID);
					bool playerIsTransferBanned = Transfers.playerIsTransferBanned (playerID);
					bool pendingTransferExists = Transfers.getPendingTransfer (playerID, Game.instance.CurrentDate) != null;
					playerActions [PlayerActions.MakeTransferBid].SetActive (!hasBidOnPlayer && !hasLoanBidOnPlayer && !playerIsTransferBanned && !pendingTransferExists);
					playerActions [PlayerActions.WithdrawBid].SetActive (hasBidOnPlayer && Player.GetClubID (playerID) != 0);
					// The loan bid uses the same rules as the transfer bid but ignores the ban. A
					// free agent gets neither button.
					if (clubID != 0) {
						playerActions [PlayerActions.MakeLoanBid].SetActive (!hasBidOnPlayer && !hasLoanBidOnPlayer && !pendingTransferExists);
					} else {
						playerActions [PlayerActions.MakeLoanBid].SetActive (false);
						playerActions [PlayerActions.MakeTransferBid].SetActive (false);
					}
				}
			}
		}

		public void HideOfferContractBtn(){
			playerActions [PlayerActions.MakeContractOffer].SetActive (false);
		}

		/// <summary>
		/// Opens the Contract tab, which hides the card, and sets the contract form; both the offer
		/// handler and the renewal handler use it.
		/// </summary>
		public void ShowContractNegotiations(){
			SwitchTab (PlayerTabs.Contract);
			contractScreen.ChangeOfferType (PlayerProfileContractScreen.OfferTypes.Contract);
		}

		/// <summary>
		/// Starts a scouting assignment. Only on success does it hide the scout button, show the
		/// report in progress, add the player to the shortlist, flip the shortlist buttons, and
		/// send one event with player and club data ids to three analytics services.
		/// </summary>
		private void ScoutPlayer () {
			bool ret = Scouting.CreateScoutPlayerReport(playerID);
			if (ret) {
				playerActions [PlayerProfileScreen.PlayerActions.ScoutPlayer].gameObject.SetActive (false);
				DrawScoutReportContent (playerID);
				Player.AddToShortList(playerID, false);
				playerActions[PlayerProfileScreen.PlayerActions.AddToShortlist].gameObject.SetActive(false);
				playerActions[PlayerProfileScreen.PlayerActions.RemoveFromShortlist].gameObject.SetActive(true);
				AppsFlyerPluginWrapper.TrackRichEvent("scoutingassignment-player", new Dictionary<string, string> {
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString() },
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
				});
				Analytics.CustomEvent("scoutingassignment-player", new Dictionary<string, object> {
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString() },
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
				});
				FacebookManager.CustomEvent("scoutingassignment-player",
					new Dictionary<string, object> {
						{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString() },
						{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
					});
			}
			// Any scoutScreen object in the scene is hidden afterwards, whether or not the
			// assignment started.
			if (GameObject.Find ("scoutScreen")) {
				GameObject.Find ("scoutScreen").SetActive (false);
			}
		}

		/// <summary>
		/// On success morale falls: above 3 it drops to 3 (7 becomes 3), otherwise it drops by one
		/// (2 becomes 1). The toggle flips and the profile status redraws. When the squad screen is
		/// current, the squad redraws on the tab for the player's team. Any failure is reported as
		/// a transfer ban.
		/// </summary>
		private void AddToTransferList () {
			bool ret = Transfers.AddToTransferList (playerID);
			if (ret) {
				if (Player.GetMorale(playerID, Game.instance.CurrentDate) > 3){
					Player.SetMorale(playerID, 3);
				} else {
					Player.ChangeMorale(playerID, -1);
				}
				Helpers.ShowToast (Translation.GetText ("added-to-transfer-list"));
				playerActions [PlayerActions.AddToTransferList].gameObject.SetActive (false);
				playerActions [PlayerActions.RemoveFromTransferList].gameObject.SetActive (true);
				DrawProfileContent (playerID);
				if (UI.GetInstance().g_currentscreen == (int)Constants.Screens.SQUAD_SCREEN) {
					UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.SQUAD_SCREEN);
					UI.GetInstance().squadScreen.DrawSquad(clubID);
					if(Player.GetStatus(playerID).firstTeam){
						UI.GetInstance().squadScreen.setSquadTab("FirstTeamButton");
					} else {
						UI.GetInstance().squadScreen.setSquadTab("ReserveTeamButton");
					}
				}
			} else {
				Helpers.ShowToast (Translation.GetText ("player-transfer-banned"));
			}
		}

		/// <summary>
		/// Same refresh path as adding to the list, without any morale change; a failed removal
		/// changes nothing on screen.
		/// </summary>
		private void RemoveFromTransferList () {
			bool ret = Transfers.RemoveFromTransferList (playerID);
			if (ret) {
				Helpers.ShowToast (Translation.GetText ("removed-from-transfer-list"));
				playerActions [PlayerActions.AddToTransferList].gameObject.SetActive (true);
				playerActions [PlayerActions.RemoveFromTransferList].gameObject.SetActive (false);
				DrawProfileContent (playerID);
				if (UI.GetInstance().g_currentscreen == (int)Constants.Screens.SQUAD_SCREEN) {
					UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.SQUAD_SCREEN);
					UI.GetInstance().squadScreen.DrawSquad(clubID);
					if(Player.GetStatus(playerID).firstTeam){
						UI.GetInstance().squadScreen.setSquadTab("FirstTeamButton");
					} else {
						UI.GetInstance().squadScreen.setSquadTab("ReserveTeamButton");
					}
				}
			}
		}

		/// <summary>
		/// Players over 21 lose 2 morale when loan listed; players aged 21 or younger keep their
		/// morale.
		/// </summary>
		private void AddToLoanList () {
			bool ret = Transfers.AddToLoanList (playerID);
			if (ret) {
				if (Player.GetAge (playerID) > 21 ) {
					Player.ChangeMorale(playerID, -2);
				}
				Helpers.ShowToast (Translation.GetText ("added-to-loan-list"));
				playerActions [PlayerActions.AddToLoanList].gameObject.SetActive (false);
				playerActions [PlayerActions.RemoveFromLoanList].gameObject.SetActive (true);
				DrawProfileContent (playerID);
				if (UI.GetInstance().g_currentscreen == (int)Constants.Screens.SQUAD_SCREEN) {
					UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.SQUAD_SCREEN);
					UI.GetInstance().squadScreen.DrawSquad(clubID);
					if(Player.GetStatus(playerID).firstTeam){
						UI.GetInstance().squadScreen.setSquadTab("FirstTeamButton");
					} else {
						UI.GetInstance().squadScreen.setSquadTab("ReserveTeamButton");
					}
				}
			}
		}

		private void RemoveFromLoanList () {
			bool ret = Transfers.RemoveFromLoanList (playerID);
			if (ret) {
				Helpers.ShowToast (Translation.GetText ("removed-from-loan-list"));
				playerActions [PlayerActions.AddToLoanList].gameObject.SetActive (true);
				playerActions [PlayerActions.RemoveFromLoanList].gameObject.SetActive (false);
				DrawProfileContent (playerID);
				if (UI.GetInstance().g_currentscreen == (int)Constants.Screens.SQUAD_SCREEN) {
					UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.SQUAD_SCREEN);
					UI.GetInstance().squadScreen.DrawSquad(clubID);
					if(Player.GetStatus(playerID).firstTeam){
						UI.GetInstance().squadScreen.setSquadTab("FirstTeamButton");
					} else {
						UI.GetInstance().squadScreen.setSquadTab("ReserveTeamButton");
					}
				}
			}
		}

		/// <summary>
		/// Shortlist changes are applied without checking a result and only flip the two buttons
		/// and show a toast.
		/// </summary>
		private void AddToShortlist () {
			Player.AddToShortList (playerID, false);
			Helpers.ShowToast (Translation.GetText ("added-to-shortlist"));
			playerActions [PlayerActions.AddToShortlist].gameObject.SetActive (false);
			playerActions [PlayerActions.RemoveFromShortlist].gameObject.SetActive (true);
		}

		private void RemoveFromShortlist () {
			Player.RemoveFromShortList ( playerID, false);
			Helpers.ShowToast (Translation.GetText ("removed-from-shortlist"));
			playerActions [PlayerActions.AddToShortlist].gameObject.SetActive (true);
			playerActions [PlayerActions.RemoveFromShortlist].gameObject.SetActive (false);
		}

		/// <summary>
		/// A fixed 200-credit purchase, checked locally and then confirmed by the server. The
		/// callback stores the returned balance and queues a game message carrying the player and
		/// club ids.
		/// </summary>
		private void LifeContract(){
			int lifeContractCost = 200;

			if (Game.instance.SMCredits >= lifeContractCost) {
				UI.GetInstance().ShowGenericLoading();
				AjaxRequest ajax = new AjaxRequest();
				var data = new Dictionary<string, string>();
				data.Add("action", "sync");
				data.Add("productname", "lifecontract");
				data.Add("credits", lifeContractCost.ToString());
				ajax.Post(data, LifeContractCallback);
			} else {
				Helpers.ShowToast (Translation.GetText("not-enough-credits"));
			}
		}

		private void LifeContractCallback(WWW response){
			UI.GetInstance().HideGenericLoading();
			JSONNode ajax = JSON.Parse(response.text);
			bool success = ajax["success"].AsBool;
			if (success) {
				int newSmCreditBalance = ajax["balance"].AsInt;
				Game.instance.SaveSMCreditValue (newSmCreditBalance);
				Helpers.ShowToast(Translation.GetText("cheat-life-contract-message-title"));
				int clubid = Game.GetCurrentUserClubID ();
				Messages.Add(22, new object[] { (byte)14, playerID, clubid });
			} else {
				Helpers.ShowToast (Translation.GetText("not-enough-credits"));
			}
		}

		/// <summary>
		/// A true result from SetFirstTeam means the move happened. The buttons then flip, the
		/// tactics screen is flagged for a full redraw and the squad redraws. False shows the
		/// first-team limit toast with 25 and opens the squad modal so a place can be freed.
		/// </summary>
		private void MoveToFirstTeam(){
			bool firstTeamFull = Player.SetFirstTeam (playerID);
			if (firstTeamFull) {
				Helpers.ShowToast (Translation.GetText ("sent-to-firstteam"));
				playerActions [PlayerProfileScreen.PlayerActions.MoveToReserve].SetActive (true);
				playerActions [PlayerProfileScreen.PlayerActions.MoveToFirst].SetActive (false);

				if (UI.GetInstance().tacticsScreen) {
					UI.GetInstance ().tacticsScreen.firstDraw = true;
				}
				if (UI.GetInstance().squadScreen) {
					UI.GetInstance().squadScreen.DrawSquad (clubID);	
				}

			} else {
				Helpers.ShowToast (Translation.TemplateReplace(Translation.GetText("first-team-max"), new Dictionary<string, string>{{"Num Players", "25"}}));
				short clubid = Player.GetClubID(playerID);
				ModalController.Instance().ShowSquadModal(clubid, playerID);
			}
		}

		/// <summary>
		/// After a successful move, the first 18 lineup slots of the current tactics are scanned.
		/// If the player is in one of them, SwapDepartingPlayerFromLineup replaces him, and the
		/// tactics screen is flagged to redraw.
		/// </summary>
		private void MoveToReserveTeam(){
			int[] squad;
			bool playerIsInTactics = false;
			bool ret = Player.SetReserveTeam (playerID);
			if (ret) {
				Helpers.ShowToast (Translation.GetText ("sent-to-reserveteam"));
				playerActions [PlayerProfileScreen.PlayerActions.MoveToReserve].SetActive (false);
				playerActions [PlayerProfileScreen.PlayerActions.MoveToFirst].SetActive (true);
				if (UI.GetInstance().squadScreen) {
					UI.GetInstance().squadScreen.DrawSquad(clubID);	
				}
				squad = Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.lineUp;
				for (int i = 0; i < 18; i++)
				{
					if (squad[i] == playerID)
					{    				
						playerIsInTactics = true;
					}
				}
				if (playerIsInTactics) {
					Player.SwapDepartingPlayerFromLineup (playerID);
				}
				if (UI.GetInstance().tacticsScreen) {
					UI.GetInstance().tacticsScreen.redraw = true;
				}
			}
		}

		/// <summary>
		/// Builds a SquadList over the managed club's squad panel, passing 21, filters it to
		/// players in this player's position, labels the template row's compare button and opens
		/// the SquadSelect tab.
		/// </summary>
		private void InitSelectSquad() {
			short managedClubID = Game.GetCurrentUserClubID();
			squadList = new SquadList (tabContent [PlayerTabs.SquadSelect],  tabContent [PlayerTabs.SquadSelect].transform.Find("SquadContainer/ScrollView/SquadPanel").gameObject, 21);

			tabContent [PlayerTabs.SquadSelect].transform.Find("SquadContainer/ScrollView/SquadPanel/PlayerRow/PlayerContent/CompareBtn/Text").GetComponent<Text> ().text = Translation.GetText ("compare-player");
			squadList.DrawSquad(managedClubID);
			squadList.SquadShowPlayersInPos (Player.GetPosition (playerID), playerID);
			SwitchTab (PlayerTabs.SquadSelect);
		}

		/// <summary>
		/// Opens the comparison tab with two cards, Player1 for the shown player and Player2 for
		/// player2. When IsChinaBuild is off, the Player1China and Player2China objects are hidden.
		/// The stat bars are then drawn.
		/// </summary>
		public void ComparePlayer(int player2){
			SwitchTab(PlayerTabs.ComparePlayer);
			string p1Name = Game.instance.IsChinaBuild ? "Player1China" : "Player1";
			string p2Name = Game.instance.IsChinaBuild ? "Player2China" : "Player2";
			GameObject p1Screen = tabContent [PlayerTabs.ComparePlayer].transform.Find(p1Name).gameObject;
			GameObject p2Screen = tabContent [PlayerTabs.ComparePlayer].transform.Find(p2Name).gameObject;
			p1Screen.SetActive (true);
			p2Screen.SetActive (true);
			if(!Game.instance.IsChinaBuild){
				GameObject player1ScreenChina = tabContent [PlayerTabs.ComparePlayer].transform.Find("Player1China").gameObject;
				player1ScreenChina.SetActive (false);
				GameObject player2ScreenChina = tabContent [PlayerTabs.ComparePlayer].transform.Find("Player2China").gameObject;
				player2ScreenChina.SetActive (false);
			}
			p1Screen.GetComponent<PlayerCard>().InitAttributesPanel();
			p2Screen.GetComponent<PlayerCard>().InitAttributesPanel();

			p1Screen.GetComponent<PlayerCard>().FillPlayerDetails(playerID, null);
			p1Screen.GetComponent<PlayerCard>().DrawPlayerMiniAttributes (playerID);
			p1Screen.GetComponent<PlayerCard>().GetPlayerImage(playerID);

			p2Screen.GetComponent<PlayerCard>().FillPlayerDetails(player2, null);
			p2Screen.GetComponent<PlayerCard>().DrawPlayerMiniAttributes (player2);
			p2Screen.GetComponent<PlayerCard>().GetPlayerImage(player2);

			DrawStatBars (playerID, player2);
		}

		/// <summary>
		/// Stat2 to Stat7 are reset to visible, and Stat6 and Stat7 are hidden if either player is
		/// a keeper. Grouped attribute i, counting from 3, goes into row Stat(i - 1). Titles follow
		/// only the first player's keeper flag.
		/// </summary>
		private void DrawStatBars(int playerID1, int playerID2) {
			GameObject comparisonContent = tabContent [PlayerTabs.ComparePlayer];

			PlayerAttributes p1Attributes = Attributes.GetAttributesForDisplay (playerID1);
			PlayerAttributes p2Attributes = Attributes.GetAttributesForDisplay (playerID2);

			SetupStatTitles (p1Attributes.isKeeper);

			for (int i = 2; i <= 7; i++) {
				comparisonContent.transform.Find ("ComparisonContent/Stat" + i).gameObject.SetActive (true);
			}

			if (p1Attributes.isKeeper || p2Attributes.isKeeper) {
				comparisonContent.transform.Find ("ComparisonContent/Stat" + 6).gameObject.SetActive (false);
				comparisonContent.transform.Find ("ComparisonContent/Stat" + 7).gameObject.SetActive (false);
			}

			for (int i = 3; i < p1Attributes.groupedAttrs.Length; i++) {
				// A value of -1 for either player marks an unknown stat and hides that row.
				int gridPos = i - 1;
				//hide any stats which is unknown
			    if (p1Attributes.groupedAttrs [i] == -1 || p2Attributes.groupedAttrs [i] == -1) {
					comparisonContent.transform.Find ("ComparisonContent/Stat" + gridPos + "").gameObject.SetActive (false);
				} else if (comparisonContent.transform.Find ("ComparisonContent/Stat" + gridPos + "/StatBars") != null) {
					if ((p1Attributes.isKeeper || p2Attributes.isKeeper) && i > p1Attributes.groupedAttrs.Length - 1) {
						continue;
					}
					updateStatsBarWidth (comparisonContent.transform.Find ("ComparisonContent/Stat" + gridPos + "/StatBars").gameObject, p1Attributes.groupedAttrs [i], p2Attributes.groupedAttrs [i]);
					comparisonContent.transform.Find ("ComparisonContent/Stat" + gridPos + "/P1StatVal").GetComponent<Text> ().text = p1Attributes.groupedAttrs [i].ToString ();
					comparisonContent.transform.Find ("ComparisonContent/Stat" + gridPos + "/P2StatVal").GetComponent<Text> ().text = p2Attributes.groupedAttrs [i].ToString ();
				}
			}
		}

		/// <summary>
		/// Keepers get four named rows, Stat2 to Stat5; outfield players get six, Stat2 to Stat7.
		/// Stat0 and Stat1 are labelled defending and attacking in both cases.
		/// </summary>
		private void SetupStatTitles (bool isKeeper) {
			GameObject comparisonContent = tabContent [PlayerTabs.ComparePlayer];

			comparisonContent.transform.Find ("ComparisonContent/Stat0/StatName").GetComponent<Text> ().text = Translation.GetText ("defending");
			comparisonContent.transform.Find ("ComparisonContent/Stat1/StatName").GetComponent<Text> ().text = Translation.GetText ("attacking");

			if (isKeeper) {
				comparisonContent.transform.Find ("ComparisonContent/Stat2/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-shotStopping");
				comparisonContent.transform.Find ("ComparisonContent/Stat3/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-passing");
				comparisonContent.transform.Find ("ComparisonContent/Stat4/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-oneOnOnes");
				comparisonContent.transform.Find ("ComparisonContent/Stat5/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-aerialAbility");
			} else {
				comparisonContent.transform.Find ("ComparisonContent/Stat3/StatName").GetComponent<Text> ().text = Translation.GetText ("shooting");
				comparisonContent.transform.Find ("ComparisonContent/Stat4/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-passing");
				comparisonContent.transform.Find ("ComparisonContent/Stat5/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-dribbling");
				comparisonContent.transform.Find ("ComparisonContent/Stat6/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-strength");
				comparisonContent.transform.Find ("ComparisonContent/Stat2/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-tackling");
				comparisonContent.transform.Find ("ComparisonContent/Stat7/StatName").GetComponent<Text> ().text = Translation.GetText ("attr-pace");
			}
		}

		/// <summary>
		/// Maps the relative difference of two values to a split point around 0.5. For 80 and 60, w
		/// is 25 and the result 0.375; for 60 and 80, w is about -33.3 and the result about 0.667.
		/// Equal values give 0.5.
		/// </summary>
		private float GetPercentageDiff(float num1, float num2){
			float w = ((num1 - num2) / num1 * 100f);
			float width = System.Math.Abs(w / 100f) * 0.5f;
			if (w < 0) {
				width = 0.5f + width;
			} else {
				width = 0.5f - width;
			}
			return width;
		}

		/// <summary>
		/// Splits the bar's width in proportion to the two values, minus 5 each for a gap; a
		/// 300-wide bar with 60 and 40 gives 175 and 115.
		/// </summary>
		private void updateStatsBarWidth(GameObject statBar, float player1Val, float player2Val) {
			RectTransform p1 = statBar.transform.Find ("Player1").GetComponent<RectTransform> ();
			RectTransform p2 = statBar.transform.Find ("Player2").GetComponent<RectTransform> ();
			float width = statBar.GetComponent<RectTransform> ().rect.width;
			// If either value is 0 both bars keep their previous sizes.
			if (player1Val != 0 && player2Val != 0) {
				p1.sizeDelta = new Vector2 (width * (player1Val / (player1Val + player2Val)) - 5, p1.sizeDelta.y);
				p2.sizeDelta = new Vector2 (width * (player2Val / (player1Val + player2Val)) - 5, p2.sizeDelta.y);
			}
		}

		/// <summary>
		/// Checks credits locally, stores the skip flags for the callback, and posts a heal
		/// purchase at the given cost for the first managed club. Nothing in the game changes until
		/// the callback sees success.
		/// </summary>
		public static void HealPlayer(double cost, bool ShouldSkip = false, bool ShouldSkipParticles = false){
			if (Game.instance.SMCredits >= cost) {
				UI.GetInstance().ShowGenericLoading();
				AjaxRequest ajax = new AjaxRequest();
				var data = new Dictionary<string, string>();
				data.Add("action", "sync");
				data.Add("productname", "healplayer");
				data.Add("credits", cost.ToString());
				data.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());
				// The flags must be set before the post, because the static callback reads them
				// when the response arrives.
				skipAnimation = ShouldSkip;
				skipParticles = ShouldSkipParticles;
				ajax.Post(data, HealPlayerCallback);
			} else {
				ShowNotEnoughCreditsModal();
			}
		}

		/// <summary>
		/// On success it sends the heal event, stores the server's balance and, if the player is
		/// still injured, ends his injuries and refreshes the profile and other screens. The flag
		/// reset, the message and the save all happen inside that injured branch. On failure it
		/// shows the credits modal.
		/// </summary>
		private static void HealPlayerCallback(WWW response){
			UI.GetInstance().HideGenericLoading();
			JSONNode ajax = JSON.Parse(response.text);
			bool success = ajax["success"].AsBool;
			if (success) {
				AppsFlyerPluginWrapper.TrackRichEvent("boost-heal", new Dictionary<string, string> {
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
				});
				Analytics.CustomEvent("boost-heal", new Dictionary<string, object> {
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
				});
				FacebookManager.CustomEvent("boost-heal",
					new Dictionary<string, object> {
						{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
						{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
					});
				int newSmCreditBalance = ajax["balance"].AsInt;
				Game.instance.SaveSMCreditValue (newSmCreditBalance);
				if (Player.IsInjured (playerID, Game.instance.CurrentDate)) {
					// Every recorded injury end date for the player is moved to the current date,
					// so all his injuries end today.
					int numInjuriesSustained = Game.instance.g_injuredPlayers.InjuryEnd [playerID].Count ();

					for (int i = 0; i < numInjuriesSustained; i++) {
						Game.instance.g_injuredPlayers.InjuryEnd [playerID] [i] = Game.instance.CurrentDate;
					}

					// With animation, the profile redraws, both effects play and the bonus menu is
					// rebuilt with the new state. Otherwise the open modal is closed.
					if(!skipAnimation){
						DrawProfileContent (playerID);
						tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/StartEffect").GetComponent<ParticleSystem> ().Play ();
						tabContent[PlayerTabs.Profile].transform.Find ("PlayerStatus/Injury/Injury/AfterEffect").GetComponent<ParticleSystem> ().Play ();
						InitBonusActionsMenu ();
					} else {
						ModalController.Instance().CloseModal();
					}
					UI.GetInstance ().UpdateTopBar ();
					UI.GetInstance().updateBottomBar();
					if (UI.GetInstance().tacticsScreen) {
						UI.GetInstance ().tacticsScreen.DrawTacticsScreen ();
					}
					if (UI.GetInstance().squadScreen) {
						UI.GetInstance().squadScreen.DrawSquad(clubID);	
					}

					// Only when animation is skipped but particles are not: a red-green-red
					// gradient at full alpha becomes the AfterEffect start colour, both effects on
					// ParticleObject play, and the reference is cleared.
					if (skipAnimation && !skipParticles) {
						float alpha = 1f;
						Gradient gradient = new Gradient ();
						gradient.SetKeys (
							new GradientColorKey[] {
								new GradientColorKey(Color.red, 0), 
								new GradientColorKey(Color.green, 0.5f),
								new GradientColorKey(Color.red, 1f) }, 
							new GradientAlphaKey[] { 
								new GradientAlphaKey(alpha, 0f), 
								new GradientAlphaKey(alpha, 1f) }
						);
						ParticleSystem ps = ParticleObject.transform.Find ("AfterEffect").GetComponent<ParticleSystem> ();
						var main = ps.main;
						main.startColor = gradient;
						ParticleObject.transform.Find ("StartEffect").GetComponent<ParticleSystem> ().Play ();
						ParticleObject.transform.Find ("AfterEffect").GetComponent<ParticleSystem> ().Play ();

						ParticleObject = null;
					}

					// Cleared so the next purchase starts with default behaviour.
					skipAnimation = false;
					skipParticles = false;
					Messages.Add(22, new object[] { (byte)2, playerID });
					Save.SaveData(Save.currentSlot, true);
				}
			} else {
				ShowNotEnoughCreditsModal();
			}
		}

		/// <summary>
		/// Confirm modal whose action opens the credits page of the shop. Every paid action uses it
		/// when local credits are short, and the heal, morale and fitness callbacks also use it
		/// when the server refuses.
		/// </summary>
		private static void ShowNotEnoughCreditsModal(){
			ModalController.Instance().ShowConfirmModal(Translation.GetText("not-enough-credits"), Translation.GetText("not-enough-credits"), () => {
				UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Credits);
				ModalController.Instance().CloseAllModals();
			},Translation.GetText("go-to-shop"));
		}

		/// <summary>
		/// 25 credits, checked locally before posting; the callback does the rest.
		/// </summary>
		public static void BoostMoral(bool ShouldSkip = false){
			if (Game.instance.SMCredits >= 25) {
				UI.GetInstance().ShowGenericLoading();
				AjaxRequest ajax = new AjaxRequest();
				var data = new Dictionary<string, string>();
				data.Add("action", "sync");
				data.Add("productname", "boostmorale");
				data.Add("credits", (25).ToString());
				data.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());
				skipAnimation = ShouldSkip;
				ajax.Post(data, BoostMoralCallback);
			} else {
				ShowNotEnoughCreditsModal();
			}
		}

		/// <summary>
		/// On success it sends the morale event, stores the balance, refreshes the bars and raises
		/// morale, then either plays effects, redraws and rebuilds the bonus menu, or closes the
		/// modal. It redraws the tactics and squad screens and saves. With skipAnimation set, the
		/// ParticleObject effects play in green-yellow-green.
		/// </summary>
		private static void BoostMoralCallback(WWW response){
			UI.GetInstance().HideGenericLoading();
			JSONNode ajax = JSON.Parse(response.text);
			bool success = ajax["success"].AsBool;
			if (success) {
				AppsFlyerPluginWrapper.TrackRichEvent("boost-morale", new Dictionary<string, string> {
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
				});
				Analytics.CustomEvent("boost-morale", new Dictionary<string, object> {
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
				});
				FacebookManager.CustomEvent("boost-morale",
					new Dictionary<string, object> {
						{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
						{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
					});
				int newSmCreditBalance = ajax["balance"].AsInt;
				Game.instance.SaveSMCreditValue (newSmCreditBalance);
				UI.GetInstance ().UpdateTopBar ();
				UI.GetInstance().updateBottomBar();
				ManagedClub g_Club = Game.GetCurrentUserClub (Game.instance.g_currUser);
				// Raises the managed club's stored morale for the player; for example, 9 + 2 = 11
				// is capped to 10.
				g_Club.PlayerStatus [playerID].morale += 2;
				if (g_Club.PlayerStatus [playerID].morale > 10) {
					g_Club.PlayerStatus [playerID].morale = 10;
				}
				// Rebuilding the bonus menu re-checks the morale limit, so the button is disabled
				// once morale reaches 9.
				if(!skipAnimation){
					bonusActions [BonusActions.BoostMoral].transform.Find ("StartEffect").GetComponent<ParticleSystem> ().Play ();
					bonusActions [BonusActions.BoostMoral].transform.Find ("AfterEffect").GetComponent<ParticleSystem> ().Play ();
					DrawProfileContent (playerID);
					InitBonusActionsMenu ();
				} else {
					ModalController.Instance().CloseModal();
				}
				if (UI.GetInstance().tacticsScreen) {
					UI.GetInstance ().tacticsScreen.DrawTacticsScreen ();
				}
				if (UI.GetInstance().squadScreen) {
					UI.GetInstance().squadScreen.DrawSquad(clubID);	
				}

				Save.SaveData(Save.currentSlot, true);

				// Runs after the save; ParticleObject must have been assigned by whoever passed
				// ShouldSkip.
				if (skipAnimation) {
					float alpha = 1f;
					Gradient gradient = new Gradient ();
					gradient.SetKeys (
						new GradientColorKey[] {
						new GradientColorKey(Color.green, 0), 
						new GradientColorKey(Color.yellow, 0.5f),
						new GradientColorKey(Color.green, 1f) }, 
						new GradientAlphaKey[] { 
						new GradientAlphaKey(alpha, 0f), 
						new GradientAlphaKey(alpha, 1f) }
					);
					ParticleSystem ps = ParticleObject.transform.Find ("AfterEffect").GetComponent<ParticleSystem> ();
					var main = ps.main;
					main.startColor = gradient;
					ParticleObject.transform.Find ("StartEffect").GetComponent<ParticleSystem> ().Play ();
					ParticleObject.transform.Find ("AfterEffect").GetComponent<ParticleSystem> ().Play ();

					ParticleObject = null;
				}

				skipAnimation = false;
			} else {
				ShowNotEnoughCreditsModal();
			}
		}

		/// <summary>
		/// 25 credits, checked locally before posting; the callback applies the fitness change.
		/// </summary>
		public static void BoostFitness(bool ShouldSkip = false){
			if (Game.instance.SMCredits >= 25) {
				UI.GetInstance().ShowGenericLoading();
				AjaxRequest ajax = new AjaxRequest();
				var data = new Dictionary<string, string>();
				data.Add("action", "sync");
				data.Add("productname", "boostfitness");
				data.Add("credits", (25).ToString());
				data.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());
				skipAnimation = ShouldSkip;
				ajax.Post(data, BoostFitnessCallback);
			} else {
				ShowNotEnoughCreditsModal();
			}
		}

		/// <summary>
		/// Same sequence as the morale callback, except that the fitness effects are tinted
		/// yellow-green-yellow and the save comes last, after the effects.
		/// </summary>
		private static void BoostFitnessCallback(WWW response){
			UI.GetInstance().HideGenericLoading();
			JSONNode ajax = JSON.Parse(response.text);
			bool success = ajax["success"].AsBool;
			if (success) {
				AppsFlyerPluginWrapper.TrackRichEvent("boost-fitness", new Dictionary<string, string> {
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
				});
				Analytics.CustomEvent("boost-fitness", new Dictionary<string, object> {
					{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
					{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
				});
				FacebookManager.CustomEvent("boost-fitness",
					new Dictionary<string, object> {
						{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()},
						{ "PlayerDataID", PlayerData.GetPlayerDataID(playerID).ToString()}
					});
				int newSmCreditBalance = ajax["balance"].AsInt;
				Game.instance.SaveSMCreditValue (newSmCreditBalance);
				UI.GetInstance ().UpdateTopBar ();
				UI.GetInstance().updateBottomBar();
				//should save game afterwards since fitness has changed
				ManagedClub g_Club = Game.GetCurrentUserClub (Game.instance.g_currUser);
				// Fitness rises by 10 and is capped at 100; for example, 95 becomes 100.
				g_Club.PlayerStatus [playerID].fitness += 10;
				if (g_Club.PlayerStatus [playerID].fitness > 100) {
					g_Club.PlayerStatus [playerID].fitness = 100;
				}
				if(!skipAnimation){
					bonusActions [BonusActions.BoostFitness].transform.Find ("StartEffect").GetComponent<ParticleSystem> ().Play ();
					bonusActions [BonusActions.BoostFitness].transform.Find ("AfterEffect").GetComponent<ParticleSystem> ().Play ();
					DrawProfileContent (playerID);
					InitBonusActionsMenu ();
				} else {
					ModalController.Instance().CloseModal();
				}
				if (UI.GetInstance().tacticsScreen) {
					UI.GetInstance ().tacticsScreen.DrawTacticsScreen ();
				}
				if (UI.GetInstance().squadScreen) {
					UI.GetInstance().squadScreen.DrawSquad(clubID);	
				}

				// ParticleObject must have been assigned by the caller that requested skipping.
				if (skipAnimation) {
					float alpha = 1f;
					Gradient gradient = new Gradient ();
					gradient.SetKeys (
						new GradientColorKey[] {
							new GradientColorKey(Color.yellow, 0), 
							new GradientColorKey(Color.green, 0.5f),
							new GradientColorKey(Color.yellow, 1f) }, 
						new GradientAlphaKey[] { 
							new GradientAlphaKey(alpha, 0f), 
							new GradientAlphaKey(alpha, 1f) }
					);
					ParticleSystem ps = ParticleObject.transform.Find ("AfterEffect").GetComponent<ParticleSystem> ();
					var main = ps.main;
					main.startColor = gradient;
					ParticleObject.transform.Find ("StartEffect").GetComponent<ParticleSystem> ().Play ();
					ParticleObject.transform.Find ("AfterEffect").GetComponent<ParticleSystem> ().Play ();

					ParticleObject = null;
				}

				skipAnimation = false;

				Save.SaveData(Save.currentSlot, true);
			} else {
				ShowNotEnoughCreditsModal();
			}
		}

		/// <summary>
		/// On success the profile modal is closed and reopened for the same player, so it is
		/// rebuilt with the new loan state; on refusal a toast explains.
		/// </summary>
		private void RecallFromLoan(){
			bool ret = Transfers.RecallPlayerFromLoan (playerID);
			if (ret) {
				ModalController.Instance ().CloseModal ();
				ModalController.Instance().ShowPlayerProfileModal (playerID);
			} else {
				Helpers.ShowToast (Translation.GetText ("loan-recall-not-allowed"));
			}
		}

		/// <summary>
		/// Activates one content panel and deactivates the rest, marking the nav button only for
		/// tabs that have one. It then sets card visibility and draws the tab's content on demand,
		/// and ends by refreshing the bid buttons.
		/// </summary>
		public void SwitchTab(PlayerTabs selectedTab){
			foreach (PlayerProfileScreen.PlayerTabs p in Enum.GetValues(typeof(PlayerProfileScreen.PlayerTabs))) {
				if (selectedTab == p) {
					this.currentTab = p;
					// Contract, SquadSelect and ComparePlayer have no nav buttons, so they are
					// excluded from button selection.
					if (p != PlayerProfileScreen.PlayerTabs.Contract && p != PlayerProfileScreen.PlayerTabs.SquadSelect && p != PlayerTabs.ComparePlayer) {
						this.playerProfileNavBar.GetComponent<TabsBlue> ().SelectTab (this.tabButtons [p]);
					}
					// tabContent holds every tab value once InitNavBar has run; the deactivation
					// branch below still checks ContainsKey.
					tabContent [p].SetActive (true);
				} else {
					if (tabContent.ContainsKey(p)) {
						if (p != PlayerProfileScreen.PlayerTabs.Contract && p != PlayerProfileScreen.PlayerTabs.SquadSelect && p != PlayerTabs.ComparePlayer) {
							this.playerProfileNavBar.GetComponent<TabsBlue> ().UnselectTab (this.tabButtons [p]);
						}
						tabContent [p].SetActive (false);
					}
				}
			}

			// The card is turned on first and then turned off only for tabs that need the space.
			playerCard.SetActive (true);
			//hide the profile card to stop content overlapping on screen
			switch (selectedTab) {
			case PlayerProfileScreen.PlayerTabs.Contract:
				playerCard.SetActive (false);
				break;
			case PlayerProfileScreen.PlayerTabs.ComparePlayer:
				playerCard.SetActive (false);
				break;
			case PlayerProfileScreen.PlayerTabs.Profile:
				playerCard.SetActive (true);
				// On desktop the Awards panel is shown alongside Profile and its attribute grids
				// are redrawn each time.
				if (Game.isDesktop) {
					tabContent [PlayerTabs.Awards].gameObject.SetActive (true);
					DrawAttributesContent (playerID);
				}
				break;
			case PlayerProfileScreen.PlayerTabs.Stats:
				if (Game.isDesktop) {
					playerCard.SetActive (true);
					DrawStatsContent (playerID);
				} else {
					playerCard.SetActive (false);
					DrawStatsContent (playerID);
				}
				break;
			case PlayerProfileScreen.PlayerTabs.Awards:
				playerCard.SetActive (false);
				DrawAttributesContent (playerID);
				break;
			case PlayerProfileScreen.PlayerTabs.CoachReport:
				playerCard.SetActive (true);
				tabButtons [PlayerProfileScreen.PlayerTabs.CoachReport].SetActive(true);
				DrawCoachreport ();
				break;
			}
			// Runs after every switch, so bid buttons reflect any change made while on the
			// previous tab.
			RefreshActionTabButtons ();
		}

		/// <summary>
		/// No report and a report in progress both show the in-progress panel; only the in-progress
		/// case fills it. A completed report shows the report and similar players, drawn from the
		/// stored report.
		/// </summary>
		private void DrawCoachreport(){
			switch (this.GetReportStatus ()) {
			case CoachReportStatus.None:
				this.SetCoachReportGameObjects (true, false, false);
				break;
			case CoachReportStatus.Completed:
				this.SetCoachReportGameObjects (false, true, true);
				CoachReport report = Game.instance.g_coachReports [playerID];
				this.DrawCoachReportStarRating (report);
				this.DrawCoachReportContent (report);
				this.DrawCoachReportSimilarPlayers (report);
				break;
			case CoachReportStatus.InProgress:
				this.SetCoachReportGameObjects (true, false, false);
				this.DrawCoachReportInProgressContent ();
				break;
			}
		}

		/// <summary>
		/// Sets the three coach report sections together so only the intended combination is
		/// visible.
		/// </summary>
		private void SetCoachReportGameObjects(bool ReportInProgress, bool Report, bool SimilarPlayers){
			tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("ReportInProgress").gameObject.SetActive (ReportInProgress);
			tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("Report").gameObject.SetActive (Report);
			tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("SimilarPlayers").gameObject.SetActive (SimilarPlayers);
			return;
		}

		/// <summary>
		/// Fills the days-left text and the instant-finish cost, then rewires the finish button,
		/// clearing earlier listeners first.
		/// </summary>
		private void DrawCoachReportInProgressContent(){
			tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("ReportInProgress/InProgressReport/text").GetComponent<Text> ().text = Translation.TemplateReplace(Translation.GetText("coach-report-in-progress-main-body-text"),
				new Dictionary<string, string>{
					{ "num", this.GetDaysRemainingUntilCoachReportComplete().ToString() }
				});
			tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("ReportInProgress/InProgressReport/CompleteReportBtn/CreditsText").GetComponent<Text> ().text = GetCompleteCoachReportCost ().ToString();
			Button btn = tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("ReportInProgress/InProgressReport/CompleteReportBtn").GetComponent<Button> ();
			btn.onClick.RemoveAllListeners ();
			btn.onClick.AddListener (() => {
				CompleteReport (playerID);
			});
		}

		/// <summary>
		/// Whole days from now to the report end, truncated; for example, 9.75 days returns 9. The
		/// result is zero or negative once the end date is reached.
		/// </summary>
		private int GetDaysRemainingUntilCoachReportComplete(){
			DateTime ReportEnds = Game.instance.g_coachReports [playerID].dateend;
			int daysRemaining = (int)(ReportEnds - Game.instance.CurrentDate).TotalDays;
			return daysRemaining;
		}

		/// <summary>
		/// Under 25 the potential ability text is shown; from 25 that panel is hidden. The
		/// potential overall panel is hidden in both cases.
		/// </summary>
		private void DrawCoachReportContent(CoachReport report){
			GameObject inProgressObject = tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("Report").gameObject;
			// Uses DateTime's default ToString, so the format follows the current culture.
			inProgressObject.transform.Find ("ReportDatePanel/Date").GetComponent<Text> ().text = report.dateend.ToString ();
			inProgressObject.transform.Find ("CurrentAbilityPanel/text").GetComponent<Text> ().text = report.currentAbility;
			inProgressObject.transform.Find ("CurrentOverall/OVRRATING/Num").GetComponent<Text> ().text = report.currentRating.ToString ();
			if (Player.GetAge (playerID) < 25) {
				inProgressObject.transform.Find ("PotentialAbilityPanel/text").GetComponent<Text> ().text = report.potentialAbility;
				inProgressObject.transform.Find ("PotentialOverall").gameObject.SetActive(false);
			} else {
				inProgressObject.transform.Find ("PotentialAbilityPanel").gameObject.SetActive(false);
				inProgressObject.transform.Find ("PotentialOverall").gameObject.SetActive(false);
			}
			inProgressObject.transform.Find ("KeyPosition/text").GetComponent<Text> ().text = report.keyPosition;
			inProgressObject.transform.Find ("SecondaryPositions/text").GetComponent<Text> ().text = report.secondPosition;
		}

		/// <summary>
		/// Sets the first five Image components found in the container, so it needs at least five.
		/// </summary>
		private void DrawCoachReportStarRating(CoachReport report){
			float starRating = report.CoachingFacilityRating;
			GameObject inProgressObject = tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("Report").gameObject;
			GameObject starRatingContainer = inProgressObject.transform.Find ("CoachingRatingPanel/StarRatingContainer").gameObject;
			Image[] image = starRatingContainer.GetComponentsInChildren<Image>();
			// A star is gold when the rating reaches its number and half when it reaches its
			// number minus 0.5. A rating of 3.5 gives three gold, one half and one empty star.
			for(int i = 0; i < 5; i++){
				if(starRating >= (i + 1)){
					image[i].sprite = this.goldStarImg;
				} else if (starRating >= (i + 0.5)){
					image[i].sprite = this.halfGoldStarImg;
				} else {
					image[i].sprite = this.noStarImg;
				}
			}
		}

		/// <summary>
		/// Fills the slots Player1, Player2 and so on, one per similar id; the number of slots must
		/// cover the array.
		/// </summary>
		private void DrawCoachReportSimilarPlayers(CoachReport report){
			GameObject similarPlayersObject = tabContent [PlayerProfileScreen.PlayerTabs.CoachReport].transform.Find ("SimilarPlayers").gameObject;
			for(int i = 0; i < report.similarPlayerIDs.Length; i++){
				int playerid = report.similarPlayerIDs [i];
				// A slot holding the player being viewed is hidden rather than linking back to the
				// same profile.
				if (playerid == playerID) {
					similarPlayersObject.transform.Find ("Player" + (i + 1)).gameObject.SetActive (false);
				} else {
					string imgName = Game.instance.g_PlayerData [playerid].PhotoFileName;
					// An empty photo file name loads the default image; otherwise the image loads
					// in a coroutine on this component.
					if (imgName.Length == 0) {
						Game.instance.LoadDefaultImage (imgName, similarPlayersObject.transform.Find ("Player" + (i + 1) + "/PlayerImage").GetComponent<Image> ());
					} else {
						base.StartCoroutine(Game.instance.LoadImage(Helpers.GetPlayerImageUrl(imgName), imgName, similarPlayersObject.transform.Find("Player" + (i + 1) + "/PlayerImage").GetComponent<Image>(), Game.instance.cachedPlayerImages, "TELSANEX_player_image_cache", "https://cdn.example/images/player/"));
					}
					similarPlayersObject.transform.Find ("Player" + (i + 1) + "/PlayerName").GetComponent<Text> ().text = Player.GetName (playerid, false);
					similarPlayersObject.transform.Find ("Player" + (i + 1)).GetComponent<Button> ().onClick.RemoveAllListeners ();
					// playerid is declared inside the loop, so each button opens its own player's
					// profile.
					similarPlayersObject.transform.Find ("Player" + (i + 1)).GetComponent<Button> ().onClick.AddListener (() => {
						ModalController.Instance ().ShowPlayerProfileModal (playerid);
					});
				}
			}
		}

		/// <summary>
		/// Returns InProgress while the current date is before the report's dateend, Completed from
		/// that date on, and None when no report exists for playerID.
		/// </summary>
		private CoachReportStatus GetReportStatus(){
			DateTime currentDate = Game.instance.CurrentDate;
			if (Game.instance.g_coachReports.ContainsKey (playerID)) {
				CoachReport report = Game.instance.g_coachReports [playerID];
				if (currentDate < report.dateend) {
					return CoachReportStatus.InProgress;
				} else {
					return CoachReportStatus.Completed;
				}
			}

			return CoachReportStatus.None;
		}

		/// <summary>
		/// A null argument flips the current visibility; true or false sets it directly.
		/// </summary>
		public void ToggleActionsTabs(Nullable<bool> show){
			bool showTab = show == null ? !actionsTabs.activeSelf : show.Value;
			actionsTabs.SetActive (showTab);
		}
	}
}
