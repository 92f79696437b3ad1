/*
 * Builds the mobile UI at startup and keeps the camera fitted to the screen afterwards.
 * CreateCanvas loads both canvases from Resources and creates the game container, audio controller
 * and ads controller when none exist. It then adds the splash, debug, background, tutorial and
 * toast objects and calls UI.SetupUI. Every created object is kept in sceneDictionary under a
 * string key, which AddToCanvas uses to find its parent canvas. Update watches for screen size
 * changes and recomputes the orthographic camera size, so the view stays 20 world units wide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace cyberio
{
    public class PrefabControllerMobile : MonoBehaviour
    {
        public GameObject gameCanvas;
        public GameObject overlayCanvas;
        public GameObject gameContainer;
        public GameObject audioController;
        public GameObject splashLoadingScreen;
        public GameObject clubPickerScreen;
        public GameObject countryPickerScreen;
        public GameObject clubInboxScreen;
        public GameObject clubFinancesScreen;
        public GameObject overviewScreen;
        public GameObject worldScreen;
        public GameObject searchScreen;
        public GameObject clubScreen;
        public GameObject shopScreen;
        public GameObject squadScreen;
        public GameObject playerScreen;
        public GameObject scheduleScreen;
        public GameObject leagueTablesScreen;
        public GameObject trainingScreen;
        public GameObject tacticsScreen;
        public GameObject managerScreen;
        public GameObject playerCompareScreen;
        public GameObject continentalCompScreen;
        public GameObject matchdayResultsFixturesScreen;
        public GameObject scoutScreen;
        public GameObject managerTraitsScreen;
        public GameObject unmanagableClubOverviewScreen;
        public GameObject playerTraitsScreen;
        public GameObject settingsScreen;
        public GameObject trophyScreen;
        public GameObject clubListScreen;
        public GameObject matchReportScreen;
        public GameObject matchPreviewScreen;
        public GameObject cupDrawScreen;
        public GameObject clubsTransfersScreen;
        public GameObject youthScreen;
        public GameObject medicalScreen;
        public GameObject stadiumScreen;
        public GameObject assistantScreen;
        public GameObject facilitiesOverviewScreen;
        public GameObject cupScreen;
        public GameObject scheduleDebug;
        public GameObject debugTools;
        public GameObject transferScreen;
        public GameObject sceneBackground;
        public GameObject topBar;
        public GameObject sideBar;
        public GameObject modalController;
        public GameObject unmanagedClubBottomBar;
        public GameObject tutorial;
        public GameObject chinaTutorial;
        public GameObject saveToast;
        public GameObject musicToast;

        private Resolution resolution;
        private float defaultWidth = 1920f;
        private float defaultHeight = 1080f;
        private float defaultScale = 0.0093f;
        private int screenWidth;
        private int screenHeight;
        /// <summary>
        /// Keys are written by index, so adding under an existing key replaces the earlier object.
        /// </summary>
        private IDictionary<string, GameObject> sceneDictionary = new Dictionary<string, GameObject>();
		
        private void Start()
        {
            CreateCanvas();
        }

        private void Update()
        {
            // CreateCanvas records the size in Start, which runs before the first Update. This
            // block therefore fires only when the screen size later changes.
            if (screenHeight != Screen.height || screenWidth != Screen.width)
            {
                float ratio = defaultWidth / defaultHeight;
                screenWidth = Screen.width;
                screenHeight = Screen.height;
                float newRatio = screenWidth / screenHeight;

                // An orthographic size is half the view height, so a view 20 units wide needs 20 *
                // height / width / 2. For example, 1920x1080 gives 11.25 / 2 = 5.625, and
                // 1080x1920 gives about 35.56 / 2 = 17.78.
                Camera.main.orthographicSize = (20f / screenWidth * screenHeight) / 2;
                resolution = Screen.currentResolution;
            }
        }

        private void CreateCanvas()
        {
            float ratio = defaultWidth / defaultHeight;
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            int border = 100;

            UI.resetDictionaries();

            float currentRatio = screenWidth / screenHeight;
            resolution = Screen.currentResolution;

            GameObject gameCanvasInstance = Instantiate(Resources.Load<GameObject>("StartUpFiles/GameCanvas"));
            gameCanvasInstance.GetComponent<Canvas>().worldCamera = Camera.main;
            sceneDictionary["gameCanvas"] = gameCanvasInstance;
            gameCanvasInstance.name = "GameCanvas";

            GameObject overlayCanvasInstance = Instantiate(Resources.Load<GameObject>("StartUpFiles/OverlayCanvas"));
            overlayCanvasInstance.GetComponent<Canvas>().worldCamera = Camera.main;
            sceneDictionary["overlayCanvas"] = overlayCanvasInstance;
            overlayCanvasInstance.name = "OverlayCanvas";

            // When Game.instance already exists, the new overlay canvas shows its loading spinner
            // and logo straight away.
            if (Game.instance != null)
            {
                overlayCanvasInstance.transform.Find("LoadSpinner").gameObject.SetActive(true);
                overlayCanvasInstance.transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);
            }

            // This is skipped when an active object named GameContainer already exists, so an
            // existing one is not duplicated.
            if (GameObject.Find("GameContainer") == null)
            {
                GameObject gameContainerInstance = Instantiate(Resources.Load<GameObject>("StartUpFiles/GameContainer"));
                sceneDictionary["GameContainer"] = gameContainerInstance;
                gameContainerInstance.name = "GameContainer";
            }

            if (GameObject.Find("AudioController") == null)
            {
                GameObject audioControllerInstance = Instantiate(Resources.Load<GameObject>("StartUpfiles/AudioController"));
                sceneDictionary["AudioController"] = audioControllerInstance;
                audioControllerInstance.name = "AudioController";
                DontDestroyOnLoad(audioControllerInstance);
            }

            // Unlike the desktop setup, mobile also creates an ads controller. Like the audio
            // controller, it survives scene loads through DontDestroyOnLoad.
            if (GameObject.Find("AdsController") == null)
            {
                GameObject adsControllerInstance = Instantiate(Resources.Load<GameObject>("StartUpfiles/AdsController"));
                sceneDictionary["AdsController"] = adsControllerInstance;
                adsControllerInstance.name = "AdsController";
                DontDestroyOnLoad(adsControllerInstance);
            }

            // Casting the screen ID to byte selects the overload that registers the splash screen
            // in UI.screens.
            AddToCanvas("gameCanvas", Resources.Load<GameObject>("StartUpFiles/SplashLoadingScreenMobile_19"), "SplashLoadingScreen", (byte)Constants.ScreenIDs.SplashLoadingScreen);
            // This must follow the AddToCanvas call above, which stores the splash screen in
            // sceneDictionary.
            Translation.TranslateSplashLoadingScreen(sceneDictionary["SplashLoadingScreen"]);
            AddToCanvas("gameCanvas", debugTools, "debugTools", (byte)Constants.ScreenIDs.DebugTools);

            AddToCanvas("overlayCanvas", sceneBackground, "SceneBackground");

            // The tutorial prefab is chosen by the application identifier. Either prefab is stored
            // under the key Tutorial, which the renaming below relies on.
            if (Application.identifier.Contains("com.jallevik.sm2018"))
            {
                AddToCanvas("overlayCanvas", chinaTutorial, "Tutorial");
            }
            else
            {
                AddToCanvas("overlayCanvas", tutorial, "Tutorial");
            }
            
            AddToCanvas("overlayCanvas", saveToast, "SaveToast");
            AddToCanvas("overlayCanvas", musicToast, "MusicToast");

            // Clones are renamed from Unity's "(Clone)" names to fixed names.
            sceneDictionary["SplashLoadingScreen"].name = "SplashLoadingScreen";
            sceneDictionary["debugTools"].name = "DebugTools";
            sceneDictionary["Tutorial"].name = "Tutorial";
            sceneDictionary["SaveToast"].name = "SaveToast";
            sceneDictionary["MusicToast"].name = "MusicToast";

            // This runs only after every canvas and startup object above is in place.
            UI.GetInstance().SetupUI();
        }

        private void AddToCanvas(string canvasNameAddingTo, GameObject gameObjectToAdd, string gameObjectNameToAdd)
        {
            GameObject obj = Instantiate(gameObjectToAdd, sceneDictionary[canvasNameAddingTo].transform, false);
            sceneDictionary[gameObjectNameToAdd] = obj;
        }

        /// <summary>
        /// Stores the instance in sceneDictionary and also registers it in UI.screens by its byte
        /// ID.
        /// </summary>
        private void AddToCanvas(string canvasNameAddingTo, GameObject gameObjectToAdd, string gameObjectNameToAdd, byte screenID)
        {
            GameObject obj = Instantiate(gameObjectToAdd, sceneDictionary[canvasNameAddingTo].transform, false);
            sceneDictionary[gameObjectNameToAdd] = obj;
            UI.screens.Add(screenID, obj);
        }

        /// <summary>
        /// This variant registers the instance in UI.bottomBars, keyed by the bottom-bar enum value
        /// instead of a screen ID.
        /// </summary>
        private void AddToCanvas(string canvasNameAddingTo, GameObject gameObjectToAdd, string gameObjectNameToAdd, Constants.ScreenBottomBars bottomBarID)
        {
            GameObject obj = Instantiate(gameObjectToAdd, sceneDictionary[canvasNameAddingTo].transform, false);
            sceneDictionary[gameObjectNameToAdd] = obj;
            UI.bottomBars.Add(bottomBarID, obj);
        }

        /// <summary>
        /// This reads the splash screen from sceneDictionary, so it works only after CreateCanvas
        /// has stored it.
        /// </summary>
        private void TranslateScreens()
        {
            Translation.TranslateSplashScreen(sceneDictionary["SplashLoadingScreen"]);
        }
    }
}
