/*
 * Wires every navigation control of the overlay canvas's SideBar and TopBar for non-desktop
 * builds, while desktop builds hand off to SetupNavBarDesktop. Each button is found by its child
 * path and given click handlers that call ChangeScreen with a screen constant from
 * Constants.Screens and, for some, a sub-type or a FacilityScreenStackOpts. Most handlers are
 * cleared with RemoveAllListeners before being added, so rerunning this method replaces those
 * handlers instead of stacking them. Competition tabs are drawn once, from the user's club at
 * setup time. Click sounds are attached to the SideBar only after all its listeners are in place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace cyberio
{
	public partial class UI : MonoBehaviour
	{
		public void SetupNavBar()
		{

			if (!Game.isDesktop) {

				// Transform.Find returns null for a missing child, so reading gameObject on the
				// result throws; the SideBar, Menu and TopBar children must exist under
				// overlayCanvas before this runs.
				GameObject SideBar = overlayCanvas.transform.Find ("SideBar").gameObject;
				GameObject MenuNav = SideBar.transform.Find ("Menu").gameObject;
				GameObject TopBar = overlayCanvas.transform.Find ("TopBar").gameObject;
	
				// Put menu on or off ---

				GameObject Close = MenuNav.transform.Find ("Close").gameObject;
				// This handler is added without clearing the button's earlier listeners, unlike
				// every other button below.
				Close.GetComponent<Button> ().onClick.AddListener (
					delegate {
						// The check only holds back a new ShowHideSidebar coroutine while
						// mainMenuMoving is true; nothing in this method sets or clears that flag.
						if (!mainMenuMoving) //for those pesky double clickers!
							StartCoroutine (ShowHideSidebar ());
					}
					);



				// Put TopBar stuff on ---


				var homeBut = TopBar.transform.Find ("Home").GetComponent<Button> ();
				// The Home button gets two listeners, which run in the order they are added: the
				// screen changes to the overview first, then HideSelectedSubMenu runs.
				homeBut.onClick.RemoveAllListeners ();
				homeBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.OVERVIEW_SCREEN, false);
				});
				homeBut.onClick.AddListener (delegate {
					HideSelectedSubMenu ();
				});

				// Change screens for left navigation panel ---


				var clubBut = MenuNav.transform.Find ("Panel/Club").GetComponent<Button> ();
				// The Club menu entry and the SquadTab further down both open SQUAD_SCREEN, but
				// only this one passes false as the second argument.
				clubBut.onClick.RemoveAllListeners ();
				clubBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SQUAD_SCREEN, false);
				});

				Button tacticsBut = MenuNav.transform.Find ("Panel/Tactics").GetComponent<Button> ();
				tacticsBut.onClick.RemoveAllListeners ();
				tacticsBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.TACTICS_SCREEN, false);
				});

				var facBut = MenuNav.transform.Find ("Panel/Facilities").GetComponent<Button> ();
				facBut.onClick.RemoveAllListeners ();
				facBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.FACILITY_OVERVIEW_SCREEN);
				});

				var compBut = MenuNav.transform.Find ("Panel/Competitions").GetComponent<Button> ();
				compBut.onClick.RemoveAllListeners ();
				compBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.LEAGUE_TABLES_SCREEN);
					// The league data id is looked up at click time rather than setup time, so the
					// competition menu follows whichever club is current when the button is
					// pressed. The same id indexes g_LeagueData to get the association.
					ChangeCompMenuToMatchCountry (
						Game.instance.g_LeagueData [Club.GetLeagueDataId (Game.GetCurrentUserClubID ()) ].AssociationID,
						Club.GetLeagueDataId (Game.GetCurrentUserClubID ()));
				});

				var transBut = MenuNav.transform.Find ("Panel/Transfers").GetComponent<Button> ();
				transBut.onClick.RemoveAllListeners ();
				transBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.TransferList);

				});

				var shopBut = MenuNav.transform.Find ("Panel/Shop").GetComponent<Button> ();
				shopBut.onClick.RemoveAllListeners ();
				shopBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Bundles);

				});

				if (!Game.isDesktop) {

					// Builds whose application identifier contains the given string get no
					// Community entry; all other builds get a translated label and a link to
					// COMMUNITY_SCREEN.
					if (!Application.identifier.Contains ("com.jallevik.dortedex")) {
						var commBut = MenuNav.transform.Find ("Panel/Community").GetComponent<Button> ();

						// The label is translated once, here, and not on each click.
						commBut.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("community-page-heading");
						commBut.onClick.RemoveAllListeners ();
						commBut.onClick.AddListener (delegate {
							ChangeScreen ((int)Constants.Screens.COMMUNITY_SCREEN);
						});
					} else {
						// Hiding the GameObject removes the entry from view, and no listener is
						// wired to it.
						MenuNav.transform.Find ("Panel/Community").gameObject.SetActive (false);
					}

				}

				var settingsBut = MenuNav.transform.Find ("Settings").GetComponent<Button> ();
				settingsBut.onClick.RemoveAllListeners ();
				settingsBut.onClick.AddListener (delegate {
					ModalController.Instance ().ShowSettingsModal ();
				});

				// settingsBlob is kept as a field so that UpdateSupportBlobImages can toggle it
				// later; false is passed for its first refresh here.
				settingsBlob = settingsBut.transform.Find ("Blob").gameObject;
				UpdateSupportBlobImages (false);

				var searchBut = MenuNav.transform.Find ("Panel/Search").GetComponent<Button> ();
				searchBut.onClick.RemoveAllListeners ();
				searchBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SEARCH_SCREEN);
					// resetSearch runs after ChangeScreen, so the search screen is already the
					// active one when its state is cleared.
					ClubSearchScreen.resetSearch ();
				});


				// ClubTabs

				var squadBut = SideBar.transform.Find ("ClubTabs/SquadTab").GetComponent<Button> ();
				squadBut.onClick.RemoveAllListeners ();
				squadBut.onClick.AddListener (delegate {
					// Unlike the Club menu entry, this tab calls ChangeScreen with only the screen
					// id.
					ChangeScreen ((int)Constants.Screens.SQUAD_SCREEN);
				});

				var scheduleBut = SideBar.transform.Find ("ClubTabs/ScheduleTab").GetComponent<Button> ();
				scheduleBut.onClick.RemoveAllListeners ();
				scheduleBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SCHEDULE_SCREEN);
				});

				var financeBut = SideBar.transform.Find ("ClubTabs/FinanceTab").GetComponent<Button> ();
				financeBut.onClick.RemoveAllListeners ();
				financeBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.FINANCE_SCREEN);
				});

				var transfersBut = SideBar.transform.Find ("ClubTabs/ClubTransfersTab").GetComponent<Button> ();
				transfersBut.onClick.RemoveAllListeners ();
				transfersBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.CLUB_TRANSFERS_SCREEN);
				});

				var managerBut = SideBar.transform.Find ("ClubTabs/ManagerTab").GetComponent<Button> ();
				managerBut.onClick.RemoveAllListeners ();
				managerBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.MANAGER_SCREEN, ManagerScreen.ScreenTypes.Profile);
				});



				// Facilities


				var facilityOverview = SideBar.transform.Find ("FacilitiesTabs/Overview").GetComponent<Button> ();
				facilityOverview.onClick.RemoveAllListeners ();
				facilityOverview.onClick.AddListener (delegate {
					// The Facilities overview tab opens the same screen as the Facilities menu
					// entry and passes no options.
					ChangeScreen ((int)Constants.Screens.FACILITY_OVERVIEW_SCREEN);
				});

				var facilityTrainingBut = SideBar.transform.Find ("FacilitiesTabs/Training").GetComponent<Button> ();
				facilityTrainingBut.onClick.RemoveAllListeners ();
				facilityTrainingBut.onClick.AddListener (delegate {
					// Each facility tab forces FacilityScreen.Type.OVERVIEW through
					// FacilityScreenStackOpts, so the screen opens on its overview view rather
					// than any sub-view.
					ChangeScreen ((int)Constants.Screens.TRAINING_SCREEN, new FacilityScreenStackOpts(){forceScreen = FacilityScreen.Type.OVERVIEW});
				});

				var facilityScoutBut = SideBar.transform.Find ("FacilitiesTabs/Scouting").GetComponent<Button> ();
				facilityScoutBut.onClick.RemoveAllListeners ();
				facilityScoutBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SCOUTS_SCREEN, new FacilityScreenStackOpts(){forceScreen =FacilityScreen.Type.OVERVIEW});
				});

				var facilityYouthBut = SideBar.transform.Find ("FacilitiesTabs/Youth").GetComponent<Button> ();
				facilityYouthBut.onClick.RemoveAllListeners ();
				facilityYouthBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.YOUTH_ACADEMY_SCREEN, new FacilityScreenStackOpts(){forceScreen = FacilityScreen.Type.OVERVIEW});
				});

				var facilityStadiumBut = SideBar.transform.Find ("FacilitiesTabs/Stadium").GetComponent<Button> ();
				facilityStadiumBut.onClick.RemoveAllListeners ();
				facilityStadiumBut.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.STADIUM_SCREEN, new FacilityScreenStackOpts(){forceScreen = FacilityScreen.Type.OVERVIEW});
				});


				// ShopTabs


				var Bundles = SideBar.transform.Find ("ShopTabs/Bundles").GetComponent<Button> ();
				Bundles.onClick.RemoveAllListeners ();
				Bundles.onClick.AddListener (delegate {
					// All six shop tabs open SHOP_SCREEN and differ only in the
					// ShopScreen.ScreenTypes value. Bundles is the same type the Shop menu entry
					// uses.
					ChangeScreen ((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Bundles);
				});

				var Cash = SideBar.transform.Find ("ShopTabs/Cash").GetComponent<Button> ();
				Cash.onClick.RemoveAllListeners ();
				Cash.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Cash);
				});

				var Shop = SideBar.transform.Find ("ShopTabs/Overview").GetComponent<Button> ();
				Shop.onClick.RemoveAllListeners ();
				Shop.onClick.AddListener (delegate {
					// The tab found at ShopTabs/Overview opens the Front type.
					ChangeScreen ((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Front);
				});

				var PointsShop = SideBar.transform.Find ("ShopTabs/Points").GetComponent<Button> ();
				PointsShop.onClick.RemoveAllListeners ();
				PointsShop.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Points);
				});


				var Credits = SideBar.transform.Find ("ShopTabs/Credits").GetComponent<Button> ();
				Credits.onClick.RemoveAllListeners ();
				Credits.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Credits);
				});


				var Spotlight = SideBar.transform.Find ("ShopTabs/Spotlight").GetComponent<Button> ();
				Spotlight.onClick.RemoveAllListeners ();
				Spotlight.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Spotlight);
				});

				// For builds with this identifier, the Cash and Points tab icons are swapped for
				// sprites from Resources. Resources.Load returns null when no asset exists at the
				// path, and that null would then be assigned as the sprite.
				if (Application.identifier.Contains ("com.jallevik.dortedex")) {

					Cash.transform.Find ("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greencash1");


					PointsShop.transform.Find ("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
				}


				// Competition tabs

				DrawCompTabs (Club.GetAssociationID (Game.GetCurrentUserClubID ()), Club.GetLeagueDataId (Game.GetCurrentUserClubID ()));



				// Search tabs

				var search = SideBar.transform.Find ("SearchTabs/SearchPlayer").GetComponent<Button> ();
				search.onClick.RemoveAllListeners ();
				search.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.SEARCH_SCREEN);
					// This tab and the Search menu entry run the same two steps: change to
					// SEARCH_SCREEN, then reset ClubSearchScreen.
					ClubSearchScreen.resetSearch ();
				});


				var searchWorld = SideBar.transform.Find ("SearchTabs/SearchWorld").GetComponent<Button> ();
				searchWorld.onClick.RemoveAllListeners ();
				searchWorld.onClick.AddListener (delegate {
					// The SearchWorld tab opens RECIVE_OFFERS_SCREEN, not a search screen.
					ChangeScreen ((int)Constants.Screens.RECIVE_OFFERS_SCREEN);
				});

				var searchClub = SideBar.transform.Find ("SearchTabs/SearchClub").GetComponent<Button> ();
				// The label is built by joining the "club" and "search" translations with a space,
				// so word order follows that pairing in every language.
				SideBar.transform.Find ("SearchTabs/SearchClub/Text").GetComponent<Text> ().text = Translation.GetText ("club") + " " + Translation.GetText ("search");
				searchClub.onClick.RemoveAllListeners ();		
				searchClub.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.USER_SEARCH_SCREEN);
					// The club search resets SearchClubScreen, a different class from the
					// ClubSearchScreen used by the player search.
					SearchClubScreen.resetSearch();
				});

				// Transfers

				var allTransfers = SideBar.transform.Find ("TransfersTabs/AllTransfers").GetComponent<Button> ();
				allTransfers.onClick.RemoveAllListeners ();
				allTransfers.onClick.AddListener (delegate {
					// Each transfer tab opens TRANSFER_SCREEN with its own
					// TransferScreen.ScreenTypes value. The Transfers menu entry shares
					// TransferList with the tab below.
					ChangeScreen ((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.AllTransfers);
				});

				var transferList = SideBar.transform.Find ("TransfersTabs/TransferList").GetComponent<Button> ();
				transferList.onClick.RemoveAllListeners ();
				transferList.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.TransferList);
				});

				var loanList = SideBar.transform.Find ("TransfersTabs/LoanList").GetComponent<Button> ();
				loanList.onClick.RemoveAllListeners ();
				loanList.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.LoanList);
				});

				var shortList = SideBar.transform.Find ("TransfersTabs/ShortList").GetComponent<Button> ();
				shortList.onClick.RemoveAllListeners ();
				shortList.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.ShortList);
				});
				var freeTransfer = SideBar.transform.Find ("TransfersTabs/FreeTransfer").GetComponent<Button> ();
				freeTransfer.onClick.RemoveAllListeners ();
				freeTransfer.onClick.AddListener (delegate {
					ChangeScreen ((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.FreeTransferList);
				});

				// Only the FreeTransfer tab has its label set in code, from the "free-agent"
				// translation.
				freeTransfer.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("free-agent");
				// Only the SideBar root is passed in, so TopBar buttons such as Home are not part
				// of this call.
				AddButtonClickSounds (SideBar);
			} else {

				// All wiring for desktop builds is left to SetupNavBarDesktop.
				SetupNavBarDesktop ();
			}
		}
	}
}
