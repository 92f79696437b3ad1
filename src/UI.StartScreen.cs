using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.Globalization;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;
using CielaSpike;

namespace cyberio
{
    using Screen = Constants.Screen;
    public partial class UI : MonoBehaviour
    {
        IEnumerator ShowHideSidebar()
        {
            // This flag stays true for the whole slide so that callers can ignore toggles while
            // the menu is moving.
            mainMenuMoving = true;
            GameObject menuBar = overlayCanvas.transform.Find("SideBar/Menu").gameObject;
            // The menu slides toward -278 when it is shown, which hides it, and toward 25 when it
            // is hidden, which reveals it. menuShown is flipped only after the slide finishes.
            float targetPos = (menuShown ? -278f : 25f);
            Vector3 currentPos = menuBar.transform.localPosition;
            Vector3 newPos = new Vector3(targetPos, currentPos.y, 0);
            float time = 0f;

            while (time < 1.0f)
            {
                // Dividing by 0.2 gives about a 0.2 second slide that does not depend on frame
                // rate.
                time += Time.deltaTime / 0.2f;
                menuBar.transform.localPosition = Vector3.Lerp(currentPos, newPos, time);
                yield return new WaitForEndOfFrame();
            }

            menuShown = !menuShown;
            mainMenuMoving = false;
        }

        //Show screen helper methods
        IEnumerator SlideScreenTransition(GameObject screenEntering, int screenID)
        {
            // This stops a second slide of the same screen from starting while one is running. A
            // different screen may still start, and it takes ownership of movingScreen.
            if (screenMoving && movingScreen == screenEntering) yield break;

            screenMoving = true;
            movingScreen = screenEntering;

            var enteringRect = screenEntering.transform.GetComponent<RectTransform>();
            var screenEnteringWidth = enteringRect.rect.width;

            // Centre-anchoring on x and stretching on y lets the x position slide freely. The
            // width is set again from the measured rect so the screen keeps its size after the
            // anchor change.
            enteringRect.anchorMin = new Vector2(0.5f, 0);
            enteringRect.anchorMax = new Vector2(0.5f, 1);
            enteringRect.sizeDelta = new Vector2(screenEnteringWidth, enteringRect.sizeDelta.y);

            // The stored start position is used when there is one, so that a screen caught
            // mid-slide does not take its offset position as the new rest point.
            Vector3 currentPos = screenStartPos.ContainsKey(screenID) ? screenStartPos[screenID] : screenEntering.transform.localPosition;

            var extraDistance = 0f;
            if (isUltraThinScreen)
            {
                extraDistance += screenMargin;
            }

            // The start position is one full screen width to the right of the rest point, plus
            // screenMargin on ultra-thin screens, so the screen begins fully off view. For
            // example, with a width of 1080 and a margin of 40, it starts 1120 units right of its
            // rest x.
            var startPos = new Vector3(currentPos.x + (screenEnteringWidth + extraDistance) * (1), currentPos.y, 0); //Move offstage to the right
            screenEntering.transform.localPosition = startPos;

			// The squad, league tables and unmanaged player screens wait 0.6 s before sliding in,
			// while every other screen waits 0.3 s.
			switch (screenID) {
				case (int)Constants.Screens.SQUAD_SCREEN:
				case (int)Constants.Screens.LEAGUE_TABLES_SCREEN:
				case (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN:
					yield return new WaitForSeconds(0.6f);
					break;
                default:
                    yield return new WaitForSeconds(0.3f);
                    break;
			}

            float time = 0f;
            float exTime = 0f;
            while (time < 1.0f)
            {
                // Dividing by 0.2 makes the slide take about 0.2 seconds whatever the frame rate.
                // At 60 fps each frame adds roughly 0.083, so the loop runs about 12 frames.
                time += Time.deltaTime / 0.2f;
                // Ease-out cubic: exTime = 1 - (1 - t)^3, so at t = 0.5 the screen has covered
                // 87.5% of the distance and it slows as it arrives. Time can step past 1, which
                // gives an exTime above 1, so the last frame can land slightly beyond the rest
                // position.
                exTime = 1 - Mathf.Pow(1 - time, 3);
                screenEntering.transform.localPosition = Vector3.Lerp(startPos, currentPos, exTime);
                yield return new WaitForEndOfFrame();
            }
            // Another transition may have taken over movingScreen while this one was running. In
            // that case the flag stays set, because the newer slide still owns it and will clear
            // it.
            if (movingScreen == screenEntering)
            {
                screenMoving = false;
            }
        }

        //Helper screen methods - clean if need
        public bool CheckLastInStackScreenID(int screenID)
        {
            // Last() throws when the stack is empty, so callers must have pushed at least one
            // screen first.
            int laststackfornow = (Game.instance.screenStack.Last());
            if (laststackfornow == screenID)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public void AddToStack(int screenID)
        {
            AddToStack(screenID, null);
        }
        /// <summary>
        /// screenStack and screenStackOpts are parallel lists: index i of one matches index i of
        /// the other. Every add, remove and clear has to touch both, or the options will drift off
        /// their screens.
        /// </summary>
        public void AddToStack(int screenID, object opts)
        {
            Game.instance.screenStack.Add(screenID);
            Game.instance.screenStackOpts.Add(opts);
        }
        public void ClearStack()
        {
            Game.instance.screenStack.Clear();
            Game.instance.screenStackOpts.Clear();
        }
        /// <summary>
        /// The index has to be valid in both lists, otherwise RemoveAt throws.
        /// </summary>
        public void RemoveFromStack(int index)
        {
            Game.instance.screenStack.RemoveAt(index);
            Game.instance.screenStackOpts.RemoveAt(index);
        }

        public IEnumerator ContinueButtonClick(Button continueButton)
        {
            RandomEvent.MEDIA_QUESTION_SENT_TODAY = false;

            // The spinner is shown only when the flow position is OFF or DAY and later.
            // BRINGUPTODATE and FIXTURES to TACTICS run without it.
            if (Game.instance.g_matchday_flowpos == MatchDay.FLOW_POS_OFF || Game.instance.g_matchday_flowpos >= MatchDay.FLOW_POS_DAY)
            {
                if (Game.instance.g_matchday_flowpos != MatchDay.FLOW_POS_BRINGUPTODATE)
                {
                    overlayCanvas.transform.Find("LoadSpinner").gameObject.SetActive(true);
                    GameObject.Find("OverlayCanvas").transform.Find("LoadSpinner/LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");
                    overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);
                }
            }

            // The button is greyed out and disabled until Continue finishes, so the day cannot be
            // advanced twice at once.
            continueButton.interactable = false;
            continueButton.GetComponent<Image>().color = new Color32(102, 102, 102, 255);
            if (continueButton.transform.Find("ButtonShine") != null)
            {
                continueButton.transform.Find("ButtonShine").gameObject.SetActive(false);
                continueButton.transform.Find("Image").gameObject.SetActive(false);
            }
            // On the training screen, when training can run, the spinner is hidden again so the training
            // view stays visible.
            if (g_currentscreen == (int)Constants.Screens.TRAINING_SCREEN && Training.CanTrainingBeRun())
            {
                overlayCanvas.transform.Find("LoadSpinner").gameObject.SetActive(false);
            }
            if (Game.isDesktop && g_currentscreen == (int)Constants.Screens.STADIUM_SCREEN)
            {
                stadiumScreen.transform.Find("Stadiumbuilder").gameObject.SetActive(false);
            }

            Task task;
            // Continue runs through Thread Ninja. Waiting on the task holds this coroutine until
            // it completes, and the extra second follows before the UI is restored.
            this.StartCoroutineAsync(Game.instance.Continue(), out task);
            yield return task.Wait();
            yield return new WaitForSeconds(1f);

            // The interstitial is preloaded only after Continue leaves the flow at TACTICS on
            // the tactics screen, and never on desktop.
            if (Game.instance.g_matchday_flowpos == MatchDay.FLOW_POS_TACTICS && g_currentscreen == (int)Constants.Screens.TACTICS_SCREEN && !(Game.isDesktop))
            {
                AdsController.Instance.LoadInterstitial();
            }

            // This restores the enabled green look that was cleared at the start of the method.
            continueButton.interactable = true;
            continueButton.GetComponent<Image>().color = new Color32(4, 176, 127, 255);
            if (continueButton.transform.Find("ButtonShine") != null)
            {
                continueButton.transform.Find("ButtonShine").gameObject.SetActive(true);
                continueButton.transform.Find("Image").gameObject.SetActive(true);
            }
            GameObject spinner = overlayCanvas.transform.Find("LoadSpinner").gameObject;

            // Only an active spinner is reset, and its calendar panel is hidden so the next show
            // starts with the logo.
            if (spinner.activeSelf)
            {
                spinner.transform.Find("LoadingPanel/GameCalendar").gameObject.SetActive(false);
                spinner.SetActive(false);
            }
        }

        private void DoneContinuing(System.Object result)
        {
            Button continueButton = overlayCanvas.transform.Find("TopBar/ContinueBtn").GetComponent<Button>();
            continueButton.interactable = true;
            GameObject spinner = overlayCanvas.transform.Find("LoadSpinner").gameObject;
            if (spinner.activeSelf)
            {
                spinner.transform.Find("LoadingPanel/GameCalendar").gameObject.SetActive(false);
                spinner.SetActive(false);
            }
        }

        public void UpdateLoadingSpinnerText()
        {
            string CurrentLanguage = Helpers.GetLocale();

            // Both strings use the game's date formatted in the saved locale's culture, for
            // example "05 Mar 2019" and "Tue 15:00" in English. CreateSpecificCulture throws if
            // the locale name is not recognised.
            string currentDate = Game.instance.CurrentDate.ToString("dd MMM yyyy", CultureInfo.CreateSpecificCulture(CurrentLanguage));
            string currentDay = Game.instance.CurrentDate.ToString("ddd HH:mm", CultureInfo.CreateSpecificCulture(CurrentLanguage));

            overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(false);
            overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/GameCalendar").gameObject.SetActive(true);
            overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/GameCalendar/Game Date").GetComponentInChildren<Text>().text = currentDate;
            overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/GameCalendar/Game Time").GetComponentInChildren<Text>().text = currentDay;
        }


        /**
    	* Spawns a new asysnchronous tasks to load in a new scene.
    	**/
        IEnumerator ChangeScene(string sceneName)
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
            // While activation is off, Unity loads the scene but holds progress at 0.9 and does
            // not switch scenes until activation is turned back on.
            async.allowSceneActivation = false;   //so the scene won't load as soon as it's fully loaded so we can animate
            while (async.progress < 0.9f)
            {    //when scene's fully loaded, progress is stuck at 0.9 so that's the indicator
                yield return null;
            }
            async.allowSceneActivation = true;
        }

        // Clicked the back button
        public void BackButton()
        {

            // With one entry or fewer there is nowhere to go back to, so the button does nothing.
            if (Game.instance.screenStack.Count > 1)
            {

                backBtnPressed = true;   // Back button was pressed

                // lastItem is the entry below the top, which is the screen to return to. lastItem
                // + 1 is the current top.
                int lastItem = Game.instance.screenStack.Count - 2;

                //In this case, don't go back to the matchday screen if the user cant click on it--
                //without this, the user gets submitted to an infinite loop, breaking the game
                if (Game.instance.screenStack[lastItem + 1] == (int)Screen.MatchInfo)
                {
                    // Here the MatchInfo entry is not removed from the stack. The change to the
                    // overview screen is left to handle the stack.
                    ChangeScreen((int)Constants.Screens.OVERVIEW_SCREEN, false);
                }
                else
                {
                    ChangeScreen(Game.instance.screenStack[lastItem], Game.instance.screenStackOpts[lastItem]);

                    if (Game.instance.screenStack.Count > 0)
                    {
                        // g_currentscreen is set and the top entry is popped only after
                        // ChangeScreen has run, so ChangeScreen still sees the stack as it was.
                        g_currentscreen = Game.instance.screenStack[lastItem];
                        RemoveFromStack(lastItem + 1);
                    }
                }
            }
        }

        public void DrawStartScreen()
        {
            Button clubgamebtn = screens[Screen.StartScreen].transform.Find("ClubGameBtn").GetComponent<Button>();
            Button continuegamebutton = screens[Screen.StartScreen].transform.Find("ContinuePanel/ContinueGameButton").GetComponent<Button>();
            Button settingsbutton = screens[Screen.StartScreen].transform.Find("BottomPanel/OptionsPanel/SettingsBtn").GetComponent<Button>();
            Button sharebutton = screens[Screen.StartScreen].transform.Find("BottomPanel/OptionsPanel/ShareBtn").GetComponent<Button>();
            Button facebookbutton = screens[Screen.StartScreen].transform.Find("BottomPanel/SocialMedia/Facebook").GetComponent<Button>();
            Button twitterbutton = screens[Screen.StartScreen].transform.Find("BottomPanel/SocialMedia/Twitter").GetComponent<Button>();
            Button instagrambutton = screens[Screen.StartScreen].transform.Find("BottomPanel/SocialMedia/Instagram").GetComponent<Button>();
            Button youtubebutton = screens[Screen.StartScreen].transform.Find("BottomPanel/SocialMedia/Youtube").GetComponent<Button>();
            Button moregamesbutton = screens[Screen.StartScreen].transform.Find("BottomPanel/MoreGames/MoreGamesButton").GetComponent<Button>();
            Button newsfeedbutton = screens[Screen.StartScreen].transform.Find("BottomPanel/NewsFeed").GetComponent<Button>();
            Button newGameBtn = screens[Screen.StartScreen].transform.Find("ClubCareerBackGround/Grid/NewGameBtn").GetComponent<Button>();
            Button loadGameBtn = screens[Screen.StartScreen].transform.Find("ClubCareerBackGround/Grid/LoadGameBtn").GetComponent<Button>();

            print("DrawStartScreen - check if china build");
            print("DrawStartScreen - check if china build");
            // On the build whose identifier contains this id, the start screen is activated before
            // its elements are set up.
            if (Application.identifier.Contains("com.examplestudio.app2018"))
            {
                print("DrawStartScreen - draw china elements");
                screens[Screen.StartScreen].SetActive(true);
            }


            Button IntGameBtn = screens[Screen.StartScreen].transform.Find("IntGameBtn").GetComponent<Button>();
            IntGameBtn.gameObject.SetActive(false);
            // Listeners are cleared before new ones are added, because this method can run more
            // than once and the buttons would otherwise stack duplicate handlers. The social and
            // news-feed buttons are cleared here as well.
            clubgamebtn.onClick.RemoveAllListeners();
            newGameBtn.onClick.RemoveAllListeners();
            loadGameBtn.onClick.RemoveAllListeners();
            twitterbutton.onClick.RemoveAllListeners();
            instagrambutton.onClick.RemoveAllListeners();
            youtubebutton.onClick.RemoveAllListeners();
            moregamesbutton.onClick.RemoveAllListeners();
            newsfeedbutton.onClick.RemoveAllListeners();

            // overide the default on click for Club Career new Game
            newGameBtn.onClick.AddListener(() => { UI.GetInstance().StartNewGameRoutinesFromModalController(); });

            //Settings check to see if there are Saves - if there are none, remove the button
            if (Save.GetNumSaveSlots() == 0)
            {
                loadGameBtn.gameObject.SetActive(false);
            }
            else
            {
                loadGameBtn.onClick.AddListener(() => { ModalController.Instance().ShowSaveLoadModal(true, false); });
            }


            settingsbutton.onClick.RemoveAllListeners();
            settingsbutton.onClick.AddListener(() => { ModalController.Instance().ShowSettingsModal(); });

            twitterbutton.onClick.AddListener(() =>
            {
                if (Application.identifier.Contains("com.examplestudio.app2018"))
                {
                    Application.OpenURL("https://twitter.com/ExampleStudioCN");
                }
                else
                {
                    Application.OpenURL("https://www.twitter.com/ExampleGames");
                }
            });
            instagrambutton.onClick.AddListener(() =>
            {
                if (Application.identifier.Contains("com.examplestudio.app2018"))
                {
                    Application.OpenURL("https://www.instagram.com/examplestudiocn/");
                }
                else
                {
                    Application.OpenURL("https://www.instagram.com/examplegames/?hl=en");
                }
            });
            youtubebutton.onClick.AddListener(() =>
            {
                if (Application.identifier.Contains("com.examplestudio.app2018"))
                {
                    Application.OpenURL("https://www.youtube.com/channel/UCexamplestudiocn00000000");
                }
                else
                {
                    Application.OpenURL("https://www.youtube.com/channel/UCexamplegames00000000000");
                }
            });

            moregamesbutton.onClick.AddListener(() =>
            {
                if (Application.identifier.Contains("com.examplestudio.app2018"))
                {
                    Application.OpenURL("https://www.examplegames.example/more-games/");
                }
                else
                {
                    Application.OpenURL("https://www.examplegames.example/more-games/");
                }
            });
            newsfeedbutton.onClick.AddListener(() =>
            {
                ModalController.Instance().showNewsFeedModal();
            });

            if (Application.identifier.Contains("com.examplestudio.app2018"))
            {
                sharebutton.gameObject.SetActive(false);
            }
            else
            {
                sharebutton.onClick.RemoveAllListeners();
                sharebutton.onClick.AddListener(() => { ShareController.ShareLink(Application.systemLanguage.ToString()); });
            }
            // No Facebook like option for Desktop Mode
            if (!Game.isDesktop)
            {
                if (!Application.identifier.Contains("com.examplestudio.app2018"))
                {
                    // The Facebook page link is opened only when a Facebook id other than "0" is
                    // stored. Otherwise the connect modal is shown instead.
                    if (PlayerPrefs.HasKey("preffacebookid") && PlayerPrefs.GetString("preffacebookid").ToLower() != "0" || Application.identifier.Contains("com.examplestudio.app2018"))
                    {
                        facebookbutton.onClick.RemoveAllListeners();
                        facebookbutton.onClick.AddListener(() => { Application.OpenURL("http://link.example/fblike"); });
                    }
                    else
                    {
                        facebookbutton.onClick.RemoveAllListeners();
                        facebookbutton.onClick.AddListener(() => { ModalController.Instance().ConnectToFacebookModal(); });
                    }
                }
                else
                {
                    facebookbutton.onClick.RemoveAllListeners();
                    facebookbutton.onClick.AddListener(() => { Application.OpenURL("https://www.facebook.com/ExampleGamesSpecialEdition/"); });
                }
            }
            else
            {
                facebookbutton.gameObject.SetActive(false);
            }
            //Get save information if any saves were found.
            Dictionary<int, SaveMetadata> metadata = Save.GetSaveGameSlotMetadata();
            // With no save metadata the continue panel is hidden. GetMostRecentSaveID is called
            // only when there is at least one save.
            if (metadata.Count == 0)
            {
                screens[Screen.StartScreen].transform.Find("ContinuePanel").gameObject.SetActive(false);
            }
            else
            {
                int mostRecentSaveID = Save.GetMostRecentSaveID(metadata);

                //Populate save information of most recent save game on screen
                GameObject continuePanel = screens[Screen.StartScreen].transform.Find("ContinuePanel").gameObject;
                continuePanel.transform.Find("GameDate").GetComponent<Text>().text = Translation.GetText("Game-Date") + ": " + metadata[mostRecentSaveID].GameDate.ToString("dd/MM/yyyy");
                if (metadata[mostRecentSaveID].ClubBadge != string.Empty)
                {
                    string filename = metadata[mostRecentSaveID].ClubBadge;
                    // Any earlier badge load still running is stopped first, so a slower previous
                    // request cannot overwrite the badge of the newer save.
                    if (clubContinueImage != null)
                    {
                        try
                        {
                            StopCoroutine(clubContinueImage);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    clubContinueImage = StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(filename), filename, continuePanel.transform.Find("Image").GetComponent<Image>(), Game.instance.cachedClubImages, "TELSANEX_club_image_cache", "https://images.examplegames.example/images/logos/clubs/"));
                }
                else
                {
                    continuePanel.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("noimagefoundclub");
                }

                screens[Screen.StartScreen].transform.Find("ContinuePanel").gameObject.SetActive(true);
                continuegamebutton.onClick.RemoveAllListeners();
                continuegamebutton.onClick.AddListener(() =>
                {
                    StartCoroutine(AssetBundlePromptWrapper(mostRecentSaveID));
                });
                // Only the China build asks for the cloud status of saves.
                if (Game.instance.IsChinaBuild)
                {
                    Save.GetSaveCloudStatus();
                }
            }

            screens[Screen.StartScreen].transform.Find("BottomPanel/DataPackDisclaimer").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("data-pack-disclaimer"), new Dictionary<string, string> { { "Data Pack", Translation.GetText("datapack") } }) + " " + Helpers.GetLinkText(Translation.GetText("more-info"), Helpers.LinkTextType.Web, "https://www.examplegames.example/data-packs/");
            screens[Screen.StartScreen].transform.Find("BottomPanel/DataPackDisclaimer").GetComponent<Button>().onClick.RemoveAllListeners();
            screens[Screen.StartScreen].transform.Find("BottomPanel/DataPackDisclaimer").GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL("https://www.examplegames.example/data-packs/");
            });

            screens[Screen.StartScreen].transform.Find("BottomPanel/MoreGames/MoreGamesButton/MoreGamesText").GetComponent<Text>().text = Translation.GetText("community-sidebar-games");

            screens[Screen.StartScreen].transform.Find("DebugModeText").gameObject.SetActive(false);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                screens[Screen.StartScreen].transform.Find("BottomPanel/GameVersionText").GetComponent<Text>().text = Application.version;
            }
            else
            {
                screens[Screen.StartScreen].transform.Find("BottomPanel/GameVersionText").GetComponent<Text>().text = Application.version;
            }

            // add button sounds
            UI.GetInstance().AddButtonClickSounds(screens[Screen.StartScreen]);

            // On the very first run music and the tutorial are turned on and the flag is set, so this block runs
            // only once per install.
            if (PlayerPrefs.GetInt("FirstTimeRunning") == 0)
            {
                PlayerPrefs.SetInt("FirstTimeRunning", 1);
                PlayerPrefs.SetInt("Music", 1);
                PlayerPrefs.SetInt("showtutorial", 1);
                AudioController.Instance.changeVolume(true);
            }
        }

        public void SetNewsFeedTime()
        {
            GameObject newsFeedBlob = null;

            if (GetInstance().g_currentscreen == Screen.StartScreen)
            {
                GameObject startScreen = screens[Screen.StartScreen];
                GameObject newsFeedButton = startScreen.transform.Find("BottomPanel/NewsFeed").gameObject;

                newsFeedBlob = newsFeedButton.transform.Find("MessageBlob").gameObject;
            }
            else if (GetInstance().bottomBar != null)
            {
                GameObject newsFeedButton = GetInstance().bottomBar.transform.Find("NewsFeed").gameObject;

                newsFeedBlob = newsFeedButton.transform.Find("Alert").gameObject;
            }

            DateTime dateNow = DateTime.Now;

            // The badge is hidden and the time stored only when the last-viewed time lies in the
            // past. The server is told either way.
            if (Game.instance.newsFeedLastViewed < dateNow)
            {
                if (newsFeedBlob != null)
                {
                    newsFeedBlob.gameObject.SetActive(false);
                }
                Game.instance.newsFeedLastViewed = dateNow;
            }

            AjaxRequest ajax = new AjaxRequest();
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", "setNewsFeedTime");
            // An empty string is sent when no server id has been stored.
            postData.Add("custid", PlayerPrefs.GetString("prefservercid"));
            ajax.Post(postData, NewsFeedTimerCallback);
        }

        /// <summary>
        /// The response is ignored, so a failed post does not change local state.
        /// </summary>
        void NewsFeedTimerCallback(WWW response)
        {
            // Dummy Calback - we don't have to do anything here.
        }

        public void UpdateNewsFeedBlob()
        {
            GameObject newsFeedBlob = null;
            GameObject newsFeedButton = null;

            var newfeeddata = Game.instance.NewsFeedData;
            var lastviewed = Game.instance.newsFeedLastViewed;

            if (GetInstance().g_currentscreen == Screen.StartScreen)
            {
                GameObject startScreen = screens[Screen.StartScreen];
                newsFeedButton = startScreen.transform.Find("BottomPanel/NewsFeed").gameObject;

                newsFeedBlob = newsFeedButton.transform.Find("MessageBlob").gameObject;
            }
            else if (bottomBar != null)
            {
                newsFeedButton = bottomBar.transform.Find("NewsFeed").gameObject;
                newsFeedBlob = newsFeedButton.transform.Find("Alert").gameObject;
            }
            else
            {
                // Neither the start screen nor a bottom bar is there, so there is no badge to
                // update.
                return;
            }

            _newsFeedCount = 0;
            // An empty feed leaves the badge as it is.
            if (newfeeddata.Count > 0)
            {
                // This counts from the end and stops at the first item not newer than lastviewed.
                // That assumes the feed is sorted oldest to newest; with [old, new, new] the count
                // is 2.
                for (int i = newfeeddata.Count - 1; i >= 0; i--)
                {
                    if (Helpers.UnixTimeStampToDateTime(newfeeddata[i].InfoDate) > lastviewed)
                    {
                        _newsFeedCount++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (_newsFeedCount > 0)
                {
                    newsFeedBlob.gameObject.SetActive(true);
                    newsFeedBlob.transform.Find("Text").GetComponent<Text>().text = _newsFeedCount.ToString();
                }
                else
                {
                    newsFeedBlob.gameObject.SetActive(false);
                }
            }
        }

        private void ShowClubPickerLoadingPanel()
        {
            //Prepare loading panel
            CreateScreen(Screen.ClubPickerAndStadiumScreen);
            ChangeScreen(Screen.ClubPickerAndStadiumScreen);
            GameObject loadingPanel = screens[Screen.ClubPickerAndStadiumScreen].transform.Find("LoadingPanel").gameObject;
            loadingPanel.SetActive(true);
        }

        private string GetSaveFileVersionType(int recentSaveID)
        {
            string savedVersion = string.Empty;
            Dictionary<int, SaveMetadata> metadata2018 = Save.GetSaveGameSlotMetadata();
            Dictionary<int, SaveMetadata> metadata = Save.GetSaveGameSlotMetadata();
            if (metadata.ContainsKey(recentSaveID))
            {
                savedVersion = "2019";
            }
            return savedVersion;
        }

        public enum SocialMedia
        {
            facebook,
            twitter,
            youtube,
            instagram,
            forum,
            games,
            wiki
        }
        public void openSocialMedia(SocialMedia selectedMedia)
        {
            string webUrl = string.Empty;
            string appUrl = string.Empty;
            string appName = string.Empty;

            var curLang = Translation.GetSavedLanguage();
            // This drops the last three characters, which assumes a form such as "fr_FR" that
            // becomes "fr". A language string shorter than three characters makes Substring throw.
            curLang = curLang.Substring(0, curLang.Length - 3);
            string wikiLanguage = GetWikiLanguageCodeFromSystemLanguage(curLang);

            switch (selectedMedia)
            {
                case SocialMedia.facebook:
                    appName = "com.facebook.katana";
                    appUrl = "fb://page/000000000000";
                    webUrl = "https://www.facebook.com/ExampleGames";
                    break;
                case SocialMedia.twitter:
                    appName = "com.twitter.android";
                    appUrl = "twitter://user?screen_name=ExampleGames";
                    webUrl = "https://www.twitter.com/ExampleGames";
                    break;
                case SocialMedia.youtube:
                    appName = "com.google.android.youtube";
                    appUrl = "https://youtube.com/channel/UCexamplegames00000000000";
                    webUrl = "https://www.youtube.com/channel/UCexamplegames00000000000";
                    break;
                case SocialMedia.instagram:
                    appName = "com.instagram.android";
                    appUrl = "instagram://user?username=examplegames";
                    webUrl = "https://www.instagram.com/examplegames/?hl=en";
                    break;
                case SocialMedia.forum:
                    appName = null;
                    appUrl = null;
                    webUrl = "http://community.examplegames.example/";
                    break;
                case SocialMedia.games:
                    appName = null;
                    appUrl = null;
                    webUrl = "https://www.examplegames.example/more-games/";
                    break;
                case SocialMedia.wiki:
                    appName = null;
                    appUrl = null;
                    webUrl = "https://" + wikiLanguage + ".wiki.example/";
                    break;
            }
        }
        public static string GetWikiLanguageCodeFromSystemLanguage(string systemLanguage)
        {
            switch (systemLanguage)
            {
                case "es": return "es";
                case "fr": return "fr";
                case "de": return "de";
                case "it": return "it";
                case "nl": return "nl";
                case "pt": return "pt";
                // Turkish maps to "tr-tr". Any language not listed falls back to "en".
                case "tr": return "tr-tr";
                default: return "en";
            }
        }

        public void ShowLoadGameButton()
        {
            screens[0].transform.Find("LoadGameButton").gameObject.SetActive(true);
        }
        public void UpdateSaveStatus()
        {
            GameObject continuePanel = screens[Screen.StartScreen].transform.Find("ContinuePanel").gameObject;
            GameObject cloudStatusText = continuePanel.transform.Find("CloudStatus").gameObject;
            Button continuegamebutton = screens[Screen.StartScreen].transform.Find("ContinuePanel/ContinueGameButton").GetComponent<Button>();

            //Get save information if any saves were found.
            Dictionary<int, SaveMetadata> metadata = Save.GetSaveGameSlotMetadata();
            // This runs only when at least one save exists. With no status entry for the save, the
            // panel is left as it is.
            int mostRecentSaveID = Save.GetMostRecentSaveID(metadata);

            if (Save.SaveStatus.ContainsKey(mostRecentSaveID))
            {
                if (Save.SaveStatus[mostRecentSaveID] == SaveCloudStatus.OutOfDate)
                {
                    cloudStatusText.SetActive(true);
                    cloudStatusText.GetComponent<Text>().text = Translation.GetText("out-of-date");

                    //We want the continue button to take the player to a Modal allowing him to download the up to date save versions before loading Creating a new game
                    continuegamebutton.onClick.RemoveAllListeners();
                    // When the save is out of date, Continue first offers to download the cloud
                    // copy. The second choice loads the local save as it stands.
                    continuegamebutton.onClick.AddListener(() =>
                    {
                        ModalController.Instance().ShowConfirmModal(Translation.GetText("Load-Game"), Translation.GetText("out-of-date-update"), () =>
                        {
                            Save.DownloadUpdatedCloudSaveAndLoad();
                        }, Translation.GetText("update-button"), () =>
                        {
                            ModalController.Instance().CloseModal();
                            StartCoroutine(LoadSaveGameButtonClickHandler(mostRecentSaveID));
                        }, Translation.GetText("Load-Game"));
                    });

                }
                else if (Save.SaveStatus[mostRecentSaveID] == SaveCloudStatus.Offline)
                {
                    cloudStatusText.SetActive(true);
                    cloudStatusText.GetComponent<Text>().text = Translation.GetText("offline");
                }
                else
                {
                    cloudStatusText.SetActive(false);
                }
            }
        }

        public void StartNewGameRoutinesFromModalController()
        {
            // overide the default on click for Club Career new Game
            // this will start our Screen.ClubPickerAndStadiumScreen flow
            // using our slide transitions.
            this.StartCoroutine(GetInstance().NewGameCoroutine());
        }

        public IEnumerator GetAssetBundle()
        {
            // The bundle load is started without being awaited. The wait below polls the static
            // field until that coroutine fills it in, and it blocks for good if the load never
            // does.
            GetInstance().StartCoroutine(
                AssetBundleController.GetAssetBundleFromCacheOrDownload(
                    true,
                    -1,
                    "prefabs_19",
                    false,
                    false
                )
            );
            if (UI.prefabAssetBundle == null)
            {
                Debug.Log("prefabAssetBundle is null - waiting here until asset bundle is loaded");
                yield return new WaitUntil(() => UI.prefabAssetBundle != null);
            }
            Debug.Log("prefabAssetBundle is now loaded - Attempt to start the game");
        }
    }
}
