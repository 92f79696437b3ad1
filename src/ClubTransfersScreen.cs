/*
 * Lists one club's completed transfers and loans in four tabbed containers, on either the managed
 * club's screen or the screen for other clubs. DrawClubTransfers first clears the rows left by the
 * previous draw and rebuilds the tab lookups. It then sorts each transfer into a tab by direction
 * and by whether its amount marks a loan, and clones a template row for each player. Tabs that got
 * no row show their empty-state panel, and the tab buttons call switchTabs to show one container
 * and hide the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace cyberio{
	public class ClubTransfersScreen : MonoBehaviour {

		GameObject clubTransfersScreen;
		/// <summary>
		/// Holder of the four tab buttons; switchTabs also reads its TabsBlue component to mark the
		/// selected tab.
		/// </summary>
		GameObject NavBar;

		/// <summary>
		/// Maps each tab to its content container; InitNavBar fills it, and resetScreen reads it on
		/// the next draw to find the rows to destroy.
		/// </summary>
		Dictionary<ClubTransfersTabs, GameObject> TabsContents= new Dictionary<ClubTransfersTabs, GameObject>(); 
		Dictionary<ClubTransfersTabs, GameObject> TabButtons = new Dictionary<ClubTransfersTabs, GameObject>(); 
		/// <summary>
		/// Records whether at least one row went into each tab during the current draw; every tab
		/// starts false, so the empty-state check after the loop can index all four keys.
		/// </summary>
		Dictionary<ClubTransfersTabs, bool> tabRowsFound = new Dictionary<ClubTransfersTabs, bool>();

		enum ClubTransfersTabs{
			TransfersIn,
			TransfersOut,
			LoansIn,
			LoansOut
		}

		/// <summary>
		/// A clubid of 0 means the managed club. It draws into the CLUB_TRANSFERS_SCREEN, and any
		/// other club draws into the UNMANAGED_TRANSFERS_SCREEN.
		/// </summary>
		public void DrawClubTransfers(short clubid = 0){
			Game game = Game.instance;
			Translation.TranslateClubTransfersScreen(gameObject);

			// Example: clubid 0 with managed club 12 filters on 12 and draws into the managed
			// screen; clubid 12 filters on the same club but draws into the other screen.
			short cid = clubid == 0 ? game.ManagedClub[0].ClubID : clubid;

			if(clubid==0){
				clubTransfersScreen = UI.screens[(int)Constants.Screens.CLUB_TRANSFERS_SCREEN];
			}else{
				clubTransfersScreen = UI.screens[(int)Constants.Screens.UNMANAGED_TRANSFERS_SCREEN];
			}

			NavBar = clubTransfersScreen.transform.Find ("ClubTransferButtons").gameObject;

			// resetScreen must run before InitNavBar: it walks the previous draw's containers and
			// then swaps in empty dictionaries, and InitNavBar uses Add, which throws on keys left
			// from an earlier draw.
			resetScreen ();
			InitNavBar ();

			List<Transfer> transfers = Transfers.getClubTransfersCompleted (cid, true);

			for (int i = 0; i < transfers.Count; i++) {
				Transfer thisTransfer = transfers [i];
				// Records with amounts -2 and -3 are skipped, so they never get a row.
				if (thisTransfer.Amount == -2 || thisTransfer.Amount == -3) {
					continue;
				}
				int playerID = thisTransfer.PlayersIn [0];
				short clubIDNew = thisTransfer.ClubIDNew;
				short clubIDOld = thisTransfer.ClubIDOld;
				DateTime transferDate;

				if (thisTransfer.Date == DateTime.MinValue) {
					transferDate = Game.instance.StartDate;
				} else {
					transferDate = thisTransfer.Date;
				}
			
				// The new club is checked first, so a match lands in an In tab; only the old club
				// leads to an Out tab, and transfers involving neither club are ignored. An amount
				// of -1 marks a loan; any other value, including -4, goes to the transfer tabs.
				if(clubIDNew == cid){
					
					if (thisTransfer.Amount == -1) {
						drawPlayerRow (ClubTransfersTabs.LoansIn, playerID, clubIDOld, thisTransfer.Amount);
						tabRowsFound [ClubTransfersTabs.LoansIn] = true;
					} else {
						drawPlayerRow (ClubTransfersTabs.TransfersIn, playerID, clubIDOld, thisTransfer.Amount);
						tabRowsFound [ClubTransfersTabs.TransfersIn] = true;
					}
				}else if(clubIDOld == cid){
					if (thisTransfer.Amount == -1) {
						drawPlayerRow (ClubTransfersTabs.LoansOut, playerID, clubIDNew, thisTransfer.Amount);
						tabRowsFound [ClubTransfersTabs.LoansOut] = true;
					} else {
						drawPlayerRow (ClubTransfersTabs.TransfersOut, playerID, clubIDNew, thisTransfer.Amount);
						tabRowsFound [ClubTransfersTabs.TransfersOut] = true;
					}

				}
			}

			// Every tab still marked false shows its NoPlayerInfo panel; resetScreen hides these
			// panels at the start of the next draw.
			foreach(ClubTransfersTabs tab in TabsContents.Keys){
				if (!tabRowsFound [tab]) {
                    TabsContents[tab].transform.Find("ScrollView/TransferPanel/NoPlayerInfo").gameObject.SetActive(true);
				}
			}
		
		}

		/// <summary>
		/// Works from the dictionaries filled by the previous call, so on the first call they are
		/// empty and nothing is destroyed.
		/// </summary>
		void resetScreen(){

			foreach(ClubTransfersTabs tab in TabsContents.Keys){
                TabsContents[tab].transform.Find("ScrollView/TransferPanel/NoPlayerInfo").gameObject.SetActive(false);

                //delete all drawn rows - the first two children are kept
                int totalChilden = TabsContents[tab].transform.Find("ScrollView/TransferPanel").childCount;
				// Indexing by position stays valid inside the loop because Destroy removes objects
				// only at the end of the frame, so childCount and the indices do not shift.
				for(int i=2;i<totalChilden;i++){
                    GameObject destroyMe = TabsContents[tab].transform.Find("ScrollView/TransferPanel").GetChild(i).gameObject;
					Destroy (destroyMe);
				}
			}

			tabRowsFound = new Dictionary<ClubTransfersTabs, bool> ();
			TabButtons = new Dictionary<ClubTransfersTabs, GameObject>();
			TabsContents = new Dictionary<ClubTransfersTabs, GameObject>();
		}

		void InitNavBar(){
			tabRowsFound.Add (ClubTransfersTabs.TransfersIn, false);
			tabRowsFound.Add (ClubTransfersTabs.TransfersOut, false);
			tabRowsFound.Add (ClubTransfersTabs.LoansIn, false);
			tabRowsFound.Add (ClubTransfersTabs.LoansOut, false);


			TabButtons.Add (ClubTransfersTabs.TransfersIn, NavBar.transform.Find ("TransfersIn").gameObject);
			TabButtons.Add (ClubTransfersTabs.TransfersOut, NavBar.transform.Find ("TransfersOut").gameObject);
			TabButtons.Add (ClubTransfersTabs.LoansIn, NavBar.transform.Find ("LoansIn").gameObject);
			TabButtons.Add (ClubTransfersTabs.LoansOut, NavBar.transform.Find ("LoansOut").gameObject);

			TabsContents.Add(ClubTransfersTabs.TransfersIn, clubTransfersScreen.transform.Find ("TransfersInContainer").gameObject);
			TabsContents.Add(ClubTransfersTabs.TransfersOut, clubTransfersScreen.transform.Find ("TransfersOutContainer").gameObject);
			TabsContents.Add(ClubTransfersTabs.LoansIn, clubTransfersScreen.transform.Find ("LoansInContainer").gameObject);
			TabsContents.Add(ClubTransfersTabs.LoansOut, clubTransfersScreen.transform.Find ("LoansOutContainer").gameObject);

			foreach(ClubTransfersTabs tab in TabsContents.Keys){
			
				// Each lambda captures its own copy, so each button switches to the tab it was
				// registered for.
				ClubTransfersTabs Tab = tab;
				TabButtons[tab].GetComponent<Button> ().onClick.AddListener (() => {
					switchTabs(Tab);
				});

			}
		}

		/// <summary>
		/// Clones the PlayerRow template inside the tab's TransferPanel and fills it from player
		/// and club lookups; clubID is the other side of the deal, as chosen by the caller.
		/// </summary>
		void drawPlayerRow(ClubTransfersTabs tabID, int playerID, short clubID, int amount){
		
			GameObject tabToDrawInContainer = TabsContents[tabID];
            GameObject transferRowContainer = tabToDrawInContainer.transform.Find("ScrollView/TransferPanel").gameObject;

            GameObject templatePlayerRow = transferRowContainer.transform.Find ("PlayerRow").gameObject;
			GameObject newPlayerRow = Instantiate (templatePlayerRow);

			newPlayerRow.transform.SetParent (transferRowContainer.transform);

			//Scale needs to be set because different UI scaling happening in different resolutions.
			newPlayerRow.transform.localScale = templatePlayerRow.transform.localScale;
		
			newPlayerRow.SetActive (true);
			newPlayerRow.name = "player " + playerID;
		
			Color posColour = Player.GetPositionColour(playerID);

            newPlayerRow.transform.Find ("PlayerContent/POSImage").GetComponent<Image>().color = posColour;
            newPlayerRow.transform.Find ("PlayerContent/PlayerPos").GetComponent<Text>().color = posColour;
            newPlayerRow.transform.Find ("PlayerContent/PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
            newPlayerRow.transform.Find ("PlayerContent/PlayerName").GetComponent<Text>().text = Player.GetName(playerID,false);

            newPlayerRow.transform.Find("PlayerContent/PlayerNation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));

            newPlayerRow.transform.Find ("PlayerContent/ClubToFrom").GetComponent<Text>().text =Club.GetName(clubID);
            newPlayerRow.transform.Find ("PlayerContent/PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();

			// -1 and -2 both show the translated loan text, -3 shows the youth text, -4 shows a
			// fixed untranslated label, and any other amount is formatted by Helpers.GetValueText.
			if (amount == -1) {
                newPlayerRow.transform.Find ("PlayerContent/PlayerValue").GetComponent<Text>().text = Translation.GetText ("loan");
			}else if (amount == -2) {
                newPlayerRow.transform.Find("PlayerContent/PlayerValue").GetComponent<Text>().text = Translation.GetText("loan");
            }else if (amount == -3) {
                newPlayerRow.transform.Find("PlayerContent/PlayerValue").GetComponent<Text>().text = Translation.GetText("youth");
            }
			else if (amount == -4) {
                newPlayerRow.transform.Find("PlayerContent/PlayerValue").GetComponent<Text>().text = "Retired";
            }else{
                newPlayerRow.transform.Find ("PlayerContent/PlayerValue").GetComponent<Text>().text = Helpers.GetValueText(amount, true);
			}
				
			// The lambda captures playerID, so clicking the row opens that player's profile modal.
			newPlayerRow.GetComponent<Button>().onClick.AddListener (() => {
			    ModalController.Instance ().ShowPlayerProfileModal(playerID);
			});
		
		}
				
		/// <summary>
		/// Activates the chosen container and deactivates the others while updating the TabsBlue
		/// highlight; DrawClubTransfers never calls it, so after a draw the visible tab is
		/// whichever was last shown.
		/// </summary>
		void switchTabs(ClubTransfersTabs tabToShow){
		
			foreach(ClubTransfersTabs tab in TabsContents.Keys){
				GameObject go = TabsContents [tab];
				if (tab == tabToShow) {
					go.SetActive (true);
					NavBar.GetComponent<TabsBlue> ().SelectTab (TabButtons[tab]);
				} else {
					go.SetActive (false);
					NavBar.GetComponent<TabsBlue> ().UnselectTab (TabButtons[tab]);
				}
			}
			
		}
			
			
	}
}
