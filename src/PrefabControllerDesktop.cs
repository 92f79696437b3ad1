/*
 * Builds the desktop UI at startup. It loads the game and overlay canvases from Resources, sizes
 * them to the screen width, creates the game container and audio controller if none exist, and
 * adds the splash screen, debug tools, background, tutorial and toasts. It then hands over to
 * UI.SetupUI. Every created object is stored in sceneDictionary under a string key, and
 * AddToCanvas finds its parent canvas by that key. The canvases must therefore be stored before
 * anything is added to them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace cyberio
{
    public class PrefabControllerDesktop : MonoBehaviour
    {
        public GameObject gameCanvas;
        public GameObject overlayCanvas;
        public GameObject clubPickerScreen;
        public GameObject clubInboxScreen;
        public GameObject bottomBar;
        public UI ui;
        public GameObject sceneBackground;
        public GameObject sceneBackgroundInternational;
        public GameObject topBar;
        public GameObject sideBar;
        public GameObject modalController;
        public GameObject tacticsScreen;
        public GameObject unmanagedClubBottomBar;
		public GameObject tutorial;
		public GameObject saveToast;
		public GameObject musicToast;
		public GameObject debugTools;
        
        private Resolution resolution;
        private float defaultWidth = 1920f;
        private float defaultHeight = 1080f;
        private float defaultScale = 0.0093f;
        private int screenWidth;
        private int screenHeight;
        /// <summary>
        /// Entries are written by index, so storing a second object under an existing key replaces
        /// the first.
        /// </summary>
        private IDictionary<string, GameObject> sceneDictionary = new Dictionary<string, GameObject>();
        
        private void Start()
        {
            CreateCanvas();
        }

        private void Update()
        {
        }

        private void CreateCanvas()
        {
            float ratio = defaultWidth / defaultHeight;
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            int border = 100;
            float defaultRatio = 1.3333334f;
            int extraBottomArea = 0;

            // This runs before AddToCanvas registers any screen IDs in UI.screens.
            UI.resetDictionaries();

            float currentResolution = (float)screenWidth / (float)(screenHeight + 111);
            float currentRatioPlusExtraArea = (float)screenWidth / (float)(screenHeight + extraBottomArea);
            resolution = Screen.currentResolution;

            // The canvas scale factor follows screen width relative to 1920 pixels. At 1920 wide,
            // scale is 1 and the factor is 0.65. At 1280 wide, scale is 1.5 and the factor is
            // about 0.433.
            var scale = 1920f / Screen.width;
            var canvasSmallScale = 0.65f / scale;

            GameObject gameCanvasInstance = Instantiate(Resources.Load<GameObject>("GameCanvas_Desktop"));
            GameObject overlayCanvasInstance = Instantiate(Resources.Load<GameObject>("OverlayCanvas_Desktop"));
            // Since extraBottomArea is 0, this compares the plain width/height ratio with
            // 1.3333334. A 4:3 screen such as 1024x768 keeps both AspectRatioFitters. Other
            // shapes, such as 1920x1080 at about 1.78, disable them.
            if (currentRatioPlusExtraArea != defaultRatio)
            {
                gameCanvasInstance.GetComponent<AspectRatioFitter>().enabled = false;
                overlayCanvasInstance.GetComponent<AspectRatioFitter>().enabled = false;
            }

            gameCanvasInstance.GetComponent<Canvas>().worldCamera = Camera.main;
            gameCanvasInstance.GetComponent<CanvasScaler>().scaleFactor = canvasSmallScale;
            sceneDictionary["gameCanvas"] = gameCanvasInstance;
            gameCanvasInstance.name = "GameCanvas";

            overlayCanvasInstance.GetComponent<Canvas>().worldCamera = Camera.main;
            overlayCanvasInstance.GetComponent<CanvasScaler>().scaleFactor = canvasSmallScale;
            sceneDictionary["overlayCanvas"] = overlayCanvasInstance;
            overlayCanvasInstance.name = "OverlayCanvas";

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
                GameObject audioControllerInstance = Instantiate(Resources.Load<GameObject>("StartUpFiles/AudioController"));
                sceneDictionary["AudioController"] = audioControllerInstance;
                audioControllerInstance.name = "AudioController";
                // Of the objects created here, only the audio controller is marked to survive
                // scene loads; the game container is not.
                DontDestroyOnLoad(audioControllerInstance);
            }
            
            AddToCanvas("gameCanvas", Resources.Load<GameObject>("Screens/SplashLoadingScreen_Desktop"), "SplashLoadingScreen", (int)Constants.ScreenIDs.SplashLoadingScreen);
            // This must follow the AddToCanvas call above, which is what puts the splash screen
            // into sceneDictionary.
            Translation.TranslateSplashLoadingScreen(sceneDictionary["SplashLoadingScreen"]);
            AddToCanvas("gameCanvas", debugTools, "debugTools", (int)Constants.ScreenIDs.DebugTools);

            AddToCanvas("overlayCanvas", sceneBackground, "SceneBackground");
            sceneDictionary["SceneBackground"].name = "SceneBackground";

            AddToCanvas("overlayCanvas", tutorial, "Tutorial");
            AddToCanvas("overlayCanvas", saveToast, "SaveToast");
            AddToCanvas("overlayCanvas", musicToast, "MusicToast");

            // Instantiate gives each clone a "(Clone)" suffix, so the objects are renamed to fixed
            // names that lookups by name can match.
            sceneDictionary["SplashLoadingScreen"].name = "SplashLoadingScreen";
            sceneDictionary["debugTools"].name = "DebugTools";
            sceneDictionary["Tutorial"].name = "Tutorial";
            sceneDictionary["SaveToast"].name = "SaveToast";
            sceneDictionary["MusicToast"].name = "MusicToast";

            // This is called last, once both canvases and all startup objects exist.
            UI.GetInstance().SetupUI();
        }

        private void AddToCanvas(string canvasNameAddingTo, GameObject gameObjectToAdd, string gameObjectNameToAdd)
        {
            GameObject obj = Instantiate(gameObjectToAdd, sceneDictionary[canvasNameAddingTo].transform, false);
            sceneDictionary[gameObjectNameToAdd] = obj;
        }

        /// <summary>
        /// Works like the three-argument overload but also registers the instance in UI.screens
        /// under screenID.
        /// </summary>
        private void AddToCanvas(string canvasNameAddingTo, GameObject gameObjectToAdd, string gameObjectNameToAdd, int screenID)
        {
            GameObject obj = Instantiate(gameObjectToAdd, sceneDictionary[canvasNameAddingTo].transform, false);
            sceneDictionary[gameObjectNameToAdd] = obj;
            UI.screens.Add(screenID, obj);
        }
    }
}
