/*
 * Runs a step-by-step guided tour over the game's UI. Each Stage has translated text, optional
 * two-button choices and a set of highlight objects, and drawing a stage switches those on while
 * switching off the previous stage's highlights. InitTutorial must run first: it builds the text,
 * button and highlight tables and finds the panel's children, either under the main UI's tutorial
 * object or, in the match scene, under this component's own transform. DrawCurrentStage then sets
 * the wait flags, places the text box, blocks part of the top bar and wires the continue control,
 * while GotoNextStage steps along the enum order and either redraws or hides the panel at a
 * section end. The stage and wait fields are public static, so they keep their values across
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace cyberio {
    /// <summary>
    /// One instance serves one scene, and isMatchDayScene decides which. The main scene builds
    /// highlights for the main screens, and the match scene builds highlights for s4a to s4c only.
    /// Both instances share the static currentStage.
    /// </summary>
    public class Tutorial : MonoBehaviour {
        /// <summary>
        /// The member order is the tour order, because GotoNextStage adds one to currentStage, so
        /// inserting or moving a member changes which stage follows which. Every member needs an
        /// entry in InitTutorialText, because DrawCurrentStage looks its text up by key. There is
        /// no s1f, so s1e is followed directly by s1g.
        /// </summary>
        public enum Stage {
            s1a,
            s1b,
            s1c,
            s1d,
            s1e,
            s1g,
            s2a,
            s2b,
            s2c,
            s2d,
            s2e,
            s2f,
            s2g,
            s2h,
            s2i,
            s2j,
            s2k,
            s2l,
            s3a,
            s3b,
            s4a,
            s4b,
            s4c,
            s5a,
            s5b,
            s5c,
            s5d,
            s5e,
            s5f,
            s5g,
            s6a,
            s6b,
            s6c,
            s7a,
            s7b,
            s7c,
            s7d,
            s7e,
            s7f,
            s7g,
            s8a,
            s8b,
            s8c,
            s8d,
            s8e,
            s9a,
            s9b,
            s9c,
            s10a,
            s10b,
            s10c,
            s10d,
            s10e,
            s10f,
        };

        /// <summary>
        /// Set on the scene object. It picks the container InitTutorial uses and whether
        /// main-screen or match highlights are built. It also skips the top-bar block, which exists
        /// only in the main scene.
        /// </summary>
        public bool isMatchDayScene;
        /// <summary>
        /// In-memory off switch, cleared by DisableTutorial; getEnableTutorial also requires the
        /// stored preference to be 1.
        /// </summary>
        private bool enableTutorial = true;
        /// <summary>
        /// Static, so the tour position is shared by the main-scene and match-scene instances and
        /// is kept when an instance is replaced.
        /// </summary>
        public static Stage currentStage;

        /// <summary>
        /// Leaving one of these stages hides the panel instead of drawing the next stage, which
        /// splits the tour into sections. Example: continuing at s1g moves currentStage to s2a, and
        /// GotoNextStage hides the panel rather than drawing s2a.
        /// </summary>
        private List<Stage> endSectionStages = new List<Stage> { Stage.s1g, Stage.s2l, Stage.s6c };
        /// <summary>
        /// Stages whose text box CheckOrientation moves to the left side; every other stage puts it
        /// on the right.
        /// </summary>
        private List<Stage> LeftImageStages = new List<Stage> { Stage.s1e, Stage.s2d, Stage.s2e, Stage.s2f, Stage.s2g, Stage.s4b, Stage.s4c, Stage.s5b };
        /// <summary>
        /// Stages during which CheckBlockTopBar switches on the partial block over the top bar in
        /// the main scene.
        /// </summary>
        private List<Stage> blockTopBarStages = new List<Stage> { Stage.s2a, Stage.s2b, Stage.s2c, Stage.s2d, Stage.s2e, Stage.s2f, Stage.s2g, Stage.s2g, Stage.s2i, Stage.s2j, Stage.s2k, Stage.s5a, Stage.s5b, Stage.s5c, Stage.s5d, Stage.s5e, Stage.s5f, Stage.s6a, Stage.s6b, Stage.s7a, Stage.s7b, Stage.s7c, Stage.s7d, Stage.s7e, Stage.s7f, Stage.s8a, Stage.s8b, Stage.s8c, Stage.s8d, Stage.s9b, Stage.s10b, Stage.s10c, Stage.s10d, Stage.s10e };

        /// <summary>
        /// Maps each stage to its translated body text and is filled once by InitTutorialText. The
        /// text is fixed at init and only read again on each draw.
        /// </summary>
        private Dictionary<Stage, string> tutorialText;
        /// <summary>
        /// Only stages present here show two buttons. Each list must hold at least two strings,
        /// since DrawCurrentStage reads indexes 0 and 1.
        /// </summary>
        private Dictionary<Stage, List<string>> tutorialButtonText;
        /// <summary>
        /// Maps each stage to the UI objects switched on while that stage is drawn; a stage without
        /// a key shows no highlight.
        /// </summary>
        private Dictionary<Stage, List<GameObject>> highlightImages;
        /// <summary>
        /// Highlights switched on by the last draw, kept so DisableActiveHighlightImages can switch
        /// them off. It stays null until one of the highlight init methods runs.
        /// </summary>
        private List<GameObject> activeHighlightImages;

        private Text textObject;
        private GameObject clickContinue;
        private GameObject managerImageRight;
        private GameObject managerImageLeft;
        private GameObject topBarPartialBlock;
        private GameObject textContainer;
        private GameObject buttonContainer;
        private Button button1;
        private Button button2;
        private Transform container;
        private bool blockTopBar = false;

        /// <summary>
        /// Set by CheckStageScreens for stages that end when a given screen is opened. While it is
        /// set, continue only hides the panel instead of advancing.
        /// </summary>
        public static bool waitForScreen;
        /// <summary>
        /// Screen ID paired with waitForScreen. -1 is the starting value and is also what s3b sets.
        /// The default case of CheckStageScreens clears waitForScreen but leaves this number as it
        /// was.
        /// </summary>
        public static int screenIDForNextStage = -1;
        /// <summary>
        /// This class only ever clears it, when GotoNextStage ends the first section and moves to
        /// s2a.
        /// </summary>
        public bool showTutorialOnNextContinue;
        /// <summary>
        /// Static like the screen wait, because the main scene's instance is made anew when the
        /// game comes back from a match.
        /// </summary>
        public static bool waitForMatch = false;
        /// <summary>
        /// Set true at s7g and read through getSkipMatch; nothing in this class clears it.
        /// </summary>
        private bool skipMatch = false;
        /// <summary>
        /// Set by CheckStageActions for stages that end when the player does something rather than
        /// taps continue. Only CompleteAction clears it.
        /// </summary>
        private bool waitForAction = false;
        /// <summary>
        /// The stage that set waitForAction, kept so IsWaitingForAction can ignore the flag once
        /// the tour has moved past that stage.
        /// </summary>
        private Stage actionStage;

        /// <summary>
        /// Must run before any draw. container is chosen before InitGameObjects is called, because
        /// every child lookup there is relative to it.
        /// </summary>
        public void InitTutorial() {
            InitTutorialText();
            InitButtonText();
            // The main scene uses the shared tutorial object under the UI singleton and the
            // main-screen highlights. The match scene uses this component's own transform and the
            // match highlights.
            if (!isMatchDayScene) {
                container = UI.GetInstance().tutorial.transform;
                InitGameObjects();
                InitHighlightImages();
            } else {
                container = this.transform;
                InitGameObjects();
                InitMatchHighlightImages();
            }
        }

        /// <summary>
        /// At s4c the highlights are switched off on every show and every hide, so closing the
        /// panel at the last match stage also clears its highlight. DrawCurrentStage switches them
        /// back on later, after this call.
        /// </summary>
        public void ShowTutorial(bool show) {
            container.gameObject.SetActive(show);
            if (currentStage == Stage.s4c) {
                DisableActiveHighlightImages();
            }
        }

        /// <summary>
        /// True only when the in-memory switch is on and the stored preference is exactly 1.
        /// PlayerPrefs.GetInt returns 0 for a missing key, so the tour stays off until that key has
        /// been set to 1.
        /// </summary>
        public bool getEnableTutorial() {
            return enableTutorial && PlayerPrefs.GetInt("showtutorial") == 1;
        }

        /// <summary>
        /// Instance accessors for the static waitForMatch flag and the per-instance skipMatch flag.
        /// </summary>
        public bool getWaitForMatch() {
            return waitForMatch;
        }
        public bool getSkipMatch() {
            return skipMatch;
        }
        public void setSkipMatch(bool value) {
            skipMatch = value;
        }

        /// <summary>
        /// Renders currentStage, and the order of steps matters. CheckStageScreens and
        /// CheckStageActions must set the wait flags before SetContinueOnclick reads them. The old
        /// highlights are switched off before the new stage's set is switched on at the end, so
        /// earlier stages' highlights never linger.
        /// </summary>
        public void DrawCurrentStage() {
            ShowTutorial(true);
            CheckOrientation();
            CheckStageScreens();
            CheckStageActions();
            if (!isMatchDayScene) { CheckBlockTopBar(); }
            DisableActiveHighlightImages();
            StageSpecifics();
            // Under one application identifier, a line break is added after each full-width
            // question mark or ideographic full stop, and $1 keeps the matched mark. Example: the
            // text A。B becomes A。 and B on two lines.
            if (Application.identifier.Contains("com.jallevik.sm2018")) {
                Regex rgx = new Regex("([？。])");
                textObject.text = rgx.Replace(tutorialText[currentStage], "$1\n");
            } else {
                // A stage without a text entry throws KeyNotFoundException here.
                textObject.text = tutorialText[currentStage];
            }
            // Two-button stages hide the single continue control and rewire both buttons. Every
            // other stage hides the buttons and rewires continue, so exactly one of the two
            // controls is shown.
            if (tutorialButtonText.ContainsKey(currentStage)) { //2 button stages
                button1.GetComponentInChildren<Text>().text = tutorialButtonText[currentStage][0];
                button2.GetComponentInChildren<Text>().text = tutorialButtonText[currentStage][1];
                SetButtonOnclicks();
                clickContinue.SetActive(false);
                buttonContainer.SetActive(true);
            } else { //1 button stages
                buttonContainer.SetActive(false);
                clickContinue.SetActive(true);
                SetContinueOnclick();
            }
            // Each enabled object is recorded so the next draw, or DisableTutorial, can switch it
            // off again.
            if (highlightImages.ContainsKey(currentStage)) {
                foreach (GameObject highlightImage in highlightImages[currentStage]) {
                    highlightImage.SetActive(true);
                    activeHighlightImages.Add(highlightImage);
                }
            }
        }

        /// <summary>
        /// Listeners are removed first so that a redraw does not stack handlers. Only s1a has a
        /// case: its first button advances and its second turns the tour off. A new two-button
        /// stage needs both an entry in InitButtonText and a case here, or its buttons do nothing.
        /// </summary>
        private void SetButtonOnclicks() {
            button1.onClick.RemoveAllListeners();
            button2.onClick.RemoveAllListeners();
            switch (currentStage) {
                case Stage.s1a:
                    button1.onClick.AddListener(() => {
                        GotoNextStage();
                    });
                    button2.onClick.AddListener(() => {
                        DisableTutorial();
                    });
                    break;
            }
        }

        /// <summary>
        /// Picks exactly one continue action. The s4c test must come first, because
        /// CheckStageScreens also sets waitForScreen at s4c. With the branches swapped, s4c would
        /// only hide the panel and never hand control back to the match controller.
        /// </summary>
        private void SetContinueOnclick() {
            clickContinue.GetComponent<Button>().onClick.RemoveAllListeners();
            if (currentStage == Stage.s4c) {
                // Closes the match-scene tutorial and hands control back to the SeController on
                // PitchHolder: it clears tutorialShown and introDelay and unpauses the game.
                clickContinue.GetComponent<Button>().onClick.AddListener(() => {
                    ShowTutorial(false);
                    GameObject.Find("PitchHolder").GetComponent<SeController>().tutorialShown = false;
                    GameObject.Find("PitchHolder").GetComponent<SeController>().UnPauseGame();
                    GameObject.Find("PitchHolder").GetComponent<SeController>().introDelay = false;
                });
            } else if (waitForScreen || waitForAction) {
                clickContinue.GetComponent<Button>().onClick.AddListener(() => {
                    ShowTutorial(false);
                });
            } else if (currentStage == Stage.s10f) {
                clickContinue.GetComponent<Button>().onClick.AddListener(() => {
                    DisableTutorial();
                });
                // The completion event is sent once per device, because the stored flag written
                // after the analytics calls stops later draws of s10f from sending it again. It
                // fires when s10f is drawn, not when the player taps continue.
                if (!PlayerPrefs.HasKey("prefanalyticstutorialcomplete")) {
                    AppsFlyerPluginWrapper.TrackEvent("TutorialComplete", "true");
                    UnityEngine.Analytics.Analytics.CustomEvent("TutorialComplete");
                    FacebookManager.CustomEvent("TutorialComplete");
                    PlayerPrefs.SetInt("prefanalyticstutorialcomplete", 1);
                }
            } else {
                clickContinue.GetComponent<Button>().onClick.AddListener(() => {
                    GotoNextStage();
                });
            }
        }

        /// <summary>
        /// Advances by one enum member and then checks the stage just left. Example: at s2l the
        /// stage becomes s3a, and because s2l is in endSectionStages the panel is hidden and s3a
        /// waits for the next DrawCurrentStage call. In every other case the new stage is drawn at
        /// once.
        /// </summary>
        public void GotoNextStage() {
            currentStage = currentStage + 1;
            if (endSectionStages.Contains(currentStage - 1)) {
                ShowTutorial(false);
                // Only the move from the first section into s2a clears showTutorialOnNextContinue.
                if (currentStage == Stage.s2a) {
                    showTutorialOnNextContinue = false;
                }
            } else {
                DrawCurrentStage();
            }
        }


        /// <summary>
        /// Does nothing while the list is null, which is the case before either highlight init has
        /// run. Clearing after the loop leaves an empty list ready for the next draw.
        /// </summary>
        public void DisableActiveHighlightImages() {
            if (activeHighlightImages != null) {
                foreach (GameObject activeImage in activeHighlightImages) {
                    activeImage.SetActive(false);
                }
                activeHighlightImages.Clear();
            }
        }

        /// <summary>
        /// Turns the tour off for this run, and through the stored preference for later runs too,
        /// since getEnableTutorial then returns false. The top-bar block exists only in the main
        /// scene, which is why it is checked for null.
        /// </summary>
        public void DisableTutorial() {
            enableTutorial = false;
            ShowTutorial(false);
            DisableActiveHighlightImages();
            if (topBarPartialBlock != null) {
                topBarPartialBlock.SetActive(false);
            }
            PlayerPrefs.SetInt("showtutorial", 0);
        }

        /// <summary>
        /// Moves the text box to x = -471 on stages in LeftImageStages and to x = 471 on every
        /// other stage, with y at 0. Under the one application identifier the box is not moved at
        /// all.
        /// </summary>
        private void CheckOrientation() {
            if (LeftImageStages.Contains(currentStage)) {
                if (!Application.identifier.Contains("com.jallevik.sm2018")) {
                    textContainer.GetComponent<RectTransform>().localPosition = new Vector3(-471, 0);
                }
            } else {
                if (!Application.identifier.Contains("com.jallevik.sm2018")) {
                    textContainer.GetComponent<RectTransform>().localPosition = new Vector3(471, 0);
                }
            }
        }

        #region "Init"

        /// <summary>
        /// Builds the text table from translation keys that follow the stage name; for example, s2c
        /// reads tutorial-2-c. Only s1a is templated: its Club Name placeholder is filled with the
        /// current user's club name at this moment, so a later club change shows up only after
        /// InitTutorial runs again.
        /// </summary>
        private void InitTutorialText() {
            short currentUserClubId = Game.GetCurrentUserClubID();
            tutorialText = new Dictionary<Stage, string>();
            tutorialText.Add(Stage.s1a, Translation.TemplateReplace(Translation.GetText("tutorial-1-a"),new Dictionary<string,string>{{"Club Name",Club.GetName(currentUserClubId)}}));
            tutorialText.Add(Stage.s1b, Translation.GetText("tutorial-1-b"));
            tutorialText.Add(Stage.s1c, Translation.GetText("tutorial-1-c"));
            tutorialText.Add(Stage.s1d, Translation.GetText("tutorial-1-d"));
            tutorialText.Add(Stage.s1e, Translation.GetText("tutorial-1-e"));
            tutorialText.Add(Stage.s1g, Translation.GetText("tutorial-1-g"));
            tutorialText.Add(Stage.s2a, Translation.GetText("tutorial-2-a"));
            tutorialText.Add(Stage.s2b, Translation.GetText("tutorial-2-b"));
            tutorialText.Add(Stage.s2c, Translation.GetText("tutorial-2-c"));
            tutorialText.Add(Stage.s2d, Translation.GetText("tutorial-2-d"));
            tutorialText.Add(Stage.s2e, Translation.GetText("tutorial-2-e"));
            tutorialText.Add(Stage.s2f, Translation.GetText("tutorial-2-f"));
            tutorialText.Add(Stage.s2g, Translation.GetText("tutorial-2-g"));
            tutorialText.Add(Stage.s2h, Translation.GetText("tutorial-2-h"));
            tutorialText.Add(Stage.s2i, Translation.GetText("tutorial-2-i"));
            tutorialText.Add(Stage.s2j, Translation.GetText("tutorial-2-j"));
            tutorialText.Add(Stage.s2k, Translation.GetText("tutorial-2-k"));
            tutorialText.Add(Stage.s2l, Translation.GetText("tutorial-2-l"));
            tutorialText.Add(Stage.s3a, Translation.GetText("tutorial-3-a"));
            tutorialText.Add(Stage.s3b, Translation.GetText("tutorial-3-b"));
            tutorialText.Add(Stage.s4a, Translation.GetText("tutorial-4-a"));
            tutorialText.Add(Stage.s4b, Translation.GetText("tutorial-4-b"));
            tutorialText.Add(Stage.s4c, Translation.GetText("tutorial-4-c"));
            tutorialText.Add(Stage.s5a, Translation.GetText("tutorial-5-a"));
            tutorialText.Add(Stage.s5b, Translation.GetText("tutorial-5-b"));
            tutorialText.Add(Stage.s5c, Translation.GetText("tutorial-5-c"));
            tutorialText.Add(Stage.s5d, Translation.GetText("tutorial-5-d"));
            tutorialText.Add(Stage.s5e, Translation.GetText("tutorial-5-e"));
            tutorialText.Add(Stage.s5f, Translation.GetText("tutorial-5-f"));
            tutorialText.Add(Stage.s5g, Translation.GetText("tutorial-5-g"));
            tutorialText.Add(Stage.s6a, Translation.GetText("tutorial-6-a"));
            tutorialText.Add(Stage.s6b, Translation.GetText("tutorial-6-b"));
            tutorialText.Add(Stage.s6c, Translation.GetText("tutorial-6-c"));
            tutorialText.Add(Stage.s7a, Translation.GetText("tutorial-7-a"));
            tutorialText.Add(Stage.s7b, Translation.GetText("tutorial-7-b"));
            tutorialText.Add(Stage.s7c, Translation.GetText("tutorial-7-c"));
            tutorialText.Add(Stage.s7d, Translation.GetText("tutorial-7-d"));
            tutorialText.Add(Stage.s7e, Translation.GetText("tutorial-7-e"));
            tutorialText.Add(Stage.s7f, Translation.GetText("tutorial-7-f"));
            tutorialText.Add(Stage.s7g, Translation.GetText("tutorial-7-g"));
            tutorialText.Add(Stage.s8a, Translation.GetText("tutorial-8-a"));
            tutorialText.Add(Stage.s8b, Translation.GetText("tutorial-8-b"));
            tutorialText.Add(Stage.s8c, Translation.GetText("tutorial-8-c"));
            tutorialText.Add(Stage.s8d, Translation.GetText("tutorial-8-d"));
            tutorialText.Add(Stage.s8e, Translation.GetText("tutorial-8-e"));
            tutorialText.Add(Stage.s9a, Translation.GetText("tutorial-9-a"));
            tutorialText.Add(Stage.s9b, Translation.GetText("tutorial-9-b"));
            tutorialText.Add(Stage.s9c, Translation.GetText("tutorial-9-c"));
            tutorialText.Add(Stage.s10a, Translation.GetText("tutorial-10-a"));
            tutorialText.Add(Stage.s10b, Translation.GetText("tutorial-10-b"));
            tutorialText.Add(Stage.s10c, Translation.GetText("tutorial-10-c"));
            tutorialText.Add(Stage.s10d, Translation.GetText("tutorial-10-d"));
            tutorialText.Add(Stage.s10e, Translation.GetText("tutorial-10-e"));
            tutorialText.Add(Stage.s10f, Translation.GetText("tutorial-10-f"));
        }

        /// <summary>
        /// Only s1a gets two button captions: the first is for the button that advances, the second
        /// for the button that turns the tour off.
        /// </summary>
        private void InitButtonText() {
            tutorialButtonText = new Dictionary<Stage, List<string>>();
            tutorialButtonText.Add(Stage.s1a, new List<string> { Translation.GetText("tutorial-1-a-button-y"), Translation.GetText("tutorial-1-a-button-n") });
        }

        /// <summary>
        /// Caches the panel's parts by path under container. Transform.Find returns null for a
        /// missing path, so a renamed child makes the following .gameObject or GetComponent call
        /// throw.
        /// </summary>
        private void InitGameObjects() {
            textContainer = container.Find("TextContainer").gameObject;
            textObject = container.Find("TextContainer/MainBody").GetComponent<Text>();

            buttonContainer = container.Find("TextContainer/Buttons").gameObject;
            button1 = buttonContainer.transform.Find("Button1").GetComponent<Button>();
            button2 = buttonContainer.transform.Find("Button2").GetComponent<Button>();

            clickContinue = container.Find("TextContainer/Continue").gameObject;
            clickContinue.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("continue");

            // lets you continue
            clickContinue.GetComponent<Button>().onClick.AddListener(() => {
                // Replaced on the first draw, since SetContinueOnclick removes every listener
                // before adding the one for the current stage.
                GotoNextStage();
            });

            // The exit button turns the tour off at any stage.
            container.Find("TextContainer/ExitButton").GetComponent<Button>().onClick.AddListener(() => {
                DisableTutorial();
            });

            // The partial top-bar block lives on the main UI's top bar, so it is only looked up
            // outside the match scene.
            if (!isMatchDayScene) {
                topBarPartialBlock = UI.GetInstance().topBar.transform.Find("TutorialBarPartialBlock").gameObject;
            }
        }

        /// <summary>
        /// Finds every main-scene highlight object and maps stages to them. Each search path must
        /// match the current hierarchy. Desktop and mobile layouts differ, so several paths come in
        /// pairs chosen by Game.isDesktop.
        /// </summary>
        private void InitHighlightImages() {
            highlightImages = new Dictionary<Stage, List<GameObject>>();
            activeHighlightImages = new List<GameObject>();
            //--- CURRENCY IMAGE ---
            GameObject currenyHighlight = UI.GetInstance().topBar.transform.Find("TutorialCurrencyImage").gameObject;
            //--- FIRST 2 ITEMS OVERVIEW SCREEN ---
            GameObject nextFixtureHighlight;
            GameObject leagueTableHighlight;
            // The overview screen is created before its children are searched, as it is not there yet when
            // the game comes back from a match.
            UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.OVERVIEW_SCREEN);
            // The mobile and desktop overview layouts place these images under different parents.
            if (!Game.isDesktop) {
                nextFixtureHighlight = UI.GetInstance().overviewScreen.transform.Find("OverviewContainer/TutorialFixtureImage").gameObject;
                leagueTableHighlight = UI.GetInstance().overviewScreen.transform.Find("OverviewContainer2/TutorialLeagueImage").gameObject;
            } else {
                nextFixtureHighlight = UI.GetInstance().overviewScreen.transform.Find("NextFixture/TutorialFixtureImage").gameObject;
                leagueTableHighlight = UI.GetInstance().overviewScreen.transform.Find("LeagueTable/TutorialLeagueImage").gameObject;
            }

            GameObject inboxHighlight = null;
            GameObject facilitiesHighlight = null;
            if (!Game.isDesktop) {
                inboxHighlight = UI.GetInstance().overviewScreen.transform.Find("Headers/InboxTab/TutorialInboxImage").gameObject;
                facilitiesHighlight = UI.GetInstance().overviewScreen.transform.Find("Headers/FacilitiesTab/TutorialFacilityImage").gameObject;
            } else {
                inboxHighlight = UI.GetInstance().overviewScreen.transform.Find("OverviewInbox/InboxContainer/TutorialInboxImage").gameObject;
                facilitiesHighlight = UI.GetInstance().overviewScreen.transform.Find("Facilities/Facilities/TutorialFacilityImage").gameObject;
            }
            //--- CONTINUE BUTTON ---
            GameObject clubMenuHighlight = UI.GetInstance().topBar.transform.Find("ContinueBtn/TutorialContinueImage").gameObject;
            //--- MENU BUTTON ---
            GameObject menuButtonHighlight = UI.GetInstance().topBar.transform.Find("MenuBtn/TutorialMenuImage").gameObject;
            //--- CLUB ---
            GameObject clubButtonHighlight = UI.GetInstance().sideBar.transform.Find("Menu/Panel/Club/TutorialClubImage").gameObject;
            //--- SQUAD ---
            GameObject squadButtonHighlight = UI.secondSideBars[UI.SecondSideBars.ClubTabs].transform.Find("SquadTab/TutorialSquadImage").gameObject;
            //--- TACTICS ---
            GameObject tacticsButtonHighlight = UI.secondSideBars[UI.SecondSideBars.ClubTabs].transform.Find("TacticsTab/TutorialTacticsImage").gameObject;
            // The tactics screen is created before its children are searched, because a screen that does
            // not yet exist has no transform to find.
            UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.TACTICS_SCREEN);
            //--- SQUAD ---
            GameObject squadAttHighlight = UI.GetInstance().tacticsScreen.transform.Find("SquadContainer/TutorialAttImage").gameObject;
            GameObject squadDeffHighlight = UI.GetInstance().tacticsScreen.transform.Find("SquadContainer/TutorialDeffImage").gameObject;
            GameObject squadSubHighlight = null;
            // The substitute-player image sits under a different parent on desktop.
            if (Game.isDesktop) {
                squadSubHighlight = UI.GetInstance().tacticsScreen.transform.Find("TacticsBG/TutorialSubImage").gameObject;
            } else {
                squadSubHighlight = UI.GetInstance().tacticsScreen.transform.Find("SquadContainer/TutorialSubImage").gameObject;
            }
            //--- FORMATION ---
            GameObject formationHighlight = UI.GetInstance().tacticsScreen.transform.Find("FormationOptions/TutorialFormationImage").gameObject;
            // The mentality and instructions images are only looked up on desktop and stay null
            // otherwise. The s2g entry below lists them only on desktop, because DrawCurrentStage
            // calls SetActive on every listed object and a null entry would throw.
            GameObject mentalityHighlight = null;
            GameObject instructionsHighlight = null;
            if (Game.isDesktop) {
                mentalityHighlight = UI.GetInstance().tacticsScreen.transform.Find("TeamInstructions/TutorialMentalityImage").gameObject;
                instructionsHighlight = UI.GetInstance().tacticsScreen.transform.Find("TacticsButtons/PlayerInstrucBtn/TutorialInstructionsImage").gameObject;
            }
            //--- SCHEDULE ---
            GameObject scheduleHighlight = UI.secondSideBars[UI.SecondSideBars.ClubTabs].transform.Find("ScheduleTab/TutorialScheduleImage").gameObject;
            //--- TRANSFERS ---
            GameObject transfersHighlight = UI.secondSideBars[UI.SecondSideBars.ClubTabs].transform.Find("ClubTransfersTab/TutorialTransfersImage").gameObject;
            //--- FINANCE ---
            GameObject financeHighlight = UI.secondSideBars[UI.SecondSideBars.ClubTabs].transform.Find("FinanceTab/TutorialFinanceImage").gameObject;
            //--- FACILITIES ---
            GameObject facilitiesButtonHighlight = UI.GetInstance().sideBar.transform.Find("Menu/Panel/Facilities/TutorialFacilitiesImage").gameObject;
            //--- OVERVIEW ---
            GameObject facilitiesOverviewHighlight = UI.secondSideBars[UI.SecondSideBars.FacilitiesTabs].transform.Find("Overview/TutorialFacOverImage").gameObject;
            // The facility overview screen is created before its child is searched.
            UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.FACILITY_OVERVIEW_SCREEN);
            //--- POINTS ---
            GameObject facilitiesPointsHighlight = UI.GetInstance().faciltiiesOverviewScreen.transform.Find("Container/ManagerHeading/TutorialPointsImage").gameObject;
            //--- TRAINING ---
            GameObject trainingHighlight = UI.secondSideBars[UI.SecondSideBars.FacilitiesTabs].transform.Find("Training/TutorialTacticsImage").gameObject;
            // The training screen is created before its child is searched.
            UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.TRAINING_SCREEN);
            //--- TRANING DRILLS ---
            GameObject trainingDrillsHighlight = UI.GetInstance().trainingScreen.transform.Find("TrainingDrillsContainer/SlotInfo/BeginTrainingBtn/TutorialTrainingImage").gameObject;
            //--- STADIUM ---
            GameObject stadiumHighlight = UI.secondSideBars[UI.SecondSideBars.FacilitiesTabs].transform.Find("Stadium/TutorialStadiumImage").gameObject;
            //--- SCOUTING ---
            GameObject scoutingHighlight = UI.secondSideBars[UI.SecondSideBars.FacilitiesTabs].transform.Find("Scouting/TutorialScoutImage").gameObject;
            // The scouts screen is created before its child is searched.
            UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)Constants.Screens.SCOUTS_SCREEN);
            //--- SCOUT ASSIGNMENTS ---
            GameObject scoutAssignmentHighlight = UI.GetInstance().scoutScreen.transform.Find("ScoutAssignments/Scouts/TutorialScoutImage").gameObject;
            //--- YOUTH ---
            GameObject youthHighlight = UI.secondSideBars[UI.SecondSideBars.FacilitiesTabs].transform.Find("Youth/TutorialYouthImage").gameObject;
            //--- TRANSFERS ---
            GameObject transfersButton2Highlight = UI.GetInstance().sideBar.transform.Find("Menu/Panel/Transfers/TutorialTransfersImage").gameObject;
            //--- TRANSFER LIST ---
            GameObject transferListHighlight = UI.secondSideBars[UI.SecondSideBars.TransferTabs].transform.Find("TransferList/TutorialTransferImage").gameObject;
            //--- SEARCH ---
            GameObject searchButtonHighlight = UI.GetInstance().sideBar.transform.Find("Menu/Panel/Search/TutorialSearchImage").gameObject;
            //--- SEARCH PLAYER ---
            GameObject searchPlayerHighlight = UI.secondSideBars[UI.SecondSideBars.SearchTabs].transform.Find("SearchPlayer/TutorialSearchImage").gameObject;
            //--- SEARCH WORLD ---
            GameObject searchWorldHighlight = UI.secondSideBars[UI.SecondSideBars.SearchTabs].transform.Find("SearchWorld/TutorialWorldImage").gameObject;
            //--- SHOP ---
            GameObject shopButtonHighlight = UI.GetInstance().sideBar.transform.Find("Menu/Panel/Shop/TutorialShopImage").gameObject;
            //--- COMPETITIONS ---
            GameObject compButtonHighlight = UI.GetInstance().sideBar.transform.Find("Menu/Panel/Competitions/TutorialCompImage").gameObject;
            //--- LEAGUE ---
            GameObject leagueButton2Highlight = UI.secondSideBars[UI.SecondSideBars.CompTabs].transform.Find("LeagueTab/TutorialLeagueImage").gameObject;
            // Stages without an entry, such as s1a, s1b and s2b, show no highlight. One object may
            // appear under several stages; clubMenuHighlight, for example, is listed for each
            // section's closing stages.
            highlightImages.Add(Stage.s1c, new List<GameObject>() { currenyHighlight });
            highlightImages.Add(Stage.s1d, new List<GameObject>() { nextFixtureHighlight, leagueTableHighlight });
            highlightImages.Add(Stage.s1e, new List<GameObject>() { inboxHighlight, facilitiesHighlight });
            highlightImages.Add(Stage.s1g, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s2a, new List<GameObject>() { menuButtonHighlight, clubButtonHighlight, squadButtonHighlight });
            highlightImages.Add(Stage.s2c, new List<GameObject>() { tacticsButtonHighlight, clubButtonHighlight});
            highlightImages.Add(Stage.s2d, new List<GameObject>() { squadAttHighlight, squadDeffHighlight });
            highlightImages.Add(Stage.s2e, new List<GameObject>() { squadSubHighlight });
            highlightImages.Add(Stage.s2f, new List<GameObject>() { formationHighlight });
            if (Game.isDesktop) {
                highlightImages.Add(Stage.s2g, new List<GameObject>() { scheduleHighlight, clubButtonHighlight, mentalityHighlight, instructionsHighlight });
            } else {
                highlightImages.Add(Stage.s2g, new List<GameObject>() { scheduleHighlight, clubButtonHighlight });
            }
            highlightImages.Add(Stage.s2h, new List<GameObject>() { transfersHighlight, clubButtonHighlight });
            highlightImages.Add(Stage.s2j, new List<GameObject>() { financeHighlight, clubButtonHighlight });
            highlightImages.Add(Stage.s2l, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s3a, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s3b, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s5a, new List<GameObject>() { menuButtonHighlight, facilitiesButtonHighlight, facilitiesOverviewHighlight });
            highlightImages.Add(Stage.s5b, new List<GameObject>() { facilitiesPointsHighlight });
            highlightImages.Add(Stage.s5c, new List<GameObject>() { trainingHighlight, facilitiesButtonHighlight });
            highlightImages.Add(Stage.s5d, new List<GameObject>() { trainingDrillsHighlight, facilitiesButtonHighlight });
            highlightImages.Add(Stage.s5g, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s6a, new List<GameObject>() { menuButtonHighlight, facilitiesButtonHighlight, stadiumHighlight });
            highlightImages.Add(Stage.s6c, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s7a, new List<GameObject>() { menuButtonHighlight, facilitiesButtonHighlight, scoutingHighlight });
            highlightImages.Add(Stage.s7c, new List<GameObject>() { scoutAssignmentHighlight });
            highlightImages.Add(Stage.s7e, new List<GameObject>() { youthHighlight, facilitiesButtonHighlight });
            highlightImages.Add(Stage.s7g, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s8a, new List<GameObject>() { menuButtonHighlight, transfersButton2Highlight, transferListHighlight });
            highlightImages.Add(Stage.s8e, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s9a, new List<GameObject>() { menuButtonHighlight, searchButtonHighlight, searchPlayerHighlight });
            highlightImages.Add(Stage.s9b, new List<GameObject>() { searchWorldHighlight, searchButtonHighlight });
            highlightImages.Add(Stage.s9c, new List<GameObject>() { clubMenuHighlight });
            highlightImages.Add(Stage.s10a, new List<GameObject>() { menuButtonHighlight, shopButtonHighlight });
            highlightImages.Add(Stage.s10e, new List<GameObject>() { menuButtonHighlight, compButtonHighlight, leagueButton2Highlight });
        }

        /// <summary>
        /// Builds the match-scene highlights for s4a to s4c only, found by absolute path with
        /// GameObject.Find, which returns null for a missing or inactive object. On desktop the top
        /// panel's name gets the _Desktop suffix, giving for example
        /// MatchDayTopPanel_Desktop/TutorialControlsImage.
        /// </summary>
        private void InitMatchHighlightImages() {
            highlightImages = new Dictionary<Stage, List<GameObject>>();
            activeHighlightImages = new List<GameObject>();
            string platform = Game.isDesktop ? "_Desktop" : string.Empty;
            GameObject pauseButtonHighlight = GameObject.Find("OverlayCanvasMatch/MatchOverlay/MatchDayTopPanel" + platform + "/TutorialControlsImage");
            highlightImages.Add(Stage.s4a, new List<GameObject>() { pauseButtonHighlight });
            GameObject sceneButtonHighlight = GameObject.Find("OverlayCanvasMatch/MatchOverlay/SideBarMatch/Menu/TutorialSideImage");
            highlightImages.Add(Stage.s4b, new List<GameObject>() { sceneButtonHighlight });
            GameObject tacticsButtonHighlight = GameObject.Find("OverlayCanvasMatch/MatchOverlay/SideBarMatch/Menu/TutorialTacticsImage");
            highlightImages.Add(Stage.s4c, new List<GameObject>() { tacticsButtonHighlight });
        }
        #endregion

        /*-------------------
         * -- STAGE STUFF --
         * ------------------- */
        private void CheckStageScreens() {
            // Sets the wait state for the stage being drawn. Screen stages store a screen ID in
            // screenIDForNextStage and set waitForScreen, while s1g, s3b and s6c set waitForMatch
            // instead. Those three cases leave waitForScreen as it was, and any stage without a
            // case clears it.
            switch (currentStage) {
                case Stage.s1g:
                    waitForMatch = true;
                    break;
                case Stage.s2a:
                    screenIDForNextStage = 9;
                    waitForScreen = true;
                    break;
                case Stage.s2c:
                    screenIDForNextStage = 14;
                    waitForScreen = true;
                    break;
                case Stage.s2g:
                    screenIDForNextStage = 11;
                    waitForScreen = true;
                    break;
                case Stage.s2h:
                    screenIDForNextStage = 40;
                    waitForScreen = true;
                    break;
                case Stage.s2j:
                    screenIDForNextStage = 1;
                    waitForScreen = true;
                    break;
                case Stage.s3a:
                    screenIDForNextStage = 14;
                    waitForScreen = true;
                    break;
                case Stage.s3b:
                    waitForMatch = true;
                    screenIDForNextStage = -1;
                    break;
                case Stage.s4c:
                    screenIDForNextStage = 4;
                    waitForScreen = true;
                    break;
                case Stage.s5a:
                    screenIDForNextStage = 45;
                    waitForScreen = true;
                    break;
                case Stage.s5c:
                    screenIDForNextStage = 13;
                    waitForScreen = true;
                    break;
                case Stage.s5g:
                    screenIDForNextStage = 4;
                    waitForScreen = true;
                    break;
                case Stage.s6a:
                    screenIDForNextStage = 43;
                    waitForScreen = true;
                    break;
                case Stage.s6c:
                    waitForMatch = true;
                    break;
                case Stage.s7a:
                    screenIDForNextStage = 20;
                    waitForScreen = true;
                    break;
                case Stage.s7e:
                    screenIDForNextStage = 41;
                    waitForScreen = true;
                    break;
                case Stage.s7g:
                    screenIDForNextStage = 4;
                    waitForScreen = true;
                    skipMatch = true; //force match to simulate
                    break;
                case Stage.s8a:
                    screenIDForNextStage = 47;
                    waitForScreen = true;
                    break;
                case Stage.s8e:
                    screenIDForNextStage = 4;
                    waitForScreen = true;
                    break;
                case Stage.s9a:
                    screenIDForNextStage = 6;
                    waitForScreen = true;
                    break;
                case Stage.s9b:
                    screenIDForNextStage = 5;
                    waitForScreen = true;
                    break;
                case Stage.s9c:
                    screenIDForNextStage = 4;
                    waitForScreen = true;
                    break;
                case Stage.s10a:
                    screenIDForNextStage = 8;
                    waitForScreen = true;
                    break;
                case Stage.s10e:
                    screenIDForNextStage = 12;
                    waitForScreen = true;
                    break;
                default:
                    waitForScreen = false;
                    break;
            }
        }

        /// <summary>
        /// Puts the screen behind the panel into the state the stage text describes, before the
        /// text is set. From s2e to s2g the tactics screen shows one sub-panel and selects tab
        /// index 0, 1 or 2 to match. The tactics, training and scouts screens used here were
        /// created during InitHighlightImages.
        /// </summary>
        private void StageSpecifics() {
            switch (currentStage) {
                case Stage.s2e:
                    UI.GetInstance().tacticsScreen.transform.Find("FormationOptions").gameObject.SetActive(false);
                    UI.GetInstance().tacticsScreen.transform.Find("SquadContainer").gameObject.SetActive(true);
                    UI.GetInstance().tacticsScreen.transform.Find("TacticsButtons").GetComponent<TabsBlue>().TabSelectedIndex(0);
                    break;
                case Stage.s2f:
                    UI.GetInstance().tacticsScreen.transform.Find("FormationOptions").gameObject.SetActive(true);
                    UI.GetInstance().tacticsScreen.transform.Find("SquadContainer").gameObject.SetActive(false);
                    UI.GetInstance().tacticsScreen.transform.Find("TacticsButtons").GetComponent<TabsBlue>().TabSelectedIndex(1);
                    break;
                case Stage.s2g:
                    UI.GetInstance().tacticsScreen.transform.Find("FormationOptions").gameObject.SetActive(false);
                    UI.GetInstance().tacticsScreen.transform.Find("SquadContainer").gameObject.SetActive(false);
                    UI.GetInstance().tacticsScreen.transform.Find("TeamInstructions").gameObject.SetActive(true);
                    UI.GetInstance().tacticsScreen.transform.Find("TacticsButtons").GetComponent<TabsBlue>().TabSelectedIndex(2);
                    break;
                case Stage.s5f:
                    UI.GetInstance().trainingScreen.showTechTree();
                    break;
                case Stage.s6b:
                    UI.GetInstance().stadiumScreen.SwitchScreens(2, false);
                    break;
                case Stage.s6c:
                    UI.GetInstance().stadiumScreen.SwitchScreens(0, false);
                    break;
                case Stage.s7e:
                    UI.GetInstance().scoutScreen.switchScreens(1);
                    break;
                case Stage.s7g:
                    UI.GetInstance().youthScreen.SwitchScreens(1);
                    break;
                case Stage.s8c:
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.LoanList);
                    break;
                case Stage.s8d:
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.ShortList);
                    break;
                case Stage.s8e:
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.TRANSFER_SCREEN, TransferScreen.ScreenTypes.AllTransfers);
                    break;
                case Stage.s10c:
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Cash);
                    break;
                case Stage.s10d:
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Points);
                    break;
                case Stage.s10e:
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Credits);
                    break;
            }
        }

        /// <summary>
        /// Marks stages that end on a player action. s2f always waits. s5d waits only when
        /// Training.CanTrainingBeRun() is true, and s7c only when Scouting.GetAvailableScoutId() is
        /// not -1. When a check fails, both flags are left unchanged.
        /// </summary>
        private void CheckStageActions() {
            switch (currentStage) {
                case Stage.s2f:
                    waitForAction = true;
                    actionStage = currentStage;
                    break;
                case Stage.s5d:
                    if (Training.CanTrainingBeRun()) {
                        waitForAction = true;
                        actionStage = currentStage;
                    }
                    break;
                case Stage.s7c:
                    if (Scouting.GetAvailableScoutId() != -1) {
                        waitForAction = true;
                        actionStage = currentStage;
                    }
                    break;
            }
        }

        /// <summary>
        /// Called only in the main scene, where topBarPartialBlock has been found. The block is
        /// switched on for stages in blockTopBarStages and off for every other stage, so it does
        /// not stay on past its stages.
        /// </summary>
        private void CheckBlockTopBar() {
            if (blockTopBarStages.Contains(currentStage)) {
                topBarPartialBlock.SetActive(true);
            } else {
                topBarPartialBlock.SetActive(false);
            }
        }

        /// <summary>
        /// True only at s3b.
        /// </summary>
        public bool isMatchDayTutorial() {
            return currentStage == Stage.s3b;
        }

        /// <summary>
        /// True at s2a, s3a, s3b and s7a, and false at every other stage.
        /// </summary>
        public bool showPreMatchTutorial() {
            return (currentStage == Stage.s2a || currentStage == Stage.s3a || currentStage == Stage.s3b || currentStage == Stage.s7a);
        }

        /// <summary>
        /// False only at s3b, s5a, s6a, s8a, s9a and s10a, and true at every other stage.
        /// </summary>
        public bool shouldHideHighlights() {
            return (currentStage != Stage.s3b && currentStage != Stage.s5a && currentStage != Stage.s6a && currentStage != Stage.s8a && currentStage != Stage.s9a && currentStage != Stage.s10a);
        }

        /// <summary>
        /// Requires the stage that set the flag to still be current, so a flag left over from an
        /// earlier stage reads as false.
        /// </summary>
        public bool IsWaitingForAction() {
            return (waitForAction && currentStage == actionStage);
        }

        /// <summary>
        /// Clears the flag before advancing, so the next draw's SetContinueOnclick does not treat
        /// the new stage as an action stage.
        /// </summary>
        public void CompleteAction() {
            waitForAction = false;
            GotoNextStage();
        }

        /// <summary>
        /// False until InitTutorial sets container. After that it reports the panel's own active
        /// flag, activeSelf, which ignores whether its parents are active.
        /// </summary>
        public bool IsTutorialActive() {
            if (container != null) {
                return container.gameObject.activeSelf;
            }
            return false;
        }
    }
}
