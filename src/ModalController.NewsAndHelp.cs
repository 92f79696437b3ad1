/*
 * Handles leaving a game session, the cloud-backup prompts, the music and sound settings toggles,
 * the help and FAQ modal, and a paged news feed shown beside the inbox. ExitGame and the decline
 * path of the cloud-backup prompt both end in the ExecuteExitCode coroutine, which clears static
 * game and UI state, unloads asset bundles and loads scene index 1. The news feed is paged through
 * two shared fields, currentMaxInfoPanels and currentNewsArticle. Callers reset them before
 * calling generateNewsFeed, whose "load more" button raises the cap by three and calls it again.
 * Row prefabs come through GetModalPrefab, which caches Resources loads by path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace cyberio {
	public partial class ModalController : MonoBehaviour {

		/// <summary>
		/// Closes the current modal, turns on the overlay load spinner and its logo, and starts the
		/// teardown coroutine. An object named OverlayCanvas must exist; otherwise Find returns
		/// null and the transform access throws.
		/// </summary>
		public void ExitGame() {

			Instance().CloseModal();
			var overlay = GameObject.Find ("OverlayCanvas");
			Application.identifier.Contains ("com.jallevik.sm2018");
			overlay.transform.Find ("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive (true);
			overlay.transform.Find ("LoadSpinner").gameObject.SetActive (true);
			TranslateLoading ();
			StartCoroutine(ExecuteExitCode());
		}

		/// <summary>
		/// Shows the generic loading UI and waits one second before any teardown runs. It then
		/// destroys the game container, nulls Game.instance, empties the static screen, bottom-bar
		/// and image collections, resets transfer data and the current save slot, and starts
		/// unloading the generated scene. Last, it unloads the asset bundles and loads build index
		/// 1.
		/// </summary>
		public static IEnumerator ExecuteExitCode () {

			UI.GetInstance ().ShowGenericLoading ();
			yield return new WaitForSeconds (1.0f);
			// Find returns null when no GameContainer exists, so the .gameObject access would
			// throw; a live game container is a precondition.
			GameObject gameContainer = GameObject.Find ("GameContainer").gameObject;
			Game.instance = null;
			GameObject.Destroy (gameContainer);
			UI.screens.Clear ();
			UI.bottomBars.Clear ();
			ImageController.Clear ();
			Constants.runOnce = true;
			Transfers.ResetTransferData ();
			Save.currentSlot = -1;
			// The async unload is not awaited. The later LoadScene call uses the default single
			// mode, which replaces every loaded scene anyway.
			SceneManager.UnloadSceneAsync ("SP_Generated_Scene");
			Constants.runOnce = true;

			// Clears the international flag so the next session starts with it off.
			if (Game.isInternational) {
				Game.isInternational = false;
				UnityEngine.Debug.Log ("Existing game was international - turned international mode off cyberio.modalcontroller ");
			}

			// Runs after the game container is destroyed, because Unload(true) also destroys
			// objects that were loaded from the bundles.
			UnloadAssetBundles ();

			SceneManager.LoadScene (1);
			yield return null;

		}

		/// <summary>
		/// Unloads each static bundle only when its reference is non-null. Passing true also
		/// destroys every asset that was loaded from that bundle.
		/// </summary>
		static void UnloadAssetBundles() {

			if (UI.prefabAssetBundle != null) {
				UI.prefabAssetBundle.Unload (true);
				UnityEngine.Debug.Log ("Unload of the 19 prefabs bundle - 18 prefabs bundle cannot be loaded until this happens");
			}

            // if match bundle has been loaded, unload that too
            if (UI.matchSceneBundle != null) {
           		UI.matchSceneBundle.Unload(true);
				UnityEngine.Debug.Log("Unload of the 19 matchSceneBundle - cannot be loaded until this happens");
			}

		}

		/// <summary>
		/// Sets ShouldExitAfterCloudSave before showing the prompt. Accepting saves the current
		/// slot and copies it to cloud slot 0. Declining closes the modal and runs the exit
		/// teardown when the back button was pressed or the flag is still set.
		/// </summary>
		public void ShowCloudBackupConfirm() {

            Game.LogConsole("Entered ShowCloudBackupConfirm()");
			// ShowCloudBackupConfirmAfterLogin sets this shared flag to false, so whichever prompt
			// was opened most recently decides whether declining exits.
			ShouldExitAfterCloudSave = true;
            ShowCloudBackupModal (
                Translation.GetText("save-to-cloud"),
                Translation.GetText("backup-check"),
                () => {
                    CloseModal();
                    UI.GetInstance().ShowGenericLoading();
                    // The local save runs before the copy, so CopySaveToCloud works from the slot
                    // as just written.
                    Save.SaveData(Save.currentSlot, false);
                    Save.CopySaveToCloud(Save.currentSlot, 0);
                },
                () => {
                    CloseModal();
                    if (UI.GetInstance().isBackBtnPressed) {
                        TranslateLoading();
                        StartCoroutine(ExecuteExitCode());
                    } else if (ShouldExitAfterCloudSave) {
                        TranslateLoading();
                        StartCoroutine(ExecuteExitCode());
                    }
                }
            );

        }

        /// <summary>
        /// Uses the same save-and-copy path as ShowCloudBackupConfirm. Declining hands control back
        /// to Game.instance.LoginResultAction instead of exiting, and the shared exit flag is
        /// cleared first.
        /// </summary>
        public void ShowCloudBackupConfirmAfterLogin() {

            Game.LogConsole("Entered ShowCloudBackupConfirmAfterLogin()");
            ShouldExitAfterCloudSave = false;
            ShowCloudBackupModal(
                Translation.GetText("save-to-cloud"),
                Translation.GetText("backup-check"),
                () => {
                    CloseModal();
                    UI.GetInstance().ShowGenericLoading();
                    Save.SaveData(Save.currentSlot, false);
                    Save.CopySaveToCloud(Save.currentSlot, 0);
                },
                () => {
                    CloseModal();
                    Game.instance.LoginResultAction();
                }
            );

        }

        /// <summary>
        /// The Music pref uses 1 for on. Each call flips it and sets the button label and colour,
        /// red for off and green for on. In both cases it then asks the AudioController to load the
        /// menu background music. GetInt returns 0 for a missing key, so the first toggle on a
        /// fresh install turns music on.
        /// </summary>
        public void ToggleMusic() {

            if (PlayerPrefs.GetInt ("Music") == 1) {

                GameObject MusicState = activeModalPanel.transform.Find ("SettingsModal/BottomPanel/SettingsContents").gameObject;
                MusicState.transform.Find ("Music/Button/Text").GetComponent<Text> ().text = Translation.GetText ("off");
                MusicState.transform.Find ("Music/Button").GetComponent<Image> ().color = Helpers.HexToColour ("FF0000FF");
                PlayerPrefs.SetInt ("Music", 0);

            } else {

                GameObject MusicState = activeModalPanel.transform.Find ("SettingsModal/BottomPanel/SettingsContents").gameObject;
                MusicState.transform.Find ("Music/Button/Text").GetComponent<Text> ().text = Translation.GetText ("on");
                MusicState.transform.Find ("Music/Button").GetComponent<Image> ().color = Helpers.HexToColour ("00AC7BFF");
                PlayerPrefs.SetInt ("Music", 1);
            }
            GameObject.Find ("AudioController").GetComponent<AudioController>().LoadBackgroundMusic (AudioController.SoundToPlay.MENU_BACKGROUND);
        }

        /// <summary>
        /// The SFX pref works the opposite way to Music: 0 is shown as "on" and 1 as "off". When
        /// the pref is 0, the button switches to the "off" look and the pref to 1, and the reverse
        /// when it is 1. A missing key reads as 0, so the first toggle shows "off".
        /// </summary>
        void ToggleSFX() {

            if (PlayerPrefs.GetInt ("SFX") == 0) {

                GameObject SFXInfo = activeModalPanel.transform.Find ("SettingsModal/BottomPanel/SettingsContents").gameObject;
                SFXInfo.transform.Find ("SFX/Button/Text").GetComponent<Text> ().text = Translation.GetText ("off");
                SFXInfo.transform.Find ("SFX/Button").GetComponent<Image> ().color = Helpers.HexToColour ("FF0000FF");
                PlayerPrefs.SetInt ("SFX", 1);
            } else {

                GameObject SFXInfo = activeModalPanel.transform.Find ("SettingsModal/BottomPanel/SettingsContents").gameObject;
                SFXInfo.transform.Find ("SFX/Button/Text").GetComponent<Text> ().text = Translation.GetText ("on");
                SFXInfo.transform.Find ("SFX/Button").GetComponent<Image> ().color = Helpers.HexToColour ("00AC7BFF");
                PlayerPrefs.SetInt ("SFX", 0);

            }

        }

        /// <summary>
        /// Reuses an open SubmitBugModal clone when there is one. Otherwise it loads the desktop
        /// prefab through the asset-bundle-or-resources loader, or the mobile prefab from
        /// Resources, and displays it, returning early if DisplayModal gives null. It then sets the
        /// translated labels and passes the submit view, the support-ticket view and the HelpModel
        /// instance to Help.Init.
        /// </summary>
        public void ShowHelpModal(string defaultErrorMessage = "") {

			GameObject modal = null;
            if (GameObject.Find("SubmitBugModal(Clone)") == null) {

                GameObject tempHold = null;
                if (Game.isDesktop) {
                    tempHold = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref tempHold, "SubmitBugModal_Desktop", "Modals");
                } else {
                    tempHold = Resources.Load<GameObject>("Modals/SubmitBugModal");
                }
                modal = DisplayModal(tempHold, Translation.GetText("help"));
				if (modal == null) {
					return;
				}
			} else {
                modal = GameObject.Find("SubmitBugModal(Clone)");
            }

			modal.transform.Find ("BottomPanel/HelpMenu/HelpPanel/Panel/Text").GetComponent<UnityEngine.UI.Text> ().text = Translation.GetText ("help");
			modal.transform.Find ("BottomPanel/HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel/BugReportBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText ("bug-report");
			modal.transform.Find ("BottomPanel/ScrollView/InfoPanel/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText ("bug-enter-your-bug-report");
			modal.transform.Find ("BottomPanel/ScrollView/InfoPanel/InputField/SubmitBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText ("submit");
			modal.transform.Find ("BottomPanel/HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel/FaqBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText ("frequently-asked-questions");

			modal.GetComponent<Help>().Init(modal.transform.Find ("BottomPanel/ScrollView").GetComponent<HelpSubmitBugView>(), modal.transform.Find ("BottomPanel/SupportTicketView").GetComponent<HelpSupportTicketView>(), HelpModel.GetInstance() );

            // The default argument is the empty string, so only callers that pass a message go to
            // DefaultToReportBug.
            if( defaultErrorMessage != string.Empty ) {
                modal.GetComponent<Help>().DefaultToReportBug( defaultErrorMessage );
            }
        }

        /// <summary>
        /// Reads and parses the help JSON from Resources on every call, swaps the button container
        /// for the FAQ container, and shows the back button. It then clones the hidden Question and
        /// Answer templates once for each paragraph whose dataID equals select. Every clone is
        /// tagged HelpOptions so the back button can find and destroy it.
        /// </summary>
        public void ShowHelpText(GameObject modal, int select) {

            string jsonFile = Resources.Load<TextAsset>("help").text;
            helpData helpText = JsonUtility.FromJson<helpData>(jsonFile);

            GameObject backBtn = modal.transform.Find("BottomPanel/backBtn").gameObject;
            backBtn.SetActive(true);

            modal.transform.Find("BottomPanel/BtnContainer").gameObject.SetActive(false);
            modal.transform.Find("BottomPanel/FAQContainer").gameObject.SetActive(true);

            GameObject FAQ = modal.transform.Find("BottomPanel/FAQContainer/ScrollViewFAQ/FAQ").gameObject;
            GameObject Q = FAQ.transform.Find("Question").gameObject;
            GameObject A = FAQ.transform.Find("Answer").gameObject;

            // Q and A are templates that stay hidden. They are only cloned, and an Answer clone
            // starts inactive because its template is inactive.
            Q.SetActive(false);
            A.SetActive(false);

            // Each call adds another listener to this button. The listener activates every FAQ
            // child, destroys all HelpOptions clones and restores the button view. The templates
            // are hidden again at the end because the first loop has just activated them.
            backBtn.GetComponent<Button>().onClick.AddListener(delegate { 

				foreach (Transform child in FAQ.transform) {
					child.gameObject.SetActive(true);
				}

				GameObject [] oldHelpTextObjects = GameObject.FindGameObjectsWithTag("HelpOptions");
				foreach (GameObject oldHelpTextObject in oldHelpTextObjects) {
					Destroy(oldHelpTextObject);
				}

				modal.transform.Find ("BottomPanel/BtnContainer").gameObject.SetActive (true);
				modal.transform.Find ("BottomPanel/FAQContainer").gameObject.SetActive (false);
				Q.SetActive(false);
				A.SetActive(false);
				backBtn.SetActive(false);

            });

            foreach (paragraph paragraph in helpText.array.Where(p => p.dataID == select) ) {

                GameObject qClone = GameObject.Instantiate(Q);
                // Setting parent through the property keeps the world transform, so the local
                // scale is reset to 1 afterwards to undo any scale change from the new parent.
                qClone.transform.parent = FAQ.transform;
                qClone.transform.localScale = new Vector3(1, 1, 1);
                qClone.tag = "HelpOptions";
                GameObject aClone = GameObject.Instantiate(A);
                aClone.transform.parent = FAQ.transform;
                aClone.transform.localScale = new Vector3(1, 1, 1);
                aClone.tag = "HelpOptions";

                // Only the question is shown; the answer stays inactive until the question button
                // toggles it.
                qClone.SetActive(true);
                qClone.name = "Q:" + paragraph.paragraphID;
                aClone.name = "A:" + paragraph.paragraphID;


                // Rewrites the older title references in the stored text to the newer title before
                // parsing.
                string paragraphText = paragraph.paragraphText.Replace("SM16", "SM18");
                paragraphText = paragraphText.Replace("Soccer Manager 16", "Soccer Manager 18");
                // Expects the question, then "<faqa>", then the answer. For "<faqq>How?<br
                // /><faqa>Like this", parts[0] becomes "How?" after the tags are stripped and
                // parts[1] is "Like this". Text without "<faqa>" gives only one part, so reading
                // parts[1] throws. Anything after a second "<faqa>" is ignored.
                string[] parts = paragraphText.Split(new string[] {"<faqa>"}, StringSplitOptions.None);
                parts[0] = parts[0].Replace("<faqq>", string.Empty);
                parts[0] = parts[0].Replace("<br />", string.Empty);
                qClone.transform.Find("Text").GetComponent<Text>().text = parts[0];
                aClone.GetComponent<Text>().text = parts[1];


                qClone.GetComponent<Button>().onClick.AddListener(delegate {

                    // Despite its name, the value is true when the answer is currently shown, so
                    // setting its negation toggles visibility.
                    bool isHidden = aClone.activeSelf;

                    aClone.SetActive(!isHidden);
                    
                });

            }

        }

        /// <summary>
        /// Loads each Resources path once and stores the result in modalGameObjects for later
        /// calls. Resources.Load returns null for a missing path, and that null is cached as well.
        /// </summary>
        public GameObject GetModalPrefab(string resourceLocation) {
            if (modalGameObjects.ContainsKey(resourceLocation) == false) {
                modalGameObjects.Add(resourceLocation, Resources.Load<GameObject>(resourceLocation));
            }
            return modalGameObjects[resourceLocation];
        }

        /// <summary>
        /// Chooses the desktop or mobile prefab, displays it and sets the translated title. It
        /// removes rows left from an earlier fill, resets paging to the first article, builds the
        /// first page and then calls SetNewsFeedTime.
        /// </summary>
        public void showNewsFeedModal() {

            string prefabLocation = Game.isDesktop ? "Modals/NewsFeedModal_19_Desktop" : "Modals/NewsFeedModal_19";
            GameObject tempHold = Resources.Load<GameObject>(prefabLocation);
            GameObject modal = DisplayModal(tempHold, "News Feed");
			if (modal == null) {
				return;
			}

            GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;
            GameObject topPanel = modal.transform.Find("TopPanel").gameObject;
            GameObject newsfeedContainer = bottomPanel.transform.Find("NewsFeedContainer").gameObject;
            GameObject scroll = newsfeedContainer.transform.Find("ScrollView").gameObject;


            // Unix epoch. generateNewsFeed rebuilds this value for each row, so the passed value
            // is only a starting point.
            System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

            // Translation
            topPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("news-feed-title");

            // populate Feed
            Transform hitBoxPanel = scroll.transform.Find("InfoPanel");

            if (hitBoxPanel != null) {
                DestroyOldModals(hitBoxPanel);
            }

            // The first page holds at most three articles: 7 items gives a cap of 3, 2 items gives
            // 2, and 0 items gives 0, so no row is built.
            currentMaxInfoPanels = Game.instance.NewsFeedData.Count > 3 ? 3 : Game.instance.NewsFeedData.Count;
            currentNewsArticle = 0;

            generateNewsFeed(dateTime, modal);
            UI.GetInstance().SetNewsFeedTime();
        }

        /// <summary>
        /// Displays the inbox modal, stores its InboxScreen in the shared field, draws the inbox
        /// and shows the content for msgID. It then scrolls to the bottom, where a normalized
        /// position of 0 places the view, and sets the translated labels.
        /// </summary>
        public void showInboxModal(int msgID) {

            string prefabLocation = Game.isDesktop ? "Modals/InboxMessageModal_Desktop" : "Modals/InboxMessageModal_19";

            GameObject tempHold = Resources.Load<GameObject>(prefabLocation);
            GameObject modal = DisplayModal(tempHold, "Message");
			if (modal == null) {
				return;
			}

			// The fixed name lets RefreshInboxModal and showMessageAndNewsPanel find the modal
			// whichever prefab variant was loaded.
			modal.name = "InboxMessageModal_19";
			GameObject topPanel = modal.transform.Find("TopPanel").gameObject;
			string locale = Helpers.GetLocale();
			System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			GameObject closeBtn = topPanel.transform.Find("CloseBtn").gameObject;

			inboxScreen = modal.GetComponent<InboxScreen>();

			inboxScreen.DrawInbox(modal, msgID, true);
			inboxScreen.DisplayMessageContent(modal, msgID);
            modal.transform.Find("BottomPanel/Inbox/InboxContainer/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition = 0;

            // Translation
            modal.transform.Find("BottomPanel/Inbox/InboxContainer/Inbox/Text").GetComponent<Text>().text = Translation.GetText("inbox");
            modal.transform.Find("TopPanel/Text").GetComponent<Text>().text = Translation.GetText("message-modal-title");
		}

		/// <summary>
		/// Searches activeModals for the first entry named InboxMessageModal_19. If one is found
		/// and inboxScreen is set, it redraws the inbox with the current user's last message index;
		/// for example, 5 messages gives index 4.
		/// </summary>
		public void RefreshInboxModal()
		{
			int modalIndex = -1;

			for(int i = 0; i < activeModals.Count; i++)
			{
				if(activeModals[i].name == "InboxMessageModal_19")
				{
					modalIndex = i;
					break;
				}
			}

			if(modalIndex != -1 && inboxScreen != null)
			{
				inboxScreen.DrawInbox(activeModals[modalIndex].gameObject, Game.instance.ManagedClub[Game.instance.g_currUser].messages.Count - 1, true);
			}
		}

        /// <summary>
        /// Destroys every child of the panel that has no Camera component. Destroy is deferred to
        /// the end of the frame, so childCount and the indices stay stable while the loop runs.
        /// </summary>
        void DestroyOldModals(Transform hitBoxPanel) {
            for (int i = 0; i < hitBoxPanel.childCount; i++) {
                if (hitBoxPanel.GetChild(i).GetComponent<Camera>() == null) {
                    Destroy(hitBoxPanel.GetChild(i).gameObject);
                }
            }
        }

		/// <summary>
		/// Hides the card while the numpad is shown and shows it again when the numpad closes.
		/// </summary>
		void HidePlayerCardForNumpad(bool numPadShown, GameObject playerCard) {

			playerCard.SetActive (!numPadShown);
		}

        /// <summary>
        /// Waits for the download, then builds a sprite from the whole texture with its pivot at
        /// the bottom-left. It hides the loader and shows the image. The null checks cover rows
        /// destroyed during the download, since destroyed Unity objects compare equal to null.
        /// </summary>
        IEnumerator getImage(Image setImage, Image loaderImage, string getUrl = "http://visualise.com/wp-content/uploads/2015/07/news-thumbnail-youtube-1020x620-c-default.jpg") {

            WWW www = new WWW(getUrl);
            yield return www;

            
            if (setImage != null) {
                setImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
            }


            if (loaderImage != null) {
                loaderImage.gameObject.SetActive(false);
            }
            if (setImage != null) {
                setImage.gameObject.SetActive(true);
            }

        }


        /// <summary>
        /// Waits 0.1 seconds before reading rect.sizeDelta, giving layout time to update, then
        /// copies that height onto the sprite while keeping its width.
        /// </summary>
        IEnumerator SetMessageHeight(SpriteRenderer image, RectTransform rect) {

            yield return new WaitForSeconds(0.1f);
            image.size = new Vector2(image.size.x, rect.sizeDelta.y);
        }

        /// <summary>
        /// Uses the same 0.1 second wait, then copies the body text's height into the row's
        /// preferred layout height.
        /// </summary>
        IEnumerator SetTextHeight(RectTransform textRect, RectTransform rowBodyText) {

            yield return new WaitForSeconds(0.1f);

            textRect.GetComponent<LayoutElement>().preferredHeight = rowBodyText.sizeDelta.y;

        }

        /// <summary>
        /// Opens a fixed channel page through the platform's URL handler.
        /// </summary>
        public void OpenYoutubePage() {

            Application.OpenURL("https://www.youtube.com/channel/example-channel/featured");

        }

        public void OpenPage(string VideoUrl) {

            Application.OpenURL(VideoUrl);

        }

        /// <summary>
        /// Appends rows from currentNewsArticle up to currentMaxInfoPanels into the InfoPanel under
        /// the modal's news scroll view, leaving earlier rows in place. modal must be the root that
        /// has BottomPanel and TopPanel children. When more articles remain, it appends a "load
        /// more" button.
        /// </summary>
        public void generateNewsFeed(System.DateTime dateTime, GameObject modal) {

            GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;
            GameObject topPanel = modal.transform.Find("TopPanel").gameObject;
			GameObject newsfeedContainer = bottomPanel.transform.Find("NewsFeedContainer/ScrollView").gameObject;

			GameObject rowPanel = newsfeedContainer.transform.Find("InfoPanel").gameObject;
			int setPanelNumbers = 0;
			GameObject imageLoaderClone, rowPanel2;


			// setPanelNumbers is reassigned from currentNewsArticle on each pass. With a cap of 3
			// starting at 0, articles 0 to 2 are built. On the fourth pass the index reads 3,
			// equals the cap and breaks. A BoxType outside 1 to 4 builds no row but still advances
			// the index.
			while (setPanelNumbers < currentMaxInfoPanels) {
				setPanelNumbers = currentNewsArticle;

				if (setPanelNumbers == currentMaxInfoPanels) {
					break;
				}

                int boxType = Game.instance.NewsFeedData[setPanelNumbers].BoxType;
                switch (boxType) {
                    // Types 1 and 2 share the video row layout; only type 1 shows the play button.
                    case 1:        // video
                    case 2:
                        // video home button
                        imageLoaderClone = GameObject.Instantiate(GetModalPrefab(infoRowVideo), rowPanel.transform, false);
                        imageLoaderClone.SetActive(true);
                        Image infoImage = imageLoaderClone.transform.Find("InfoHeading/Image").GetComponent<Image>();
                        Image loaderImage = imageLoaderClone.transform.Find("InfoHeading/LoaderImage").GetComponent<Image>();

                        string getUrl = Game.instance.NewsFeedData[setPanelNumbers].VideoImageURL;
                        StartCoroutine(getImage(infoImage, loaderImage, getUrl));
                        if (boxType == 2) {
                            imageLoaderClone.transform.Find("InfoHeading/playButton").gameObject.SetActive(false);
                        } else {
                            imageLoaderClone.transform.Find("InfoHeading/playButton").gameObject.SetActive(true);
                        }
                        string getLinkUrl = Game.instance.NewsFeedData[setPanelNumbers].LinkURL;
                        Transform imageLoaderCloneTransform = imageLoaderClone.transform;
                        imageLoaderCloneTransform.GetComponent<Button>().onClick.RemoveAllListeners();
                        // getLinkUrl is declared inside the loop body, so each row's listener
                        // captures its own URL.
                        imageLoaderCloneTransform.GetComponent<Button>().onClick.AddListener(delegate {
                            OpenPage(getLinkUrl);
                        });

                        dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                        // InfoDate is read as seconds since the Unix epoch and shown in local
                        // time. For example, 86400 is shown as "02 / 01" on a UTC clock.
                        dateTime = dateTime.AddSeconds(Game.instance.NewsFeedData[setPanelNumbers].InfoDate).ToLocalTime();
                        imageLoaderClone.transform.Find("InfoHeading/InfoTitleText").GetComponent<Text>().text = Game.instance.NewsFeedData[setPanelNumbers].InfoTitle;
                        imageLoaderClone.transform.Find("InfoHeading/InfoContentText").GetComponent<Text>().text = Game.instance.NewsFeedData[setPanelNumbers].Category;
                        imageLoaderClone.transform.Find("InfoHeading/InfoDateText").GetComponent<Text>().text = dateTime.ToString("dd / MM");
                        break;
                    case 3:     // description links to web
                        imageLoaderClone = GameObject.Instantiate(GetModalPrefab(infoRowTextUpdate), rowPanel.transform, false);
                        imageLoaderClone.SetActive(true);
                        infoImage = imageLoaderClone.transform.Find("InfoHeading/Image").GetComponent<Image>();
                        loaderImage = imageLoaderClone.transform.Find("InfoHeading/LoaderImage").GetComponent<Image>();

                        // In this case the roles are swapped: getUrl holds the link and getLinkUrl
                        // holds the image URL.
                        getUrl = Game.instance.NewsFeedData[setPanelNumbers].LinkURL;
                        Transform imageLoaderCloneTransformTwo = imageLoaderClone.transform;
                        imageLoaderCloneTransformTwo.GetComponent<Button>().onClick.RemoveAllListeners();
                        imageLoaderCloneTransformTwo.GetComponent<Button>().onClick.AddListener(delegate {
                            OpenPage(getUrl);
                        });

                        dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                        dateTime = dateTime.AddSeconds(Game.instance.NewsFeedData[setPanelNumbers].InfoDate).ToLocalTime();
                        imageLoaderClone.transform.Find("InfoHeading/InfoTitleText").GetComponent<Text>().text = Game.instance.NewsFeedData[setPanelNumbers].InfoTitle;
                        imageLoaderClone.transform.Find("InfoHeading/InfoContentText").GetComponent<Text>().text = Game.instance.NewsFeedData[setPanelNumbers].Category;
                        // This row uses the full default format of the current culture rather than
                        // the day and month format used by the other row types.
                        imageLoaderClone.transform.Find("InfoHeading/InfoDateText").GetComponent<Text>().text = dateTime.ToString();

                        string infoMessage = Game.instance.NewsFeedData[setPanelNumbers].InfoMessage;
                        // Two commas become a line break and two dots a bullet, so
                        // "Fixes,,..Faster" becomes "Fixes", a new line, then "•Faster".
                        infoMessage = infoMessage.Replace(",,", "\n");
                        infoMessage = infoMessage.Replace("..", "•");

                        getLinkUrl = Game.instance.NewsFeedData[setPanelNumbers].ImageURL;
                        StartCoroutine(getImage(infoImage, loaderImage, getLinkUrl));

                        RectTransform textSetDown = imageLoaderClone.transform.Find("InfoBodyTextContainer/InfoBodyText").GetComponent<RectTransform>();
                        textSetDown.GetComponent<Text>().text = infoMessage;
                        break;
                    case 4: // Description
                        imageLoaderClone = GameObject.Instantiate(GetModalPrefab(infoRowText), rowPanel.transform, false);
                        imageLoaderClone.SetActive(true);
                        // These lookups go through the new clone, so they find this row's images.
                        infoImage = imageLoaderClone.transform.Find("InfoHeading/Image").GetComponent<Image>();
                        loaderImage = imageLoaderClone.transform.Find("InfoHeading/LoaderImage").GetComponent<Image>();

                        getLinkUrl = Game.instance.NewsFeedData[setPanelNumbers].LinkURL;
                        Transform imageLoaderCloneTransformThree = imageLoaderClone.transform;
                        imageLoaderCloneTransformThree.GetComponent<Button>().onClick.RemoveAllListeners();
                        imageLoaderCloneTransformThree.GetComponent<Button>().onClick.AddListener(delegate {
                            OpenPage(getLinkUrl);
                        });

                        dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                        dateTime = dateTime.AddSeconds(Game.instance.NewsFeedData[setPanelNumbers].InfoDate).ToLocalTime();
                        imageLoaderClone.transform.Find("InfoHeading/InfoTitleText").GetComponent<Text>().text = Game.instance.NewsFeedData[setPanelNumbers].InfoTitle;
                        imageLoaderClone.transform.Find("InfoHeading/InfoContentText").GetComponent<Text>().text = Game.instance.NewsFeedData[setPanelNumbers].Category;
                        imageLoaderClone.transform.Find("InfoHeading/InfoDateText").GetComponent<Text>().text = dateTime.ToString("dd / MM");

                        getUrl = Game.instance.NewsFeedData[setPanelNumbers].ImageURL;
                        StartCoroutine(getImage(infoImage, loaderImage, getUrl));
                        break;

                }

                currentNewsArticle++;

            }



            // With 7 articles the button appears at caps 3 and 6. The second click clamps the cap
            // to 7, which builds the last row and adds no further button.
            if (currentMaxInfoPanels < Game.instance.NewsFeedData.Count) {
                rowPanel2 = GameObject.Instantiate(GetModalPrefab(loadMoreButton), rowPanel.transform, false);
                rowPanel2.SetActive(true);

                Transform rowPanel2Transform = rowPanel2.transform;
                rowPanel2Transform.GetComponent<Button>().onClick.RemoveAllListeners();
                rowPanel2Transform.GetComponent<Button>().onClick.AddListener(delegate {
                    // The button removes itself before the next page is built; a new one is
                    // appended after the new rows if articles still remain.
                    GameObject.Destroy(rowPanel2);
                    currentMaxInfoPanels = currentMaxInfoPanels + 3;
                    if (currentMaxInfoPanels > Game.instance.NewsFeedData.Count) {
                        currentMaxInfoPanels = Game.instance.NewsFeedData.Count;
                    }

                    generateNewsFeed(dateTime, modal);

                });

            }

        }

        /// <summary>
        /// panelType 2 shows the news feed and 1 shows the inbox messages; any other value only
        /// hides both the news and message containers. The modal must have been opened by
        /// showInboxModal, because the full paths below depend on the name it sets.
        /// </summary>
        public void showMessageAndNewsPanel(int panelType) {

			Game game = Game.instance;

			GameObject modal = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/BottomPanel").gameObject;
			GameObject topPanel = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/InboxMessageModal_19/TopPanel").gameObject;
			
			GameObject tabButtons = modal.transform.Find("TabButtons").gameObject;
			GameObject newsfeedContainer = modal.transform.Find("NewsFeedContainer").gameObject;
			GameObject messageContainer = modal.transform.Find("MessageContainer").gameObject;
			GameObject inboxContainer = modal.transform.Find("Inbox").gameObject;
			GameObject buttonsContainer = modal.transform.Find("Buttons").gameObject;
			
			GameObject scroll = newsfeedContainer.transform.Find("ScrollView").gameObject;
			
			System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            string locale = Helpers.GetLocale();

			newsTab = tabButtons.transform.Find("NewsFeed").gameObject;
			messageTab = tabButtons.transform.Find("Inbox").gameObject;

			newsfeedContainer.SetActive(panelType == 2);
			messageContainer.SetActive(panelType == 1);

			if (panelType == 2) { // newsfeed window

                Transform hitBoxPanel = scroll.transform.Find("InfoPanel");
                
                if (hitBoxPanel != null) {
                    DestroyOldModals(hitBoxPanel);
                }

                inboxContainer.gameObject.SetActive(false);
                messageContainer.SetActive(false);
                newsfeedContainer.SetActive(true);
				// Tab index 1 is the news tab and index 0 is the inbox tab, matching the branch
				// below.
				tabButtons.GetComponent<TabsBlue>().TabSelectedIndex(1);

				buttonsContainer.SetActive(false);

                currentMaxInfoPanels = Game.instance.NewsFeedData.Count > 3 ? 3 : Game.instance.NewsFeedData.Count;
                currentNewsArticle = 0;

                // The local modal variable here is BottomPanel, so its parent is passed, because
                // generateNewsFeed looks up BottomPanel and TopPanel as children of the root.
                generateNewsFeed(dateTime, modal.transform.parent.gameObject);

            } else if (panelType == 1) { // message window

				inboxContainer.gameObject.SetActive(true);
				messageContainer.SetActive(true);
				newsfeedContainer.SetActive(false);
				tabButtons.GetComponent<TabsBlue>().TabSelectedIndex(0);

				buttonsContainer.SetActive(true);

				for(int i = 0; i < game.ManagedClub[game.g_currUser].messages.Count; i++)
				{
					Message message = game.ManagedClub[game.g_currUser].messages[i];
					string messageText = message.Text;
					string messageDateDay = message.Date.ToString("ddd dd MMM yyyy", CultureInfo.CreateSpecificCulture(locale));
					int lastItemIndex = game.ManagedClub[game.g_currUser].messages.Count - 1;
				}
            }

        }

    }
}
