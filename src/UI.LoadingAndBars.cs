/*
 * Drives the UI's loading transitions and its in-game bars. The new-game coroutines create the
 * loading and club-picker screens when they are missing, show the club picker with its back button
 * hidden, and let frames render. They then switch the active name pack to match the database and
 * hide the picker again. LoadSaveGameButtonClickHandler shows the picker's loading panel and runs
 * Save.LoadData on a background task. It then either goes back to the main menu when
 * Save.LoadGameFailure is set, or builds the in-game UI through DrawInGameUI, UpdateTopBar and
 * updateBottomBar. The other methods refresh the date, manager level progress, currency counts and
 * numbered blobs, and animate gained manager points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CielaSpike;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	
	// handle state switches and sub commands
	public partial class UI : MonoBehaviour {
		
		/// <summary>
		/// Mobile new-game path. It runs as a coroutine, and each yield hands control back to Unity
		/// for a frame before the name-pack work continues on the main thread.
		/// </summary>
		IEnumerator NewGameCoroutine() {
			ShowNormalModeBackground();
			if (!screens.ContainsKey((int)Screens.LOADING) ) {
				CreateScreen((int)Screens.LOADING);
			}
			
			if (!screens.ContainsKey((int)Screens.CLUB_PICKER) ) {
				CreateScreen((int)Screens.CLUB_PICKER);
			}
			
			// Populate List
			clubPickerScreen.DrawCountryList();
			
			screens[(int)Screens.MAIN_MENU].SetActive(false);
			screens[(int)Screens.CLUB_PICKER].SetActive(true);
			screens[(int)Screens.CLUB_PICKER].transform.Find("BackBtn").gameObject.SetActive(false);
			
			// Three end-of-frame yields let the freshly activated picker and its country list be
			// drawn before the name-pack switch below runs.
			yield return new WaitForEndOfFrame();
			
			yield return new WaitForEndOfFrame();
			
			yield return new WaitForEndOfFrame();
			
			// When the database uses a non-default pack that differs from the current one, that
			// pack is loaded with an empty name. When the database uses the default pack, the
			// saved PlayerPrefs choice decides: UltraWorld is reloaded, and any other stored
			// value, including the default returned for a missing key, unloads the data pack. A
			// non-default database pack equal to the current one changes nothing.
			var updatedNamePack = Game.instance.DatabaseNamePackID != Game.instance.CurrentNamePackID && Game.instance.DatabaseNamePackID != (int)NamePack.DEFAULT;
			if ( updatedNamePack ) {
				// new db uses a name pack
				Game.instance.ChangeNamePack(Game.instance.DatabaseNamePackID, string.Empty);
			}else if( Game.instance.DatabaseNamePackID == (int)NamePack.DEFAULT ){
				// new db is default
				int namePackId = PlayerPrefs.GetInt("selectednamepackid");
				if (namePackId == (int)NamePack.UltraWorld) {
					Game.instance.ChangeNamePack((int)NamePack.UltraWorld, "Ultra World Pack");
				} else {
					Game.instance.UnloadDataPack();
				}
			}
			// need to hide the load panel so that the show loading screen func works on ios android
			screens[(int)Screens.CLUB_PICKER].SetActive(false);

            // Click sounds are attached only after both screens are known to exist, because the
            // lookups above may have just created them.
            var ui = GetInstance();
			ui.AddButtonClickSounds(screens[(int)Screens.LOADING] );
			ui.AddButtonClickSounds(screens[(int)Screens.CLUB_PICKER] );
		}

        /// <summary>
        /// Desktop variant. It shows the picker's LoadingPanel and waits a single frame. It
        /// switches packs whenever the database pack differs from the current one, including back
        /// to the default, and does not read PlayerPrefs.
        /// </summary>
        IEnumerator NewGameCoroutineDesktop()
        {
            ShowNormalModeBackground();
            if (!screens.ContainsKey((int)Screens.LOADING))
                CreateScreen((int)Screens.LOADING);

            if (!screens.ContainsKey((int)Screens.CLUB_PICKER))
                CreateScreen((int)Screens.CLUB_PICKER);

            // Populate List
            clubPickerScreen.DrawCountryList();

            screens[(int)Screens.MAIN_MENU].SetActive(false);
            screens[(int)Screens.CLUB_PICKER].SetActive(true);

            screens[(int)Screens.CLUB_PICKER].transform.Find("BackBtn").gameObject.SetActive(false);
            screens[(int)Screens.CLUB_PICKER].transform.Find("LoadingPanel").gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();

            if (Game.instance.DatabaseNamePackID != Game.instance.CurrentNamePackID)
                Game.instance.ChangeNamePack(Game.instance.DatabaseNamePackID, String.Empty);

            screens[(int)Screens.CLUB_PICKER].SetActive(false);

            var ui = GetInstance();
            ui.AddButtonClickSounds(screens[(int)Screens.LOADING]);
            ui.AddButtonClickSounds(screens[(int)Screens.CLUB_PICKER]);
        }
	
		/// <summary>
		/// Must be run through StartCoroutine. On non-desktop builds the interstitial is requested
		/// up front, and it is shown at the end only when VIP is 0.
		/// </summary>
		public IEnumerator LoadSaveGameButtonClickHandler(int slotID){
			
			if (!Game.isDesktop) {
				AdsController.Instance.LoadInterstitial();
			}
			
			ShowNormalModeBackground();
			screens[(int)Screens.MAIN_MENU].SetActive(false);
			CheckForAndCreateScreenIfNeeded((int)Screens.CLUB_PICKER); //load
			screens[(int)Screens.CLUB_PICKER].SetActive(true);
			
			// GameObject.Find only returns active objects, so this lookup depends on the club
			// picker having been activated on the line above.
			GameObject backBtn = GameObject.Find("ClubPickerScreen").transform.Find("BackBtn").gameObject;

			backBtn.SetActive(false);

			GameObject loadingPanel = GameObject.Find("ClubPickerScreen").transform.Find("LoadingPanel").gameObject;
			
			overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);
			
			loadingPanel.SetActive(true);
			// Puts the loading panel into progress-bar mode with the spinner hidden, so
			// SetLoadingScreenStatus calls during the load have a visible bar to fill.
			loadingPanel.transform.Find("ProgressBar").gameObject.SetActive(true);
			loadingPanel.transform.Find("LoadSpin").gameObject.SetActive(false);
			loadingPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("loading-save-game");
			
			
			// The league and country IDs are read here, before the background load starts. The
			// image grab is hosted by Game.instance's coroutine runner rather than this component.
			if( Game.forceClubImageUpdate ) {
				SaveMetadata metaData = Save.LoadMetaData(slotID);
				if( metaData != null ) {
                    // Club.GetLeague* etc result in DB lookups, and with ASYNC multithreaded code - resets the DB connection assigned to this thread.
                    // There may be ways to define a per thread DB connection -- but having a per connection lock would be very high.
					int leagueID = Club.GetLeagueDataId(metaData.clubId);
					int countryID = Club.GetCountryDataID(metaData.clubId);

                    Game.instance.StartCoroutine(clubPickerScreen.GrabImagesThenShowClubPicker(leagueID, countryID, false));
				}
			}
	
			// PlayerPrefs.GetString returns an empty string for a missing key. The customer ID is
			// passed both to the load and to the payment check afterwards.
			string customerID = PlayerPrefs.GetString("prefservercid");
			string platformUser = PlayerPrefs.GetString("prefusername");
            
            CielaSpike.Task task;
            // StartCoroutineAsync runs Save.LoadData off the main thread, and task.Wait yields
            // until it completes. Everything below therefore sees the finished load.
            this.StartCoroutineAsync(Save.LoadData(slotID, customerID), out task);
            yield return task.Wait();

            // Load failure is when DB has issues opening and for some reason does not have the data for ManagedClub and cannot find user data.
			if( Save.LoadGameFailure ) {

				// The flag is cleared so a later load does not inherit this failure.
				Save.LoadGameFailure = false;
				Helpers.ShowToast(Translation.GetText("load-game-failed"));
				loadingPanel.SetActive(false);
				screens[(int)Screens.MAIN_MENU].SetActive(true);
				screens[(int)Screens.CLUB_PICKER].SetActive(false);
			}
			else {
				Shop.CheckAndUpdatePaymentError(customerID, platformUser);
				
				screens[(int)Screens.CLUB_PICKER].SetActive(false);
				DrawInGameUI();
				UpdateTopBar();
				updateBottomBar();
				
				// After a successful load, a manager whose club is marked sacked is shown the
				// job-offers modal on top of the new in-game UI.
				if( Game.instance.ManagedClub[Game.instance.g_currUser].sacked ) {
					ModalController.Instance().showSackedJobOffersModal();
				}
				
				StartCoroutine(FixTopBarAfterAccountSwitch());
			}
			
			// The generic spinner is hidden on both the failure and the success path.
			GetInstance().HideGenericLoading();
			
			if (Game.instance.VIP == 0) {
				AdsController.Instance.ShowInterstitial();
			}
		}
		
		/// <summary>
		/// Every lookup is guarded by overlayCanvas, which Unity treats as false when it is null or
		/// destroyed. The text is reset to the generic loading message each time.
		/// </summary>
		public void ShowGenericLoading() {
			if ( overlayCanvas ) {
				overlayCanvas.transform.Find( "LoadSpinner" ).gameObject.SetActive( true );
				
				overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");
				
				overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// The logo is left enabled, so it is already visible the next time the spinner is shown.
		/// </summary>
		public void HideGenericLoading() {
			if ( overlayCanvas ) {
				overlayCanvas.transform.Find( "LoadSpinner" ).gameObject.SetActive( false );
				
				overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Static helper for loaders. It depends on ClubPickerScreen being active, since
		/// GameObject.Find skips inactive objects. An empty text keeps the current message.
		/// Progress goes straight into fillAmount, which Unity clamps to 0..1, so 0.5 shows a
		/// half-filled bar and the default of 0 empties it.
		/// </summary>
		public static void SetLoadingScreenStatus(string text, float progress = 0f) {

			GameObject loadingPanel = GameObject.Find("ClubPickerScreen").transform.Find("LoadingPanel").gameObject;
			loadingPanel.transform.Find("Image").gameObject.SetActive(true);	// Logo
			
			if(text != String.Empty) {
				loadingPanel.transform.Find("Text").GetComponent<Text>().text = text;
			}
			
			loadingPanel.transform.Find("ProgressBar/Image").GetComponent<Image>().fillAmount = progress;
		}
		
		/// <summary>
		/// Completion handler for a load. On failure it repeats LoadSaveGameButtonClickHandler's
		/// return to the main menu. On success it builds the in-game UI and then draws the inbox,
		/// creating the inbox screen first if it is missing.
		/// </summary>
		private void DoneLoading(System.Object result) {
			if( Save.LoadGameFailure ) {
				Save.LoadGameFailure = false;

				Helpers.ShowToast(Translation.GetText("load-game-failed"));
				GameObject loadingPanel = GameObject.Find("ClubPickerScreen").transform.Find("LoadingPanel").gameObject;
				loadingPanel.transform.Find("Image").gameObject.SetActive(true);	// Logo
				loadingPanel.SetActive(false);
				screens[(int)Screens.MAIN_MENU].SetActive(true);
				screens[(int)Screens.CLUB_PICKER].SetActive(false);
				return;
			}

			screens[(int)Screens.CLUB_PICKER].SetActive(false);
			DrawInGameUI();
			UpdateTopBar();
			updateBottomBar();
			
			CheckForAndCreateScreenIfNeeded((int)Screens.INBOX); //load
			inboxScreen.DrawInboxScreen();
		}
		
		public void setInGame(bool set) {
			this.inGame = set;
		}

		/// <summary>
		/// Marks the UI as in-game and makes sure the top, side and bottom bars exist before any
		/// screen uses them.
		/// </summary>
		public void DrawInGameUI() {
			inGame = true;
			// Make sure ALL inGame overlays are instantiated:
			CheckForOverlayElement(Constants.OverlayElement.TOP_BAR);
			CheckForOverlayElement(Constants.OverlayElement.SIDE_BAR);
			CheckForOverlayElement(Constants.OverlayElement.BOTTOM_BAR);

			// When returning from a matchday, neither the screen change nor a modal happens.
			// Otherwise an available special offer shows the limited-time offer; if there is no
			// offer, a non-VIP player gets the VIP modal and a VIP player gets nothing.
			if (!Game.instance.ReturningFromMatchday) {
				ChangeScreen((int)Screens.OVERVIEW);  //loadinggame 
			}
			if (Game.CanHaveSpecialOffer() && !Game.instance.ReturningFromMatchday) {
				ModalController.Instance().showLimitedTimeOffer(Game.GetSpecialOfferDate());
			}else if(!Game.CanHaveSpecialOffer() && !Game.instance.ReturningFromMatchday && Game.instance.VIP==0){
				ModalController.Instance().ShowVIPModal();
			}
		}
		
		public void UpdateTopBar() {
			Game game = Game.instance;
			Translation.TranslateTopBar( topBar );
			string locale = Helpers.GetLocale();
			// Uses a culture built from the current locale. The first format gives a two-digit
			// day, abbreviated month name and four-digit year; the second gives an abbreviated
			// weekday and 24-hour time, with names localised.
			topBar.transform.Find("GameCalendar").transform.Find("Game Date").GetComponentInChildren<Text>().text = game.CurrentDate.ToString("dd MMM yyyy" ,  CultureInfo.CreateSpecificCulture(locale));
			topBar.transform.Find("GameCalendar").transform.Find("Game Time").GetComponentInChildren<Text>().text = game.CurrentDate.ToString("ddd HH:mm" ,  CultureInfo.CreateSpecificCulture(locale));
		}
		
		public void updateBottomBar() {

			// On desktop these fields live in the top bar. If the chosen bar has not been created
			// yet, nothing is updated.
			GameObject currentBottombar = bottomBar;
			
			if(Game.isDesktop)
				currentBottombar = topBar;
			
			if( currentBottombar == null )
				return;
			
			Game game = Game.instance;
			currentBottombar.transform.Find("ClubPoints/star/starlevel").GetComponentInChildren<Text>().text = game.ManagerLevel.ToString();
			
			// VIP styling hides the star image and recolours the progress bar. The badge sits
			// directly under ClubPoints on mobile but under ClubPoints/star on desktop.
			if (Game.instance.VIP == 1) {
				if (!Game.isDesktop) {
					currentBottombar.transform.Find("ClubPoints/star/Image").gameObject.SetActive(false);
					currentBottombar.transform.Find("ClubPoints/progbar/Image").GetComponent<Image>().color = Helpers.HexToColour("CCA500FF");
					currentBottombar.transform.Find ("ClubPoints/VIPBadge").gameObject.SetActive (true);
				} else {
					currentBottombar.transform.Find("ClubPoints/star/Image").gameObject.SetActive(false);
					currentBottombar.transform.Find("ClubPoints/progbar/Image").GetComponent<Image>().color = Helpers.HexToColour("CCA500FF");
					currentBottombar.transform.Find ("ClubPoints/star/VIPBadge").gameObject.SetActive (true);
				}
			}
			
			// CONST_MANAGER_LEVEL_POINTS is indexed by the current level to get the points goal.
			// With five entries, for example, level 4 shows "points/entry[4]", while level 5 or
			// above shows the "maximum" text with a full bar.
			if (game.ManagerLevel < Constants.CONST_MANAGER_LEVEL_POINTS.Length) {
				currentBottombar.transform.Find("ClubPoints/progbar/pointstext").GetComponentInChildren<Text>().text = game.ManagerPoints.ToString() + "/" + Constants.CONST_MANAGER_LEVEL_POINTS[game.ManagerLevel];
				currentBottombar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().maxAmount = Constants.CONST_MANAGER_LEVEL_POINTS[game.ManagerLevel];
				currentBottombar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().targetAmount = game.ManagerPoints;
			} else {
				currentBottombar.transform.Find("ClubPoints/progbar/pointstext").GetComponentInChildren<Text>().text = Translation.GetText("maximum");
				currentBottombar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().maxAmount = 1.0f;
				currentBottombar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().targetAmount = 1.0f;
			}
			
			// When the application identifier contains this package string, both currency icons
			// are replaced with sprites loaded from Resources.
			bool isChinaVersion = Application.identifier.Contains("com.jallevik.sm2018");

			if( isChinaVersion ) {
						currentBottombar.transform.Find("CurrencyBar/Clubpoints/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
						currentBottombar.transform.Find("CurrencyBar/ClubCash/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greencash1");
			}
			
			currentBottombar.transform.Find("ClubPoints/managerName").GetComponent<Text>().text = ManagerData.GetName(0);
			// Team money is wage budget plus transfer budget minus 52 times Club.GetWages. For
			// example, 1,000,000 + 2,000,000 − 40,000 × 52 gives 920,000. The result can be
			// negative.
			double teamMoney = game.ManagedClub[game.g_currUser].WageBudget + game.ManagedClub[game.g_currUser].TransferBudget - (Club.GetWages(game.ManagedClub[game.g_currUser].ClubID) * 52);
			currentBottombar.transform.Find("CurrencyBar/ClubCash/TeamMoney").GetComponent<Text>().text = Helpers.GetValueText(teamMoney, true);
			// This format groups thousands and always prints at least one digit, so 1234567
			// becomes "1,234,567" and 0 becomes "0".
			string creditAmount = string.Format("{0:#,###0}", game.SMCredits);
			currentBottombar.transform.Find("CurrencyBar/SMCredits/CoinAmount").GetComponent<Text>().text = creditAmount;
			currentBottombar.transform.Find("CurrencyBar/Clubpoints/TeamMoney").GetComponent<Text>().text = game.ClubPoints.ToString();
			
			UpdateNewsFeedBlob();
		}

		/// <summary>
		/// Runs only while the overview is current. Find returns null when the blob is missing or
		/// inactive, and in that case it is skipped.
		/// </summary>
		public void UpdateClubPointsBlobs() {
			if (g_currentscreen == (int)Screens.OVERVIEW) {
				GameObject messageBlob = GameObject.Find("ClubPointsBlob");
				if (messageBlob) UpdateCountBlob(messageBlob, Game.instance.ClubPoints);
			}
		}

		/// <summary>
		/// Routes the refresh by current screen. Scouting also refreshes its own blobs, and any
		/// screen not listed does nothing.
		/// </summary>
		public void UpdateFacilitiesBlobs() {
			if (g_currentscreen == (int)Screens.OVERVIEW)
				overviewScreen.UpdateFacilitiesBlobs();
			else if (g_currentscreen == (int)Screens.FACILITIES)
				UpdateFacilitiesSideBarBlobs();
			else if (g_currentscreen == (int)Screens.SCOUTING) {
				UpdateFacilitiesSideBarBlobs();
				scoutScreen.UpdateScoutBlobs();
			}else if(g_currentscreen == (int)Screens.TRAINING){
				UpdateFacilitiesSideBarBlobs();
			}

		}
		
		/// <summary>
		/// The side bar is ensured first so the Finds below can succeed. Only the facilities blob
		/// is null-checked, so each tab blob path must exist.
		/// </summary>
		public void UpdateFacilitiesSideBarBlobs() {
			CheckForOverlayElement(Constants.OverlayElement.SIDE_BAR);
			GameObject facilitiesTabs = overlayCanvas.transform.Find("SideBar/FacilitiesTabs").gameObject;
			
			Transform messageBlob = overlayCanvas.transform.Find("SideBar/Menu/Panel/Facilities/FacilitiesBlob");
			if (messageBlob != null) {
				int count = Facilities.GetFacilitiesBlobCount();
				GetInstance().UpdateCountBlob(messageBlob.gameObject, count);
			}
			
			int trainingBlobCount = Training.GetNumTraingingBlobs();
			GameObject trainingBlob = facilitiesTabs.transform.Find("Training/TrainingBlob").gameObject;
			UpdateCountBlob( trainingBlob, trainingBlobCount );
			
			int scoutingBlobCount = Scouting.GetNumScoutingBlobs();
			GameObject scoutBlob = facilitiesTabs.transform.Find("Scouting/ScoutBlob").gameObject;
			UpdateCountBlob( scoutBlob, scoutingBlobCount );
			
			int youthBlobCount = YouthAcademy.GetNumUnviewedYouthPlayers();
			GameObject youthBlob = facilitiesTabs.transform.Find("Youth/YouthBlob").gameObject;
			UpdateCountBlob( youthBlob, youthBlobCount );
		}
		
		/// <summary>
		/// A count of zero or less hides the blob. Any positive count, for example 3, shows "3" and
		/// activates it.
		/// </summary>
		public void UpdateCountBlob(GameObject messageBlob, int count) {
			if (count > 0) {
				messageBlob.transform.Find("Text").GetComponent<Text>().text = count.ToString();
				messageBlob.SetActive(true);
			} else {
				messageBlob.SetActive(false);
			}
		}
		
		#region sm2018
		
		/// <summary>
		/// Counts the manager-points text up from ManagerPoints minus addedManagerPoints to
		/// ManagerPoints over about one second. The bar's currentAmount is set to the target at
		/// once. With a start of 80 and a target of 100, the text shows 90 at half time. Mathf.Lerp
		/// clamps t, so the last frame shows exactly the target. This method uses bottomBar on
		/// every platform.
		/// </summary>
		public IEnumerator IncreaseManagerPointsNumber () {
			
            Game game = Game.instance;

			if (game.ManagerLevel < Constants.CONST_MANAGER_LEVEL_POINTS.Length) {
				
				float time  = 0f;
				int startMP = game.ManagerPoints - addedManagerPoints;
				int targetMP = game.ManagerPoints;
				int currentMP = Mathf.RoundToInt(Mathf.Lerp(startMP, targetMP, time));
				
				bottomBar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().maxAmount = Constants.CONST_MANAGER_LEVEL_POINTS[game.ManagerLevel];
				bottomBar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().currentAmount = targetMP;

				while (time < 1.0f) {
					time += Time.deltaTime / 1f; // We want this animation to run for 1 sec regardless of fps
					currentMP = (int)Mathf.Round(Mathf.Lerp(startMP, targetMP, time));
					bottomBar.transform.Find("ClubPoints/progbar/pointstext").GetComponentInChildren<Text>().text = Helpers.GetManagerLevelProgressText(currentMP, game.ManagerLevel);
					yield return new WaitForEndOfFrame();
				}
				
			}else{
				bottomBar.transform.Find("ClubPoints/progbar/pointstext").GetComponentInChildren<Text>().text = Translation.GetText("maximum");
				bottomBar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().maxAmount = 1.0f;
				bottomBar.transform.Find("ClubPoints/progbar").GetComponent<ProgressBar>().currentAmount = 1.0f;
			}
			
			// Cleared on both branches, so whatever checks this flag sees the animation as
			// finished once the coroutine ends.
			topBarManagerPointsIncreasing = false;
		}
		
		void ManagerPointsLevelUp () {
			
		}

		#endregion
	}
}
