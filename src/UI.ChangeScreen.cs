/*
 * Handles screen switching and the overlay bars for the UI class. A coroutine warms up modal
 * prefabs through Resources by creating and then destroying inactive copies. Overlay bars are
 * built on demand, and the side bar's tab groups are registered when it is built. ChangeScreen
 * creates the requested screen if it is missing, shows it and hides the others, runs overlay and
 * screen setup, adds click sounds, records back history and may advance the tutorial.
 * DrawClubScreen rewires the opponent-club sidebar tabs, including a credits-based takeover that
 * posts to a server and is finished by ClubTakeoverCallBack.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.Analytics;

namespace cyberio
{
    public partial class UI : MonoBehaviour
    {
        /// <summary>
        /// Coroutine that warms up modal prefabs. Each path is loaded with Resources.LoadAsync and
        /// polled once per frame until done, then one copy is instantiated under a hidden anchor.
        /// The copies are destroyed in three batches, so only one batch of instances is alive at a
        /// time. The loaded assets are not unloaded here. It does nothing when loadingUI is true,
        /// and nothing in this method sets that flag.
        /// </summary>
        public IEnumerator LoadAllScreensIntoMemory()
        {
            if (!loadingUI)
            {
                print("STARTING LOADING SCREENS");
                // The anchor is deactivated before anything is parented to it. Every copy is
                // therefore inactive in the hierarchy from the moment it is created, and its
                // scripts' Awake and OnEnable do not run.
                GameObject loadingAnchor = new GameObject();
                loadingAnchor.SetActive(false);
                List<GameObject> createdObjects = new List<GameObject>();

                // One request variable is reused for every prefab. Each block waits for its load
                // to finish before the next starts, so loads run strictly one after another.
                ResourceRequest request;
                request = LoadScreenIntoMemory("Modals/SaveLoadModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                // If a path does not resolve, request.asset is null and Instantiate throws. That
                // ends the coroutine before the remaining prefabs and the cleanup run.
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/SettingsModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/UsernameModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/ChangeNameModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/LanguageModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));



                // Destroy is deferred to the end of the frame. The list is then replaced so the
                // next batch starts empty instead of holding references to destroyed objects.
                for (int i = 0; i < createdObjects.Count; i++)
                {
                    Destroy(createdObjects[i]);
                }
                createdObjects = new List<GameObject>();

                // Second batch; these copies are destroyed together by the loop after SquadModal.
                request = LoadScreenIntoMemory("Modals/BonusModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/PlayerProfileModalCard");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/PlayerProfileModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/PlayerPosModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/PlayerRolesModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/PlayerNatModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/CountryModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/GenericGridModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/GenericVerticalModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));


                request = LoadScreenIntoMemory("Modals/SelectScoutPositionModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/ScoutAssignmentsModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/TrainingReportModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/LeaguesModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/ClubsModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/PlayerRatingModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/JobOffersModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/SquadModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                for (int i = 0; i < createdObjects.Count; i++)
                {
                    Destroy(createdObjects[i]);
                }
                createdObjects = new List<GameObject>();

                // Third batch, destroyed together just before the anchor is removed.
                request = LoadScreenIntoMemory("Modals/PlayerAgeModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/PlayerValueModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/TransferStatusModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/ConfirmModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/MatchReportModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/InboxMessageModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/LeagueSelectModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/AssignScoutModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/LevelupModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/FacilityUpgradeModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/TrainingDrillModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/HelpModal");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));

                request = LoadScreenIntoMemory("Modals/XPToast");
                while (!request.isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                createdObjects.Add(Instantiate((GameObject)request.asset, loadingAnchor.transform));


                for (int i = 0; i < createdObjects.Count; i++)
                {
                    Destroy(createdObjects[i]);
                }
                createdObjects = new List<GameObject>();

                // Destroying the anchor also removes anything still parented to it; every
                // instantiated copy was already queued for destruction above.
                Destroy(loadingAnchor);
                print("DONE LOADING SCREENS");
            }
        }
        /// <summary>
        /// Loads a named GameObject from prefabAssetBundle asynchronously; the caller must wait for
        /// the returned request before reading its asset.
        /// </summary>
        AssetBundleRequest LoadScreenFromAssetBundle(string objectName)
        {
            return prefabAssetBundle.LoadAssetAsync<GameObject>(objectName);
        }
        /// <summary>
        /// Resources counterpart used by LoadAllScreensIntoMemory; the path is relative to a
        /// Resources folder, such as Modals/SaveLoadModal.
        /// </summary>
        ResourceRequest LoadScreenIntoMemory(string objectName)
        {
            return Resources.LoadAsync<GameObject>(objectName);
        }

        /// <summary>
        /// Builds one overlay element and stores it in its field: sideBar, topBar, bottomBar or
        /// modalController. It makes no existence check of its own; CheckForOverlayElement calls it
        /// only when the matching field is null.
        /// </summary>
        public void CreateOverlayElement(Constants.OverlayElement ID)
        {
            GameObject tmp = null;
            switch (ID)
            {
                case Constants.OverlayElement.SIDE_BAR:
                    // Desktop and mobile use different prefabs. Renaming the instance to SideBar
                    // lets path lookups such as SideBar/OppClubTabs/SquadTab in DrawClubScreen
                    // work for either prefab.
                    string sideBarPrefabName = Game.isDesktop ? "SideBar_Desktop" : "SideBar";
                    tmp = LoadScreenFromAssetBundleOrResources(ref tmp, sideBarPrefabName, "Overlay");
                    tmp.name = "SideBar";
                    sideBar = tmp;

                    // Translation runs once, when the side bar is created, before the child tab
                    // groups are registered.
                    Translation.TranslateSideBar(sideBar);

                    // Each second-level tab group is looked up by child name. If a prefab lacks
                    // one, Find returns null and reading .gameObject throws, leaving the later
                    // groups unregistered.
                    secondSideBars[SecondSideBars.ClubTabs] = tmp.transform.Find("ClubTabs").gameObject;
                    secondSideBars[SecondSideBars.FacilitiesTabs] = tmp.transform.Find("FacilitiesTabs").gameObject;
                    secondSideBars[SecondSideBars.CompTabs] = tmp.transform.Find("CompetitionTabs").gameObject;
                    secondSideBars[SecondSideBars.TransferTabs] = tmp.transform.Find("TransfersTabs").gameObject;
                    secondSideBars[SecondSideBars.ShopTabs] = tmp.transform.Find("ShopTabs").gameObject;
                    secondSideBars[SecondSideBars.SettingsTab] = tmp.transform.Find("SettingsTabs").gameObject;
                    secondSideBars[SecondSideBars.SearchTabs] = tmp.transform.Find("SearchTabs").gameObject;
                    secondSideBars[SecondSideBars.OppClubTabs] = tmp.transform.Find("OppClubTabs").gameObject;
                    secondSideBars[SecondSideBars.CommunityTabs] = tmp.transform.Find("CommunityTabs").gameObject;
                    sideBar = tmp;
                    break;
                case Constants.OverlayElement.TOP_BAR:
                    // Mobile uses the TopBar_19 prefab; either way the instance is renamed TopBar.
                    string topBarPrefabName = Game.isDesktop ? "TopBar_Desktop" : "TopBar_19";
                    tmp = LoadScreenFromAssetBundleOrResources(ref tmp, topBarPrefabName, "Overlay");
                    tmp.name = "TopBar";
                    topBar = tmp;
                    break;
                case Constants.OverlayElement.BOTTOM_BAR:
                    // The bottom bar is built only on mobile; CheckForOverlayElement never
                    // requests it on desktop.
                    if (!Game.isDesktop)
                    {
                        tmp = LoadScreenFromAssetBundleOrResources(ref tmp, "BottomBar_19", "Overlay");
                    }
                    tmp.name = "BottomBar";
                    bottomBar = tmp;
                    break;
                case Constants.OverlayElement.MODAL_CONTROLLER:
                    // The modal controller is loaded synchronously from Resources rather than
                    // through the bar helper. Passing false keeps the prefab's local transform
                    // relative to overlayCanvas.
                    tmp = Instantiate(Resources.Load<GameObject>("StartUpFiles/ModalController"), overlayCanvas.transform, false);
                    tmp.name = "ModalController";
                    modalController = tmp;
                    break;
            }
        }
        /// <summary>
        /// Guarded creation: each element is built only when its field is null, and on desktop the
        /// bottom bar is skipped entirely. IDs without a case reach default and do nothing.
        /// </summary>
        public void CheckForOverlayElement(Constants.OverlayElement ID)
        {
            switch (ID)
            {
                case Constants.OverlayElement.SIDE_BAR:
                    if (sideBar == null) CreateOverlayElement(ID);
                    break;
                case Constants.OverlayElement.TOP_BAR:
                    if (topBar == null) CreateOverlayElement(ID);
                    break;
                case Constants.OverlayElement.BOTTOM_BAR:
                    if (!Game.isDesktop && bottomBar == null) CreateOverlayElement(ID);
                    break;
                case Constants.OverlayElement.MODAL_CONTROLLER:
                    if (modalController == null) CreateOverlayElement(ID);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Convenience overload that passes no options object.
        /// </summary>
        public void ChangeScreen(int screenID)
        {
            ChangeScreen(screenID, null);
        }

        /// <summary>
        /// Picks the next screen from game state. A pending nextScreen (any value but -1) wins. For
        /// the opponent club screen, the options are the current competition, or the cup when there
        /// is no competition; if both are null, nothing changes. With no pending screen, the
        /// overview is shown only when the MatchDay flow is off; otherwise the call does nothing.
        /// </summary>
        public void ChangeScreen()
        {
            if (Game.instance.nextScreen != -1)
            {
                if (Game.instance.nextScreen == ((int)Constants.Screen.ManagedClub_Opponent))
                {
                    if (Game.instance.competition != null)
                    {
                        ChangeScreen(Game.instance.nextScreen, Game.instance.competition);
                        return;
                    }
                    else if (Game.instance.cup != null)
                    {
                        ChangeScreen(Game.instance.nextScreen, Game.instance.cup);
                        return;
                    }
                }
                else
                {
                    ChangeScreen(Game.instance.nextScreen);
                }
            }
            else if (Game.instance.g_matchday_flowpos == MatchDay.FLOW_POS_OFF)
            {
                // false is passed as the options object. The overview screen is also the one that clears the
                // back history below.
                ChangeScreen((int)Constants.Screens.OVERVIEW_SCREEN, false);
            }
        }
        /// <summary>
        /// Main screen switch, and the order of steps matters. The tactics drag is released while
        /// that screen is still current, the target is created if needed, and visibility is
        /// updated. Overlay and screen setup then run before g_currentscreen changes, so those
        /// calls still see the previous screen as current. opts goes to ScreenSpecifics and is
        /// stored with the history entry.
        /// </summary>
        public void ChangeScreen(int screenID, object opts)
        {
            // While debug tools are processing, only the current ID is recorded; no screen is
            // created, shown or added to history.
            if (Game.instance.DEBUG_TOOLS_PROCESSING)
            {
                instance.g_currentscreen = screenID;
                return;
            }

            // A player still being dragged on the tactics screen is released before the loop below
            // can hide that screen.
            if (g_currentscreen == (int)Constants.Screen.Tactics && tacticsScreen.isDraggingPlayer)
            {
                tacticsScreen.ForceReleaseDraggingPlayer();
            }

            if (!screens.ContainsKey(screenID))
            {
                CreateScreen(screenID);
            }
            // Walks every integer from 0 up to the highest key, so keys below zero are never
            // visited. For example, with keys {0, 3, 7} and screenID 3, screen 3 is shown and
            // screens 0 and 7 are hidden, unless one of them is BackToTopScreen.
            for (int i = 0; i <= screens.Keys.Max(); i++)
            {
                if (screens.ContainsKey(i))
                {
                    if (i == screenID)
                    {
                        // Only a screen that was hidden is activated and animated, so selecting
                        // the current screen again skips the slide transition.
                        if (!screens[i].activeSelf)
                        {
                            screens[i].SetActive(true);
                            if (!Game.isDesktop)
                            {
                                // On mobile, the generic modal, fixtures and stadium screens
                                // appear without the slide transition.
                                switch (screenID)
                                {
                                    case ((int)Constants.Screen.GenericModalScreen):
                                    case ((int)Constants.Screen.Fixture_And_Results):
                                    case ((int)Constants.Screen.StadiumScreen):
                                        break;
                                    default:
                                        StartCoroutine(SlideScreenTransition(screens[i], screenID));
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // BackToTopScreen is never deactivated here, so once visible it stays
                        // visible across screen changes.
                        if (i != ((int)Constants.Screen.BackToTopScreen) && screens[i].activeSelf)
                        {
                            screens[i].SetActive(false);
                        }
                    }
                }
            }

            OverlaySpecifics(screenID, 0);
            ScreenSpecifics(screenID, opts);

            // Sounds are reattached on every switch, including to inactive children, so buttons
            // added since the last visit also get them.
            AddButtonClickSounds(screens[screenID]);

            if (Game.isDesktop)
            {
                // On desktop, the facilities indicators are refreshed on every screen change.
                UpdateFacilitiesBlobs();
            }


            // Unless it is reached through the back button, the overview screen starts a fresh history.
            if (screenID == (int)Constants.Screens.OVERVIEW_SCREEN)
            {
                // ClearStack runs before AddToStack below, so the overview becomes the only
                // history entry.
                if (!backBtnPressed) ClearStack();
            }

            // Screens reached through the back button are not pushed again; backBtnPressed is
            // reset at the end so the next ordinary change is recorded.
            if (!backBtnPressed) AddToStack(screenID, opts);

            instance.g_currentscreen = screenID;


            if (menuShown) StartCoroutine(ShowHideSidebar());

            // The tutorial advances only when all of these hold: it is enabled, its match is not
            // skipped, the game is not returning from matchday, and it is waiting for exactly this
            // screen ID.
            if (!Game.instance.ReturningFromMatchday && Game.instance.tutorial.getEnableTutorial() && !Game.instance.tutorial.getSkipMatch() && Tutorial.waitForScreen && Tutorial.screenIDForNextStage == screenID)
            {
                Game.instance.tutorial.GotoNextStage();
            }

            // Reset last so every step above reads the flag's value for this call.
            backBtnPressed = false;
        }

        //this function adds sound to all button and toggle currently active in "loadedObject"
        public void AddButtonClickSounds(GameObject loadedObject)
        {
            // Passing true also collects inactive buttons, so controls on hidden panels get a
            // sound as well.
            Button[] buttons = loadedObject.GetComponentsInChildren<Button>(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                Destroy(buttons[i].GetComponent<ButtonClickSound>());//we must be sure that the ButtonClickSound is not existing before AddComponent<ButtonClickSound>() because loadedObject from a screen could already have a component from active objects which would add the ButtonClickSound twice
                buttons[i].gameObject.AddComponent<ButtonClickSound>();
            }
            Toggle[] toggles = loadedObject.GetComponentsInChildren<Toggle>(true);
            for (int i = 0; i < toggles.Length; i++)
            {
                Destroy(toggles[i].GetComponent<ButtonClickSound>());//same as above
                toggles[i].gameObject.AddComponent<ButtonClickSound>();
            }
        }

        //moves screen one screen width in the x transform
        public IEnumerator SlideScreen(GameObject screen)
        {
            // The target position is one rect width to the left of the start, with z set to 0.
            float width = screen.GetComponent<RectTransform>().rect.width;
            Vector3 orginalPos = screen.transform.localPosition;
            Vector3 newPos = new Vector3(screen.transform.localPosition.x - width, screen.transform.localPosition.y, 0f);
            float time = 0f;
            const float duration = 0.3f;
            // time is progress from 0 to 1 over duration seconds. At 60 frames per second, each
            // frame adds about 0.0167 / 0.3 ≈ 0.056, so the slide takes about 18 frames.
            // Vector3.Lerp clamps its factor, so the last step lands exactly on newPos even when
            // time passes 1.
            while (time < 1f)
            {
                time += (Time.deltaTime / duration);
                screen.transform.localPosition = Vector3.Lerp(orginalPos, newPos, time);
                yield return new WaitForEndOfFrame();
            }
        }
        public void ReadMessage(int messageId)
        {

        }

        #region UIPageManager
        /// <summary>
        /// Opens the player profile as a modal instead of changing screen.
        /// </summary>
        public void ShowPlayerPage(int playerID)
        {
            ModalController.Instance().ShowPlayerProfileModal(playerID);
        }

        /// <summary>
        /// The managed club goes to the club overview. For any other club, the opponent tab buttons
        /// are rewired for that club before switching to its squad screen. RemoveAllListeners on
        /// each button drops listeners added for a previously shown club, so one click does not
        /// open several screens.
        /// </summary>
        public void DrawClubScreen(short clubID)
        {
            //If Your own club, Show your own club overview
            if (clubID == Game.instance.ManagedClub[0].ClubID)
            {
                ChangeScreen((int)Constants.Screen.Club_Overview);
            }
            else //Other clubs
            {
                // The schedule, transfers and stadium listeners read oppClubID when clicked, while
                // the squad listener captures clubID now. Both hold the same club until
                // DrawClubScreen is called again.
                oppClubID = clubID;
                // These overlayCanvas paths need the side bar to be a direct child named SideBar,
                // which is the name CreateOverlayElement gives it. The stadium and takeover
                // lookups below search from sideBar instead.
                Button SquadButton = overlayCanvas.transform.Find("SideBar/OppClubTabs/SquadTab").GetComponent<Button>();
                SquadButton.onClick.RemoveAllListeners();
                SquadButton.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.ManagedClub_Squad, new SquadScreenStackOpts() { clubID = clubID });
                });

                Button scheduleButton = overlayCanvas.transform.Find("SideBar/OppClubTabs/ScheduleTab").GetComponent<Button>();
                scheduleButton.onClick.RemoveAllListeners();
                scheduleButton.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.Club_Fixtures, oppClubID);
                });
                Button oppTransfersButton = overlayCanvas.transform.Find("SideBar/OppClubTabs/ClubTransfersTab").GetComponent<Button>();
                oppTransfersButton.onClick.RemoveAllListeners();
                oppTransfersButton.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.ClubTransfers, oppClubID);
                });
                Button stadiumButton = sideBar.transform.Find("OppClubTabs/StadiumTab").gameObject.GetComponent<Button>();
                stadiumButton.onClick.RemoveAllListeners();
                stadiumButton.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.StadiumScreen, new StadiumScreenStackOpts() { clubID = oppClubID });
                });


                Button takeOverTab = sideBar.transform.Find("OppClubTabs/TakeoverTab").GetComponent<Button>();
                // The price is computed once, shown on the tab and captured by the click handler.
                // A later price change shows only when the club screen is drawn again.
                int takeoverPrice = Club.GetTakeoverPrice(clubID);
                takeOverTab.transform.Find("CreditText").GetComponent<Text>().text = takeoverPrice.ToString();
                takeOverTab.onClick.RemoveAllListeners();

                // Takeover is offered only for clubs not already in the manager's career history
                // and whose country is among the chosen countries.
                if (!Game.instance.ManagedProfile.CareerHistory.ContainsKey(clubID) && Game.instance.ChosenCountries.Contains(Club.GetCountryDataID(clubID)))
                {
                    takeOverTab.gameObject.SetActive(true);
                    takeOverTab.onClick.AddListener(() =>
                    {
                        // The balance is checked at click time against the captured price; the
                        // server's reply decides whether the takeover succeeds.
                        if (Game.instance.SMCredits >= takeoverPrice)
                        {
                            ModalController.Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("takeover"), () =>
                            {
                                // Posts a sync request naming the product, the price, the target
                                // club and the managed club's data ID; ClubTakeoverCallBack
                                // handles the reply.
                                AjaxRequest request = new AjaxRequest();
                                Dictionary<string, string> formFields = new Dictionary<string, string>();
                                string productName = "clubtakeover";
                                formFields.Add("action", "sync");
                                formFields.Add("productname", productName);
                                formFields.Add("credits", takeoverPrice.ToString());
                                formFields.Add("clubid", clubID.ToString());
                                formFields.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[0].ClubID).ToString());
                                request.Post(formFields, ClubTakeoverCallBack);
                                // Purchase tracking is sent from the confirm handler, not from the
                                // callback, so it does not depend on the server's answer. Two
                                // dictionaries are built because one tracking call takes string
                                // values and the others take objects, where the amount stays an
                                // int.
                                Dictionary<string, string> af_tracking = new Dictionary<string, string>();
                                Dictionary<string, object> ga_fb_tracking = new Dictionary<string, object>();
                                af_tracking.Add("Type", productName);
                                af_tracking.Add("Amount", takeoverPrice.ToString());
                                ga_fb_tracking.Add("Type", productName);
                                ga_fb_tracking.Add("Amount", takeoverPrice);
                                // productName is set to clubtakeover above, so the target club's
                                // data ID is added here.
                                if (productName == "clubtakeover")
                                {
                                    af_tracking.Add("ClubDataID", Club.GetClubDataID(clubID).ToString());
                                    ga_fb_tracking.Add("ClubDataID", Club.GetClubDataID(clubID).ToString());
                                }
                                AppsFlyerPluginWrapper.TrackRichEvent("InGamePurchase", af_tracking);
                                Analytics.CustomEvent("InGamePurchase", ga_fb_tracking);
                                FacebookManager.CustomEvent("InGamePurchase", ga_fb_tracking);
                            }, string.Empty);
                        }
                        else
                        {
                            // With too few credits, confirming goes to the credits tab of the shop
                            // and closes all modals.
                            ModalController.Instance().ShowConfirmModal(Translation.GetText("not-enough-credits"), Translation.GetText("not-enough-credits"), () =>
                            {
                                GetInstance().ChangeScreen((int)Constants.Screen.ShopScreen, ShopScreen.ScreenTypes.Credits);
                                ModalController.Instance().CloseAllModals();
                            }, Translation.GetText("go-to-shop"));
                        }

                    });
                }
                else
                {
                    takeOverTab.gameObject.SetActive(false);
                }

                // On mobile, the opponent transfers tab is hidden.
                if (!Game.isDesktop)
                {
                    oppTransfersButton.gameObject.SetActive(false);
                }

                //Change Screen to Clubs Opponents Screen
                //We change screen to toggle the buttons in the sidebar if the sidebar is not defualted to this one.
                ChangeScreen((int)Constants.Screen.ManagedClub_Squad, new SquadScreenStackOpts() { clubID = clubID });
            }
        }
        /// <summary>
        /// Handles the server's reply to a takeover. On success, the server's balance replaces the
        /// local credit value, the top bar is refreshed, the job at the posted club is taken, the
        /// purchase is tracked and the current save slot is written. The club ID and credits come
        /// from the posted fields echoed in the reply, not from local state. Any unsuccessful reply
        /// shows the not-enough-credits prompt, whatever the reason.
        /// </summary>
        public void ClubTakeoverCallBack(WWW response)
        {
            JSONNode data = JSON.Parse(response.text);
            bool success = data["success"].AsBool;

            if (success)
            {
                int newBalance = data["balance"].AsInt;
                int clubid = data["posted"]["clubid"].AsInt;
                int credits = data["posted"]["credits"].AsInt;
                Game.instance.SaveSMCreditValue(newBalance);
                UpdateTopBar();
                // The posted club ID is cast to short for TakeJob and the Club lookups.
                Game.instance.jobApplicationManager.TakeJob((short)clubid);
                AppsFlyerPluginWrapper.TrackRichEvent("clubtakeover-credits", new Dictionary<string, string>()
                {
                    { "Amount",  credits.ToString() },
                    { "ClubDataID",  Club.GetClubDataID((short)clubid).ToString() }
                });
                var clubtakeOverProperties = new Dictionary<string, object>() {
                    {"Amount", credits.ToString() },
                    {"ClubDataID", Club.GetClubDataID((short)clubid).ToString()}
                };
                Analytics.CustomEvent("clubtakeover-credits", clubtakeOverProperties);
                // This call receives its own copy of the properties dictionary.
                FacebookManager.CustomEvent("clubtakeover-credits", new Dictionary<string, object>(clubtakeOverProperties));

                // Saving comes last, so the new balance and the new job are written together.
                Save.SaveData(Save.currentSlot, true);
            }
            else
            {
                ModalController.Instance().ShowConfirmModal(Translation.GetText("not-enough-credits"), Translation.GetText("not-enough-credits"), () =>
                {
                    GetInstance().ChangeScreen((int)Constants.Screen.ShopScreen, ShopScreen.ScreenTypes.Credits);
                    ModalController.Instance().CloseAllModals();
                }, Translation.GetText("go-to-shop"));
            }
        }
        #endregion
    }
}
