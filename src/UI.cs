/*
 * UI is a partial MonoBehaviour that acts as a singleton hub for the menu scenes. It holds
 * references to every screen, canvas, bar and shared sprite, and wires the overlay navigation
 * buttons to ChangeScreen with a screen id and an optional sub-tab type. SetupUI runs first in a
 * scene: it adapts canvas scaling for wide or notched displays, finds the toasts, starts menu
 * music and a match asset-bundle fetch, and begins a repeating save-error poll. Update runs every
 * frame. It drains the executeOnMainThread queue, and when inGame is set it rebuilds the overlay
 * once: it re-activates overlay children, checks the bars, rebinds buttons, refreshes bar contents
 * and applies screen-specific overlay state. Mobile and desktop use different overlay hierarchies,
 * so button binding splits into two paths.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

namespace cyberio
{
    public partial class UI : MonoBehaviour
    {
        /// <summary>
        /// Id of the active screen, compared against Constants.Screen values; Update treats 0 as no
        /// screen yet and substitutes MANAGER_OVERVIEW before calling OverlaySpecifics.
        /// </summary>
        public int g_currentscreen;
        public InboxScreen inboxScreen;
        public Squad squadScreen;
        public ClubPickerScreen clubPickerScreen;
        public ClubWorldScreen clubWorldScreen;
        public OverviewScreen overviewScreen;
        public ScheduleScreen scheduleScreen;
        public LeagueTablesScreen leagueTablesScreen;
        public TacticsScreen tacticsScreen;
        public PlayerCompareScreen playerCompareScreen;
        public ScoutScreen scoutScreen;
        public ManagerScreen managerScreen;
        public ManagerTraitsScreen managerTraitsScreen;
        public ClubSearchScreen searchScreen;
        public SearchClubScreen searchClubScreen;
        public CommunityScreen communityScreen;
        public Squad unmanagedSquadScreen;
        public StadiumScreen unmanagedStadiumScreen;
        public ScheduleScreen unmanagedScheduleScreen;
        public ClubTransfersScreen unmanagedTransfersScreen;
        public FinanceScreen financeScreen;
        public MatchdayResultsFixturesScreen matchdayResultsFixturesScreen;
        public TrainingScreen trainingScreen;
        public ClubListScreen clubListScreen;
        public MatchPreviewScreen matchPreviewScreen;
        public MatchReportScreen matchReportScreen;
        public ScheduleDebugScreen scheduleDebugScreen;
        public CupDrawScreen cupDrawScreen;
        public ContinentalCompScreen continentalCompScreen;
        public ClubTransfersScreen clubTransfersScreen;
        public YouthScreen youthScreen;
        public MedicalScreen medicalScreen;
        public StadiumScreen stadiumScreen;
        public AssistantScreen assistantScreen;
        public ShopScreen shopScreen;
        public FacilitiesOverviewScreen faciltiiesOverviewScreen;
        public TransferScreen transferScreen;
        public CupScreen cupScreen;
        public Coroutine clubContinueImage;
        /// <summary>
        /// When true, the next Update runs the one-shot overlay rebuild and then sets this back to
        /// false, so the rebuild happens once per request.
        /// </summary>
        bool inGame = false;
        [HideInInspector]
        GameObject overlayCanvas;
        [HideInInspector]
        public GameObject gameCanvas;
        GameObject Menu;
        public GameObject topBar;
        public GameObject sideBar;
        public GameObject bottomBar;
        GameObject modalController;

        /// <summary>
        /// Set by the first UI to run Awake; later UI components do not replace it.
        /// </summary>
        static UI instance = null;
        Toast toast;
        Toast saveToast;
        Toast musicToast;
        public GameObject tutorial;

        Dictionary<int, Vector3> screenStartPos = new Dictionary<int, Vector3>();
        bool menuShown = false;
        bool mainMenuMoving = false;
        bool screenMoving = false;
        GameObject movingScreen;
        bool backBtnPressed = false;
        public SecondSideBars currentSideBar;

        short oppClubID;

        /// <summary>
        /// Five-step scale shared by GetMoralSprite and GetConfidenceSprite, from very low to very
        /// good.
        /// </summary>
        public Sprite veryLowMorale;
        public Sprite lowMorale;
        public Sprite averageMorale;
        public Sprite goodMorale;
        public Sprite veryGoodMorale;
        public Sprite StarOn;
        public Sprite StarOff;
        public Sprite StarHalf;
        public GameObject flyingCashPrefab;
        public GameObject flyingCreditsPrefab;
        public GameObject flyingTokenPrefab;
        public GameObject flyingManagerPrefab;
        public GameObject flyingVIPPrefab;

        public GameObject pointsToken;
        bool topBarManagerPointsIncreasing = false;
        int addedManagerPoints = 0;

        bool loadingUI = false;

        GameObject settingsBlob;
        GameObject helpBlob;

        const int CLUB_TAB_DISPLAY = 1;
        const int FACILITIES_TAB_DISPLAY = 2;
        const int COMPETITIONS_TAB_DISPLAY = 3;
        const int TRANSFERS_TAB_DISPLAY = 4;
        const int SEARCH_TAB_DISPLAY = 5;
        const int COMMUNITY_TAB_DISPLAY = 6;
        const int SHOP_TAB_DISPLAY = 7;
        const int SETTINGS_TAB_DISPLAY = 8;

        GameObject clubTabs;
        GameObject oppClubTabs;
        GameObject facilitiesTab;
        GameObject competitionTabs;
        GameObject transfersTabs;
        GameObject searchTabs;
        GameObject communityTabs;
        GameObject shopTabs;
        GameObject settingsTabs;

        GameObject squadTab;
        GameObject tacticsTab;
        GameObject scheduleTab;
        GameObject clubTransferTab;
        GameObject financeTab;
        GameObject managerTab;

        int _newsFeedCount;
        public bool isUltraThinScreen = false;
        public bool isIPhoneX = false;
        public float screenMargin;
        

        List<int> DesktopScreensToExcludeFromResize = new List<int>() { 22, 2, 35 };

        float desktopScreenWidth;
        float desktopScreenHeight;
        public Dictionary<int, Sprite> countryFlagImages = new Dictionary<int, Sprite>();

        bool desktopResizeStarted = false;
        public bool isSecondBarHoverShowing = false;
        public bool isMainSideBarShowing = false;
        
        public bool isBackBtnPressed = false;

        private int debugToolsKeyCount = 0;
        private int debugToolsKeyRequired = 100;

        /// <summary>
        /// ConcurrentQueue so any thread can enqueue work; Update dequeues and runs every pending
        /// action on the main thread each frame, in the order they were queued.
        /// </summary>
        public readonly ConcurrentQueue<Action> executeOnMainThread = new ConcurrentQueue<Action>();

        /// <summary>
        /// Tab group that Update passes to ShowTabs during the desktop overlay rebuild.
        /// </summary>
        int showTabs;

        /// <summary>
        /// Desktop keeps the scene background under OverlayCanvas and mobile keeps it under
        /// GameCanvas, so the parent is chosen by platform before the SceneBackground child is
        /// activated.
        /// </summary>
        public void ShowNormalModeBackground()
        {
            GameObject gc = Game.isDesktop ? GameObject.Find("OverlayCanvas") : GameObject.Find("GameCanvas");
            gc.transform.Find("SceneBackground").gameObject.SetActive(true);
        }

        public void SetupUI()
        {
            // Ratios are height over width, so 16:9 landscape is 0.5625. A screen counts as
            // ultra-thin below 0.5125. Example at 2340x1080: screenRatio is about 0.4615 and ratio
            // about 0.8205. 1080*16/9 is integer arithmetic giving exactly 1920, and 1920/0.8205
            // is about 2340. The reference width becomes 2340 with height kept at 1080, and
            // screenMargin is (2340-1920)/2 = 210 on each side.
            float targetRatio = 9f / 16f;
            float screenRatio = (float)Screen.height / (float)Screen.width;
            float ratio = screenRatio / targetRatio;
            if (screenRatio < targetRatio - 0.05f)
            {
                isUltraThinScreen = true;
                screenMargin = (((1080 * 16 / 9) / ratio) - (1920)) / 2;
                CanvasScaler os = GameObject.Find("OverlayCanvas").GetComponent<CanvasScaler>();
                CanvasScaler gs = GameObject.Find("GameCanvas").GetComponent<CanvasScaler>();
                os.referenceResolution = new Vector2(((1080 * 16 / 9) / ratio), os.referenceResolution.y);
                gs.referenceResolution = new Vector2(((1080 * 16 / 9) / ratio), gs.referenceResolution.y);
            }
            overlayCanvas = GameObject.Find("OverlayCanvas");
            gameCanvas = GameObject.Find("GameCanvas");

            // Toast is looked up under the original GameCanvas. If the ultra-thin branch below
            // runs, gameCanvas is reassigned to an inset child afterwards.
            toast = gameCanvas.transform.Find("Toast").GetComponent<Toast>();
            saveToast = overlayCanvas.transform.Find("SaveToast").GetComponent<Toast>();
            musicToast = overlayCanvas.transform.Find("MusicToast").GetComponent<Toast>();

            // The notched layout puts both canvases in world space at 2120x1080. The fixed margin
            // of 100 is (2120-1920)/2, and it overwrites any margin computed above, so a device
            // flagged both ways uses 100.
            if (isIPhoneX)
            {
                gameCanvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
                gameCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(2120, 1080);
                gameCanvas.transform.localScale = new Vector3(0.0103703705f, 0.0103703705f, 0.0103703705f);
                overlayCanvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
                overlayCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(2120, 1080);
                overlayCanvas.transform.localScale = new Vector3(0.0103703705f, 0.0103703705f, 0.0103703705f);

                var blackBars = Resources.Load<GameObject>("SideBlackBars");
                GameObject.Instantiate(blackBars, overlayCanvas.transform, false);

                screenMargin = 100.0f;
            }

            // On ultra-thin screens gameCanvas is reassigned to a ThinScreenScaler instance
            // parented inside the real canvas and inset by screenMargin on the left and right.
            // From here on, anything that uses gameCanvas as a parent lands inside the inset area,
            // not across the full width.
            if (isUltraThinScreen)
            {

                gameCanvas = Instantiate(Resources.Load<GameObject>("StartUpfiles/ThinScreenScaler"), gameCanvas.transform, false);
                gameCanvas.GetComponent<RectTransform>().offsetMin = new Vector2(screenMargin, 0);
                gameCanvas.GetComponent<RectTransform>().offsetMax = new Vector2(-screenMargin, 0);
                gameCanvas.name = "ThinScreenScaler";

            }

            tutorial = overlayCanvas.transform.Find("Tutorial").gameObject;
            if (Game.instance != null) { Game.instance.ResumeGameAfterMatch(); }

            // For one specific application identifier, the logo on the loading panel is hidden.
            if(Application.identifier.Contains("com.jallevik.sm2018"))
            {
                overlayCanvas.transform.Find("LoadSpinner/LoadingPanel/Logo").GetComponent<Image>().gameObject.SetActive(false);
            }

            // The AudioController object may lack its component, so one is added here to give the
            // LoadBackgroundMusic call below a target.
            if (GameObject.Find("AudioController").GetComponent<AudioController>() == null)
            {
                Debug.Log("AudioController is null - Adding AudioController.cs to AudioController");
                GameObject.Find("AudioController").AddComponent<AudioController>();
                Debug.Log("Successful");
            }

            GameObject.Find("AudioController").GetComponent<AudioController>().LoadBackgroundMusic(AudioController.SoundToPlay.MENU_BACKGROUND);

            // Starts loading the match scene bundle in the background only when matchSceneBundle
            // is still null, so re-entering the menu does not fetch it again.
            if (matchSceneBundle == null)
            {
                GetInstance().StartCoroutine(AssetBundleController.GetMatchSceneAssetBundle("match_19", true));
            }

            StartCoroutine(PollForSaveError());
            // After a matchday the top bar starts hidden, and on mobile the bottom bar too;
            // desktop leaves its bottom bar alone here.
            if(Game.instance.ReturningFromMatchday)
            {
                GameObject tBar = overlayCanvas.transform.Find("TopBar").gameObject;
                tBar.SetActive(false);
                if (!Game.isDesktop)
                {
                    GameObject bBar = overlayCanvas.transform.Find("BottomBar").gameObject;
                    bBar.SetActive(false);
                }
            }
        }


        /// <summary>
        /// In the match scene only overlayCanvas is repointed to the match overlay; no other setup
        /// from SetupUI runs.
        /// </summary>
        public void SetupUIMatch()
        {
            overlayCanvas = GameObject.Find("OverlayCanvasMatch");
        }

        /// <summary>
        /// Every two seconds checks Game.saveError. An out-of-memory save gets its own message and
        /// clears isOutOfMemoryError. Any other failure is reported through
        /// Save.SendErrorToDatabase and shows the failed-save toast. saveError is cleared so each
        /// failure is shown once, and the coroutine then starts a fresh copy of itself. The loop
        /// continues for as long as this component can run coroutines.
        /// </summary>
        IEnumerator PollForSaveError()
        {
            yield return new WaitForSeconds(2.0f);
            if(Game.saveError)
            {
                if(Game.isOutOfMemoryError)
                {
                    Helpers.ShowSaveOutOfMemory();
                    Game.isOutOfMemoryError = false;
                }
                else
                {
                    Save.SendErrorToDatabase();
                    Helpers.ShowSaveToastFailed();
                }
                Game.saveError = false;
            }
            StartCoroutine(PollForSaveError());
        }

        /// <summary>
        /// Only the first UI registers; later UI components are neither destroyed nor registered.
        /// </summary>
        void Awake()
        {
            if (instance == null)
                instance = this;
        }

        void Update()
        {
            Action action;
            while (executeOnMainThread.TryDequeue(out action))
            {
                action();
            }
            // One-shot overlay rebuild. Children tagged MainOverlay are reactivated first, then
            // the four overlay elements are checked, buttons rebound and the bars refreshed before
            // the screen-specific overlay is applied.
            if (inGame)
            {
                foreach(Transform child in overlayCanvas.transform)
                {
                    if(child.tag == "MainOverlay")
                    {
                        child.gameObject.SetActive(true);
                    }
                }

                CheckForOverlayElement(Constants.OverlayElement.TOP_BAR);
                CheckForOverlayElement(Constants.OverlayElement.SIDE_BAR);
                CheckForOverlayElement(Constants.OverlayElement.BOTTOM_BAR);
                CheckForOverlayElement(Constants.OverlayElement.MODAL_CONTROLLER);
                AddOverlayOnclicks();
                UpdateTopBar();
                updateBottomBar();
                SetupNavBar();
                if(Game.isDesktop)
                {
                    ShowTabs(showTabs);
                }
                inGame = false;
                if (g_currentscreen == 0) { g_currentscreen = (int)Constants.Screen.MANAGER_OVERVIEW; }
                OverlaySpecifics(g_currentscreen);
            }

            // On Android the hardware back button arrives as Escape. Acting on key-up gives one
            // BackButton call per press.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    BackButton();
                }
            }
        }

        /// <summary>
        /// Waits half a second, then records the screen size and sets one scale factor on both
        /// canvases. fixedWidth and fixedHeight are 0, so both ratios reduce to width/height. The
        /// scale is 0.65 times the limiting dimension over the 1920x1080 reference. Examples:
        /// 1920x1080 gives 1/1, so sF = 0.65. 1280x720 gives 1920/1280 = 1.5, so sF is about 0.433.
        /// 2560x1080 is wider than 16:9, so height is used: 1080/1080 = 1, and sF = 0.65.
        /// </summary>
        IEnumerator ResizeDesktopScreen()
        {
            yield return new WaitForSeconds(0.5f);
            if (gameCanvas != null && overlayCanvas != null)
            {
                desktopScreenWidth = Screen.width;
                desktopScreenHeight = Screen.height;
                float iPadRatio = 4f / 3f;
                float fixedWidth = 0f;
                float fixedHeight = 0f;// 111;
                float figuredRatio = Screen.width / (Screen.height + fixedHeight);
                float originalRatio = Screen.width / (Screen.height + fixedWidth);
                float sRatio = 16f / 9f;
                float screenWidthPercent = 1920 / (float)Screen.width;
                if (originalRatio > sRatio)
                {
                    screenWidthPercent = 1080 / (float)Screen.height;
                }
                float sF = 0.65f / screenWidthPercent;
                
                // Exact float comparison: only sizes whose width/height rounds to the same float
                // as 4f/3f, such as 1024x768, enable the aspect-ratio fitters.
                if (originalRatio == iPadRatio)
                {
                    gameCanvas.GetComponent<AspectRatioFitter>().enabled = true;
                    overlayCanvas.GetComponent<AspectRatioFitter>().enabled = true;
                }
                if (gameCanvas.GetComponent<CanvasScaler>())
                {
                    gameCanvas.GetComponent<CanvasScaler>().scaleFactor = sF;
                }
                if (overlayCanvas.GetComponent<CanvasScaler>())
                {
                    overlayCanvas.GetComponent<CanvasScaler>().scaleFactor = sF;
                }
            }
            // Cleared whether or not the canvases were found.
            desktopResizeStarted = false;
        }

        /// <summary>
        /// Returns the instance registered in Awake, logging an error when none exists.
        /// </summary>
        public static UI GetInstance()
        {
            if (instance != null)
            {
                return instance;
            }
            else
            {
                Debug.LogError("There is no UI instance object");
            }
            return new UI();
        }

        void HideInGameUI()
        {
        }

        /// <summary>
        /// Bands are 2 or less, 3-4, 5-6, 7-8, and above 8. Negative values fall into very low. For
        /// example, morale 5 returns averageMorale and 9 returns veryGoodMorale.
        /// </summary>
        public Sprite GetMoralSprite(int morale)
        {
            if (morale <= 2)
            {
                return veryLowMorale;
            }
            else if (morale > 2 && morale <= 4)
            {
                return lowMorale;
            }
            else if (morale > 4 && morale <= 6)
            {
                return averageMorale;
            }
            else if (morale > 6 && morale <= 8)
            {
                return goodMorale;
            }
            else
            {
                return veryGoodMorale;
            }
        }

        /// <summary>
        /// Same five sprites on a 0-100 style scale in steps of 20. For example, 45 returns
        /// averageMorale, 81 returns veryGoodMorale, and anything at or below 20 returns
        /// veryLowMorale.
        /// </summary>
        public Sprite GetConfidenceSprite(int confidence)
        {
            if (confidence <= 20)
            {
                return veryLowMorale;
            }
            else if (confidence > 20 && confidence <= 40)
            {
                return lowMorale;
            }
            else if (confidence > 40 && confidence <= 60)
            {
                return averageMorale;
            }
            else if (confidence > 60 && confidence <= 80)
            {
                return goodMorale;
            }
            else
            {
                return veryGoodMorale;
            }
        }

        /// <summary>
        /// Mobile path: every button is found by path under the overlay canvas, cleared with
        /// RemoveAllListeners, then bound. Repeated calls from the Update rebuild or
        /// FixTopBarAfterAccountSwitch therefore leave one handler per button.
        /// </summary>
        void AddOverlayOnclicks()
        {
            if (!Game.isDesktop)
            {
                Menu = overlayCanvas.transform.Find("SideBar").gameObject;
                Button continueBtn = overlayCanvas.transform.Find("TopBar/ContinueBtn").GetComponent<Button>();
                continueBtn.onClick.RemoveAllListeners();
                continueBtn.onClick.AddListener(() => {
                    // The continue coroutine is hosted on Game.instance, so its lifetime follows
                    // that object rather than this UI component.
                    Game.instance.StartCoroutine(ContinueButtonClick(continueBtn));
                });

                Button menuBackBtn = Menu.transform.Find("BackBtn").GetComponent<Button>();
                menuBackBtn.onClick.RemoveAllListeners();

                menuBackBtn.onClick.AddListener(() => {
                    BackButton();
                });

                Button gameCalendar = overlayCanvas.transform.Find("TopBar/GameCalendar").GetComponent<Button>();
                gameCalendar.onClick.RemoveAllListeners();
                gameCalendar.onClick.AddListener(() => {
                    ChangeScreen((int)Constants.Screen.SCHEDULE);
                });
                
                Button menuBtn = overlayCanvas.transform.Find("TopBar/MenuBtn").GetComponent<Button>();
                menuBtn.onClick.RemoveAllListeners();
                menuBtn.onClick.AddListener(() => {
                    // Taps are ignored while mainMenuMoving is true, so a second ShowHideSidebar
                    // is not started during that time.
                    if (!mainMenuMoving)
                    {
                        StartCoroutine(ShowHideSidebar());
                    }
                });

                Button SMCashBtn = overlayCanvas.transform.Find("BottomBar/CurrencyBar/ClubCash").GetComponent<Button>();
                SMCashBtn.onClick.RemoveAllListeners();
                SMCashBtn.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screens.FINANCE_SCREEN);
                });
                

                Button SmCreditBtn = overlayCanvas.transform.Find("BottomBar/CurrencyBar/SMCredits").GetComponent<Button>();
                SmCreditBtn.onClick.RemoveAllListeners();
                SmCreditBtn.onClick.AddListener(() =>
                {
                    // The currency buttons open the shop at the tab matching the currency: Credits
                    // for SMCredits and Points for Clubpoints.
                    ChangeScreen((int)Constants.Screen.SHOP, ShopScreen.ScreenTypes.Credits);
                });

                Button clubPointsBtn = overlayCanvas.transform.Find("BottomBar/CurrencyBar/Clubpoints").GetComponent<Button>();
                clubPointsBtn.onClick.RemoveAllListeners();
                clubPointsBtn.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.SHOP, ShopScreen.ScreenTypes.Points);
                });

                Button newsFeedButton = overlayCanvas.transform.Find("BottomBar/NewsFeed").GetComponent<Button>();
                newsFeedButton.onClick.RemoveAllListeners();
                newsFeedButton.onClick.AddListener(() => {
                    ModalController.Instance().showNewsFeedModal();
                });

                Button managerNameButton = overlayCanvas.transform.Find("BottomBar/ClubPoints/managerName").GetComponent<Button>();
                managerNameButton.onClick.RemoveAllListeners();
                managerNameButton.onClick.AddListener(() => {
                    ChangeScreen((int)Constants.Screen.MANAGER, ManagerScreen.ScreenTypes.Profile);
                });

                Button overviewButton = overlayCanvas.transform.Find("TopBar/Home").GetComponent<Button>();
                overviewButton.onClick.RemoveAllListeners();
                overviewButton.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.MANAGER_OVERVIEW);
                });

                Button upgradeButton = overlayCanvas.transform.Find("TopBar/UpgradeBtn").GetComponent<Button>();
                upgradeButton.onClick.RemoveAllListeners();
                upgradeButton.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.SHOP, ShopScreen.ScreenTypes.Front);
                });

                Button cloudSaveBtn = overlayCanvas.transform.Find("TopBar/CloudSaveBtn").GetComponent<Button>();
                // The cloud save button is hidden on mobile and gets no handler.
                cloudSaveBtn.gameObject.SetActive(false);

                Button clubLogoBtn = overlayCanvas.transform.Find("TopBar/ClubLogo").GetComponent<Button>();
                Button teamNameBtn = overlayCanvas.transform.Find("TopBar/TeamName").GetComponent<Button>();
                Button pageNameBtn = overlayCanvas.transform.Find("TopBar/PageName").GetComponent<Button>();

                clubLogoBtn.onClick.RemoveAllListeners();
                teamNameBtn.onClick.RemoveAllListeners();
                pageNameBtn.onClick.RemoveAllListeners();

                // Club logo, team name and page name all return to the manager overview.
                clubLogoBtn.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.MANAGER_OVERVIEW);
                });
                teamNameBtn.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.MANAGER_OVERVIEW);
                });
                pageNameBtn.onClick.AddListener(() =>
                {
                    ChangeScreen((int)Constants.Screen.MANAGER_OVERVIEW);
                });
                // Click sounds are added across the whole overlay canvas after all bindings are in
                // place.
                AddButtonClickSounds(overlayCanvas);
            }
            else
            {
                DesktopAddOverlayOnclicks();
            }
        }

        /// <summary>
        /// Destroy in Unity takes effect at the end of the frame, so waiting for end of frame lets
        /// the old bars go before replacements are created. Both bars are destroyed on every
        /// platform, but only mobile recreates the bottom bar. After rebuilding, the bars are
        /// refreshed and rebound, the page title is reset to the manager overview, and an enabled
        /// tutorial is reinitialised and redrawn on top.
        /// </summary>
        IEnumerator FixTopBarAfterAccountSwitch()
        {
            Destroy(topBar);
            Destroy(bottomBar);
            yield return new WaitForEndOfFrame();
            CreateOverlayElement(Constants.OverlayElement.TOP_BAR);
            topBar.SetActive(true);
            topBar.GetComponent<TopBar>().Init();
            if(!Game.isDesktop)
            {
                CreateOverlayElement(Constants.OverlayElement.BOTTOM_BAR);
                bottomBar.SetActive(true);
            }
            UpdateTopBar();
            updateBottomBar();
            AddOverlayOnclicks();
            Translation.TranslateScreenName(topBar.transform.Find("PageName").gameObject, (int)Constants.Screen.MANAGER_OVERVIEW);
            if (Game.instance.tutorial.getEnableTutorial())
            {
                Game.instance.tutorial.InitTutorial();
                Game.instance.tutorial.DrawCurrentStage();
            }

        }

        /// <summary>
        /// Desktop wiring. Every button has its listeners removed before adding, so calling this
        /// more than once does not add repeated handlers.
        /// </summary>
        void DesktopAddOverlayOnclicks()
        {
            // The desktop menu sits deeper in the hierarchy than on mobile, and the currency
            // buttons live on the top bar instead of a bottom bar.
            Menu = overlayCanvas.transform.Find("SideBar/Menu/Panel").gameObject;
            // This local variable shadows the topBar field, so the field is left unchanged here.
            GameObject topBar = overlayCanvas.transform.Find("TopBar").gameObject;
            
            GameObject managerNameBtn = topBar.transform.Find("ClubPoints/managerName").gameObject;
            GameObject progressBarBtn = topBar.transform.Find("ClubPoints/progbar").gameObject;
            GameObject teamBtn = topBar.transform.Find("TeamName").gameObject;
            GameObject pageBtn = topBar.transform.Find("PageName").gameObject;
            GameObject logoBtn = topBar.transform.Find("ClubLogo").gameObject;
            GameObject calendarBtn = topBar.transform.Find("GameCalendar").gameObject;
            GameObject smCashBtn = topBar.transform.Find("CurrencyBar/ClubCash").gameObject;
            GameObject smCreditBtn = topBar.transform.Find("CurrencyBar/SMCredits").gameObject;
            GameObject clubpointsBtn = topBar.transform.Find("CurrencyBar/Clubpoints").gameObject;

            GameObject menuBackBtn = Menu.transform.Find("BackBtn").gameObject;
            menuBackBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            menuBackBtn.GetComponent<Button>().onClick.AddListener(()=> {
                BackButton();
            });


            Button continueBtn = topBar.transform.Find("ContinueBtn").GetComponent<Button>();
            continueBtn.onClick.RemoveAllListeners();
            continueBtn.onClick.AddListener(() => {
                Game.instance.StartCoroutine(ContinueButtonClick(continueBtn));
            });

            managerNameBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            managerNameBtn.GetComponent<Button>().onClick.AddListener(() =>{
                ChangeScreen((int)Constants.Screen.MANAGER, ManagerScreen.ScreenTypes.Profile);
            });

          

            // Only desktop binds the progress bar, which opens the achievements screen. Mobile
            // binds upgrade and news feed buttons that this path does not.
            progressBarBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            progressBarBtn.GetComponent<Button>().onClick.AddListener(() =>{
                ChangeScreen((int)Constants.Screen.ACHIEVEMENTS);
            });
            teamBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            teamBtn.GetComponent<Button>().onClick.AddListener(() =>{
                ChangeScreen((int)Constants.Screen.MANAGER_OVERVIEW);
            });
            pageBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            pageBtn.GetComponent<Button>().onClick.AddListener(() =>{
                ChangeScreen((int)Constants.Screen.MANAGER_OVERVIEW);
            });
            logoBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            logoBtn.GetComponent<Button>().onClick.AddListener(() =>{
                ChangeScreen((int)Constants.Screen.MANAGER_OVERVIEW);
            });
            calendarBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            calendarBtn.GetComponent<Button>().onClick.AddListener(() =>{
                ChangeScreen((int)Constants.Screen.SCHEDULE);
            });

            smCashBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            smCashBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                ChangeScreen((int)Constants.Screens.FINANCE_SCREEN);
            });

            smCreditBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            smCreditBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                ChangeScreen((int)Constants.Screen.SHOP, ShopScreen.ScreenTypes.Credits);
            });

            clubpointsBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            clubpointsBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                ChangeScreen((int)Constants.Screen.SHOP, ShopScreen.ScreenTypes.Points);
            });

            // As on mobile, click sounds are applied to the whole overlay canvas after binding.
            AddButtonClickSounds(overlayCanvas);
        }
    }
}
