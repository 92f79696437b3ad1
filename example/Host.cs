// The Unity player's part: the scenes and the prefabs that the code loads, the frames, the screen as text, and
// the clicks. Program.cs reads the commands; tests call Boot, Wait, Click, Type and Show directly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using cyberio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Host
    {
        // The errors logged since Boot (they also go to stderr).
        public static readonly List<string> Errors = new List<string>();

        // Resets the engine, registers the scenes and prefabs, loads the boot scene and runs the start until
        // the splash screen gives way (to the start screen, or to a modal such as "Login Failed").
        public static void Boot(float maxSeconds = 20f)
        {
            EngineHost.Reset();
            EngineHost.Log = new ErrorsOnly();
            Errors.Clear();
            RegisterPrefabs();
            RegisterScenes();
            Object.Destroy(missing);
            EngineHost.Frame();
            EngineHost.LoadScene(0);
            Wait(0.5f);
            for (float t = 0f; t < maxSeconds && Shown("GameCanvas/SplashLoadingScreen") && !Shown("OverlayCanvas/ModalPanel(Clone)"); t += 0.1f)
                Wait(0.1f);
            Wait(0.5f);
        }

        public static bool Shown(string path)
        {
            GameObject go = EngineHost.Find(path);
            return go != null && go.activeInHierarchy;
        }

        // Runs frames for that much game time; each frame also lets a little real time pass, so that
        // replies from the server stand-in come in.
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / EngineHost.FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Thread.Sleep(5);
                EngineHost.Frame();
            }
        }

        // ---- scenes and prefabs -------------------------------------------------------------------
        static GameObject mobile;

        static void RegisterScenes()
        {
            // The boot scene and the main scene when it is loaded again hold the same: the camera and
            // StartGame, which builds the interface from the mobile prefab (StartGame.cs, PrefabControllerMobile.cs).
            EngineHost.RegisterScene(0, "", BuildMainScene);
            EngineHost.RegisterScene(1, "SP_Generated_Scene", BuildMainScene);
            EngineHost.RegisterScene(2, "Match", BuildMatchScene);
        }

        static void BuildMainScene()
        {
            MainCamera("Main Camera");
            new GameObject("StartGame").AddComponent<StartGame>().mobile = mobile;
        }

        // The objects that the match code finds by name (SeController*.cs, PreMatch.cs, Tutorial.cs).
        static void BuildMatchScene()
        {
            GameObject manager = new GameObject("SceneManager");
            GameObject anchor = Child(manager, "CameraAnchor");
            Camera camera = Child(anchor, "GameCamera").AddComponent<Camera>();
            camera.gameObject.AddComponent<AudioListener>();
            camera.tag = "MainCamera";
            GameObject canvas = new GameObject("OverlayCanvasMatch", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            GameObject spinner = Child(canvas, "LoadSpinner");
            spinner.AddComponent<CanvasGroup>();
            GameObject loadingPanel = Child(spinner, "LoadingPanel");
            Child(loadingPanel, "Text").AddComponent<Text>();
            Child(loadingPanel, "Logo").AddComponent<Image>();
            Child(Child(canvas, "Toast"), "Text").AddComponent<Text>().transform.parent.gameObject.AddComponent<Toast>();
            // The pitch's surroundings: the sun, the stadium that is built round the pitch, and the
            // advertising hoardings on the four sides (models that are not here), with their controller.
            GameObject extras = new GameObject("PitchExtras");
            Child(extras, "Sun").AddComponent<MatchTimeOfDay>();
            Placeholder(extras, "Stadium").AddComponent<StadiumGenerator>();
            Placeholder(extras, "PitchGrass").AddComponent<MeshRenderer>();
            // The goals (1 at -x, 2 at +x) with their nets, and the far views of them.
            foreach (string goal in new[] { "Goal1", "Goal2", "Goal1Far", "Goal2Far" })
                Placeholder(extras, goal);
            foreach (string side in new[] { "E", "N", "W", "S" })
                Placeholder(extras, "Hoardings" + side).AddComponent<MeshRenderer>();
            // The prefab's scrolling curves are art that is not here: a blank one.
            extras.AddComponent<MatchBillboardController>().scrollingAnimCurves = new List<AnimationCurve> { new AnimationCurve() };
            // The match cameras by the names MatchCameraController looks for, each a MatchCamera over a
            // Camera, and the camera of the interface (UICamera); the controller goes on last, as its
            // Awake takes them.
            GameObject cameras = new GameObject("MatchCameras");
            foreach (string name in new[] { "MainCamera", "OverheadCamera", "ReplayCamera", "IntroCamera", "ShotCamera", "GoalECamera", "GoalWCamera", "PitchPointCamera", "TVCamera", "OverviewCamera", "2DCamera" })
            {
                GameObject cam = Child(cameras, name);
                Child(cam, "Camera").AddComponent<Camera>();
                cam.AddComponent<MatchCamera>();
            }
            Child(EngineHost.Find("MatchCameras/TVCamera"), "DirectionTarget");
            // The interface's camera is orthographic, as the main scene's is (TacticsScreen reads the mouse through it).
            Child(cameras, "UICamera").AddComponent<Camera>().orthographic = true;
            cameras.AddComponent<MatchCameraController>();
            // The match speeds that the speed control steps through (the prefab's list).
            SeController se = new GameObject("PitchHolder").AddComponent<SeController>();
            se.matchSpeeds = new float[] { 1f, 2f, 4f, 8f };
            Unassigned(se, "tacticsScreen", "tutorialObject");    // SeController.Start makes them
            // The match scene's UI (UI.GetInstance().SetupUIMatch, AddButtonClickSounds in SeController.Start): the
            // main scene's is gone; its screens are the main scene's, none here.
            UI ui = new GameObject("UI").AddComponent<UI>();
            foreach (FieldInfo f in typeof(UI).GetFields())
                if (typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(UI).Assembly) Unassigned(ui, f.Name);
            new GameObject("PlayerGenerator").AddComponent<PlayerModelGenerator>();
        }

        static void RegisterPrefabs()
        {
            missing = EngineHost.Prefab("Host/(missing)", go => { });
            EngineHost.Prefab("StartUpFiles/GameCanvas", go =>
            {
                Canvas(go);
                UI ui = Child(go, "UI").AddComponent<UI>();
                // The screens (CreateScreen) and the bars (CreateOverlayElement) are made by the code.
                foreach (FieldInfo f in typeof(UI).GetFields())
                    if (typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(UI).Assembly) Unassigned(ui, f.Name);
                Unassigned(ui, "topBar", "sideBar", "bottomBar");
                Child(go, "Toast").AddComponent<Toast>();
            });
            EngineHost.Prefab("StartUpFiles/OverlayCanvas", go =>
            {
                Canvas(go);
                GameObject spinner = Child(go, "LoadSpinner");
                GameObject panel = Child(spinner, "LoadingPanel");
                Child(panel, "Logo").AddComponent<Image>();
                Child(panel, "Text").AddComponent<Text>();
                spinner.SetActive(false);
            });
            EngineHost.Prefab("StartUpFiles/GameContainer", go =>
            {
                Game game = go.AddComponent<Game>();
                game.pushNotifications = go.AddComponent<PushNotifications>();
                game.upload = go.AddComponent<Upload>();
                Unassigned(game, "ui", "tutorial");    // Game.Start finds them in the scene
            });
            // The match overlay holds the last-five possession panel that SeController finds by name
            // (SeController.MatchViews.cs:230, at OverlayCanvasMatch/MatchOverlay/Last5Possesion in SeController.DebugPanel.cs:182).
            // The score panel's labels of the breaks show only while a break's tactics are open (SeController.ChangeView).
            EngineHost.Prefab("UI/MatchOverlay", go =>
            {
                Child(go, "Last5Possesion");
                GameObject scorePanel = Child(Child(go, "MatchDayTopPanel"), "ScorePanel");
                foreach (string label in new[] { "HalfTimeString", "ExtraTimeString", "ExtraHalfTimeString" })
                    Child(scorePanel, label).SetActive(false);
            });
            // The match controls' speed slider steps through the match speeds (SeController.SetupMatchControls).
            EngineHost.Prefab("UI/MatchControls", go => Child(Child(Child(Child(go, "Panel"), "Contents"), "GameSpeed"), "Slider").AddComponent<Slider>().maxValue = 3);
            // The match day's tutorial panel (SeController.cs: "UI/Tutorial"), the match scene's kind.
            EngineHost.Prefab("UI/Tutorial", go => go.AddComponent<Tutorial>().isMatchDayScene = true);
            // The code spells this folder "StartUpfiles" (PrefabControllerMobile.cs:148).
            EngineHost.Prefab("StartUpfiles/AudioController", go => go.AddComponent<AudioController>());
            EngineHost.Prefab("StartUpfiles/AdsController", go => go.AddComponent<AdsController>());
            EngineHost.Prefab("StartUpFiles/SplashLoadingScreenMobile_19", go => Child(Child(go, "LoadingPanel"), "Text").AddComponent<Text>());
            GameObject modalPanel = EngineHost.Prefab("ModalController/ModalPanel", go => { go.AddComponent<Image>(); go.AddComponent<Button>(); });
            EngineHost.Prefab("StartUpFiles/SaveLoadModal", go => go.AddComponent<SaveLoadScreen>());
            // The name field shows what is typed in its UsernameInput text (ModalController.ShowUsernameChangeModal).
            EngineHost.Prefab("StartUpFiles/ChangeNameModal", go =>
            {
                go.AddComponent<UsernameChange>();
                GameObject field = Child(Child(Child(Child(go, "BottomPanel"), "ScrollView"), "InfoPanel"), "InputField");
                field.AddComponent<InputField>().textComponent = Child(field, "UsernameInput").AddComponent<Text>();
            });
            // The bug report form that Settings' Submit Bug opens from the prefab bundle (ModalController.showSubmitBugModal;
            // the help modal is Resources' Modals/SubmitBugModal): SubmitBug finds the report's text (BugInput, the input
            // field's text) and SubmitBtn.
            EngineHost.Prefab("SubmitBugModal", go =>
            {
                go.AddComponent<SubmitBug>();
                GameObject field = Child(Child(Child(Child(go, "BottomPanel"), "ScrollView"), "InfoPanel"), "InputField");
                field.AddComponent<InputField>().textComponent = Child(field, "BugInput").AddComponent<Text>();
            });
            // The rating's five stars, white (unlit) and gold (lit) at each place (RateAppManager.cs).
            EngineHost.Prefab("StartUpFiles/RateAppModal", go =>
            {
                RateAppManager rate = go.AddComponent<RateAppManager>();
                GameObject stars = Child(Child(go, "BottomPanel"), "Stars");
                rate.whiteStars = new GameObject[5];
                rate.goldStars = new GameObject[5];
                for (int i = 0; i < 5; i++)
                {
                    rate.whiteStars[i] = Child(stars, "WhiteStar" + (i + 1));
                    rate.goldStars[i] = Child(rate.whiteStars[i], "GoldStar");
                }
            });
            EngineHost.Prefab("StartUpFiles/ModalController", go =>
            {
                ModalController mc = go.AddComponent<ModalController>();
                mc.modalPanel = modalPanel;
                Unassigned(mc, "playerProfileScreen", "inboxScreen");
            });

            // The squad screens (the managed club's and another club's): the list panel holds the row template, and
            // SquadList makes a row for each player that the panel does not hold yet.
            foreach (string squadScreen in new[] { "Screens/squadScreen", "Screens/unmanagedSquadScreen" }) EngineHost.Prefab(squadScreen, go =>
            {
                go.AddComponent<Squad>();
                GameObject container = Child(go, "SquadContainer");
                foreach (string header in new[] { "PlayerGeneralHeaders", "PlayerStatslHeader", "PlayerAttrlHeader", "PlayerContractHeader" })
                    Child(container, header);
                GameObject row = Child(EngineHost.Filled(Child(Child(container, "ScrollView"), "SquadPanel")), "PlayerRow");
                Child(Child(Child(Child(row, "PlayerContent"), "PlayerCondition"), "progbar"), "Image");
            });

            // The scouting screen: its scout list holds the scout row template, its two report lists the report row
            // template and the "None" row; ScoutScreen makes a row for each scout and assignment not listed yet.
            EngineHost.Prefab("Screens/scoutScreen", go =>
            {
                go.AddComponent<ScoutScreen>();
                GameObject assignments = Child(go, "ScoutAssignments");
                Child(EngineHost.Filled(Child(Child(assignments, "Scouts"), "ScoutList")), "HelperRow");
                GameObject reports = Child(assignments, "BottomPanel");
                foreach (string container in new[] { "CurrentContainer", "PastContainer" })
                {
                    GameObject panel = EngineHost.Filled(Child(Child(Child(reports, container), "ScrollView"), "SquadPanel"));
                    Child(panel, "PlayerRow");
                    Child(panel, "NoResultsRow");
                }
            });

            // The training screen carries the drills' drag and drop (DragDropController moves the drills within it): the drills
            // in a column, the slots beside them, each with the box that the mouse hits (its BoxCollider2D).
            EngineHost.Prefab("Screens/trainingScreen", go =>
            {
                go.AddComponent<TrainingScreen>();
                go.AddComponent<DragDropController>();
                GameObject container = Child(go, "TrainingDrillsContainer");
                GameObject drills = Child(container, "Drills"), slots = Child(container, "Slots");
                for (int i = 0; i < TrainingDrills.NumDrills; i++)
                {
                    GameObject drill = Child(drills, "Drill-" + i);
                    drill.transform.localPosition = new Vector3(-2f, 2.5f - 1.2f * i, 0f);
                    drill.AddComponent<DragDropElement>();
                    drill.AddComponent<BoxCollider2D>();
                }
                for (int i = 0; i < TrainingDrills.NUM_SLOTS; i++)
                {
                    GameObject slot = Child(slots, "Slot" + i);
                    slot.transform.localPosition = new Vector3(2f, 2.5f - 1.2f * i, 0f);
                    slot.AddComponent<Slot>();
                    slot.AddComponent<BoxCollider2D>();
                }
            });

            // A tactics shirt (TacticsPlayer.CreateNew): its PlayerShirt is what the mouse presses and drags, with its box
            // (TacticsScreen.Update casts for it); ScreenSpot stands in for the layout that puts it on the screen.
            EngineHost.Prefab("Tactics/TacticsPlayer", go =>
            {
                go.AddComponent<TacticsPlayer>();
                go.AddComponent<ScreenSpot>();
                GameObject shirt = Child(go, "PlayerShirt");
                shirt.AddComponent<DragDropElement>();
                shirt.AddComponent<BoxCollider2D>();
            });

            // The stadium screen: the builder's edit overlay holds a box for each of the eight stadium pieces, in ring
            // order, and the pitch box (StadiumBuilder.SetupEditBoxes takes them by index).
            EngineHost.Prefab("Screens/stadiumScreen", go =>
            {
                go.AddComponent<StadiumScreen>();
                GameObject builder = Child(go, "Stadiumbuilder");
                builder.AddComponent<StadiumBuilder>();
                Child(builder, "PitchModelHolder").AddComponent<StadiumBuilderModel>();
                GameObject edit = Child(builder, "EditModeScreen");
                foreach (string box in new[] { "StandN", "CornerNE", "StandE", "CornerSE", "StandS", "CornerSW", "StandW", "CornerNW", "Pitch" })
                    Child(edit, box);
            });

            // The player profile modal: the compare tab's squad list (SquadList, as above).
            EngineHost.Prefab("Modals/PlayerProfileModal", go =>
            {
                go.AddComponent<PlayerProfileScreen>();
                GameObject container = Child(Child(go, "BottomPanel"), "Container");
                GameObject list = Child(Child(container, "SquadContent"), "SquadContainer");
                Child(EngineHost.Filled(Child(Child(list, "ScrollView"), "SquadPanel")), "PlayerRow");
                // The coach report's five stars (PlayerProfileScreen.DrawCoachReportStarRating).
                GameObject stars = EngineHost.Filled(Child(Child(Child(Child(container, "CoachReportContent"), "Report"), "CoachingRatingPanel"), "StarRatingContainer"));
                for (int i = 1; i <= 5; i++) Child(stars, "Star" + i).AddComponent<Image>();
            });

            // The player search's range modals: their sliders run over the ranges that the code works in (ModalController.cs:
            // the age from 15 to its "35+" top, the value in thousands to its 99999 top, the rating from 1 to 99).
            foreach (string[] range in new[] { new[] { "PlayerAgeModal", "Age", "15", "35" }, new[] { "PlayerValueModal", "Value", "0", "99999" }, new[] { "PlayerRatingModal", "Rating", "1", "99" } })
                EngineHost.Prefab("Modals/" + range[0], go =>
                {
                    GameObject content = Child(Child(go, "BottomPanel"), "Content");
                    foreach (string end in new[] { "Min", "Max" })
                    {
                        Slider slider = Child(content, end + range[1] + "Slider").AddComponent<Slider>();
                        slider.minValue = int.Parse(range[2]);
                        slider.maxValue = int.Parse(range[3]);
                    }
                });

            // The tactics screens (the squad's and the match's): the team instructions' sliders hold the style less one
            // (Tactics.cs: width, mentality, tackling and back line 1..5, tempo 1..3).
            foreach (string screen in new[] { "Screens/tacticsScreen", "Screens/TacticsScreenMobile" })
                EngineHost.Prefab(screen, go =>
                {
                    GameObject team = Child(Child(Child(go, "RightPanel"), "Instructions"), "TeamInstructions");
                    GameObject general = Child(team, "GeneralInstructions"), defence = Child(team, "DefenceInstructions");
                    foreach (GameObject slider in new[] { Child(general, "Width"), Child(general, "Mentality"), Child(defence, "Tackling"), Child(defence, "BackLine") })
                        Child(slider, "Slider").AddComponent<Slider>().maxValue = 4;
                    Child(Child(general, "Tempo"), "Slider").AddComponent<Slider>().maxValue = 2;
                });

            // The team of the month and of the season: a pitch of eleven places, the keeper first, then four defenders,
            // four midfielders and two forwards (ModalController.showTeamOfTheMonth, showTeamOfTheSeason). The month's
            // prefab is named as the code finds its clone ("TeamoftheMonthModal(Clone)").
            foreach (string modal in new[] { "TeamOfTheMonthModal", "TeamOfTheSeasonModal" })
                EngineHost.Prefab("Modals/" + modal, go =>
                {
                    go.name = modal.Replace("OfTheMonth", "oftheMonth");
                    Child(go, "TopPanel");
                    GameObject pitch = EngineHost.Filled(Child(Child(go, "BottomPanel"), "Pitch"));
                    for (int i = 0; i < 11; i++) Child(pitch, "Position" + i);
                });

            // The mobile prefab's own references: the debug tools screen and the overlays it adds.
            GameObject debugTools = EngineHost.Prefab("PrefabControllerMobile/DebugTools", go => go.SetActive(false));
            GameObject sceneBackground = EngineHost.Prefab("PrefabControllerMobile/SceneBackground", go => go.AddComponent<Image>());
            GameObject tutorial = EngineHost.Prefab("PrefabControllerMobile/Tutorial", go => { go.AddComponent<Tutorial>(); go.SetActive(false); });
            GameObject saveToast = EngineHost.Prefab("PrefabControllerMobile/SaveToast", go => { go.AddComponent<Toast>(); go.SetActive(false); });
            GameObject musicToast = EngineHost.Prefab("PrefabControllerMobile/MusicToast", go => { go.AddComponent<Toast>(); go.SetActive(false); });
            mobile = EngineHost.Prefab("PrefabControllerMobile/PrefabControllerMobile", go =>
            {
                PrefabControllerMobile pc = go.AddComponent<PrefabControllerMobile>();
                pc.debugTools = debugTools;
                pc.sceneBackground = sceneBackground;
                pc.tutorial = tutorial;
                pc.saveToast = saveToast;
                pc.musicToast = musicToast;
            });
        }

        // A field that the prefab leaves empty and the code fills itself. The engine gives an empty field a
        // placeholder; a reference to an object that is gone reads as null, as the empty field does in Unity.
        static GameObject missing;
        static void Unassigned(Component c, params string[] fields)
        {
            foreach (string name in fields)
            {
                FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? missing : (missing.GetComponent(f.FieldType) ?? missing.AddComponent(f.FieldType)));
            }
        }

        static void MainCamera(string name)
        {
            GameObject go = new GameObject(name);
            // The interface's camera is orthographic (PrefabControllerMobile sets its orthographicSize).
            go.AddComponent<Camera>().orthographic = true;
            go.tag = "MainCamera";
        }

        static void Canvas(GameObject go)
        {
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
        }

        // A child made from a prefab that is not here (a blank placeholder).
        static GameObject Placeholder(GameObject parent, string name)
        {
            GameObject child = Object.Instantiate(Resources.Load<GameObject>(name));
            child.name = name;
            child.transform.SetParent(parent.transform, false);
            return child;
        }
        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        // ---- input --------------------------------------------------------------------------------
        // Runs one command line (click PATH, type PATH TEXT, drag PATH PATH, tap PATH, wait SECONDS, show); null when it went, else why not.
        public static string Command(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click": return Settle(Click(rest));
                case "type":
                    string[] args = rest.Split(new[] { ' ' }, 2);
                    return Settle(Type(args[0], args.Length > 1 ? args[1] : ""));
                case "drag":
                    string[] ends = rest.Split(new[] { ' ' }, 2);
                    return ends.Length < 2 ? "drag PATH PATH" : Settle(Drag(ends[0], ends[1]));
                case "tap": return Settle(Tap(rest));
                case "wait":
                    float seconds;
                    if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                        return "wait SECONDS";
                    Wait(seconds);
                    return null;
                case "show": return null;
                default: return "commands: click PATH, type PATH TEXT, drag PATH PATH, tap PATH, wait SECONDS, show, quit";
            }
        }

        static string Settle(string error)
        {
            if (error == null) Wait(1f);
            return error;
        }

        // A click goes to the nearest object at or above PATH that handles clicks (Button, Toggle ...),
        // as the event system sends it.
        public static string Click(string path)
        {
            GameObject go = EngineHost.Find(path);
            if (go == null || !go.activeInHierarchy) return "no active object " + path;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<IPointerClickHandler> handlers = Own<IPointerClickHandler>(t.gameObject);
                if (handlers.Count == 0) continue;
                PointerEventData click = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
                foreach (IPointerClickHandler h in handlers) EngineHost.Run(() => h.OnPointerClick(click));
                return null;
            }
            return "nothing to click at " + path;
        }

        // The mouse pressed on the object at FROM, moved onto the object at TO and let go there, each step held for half a
        // second, as the scripts that read the mouse (Input) take a drag.
        public static string Drag(string from, string to)
        {
            GameObject start = EngineHost.Find(from), end = EngineHost.Find(to);
            if (start == null || !start.activeInHierarchy) return "no active object " + from;
            if (end == null || !end.activeInHierarchy) return "no active object " + to;
            Vector3 a = ScreenPoint(start), b = ScreenPoint(end);
            EngineHost.Pointer(a, true);
            Wait(0.5f);
            EngineHost.Pointer(b, true);
            Wait(0.5f);
            EngineHost.Pointer(b, false);
            return null;
        }

        // The mouse pressed on the object at PATH and let go a tenth of a second later (a tap, as the tactics screen takes one).
        public static string Tap(string path)
        {
            GameObject go = EngineHost.Find(path);
            if (go == null || !go.activeInHierarchy) return "no active object " + path;
            Vector3 a = ScreenPoint(go);
            EngineHost.Pointer(a, true);
            Wait(0.1f);
            EngineHost.Pointer(a, false);
            return null;
        }

        // Where an object shows on the screen: through the main camera, or in the match (whose GameCamera is off) through
        // the interface's camera.
        static Vector3 ScreenPoint(GameObject go)
        {
            Camera camera = Camera.main ?? MatchCameraController.instance.UICamera;
            return camera.WorldToScreenPoint(go.transform.position);
        }

        // Types TEXT into the input field at PATH and ends the edit (or sets the slider at PATH to the number TEXT). Under a placeholder (a prefab that is not
        // here) the field is made as the code's own Find and GetComponent would make it.
        public static string Type(string path, string text)
        {
            GameObject go = EngineHost.Find(path);
            for (int i = path.LastIndexOf('/'); go == null && i > 0; i = path.LastIndexOf('/', i - 1))
            {
                GameObject parent = EngineHost.Find(path.Substring(0, i));
                Transform t = parent == null ? null : parent.transform.Find(path.Substring(i + 1));
                if (parent != null) go = t == null ? null : t.gameObject;
                if (parent != null) break;
            }
            if (go == null || !go.activeInHierarchy) return "no active object " + path;
            // A slider takes the number typed as its new value, as a drag would set it.
            List<Slider> sliders = Own<Slider>(go);
            if (sliders.Count > 0)
            {
                float value;
                if (!float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                    return "type PATH NUMBER for the slider at " + path;
                EngineHost.Run(() => sliders[0].value = value);
                return null;
            }
            InputField field = go.GetComponent<InputField>();
            if (field == null) return "no input field at " + path;
            EngineHost.Run(() => { field.text = text; field.onEndEdit.Invoke(text); });
            return null;
        }

        // The components of the object itself (GetComponent would add one to a placeholder).
        static List<T> Own<T>(GameObject go)
        {
            List<T> own = new List<T>();
            foreach (T c in go.GetComponentsInChildren<T>(true))
                if (((Component)(object)c).gameObject == go) own.Add(c);
            return own;
        }

        // ---- output -------------------------------------------------------------------------------
        // Each active Text with its text, and each active Button or Toggle that has a listener.
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in EngineHost.Roots()) Show(root, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            foreach (Component c in Own<Component>(go))
            {
                if (c is Text text && text.enabled)
                    sb.Append(EngineHost.PathOf(go)).Append("  \"").Append(text.text.Replace("\n", "\\n")).Append("\"\n");
                else if (c is Button button && button.enabled && button.onClick.ListenerCount > 0)
                    sb.Append("[button").Append(button.IsInteractable() ? "" : ", off").Append("] ").Append(EngineHost.PathOf(go)).Append('\n');
                else if (c is Toggle toggle && toggle.enabled && toggle.onValueChanged.ListenerCount > 0)
                    sb.Append("[toggle ").Append(toggle.isOn ? "on" : "off").Append(toggle.IsInteractable() ? "" : ", off").Append("] ").Append(EngineHost.PathOf(go)).Append('\n');
            }
            foreach (Transform child in go.transform) Show(child.gameObject, sb);
        }

        // Only errors (and the links opened) reach stderr; the game's own log lines are dropped.
        sealed class ErrorsOnly : TextWriter
        {
            public override Encoding Encoding { get { return Encoding.UTF8; } }
            public override void WriteLine(string line)
            {
                if (line == null) return;
                if (line.StartsWith("Error: ") || line.StartsWith("Exception: ") || line.StartsWith("Assert: ")) Errors.Add(line);
                else if (!line.StartsWith("OpenURL: ")) return;
                Console.Error.WriteLine(line);
            }
        }
    }
}
