/*
 * Runs the match screen's controls and debug tools for SeController. It wires the side bar, top
 * panel and match-controls panel to view changes, game speed, highlight mode, sound and pause, and
 * saves each choice in PlayerPrefs. It also finds goal transforms, draws coloured marker objects
 * on the pitch, and adds each match's per-team numbers to running debug totals. When the match
 * suggests a tactics change, CheckForcedTactics sets flags and forced-sub state and then opens the
 * tactics view. ConfirmTacticChanges or CancelTacticsChanges later clears those flags, restores
 * the score panel, returns to lastView, unpauses and sets the match's rollback flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace cyberio
{
    public partial class SeController : MonoBehaviour
    {
        /// <summary>
        /// Adds the finished match's numbers to running totals and prints and logs a one-line
        /// summary. Index 0 is home and index 1 is away in every array. Totals live partly in
        /// debugInfo and partly in arrays on this controller, so they carry across matches until
        /// those objects are reset.
        /// </summary>
        public void saveDebugStats()
        {
            cDebugInfo i = debugInfo;
            cDebugStats s = debugStats;
            var m = sm.match;
            // The played count goes up before the averages below use it, so this match is included
            // and the divisor is at least 1.
            s.played++;
            //for team 1
            i.goals[0] += m.matchStats.teams["home"].score;
            i.shot[0] += m.matchStats.teams["home"].shot;
            i.shotot[0] += m.matchStats.teams["home"].shotot;
            i.yellows[0] += m.matchStats.teams["home"].ycIDs.Count;
            i.reds[0] += m.matchStats.teams["home"].rcIDs.Count;
            i.injuries[0] += m.matchStats.teams["home"].injIDs.Count;
            i.corners[0] += m.matchStats.teams["home"].corner;
            // Shootout is assigned rather than added, so only the latest match's value stays for
            // each side.
            i.shootout[0] = m.matchStats.teams["home"].shootout;

            i.shootout[0] = m.matchStats.teams["home"].shootout;

            //for team 2
            i.goals[1] += m.matchStats.teams["away"].score;
            i.shot[1] += m.matchStats.teams["away"].shot;
            i.shotot[1] += m.matchStats.teams["away"].shotot;
            i.yellows[1] += m.matchStats.teams["away"].ycIDs.Count;
            i.reds[1] += m.matchStats.teams["away"].rcIDs.Count;
            i.injuries[1] += m.matchStats.teams["away"].injIDs.Count;
            i.corners[1] += m.matchStats.teams["away"].corner;
            i.shootout[1] = m.matchStats.teams["away"].shootout;

            //misc debug stats
            //DEBUG ADDING  PENS
            i.pens[0] += m.debugPens[0];
            i.pens[1] += m.debugPens[1];
            i.ownGoals[0] += m.debugOwnGoals[0];
            i.ownGoals[1] += m.debugOwnGoals[1];

            //debug adding extra time pens
            i.pensOT[0] += m.debugPensOT[0];
            i.pensOT[1] += m.debugPensOT[1];
            // Throw-ins, catches, saves, post hits and interceptions are summed into arrays on
            // this controller, not into debugInfo.
            debugThrows[0] += m.debugThrows[0];
            debugThrows[1] += m.debugThrows[1];
            debugCatches[0] += m.debugCatches[0];
            debugCatches[1] += m.debugCatches[1];
            debugSaves[0] += m.debugSaves[0];
            debugSaves[1] += m.debugSaves[1];
            debugPost[0] += m.debugPost[0];
            debugPost[1] += m.debugPost[1];
            debugCepts[0] += m.debugCepts[0];
            debugCepts[1] += m.debugCepts[1];

            // Positions are keyed 1 to 11, so slot x reads key x + 1. A key missing from teamPos
            // adds nothing for that slot in this match. Form is read at the match's final time.
            for (int x = 0; x < 11; x++)
            {
                if (m.teams["home"].teamPos.ContainsKey(x + 1))
                    debugForm[0][x] += m.teams["home"].teamPos[x + 1].getForm(m.time);
                if (m.teams["away"].teamPos.ContainsKey(x + 1))
                    debugForm[1][x] += m.teams["away"].teamPos[x + 1].getForm(m.time);
            }

            // Builds the summary text: the played count, then one home/away pair per stat in the
            // order below, then the form averages.
            string s2 = string.Empty;
            s2 += "played: " + s.played + " ";

            s2 += debugHomeAwayStr("goals: ", i.goals);
            s2 += debugHomeAwayStr("shot: ", i.shot);
            s2 += debugHomeAwayStr("shotot: ", i.shotot);
            s2 += debugHomeAwayStr("yellows: ", i.yellows);
            s2 += debugHomeAwayStr("reds: ", i.reds);
            s2 += debugHomeAwayStr("injuries: ", i.injuries);
            s2 += debugHomeAwayStr("ownGoals: ", i.ownGoals);
            s2 += debugHomeAwayStr("pens: ", i.pens);
            s2 += debugHomeAwayStr("pensOT: ", i.pensOT);
            s2 += debugHomeAwayStr("corners: ", i.corners);
            s2 += debugHomeAwayStr("throwins: ", debugThrows);
            s2 += debugHomeAwayStr("catches: ", debugCatches);
            s2 += debugHomeAwayStr("saves: ", debugSaves);
            s2 += debugHomeAwayStr("post: ", debugPost);
            s2 += debugHomeAwayStr("cepts: ", debugCepts);
            s2 += debugHomeAwayStr("shootout: ", i.shootout);
            string formStr = "form:[";
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 11; x++)
                {
                    // Each slot's running form total is divided by matches played and shown to two
                    // decimals. The output is 22 values, the 11 home slots first and then the 11
                    // away slots; for example, a total of 21 after 3 matches prints 7.00.
                    formStr += (debugForm[y][x] / debugStats.played).ToString("N2") + " ";
                }
            }

            s2 += formStr + "]";
            print(s2);
            // The dead-ball total is divided by matches played and then by 60 before printing. It
            // is only printed, not written to the file.
            print("deadBall: " + (debugDeadball / s.played / 60f).ToString("N2"));
            // Appends the summary to a fixed local text file, with a blank line after each record
            // so matches stay separate.
            File.AppendAllText("C:\\sm18Dumps\\debugStats.txt", s2 + "\r\n\r\n");
        }

        /// <summary>
        /// Finds the match overlay canvas by name and adds click handlers to the side-bar buttons
        /// and the tactics button, each of which calls ChangeView. Only the pitch button passes
        /// true as the second argument. AddListener adds to any handlers already there, so a second
        /// call would register every handler again.
        /// </summary>
        void SetUpSideBar()
        {
            GameObject canvasTemp = GameObject.Find("OverlayCanvasMatch");
            GameObject overviewBtn = canvasTemp.transform.Find("MatchOverlay/SideBarMatch/Menu/Panel").gameObject;

            // Ground view button click
            overviewBtn.transform.Find("2DPitch").GetComponent<Button>().onClick.AddListener(() =>
            {
                ChangeView(MatchView.Pitch, true);
            });

             //Insights view button click
             overviewBtn.transform.Find("Overview").GetComponent<Button>().onClick.AddListener(() =>
             {
                 ChangeView(MatchView.Overview, false);
             });

             //PlayerStats view button click
             overviewBtn.transform.Find("PlayerStats").GetComponent<Button>().onClick.AddListener(() =>
             {
                 ChangeView(MatchView.PlayerStats, false);
             });
            
            // The button labels come from Translation keys, so the text follows the current
            // language rather than the prefab.
            overviewBtn.transform.Find("2DPitch/Text").GetComponent<Text>().text = Translation.GetText("stadium");
            overviewBtn.transform.Find("Overview/Text").GetComponent<Text>().text = Translation.GetText("overview");
            overviewBtn.transform.Find("PlayerStats/Text").GetComponent<Text>().text = Translation.GetText("search-Players");
            
            //tactics button
            topPanel.transform.Find("MatchControls/Tactics").GetComponent<Button>().onClick.AddListener(() => {
                ChangeView(MatchView.Tactics, false);
            });
            // The top panel's Debug object is always hidden here.
            topPanel.transform.Find("Debug").gameObject.SetActive(false);
            topPanel.transform.Find("MatchControls/Tactics/Text").GetComponent<Text>().text = Translation.GetText("tactics");
        }


        /// <summary>
        /// XOR with true flips soundOn. The new value then decides whether sound is paused or
        /// resumed and which icon the sound button shows.
        /// </summary>
        public void toggleSound()
        {
            bool bb = true;

            soundOn = soundOn ^ bb;

            if (!soundOn)
            {
                soundPause();
                topPanel.transform.Find("MatchControls/SoundOn/Image").GetComponent<Image>().sprite = soundOffIcon;
            }
            else
            {
                soundUnPause();
                topPanel.transform.Find("MatchControls/SoundOn/Image").GetComponent<Image>().sprite = soundOnIcon;
            }
        }


        /// <summary>
        /// Returns the absolute gap between the match's time plus timeTaken and this controller's
        /// time field, so it is never negative whichever one is ahead. For example, match time 100
        /// plus 5 taken against time 102 gives 3.
        /// </summary>
        public float CurrentTimeThisState()
        {
            return Mathf.Abs(match.time + match.timeTaken - time);
        }


        /// <summary>
        /// Sound is paused whatever soundOn is. The play button then shows its arrow in place of
        /// the pause symbol.
        /// </summary>
        public void PauseGame()
        {
            matchPaused = true;
            soundPause();
            topPanel.transform.Find("MatchControls/Play/PauseSymbol").gameObject.SetActive(false);
            topPanel.transform.Find("MatchControls/Play/PlayArrow").gameObject.SetActive(true);
        }

        public void UnPauseGame()
        {
            matchPaused = false;
            // Sound resumes only if the user has it switched on, so unpausing keeps a muted match
            // muted.
            if (soundOn)
                soundUnPause();
            topPanel.transform.Find("MatchControls/Play/PauseSymbol").gameObject.SetActive(true);
            topPanel.transform.Find("MatchControls/Play/PlayArrow").gameObject.SetActive(false);
        }


        /// <summary>
        /// Picks the goal the given side attacks. Home uses Goal2 and away uses Goal1, and the two
        /// swap when swappedEnds is true. Any string other than "home" or "away" gets Goal1. If far
        /// is true, "Far" is added to the object name.
        /// </summary>
        public Transform GetOppositionGoalTransform(string homeAway, bool far = false)
        {
            int goalID = 1;
            if (homeAway == "away" && swappedEnds)
                goalID = 2;
            if (homeAway == "home" && !swappedEnds)
                goalID = 2;

            string other = far ? "Far" : string.Empty;
            return GameObject.Find("PitchExtras/Goal" + goalID + other).transform;
        }


        /// <summary>
        /// Goal1 is used when the ball's x is below 0 and Goal2 otherwise, so x exactly 0 picks
        /// Goal2.
        /// </summary>
        public Transform GetClosestGoalToBall()
        {
            // Work out their closest goal
            int goalID = ballPos.vx < 0 ? 1 : 2;
            return GameObject.Find("PitchExtras/Goal" + goalID).transform;
        }

        /// <summary>
        /// Converts a pitch coordinate to a scene position with pitchToScreen (passing true) and
        /// places a new PitchPoint prefab there. The first child's mesh is coloured with the
        /// point's colour, and a new Material built from that material becomes its shared material.
        /// The caller gets the object and is responsible for it; nothing here destroys it.
        /// </summary>
        public GameObject DrawDebugPoint(pitchDebugPoint pitchDebugPoint)
        {
            Vector3 point = pitchToScreen(pitchDebugPoint.point, true);

            GameObject go = Object.Instantiate(Resources.Load<GameObject>("PitchPoint"));
            Material mat = go.transform.GetChild(0).GetComponent<MeshRenderer>().material;
            mat.color = pitchDebugPoint.color;
            go.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial = new Material(mat);

            go.transform.position = point;

            return go;
        }


        /// <summary>
        /// Places markers at both front posts, back posts, bottom corners and top corners, at each
        /// post's point raised to the goal dimension's vz, at the origin, and at two corners of
        /// penalty area 1. It then adds a grid at y 0 with x from -10 to 10 and z from 0 to 5. That
        /// is 21 × 6 = 126 grid points and 141 markers in all, drawn and never returned.
        /// </summary>
        public void DrawGoalDebugPoints()
        {
            List<pitchDebugPoint> pitchDebugPoints = new List<pitchDebugPoint>();

            v3d v;

            v = new v3d(0, 0, 0);
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.frontPost[0]));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.frontPost[1]));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.backPost[0]));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.backPost[1]));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.bottomCorner[0]));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.bottomCorner[1]));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.topCorner[0]));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.topCorner[1]));
            // Keeps the post's x and y but takes z from the goal dimension's vz.
            v = new v3d(sm.places.frontPost[0].vx, sm.places.frontPost[0].vy, sm.matchSetup.dimensions.goal.vz);
            pitchDebugPoints.Add(new pitchDebugPoint(v));
            v = new v3d(sm.places.frontPost[1].vx, sm.places.frontPost[1].vy, sm.matchSetup.dimensions.goal.vz);
            pitchDebugPoints.Add(new pitchDebugPoint(v));
            v = new v3d(sm.places.backPost[0].vx, sm.places.backPost[0].vy, sm.matchSetup.dimensions.goal.vz);
            pitchDebugPoints.Add(new pitchDebugPoint(v));
            v = new v3d(sm.places.backPost[1].vx, sm.places.backPost[1].vy, sm.matchSetup.dimensions.goal.vz);
            pitchDebugPoints.Add(new pitchDebugPoint(v));

            pitchDebugPoints.Add(new pitchDebugPoint(new v3d(0, 0, 0)));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.penaltyArea[1].topLeft));
            pitchDebugPoints.Add(new pitchDebugPoint(sm.places.penaltyArea[1].bottomRight));

            // Both bounds are inclusive, so x gives 21 values and z gives 6.
            for (int x = -10; x <= 10; x++)
                for (int z = 0; z <= 5; z++)
                {
                    pitchDebugPoints.Add(new pitchDebugPoint(new v3d(x, 0, z)));
                }

            for (int i = 0; i < pitchDebugPoints.Count; i++)
            {
                // The returned objects are not kept, so the markers stay in the scene with nothing
                // here holding a reference to them.
                DrawDebugPoint(pitchDebugPoints[i]);
            }
        }

        /// <summary>
        /// Sets the match-controls labels from Translation, sets each toggle and the slider from
        /// the current field values, and then adds listeners. Because the values are set before the
        /// listeners are added, the initial values do not go through this method's listeners or
        /// rewrite PlayerPrefs. Each listener updates its field and saves it under its own
        /// PlayerPrefs key.
        /// </summary>
        public void SetupMatchControls() {
            Transform matchControlsTransform = matchControls.transform.Find("Panel/Contents");
            matchControls.transform.Find("Panel/Image/Title").GetComponent<Text>().text = Translation.GetText("match-controls");

            //Match View
            matchControlsTransform.Find("MatchView/Title").GetComponent<Text>().text = Translation.GetText("match-view");
            matchControlsTransform.Find("MatchView/Buttons/3D/Text").GetComponent<Text>().text = Translation.GetText("3d");
            matchControlsTransform.Find("MatchView/Buttons/2D/Text").GetComponent<Text>().text = Translation.GetText("2d");
            var matchView3dToggle = matchControlsTransform.Find("MatchView/Buttons/3D").GetComponent<Toggle>();
            matchView3dToggle.isOn = currentMatchView == MatchViewType.View_3D;
            matchView3dToggle.onValueChanged.AddListener(value =>
            {
                // Only the toggle that turns on acts. A toggle turning off passes false and is
                // ignored, so the newly chosen view is the only one saved.
                if(value)
                {
                    currentMatchView = MatchViewType.View_3D;
                    PlayerPrefs.SetInt("MatchViewSetting", (int)MatchViewType.View_3D);
                    MatchCameraController.instance.SwitchToCamera(CameraTypes.TV_CAM);
                }
            });
            var matchView2DToggle = matchControlsTransform.Find("MatchView/Buttons/2D").GetComponent<Toggle>();
            matchView2DToggle.isOn = currentMatchView == MatchViewType.View_2D;
            // A match view saved as 2D starts on the 2D camera (the camera controller starts on the TV camera).
            if (matchView2DToggle.isOn)
                MatchCameraController.instance.SwitchToCamera(CameraTypes.TWO_D);
            // Choosing 2D saves the setting and switches the live camera at once, as the 3D toggle
            // does for the TV camera.
            matchView2DToggle.onValueChanged.AddListener(value =>
            {
                if(value)
                {
                    currentMatchView = MatchViewType.View_2D;
                    PlayerPrefs.SetInt("MatchViewSetting", (int)MatchViewType.View_2D);
                    MatchCameraController.instance.SwitchToCamera(CameraTypes.TWO_D);
                }
            });

            //Game Speed
            matchControlsTransform.Find("GameSpeed/Title").GetComponent<Text>().text = Translation.GetText("speed");
            var matchSpeedSlider = matchControlsTransform.Find("GameSpeed/Slider").GetComponent<Slider>();
            // The slider holds the speed index, the same value speedButton cycles through.
            matchSpeedSlider.value = speedLevel;
            matchSpeedSlider.onValueChanged.AddListener(value =>
            {
                // A fractional slider value is rounded to the nearest index, so 2.6 becomes 3,
                // before it is stored and saved.
                speedLevel = Mathf.RoundToInt(value);
                PlayerPrefs.SetInt("MatchSpeed", speedLevel);
            });

            //Highlight View
            matchControlsTransform.Find("HighlightView/Title").GetComponent<Text>().text = Translation.GetText("highlight-view");
            matchControlsTransform.Find("HighlightView/Buttons/3D/Text").GetComponent<Text>().text = Translation.GetText("3d");
            matchControlsTransform.Find("HighlightView/Buttons/2D/Text").GetComponent<Text>().text = Translation.GetText("2d");
            var highlightView3dToggle = matchControlsTransform.Find("HighlightView/Buttons/3D").GetComponent<Toggle>();
            highlightView3dToggle.isOn = currentHighlightView == MatchViewType.View_3D;
            // Highlight-view choices are only stored and saved; unlike the match view, no camera
            // is switched here.
            highlightView3dToggle.onValueChanged.AddListener(value =>
            {
                if(value)
                {
                    currentHighlightView = MatchViewType.View_3D;
                    PlayerPrefs.SetInt("HighlightViewSetting", (int)MatchViewType.View_3D);
                }
            });
            var highlightView2dToggle = matchControlsTransform.Find("HighlightView/Buttons/2D").GetComponent<Toggle>();
            highlightView2dToggle.isOn = currentHighlightView == MatchViewType.View_2D;
            highlightView2dToggle.onValueChanged.AddListener(value =>
            {
                if(value)
                {
                    currentHighlightView = MatchViewType.View_2D;
                    PlayerPrefs.SetInt("HighlightViewSetting", (int)MatchViewType.View_2D);
                }
            });

            //Highlights
            matchControlsTransform.Find("Highlights/Title").GetComponent<Text>().text = Translation.GetText("highlights");
            matchControlsTransform.Find("Highlights/Buttons/Full/Text").GetComponent<Text>().text = Translation.GetText("full").ToUpper();
            matchControlsTransform.Find("Highlights/Buttons/Extended/Text").GetComponent<Text>().text = Translation.GetText("extended").ToUpper();
            matchControlsTransform.Find("Highlights/Buttons/Key/Text").GetComponent<Text>().text = Translation.GetText("key-highlight").ToUpper();
            // Highlight modes are 0 for Full, 2 for Extended and 1 for Key, so the button order
            // does not follow the numbers. highlightButton uses the same mapping.
            var highlightFullToggle = matchControlsTransform.Find("Highlights/Buttons/Full").GetComponent<Toggle>();
            highlightFullToggle.isOn = highlightMode == 0;
            highlightFullToggle.onValueChanged.AddListener(value =>
            {
                if (value)
                {
                    highlightMode = 0;
                    PlayerPrefs.SetInt("HighlightMode_1.0.5", highlightMode);
                }
            });
            var highlightExtendedToggle = matchControlsTransform.Find("Highlights/Buttons/Extended").GetComponent<Toggle>();
            highlightExtendedToggle.isOn = highlightMode == 2;
            highlightExtendedToggle.onValueChanged.AddListener(value =>
            {
                if (value)
                {
                    highlightMode = 2;
                    PlayerPrefs.SetInt("HighlightMode_1.0.5", highlightMode);
                }
            });
            var highlightKeyToggle = matchControlsTransform.Find("Highlights/Buttons/Key").GetComponent<Toggle>();
            highlightKeyToggle.isOn = highlightMode == 1;
            highlightKeyToggle.onValueChanged.AddListener(value =>
            {
                if (value)
                {
                    highlightMode = 1;
                    PlayerPrefs.SetInt("HighlightMode_1.0.5", highlightMode);
                }
            });
        }

        /// <summary>
        /// Moves to the next speed index and wraps to 0 at the end of matchSpeeds. For example,
        /// with four speeds the index goes 3 and then back to 0. The label shows "X" followed by
        /// that speed's entry.
        /// </summary>
        public void speedButton() {
            speedLevel++;
            if (speedLevel >= matchSpeeds.Length)
                speedLevel = 0;
            topPanel.transform.Find("MatchControls/Speed/Text").GetComponent<Text>().text = "X" + matchSpeeds[speedLevel];
            PlayerPrefs.SetInt("MatchSpeed", speedLevel);
        }

        /// <summary>
        /// Stores the mode, unpauses if paused, and recolours the top-panel buttons. All four
        /// buttons, including Play, get the inactive colour first, and then only the one matching
        /// the mode gets the active colour. Both palettes depend on Game.isInternational. A mode
        /// other than 0, 1 or 2 leaves every button inactive.
        /// </summary>
        public void highlightButton(int mode) {
            highlightMode = mode;

            string[] txt = new string[] {
                "FULL MATCH",
                "SHORT",
                "EXTENDED",
                "COMMENTARY"
            };

            if (matchPaused)
                UnPauseGame();

            topPanel.transform.Find("MatchControls/Play").GetComponent<Image>().color = Game.isInternational ? (Color32)Helpers.HexToColour("9FCBF0FF") : new Color32(86, 86, 86, 255);
            topPanel.transform.Find("MatchControls/Full").GetComponent<Image>().color = Game.isInternational ? (Color32)Helpers.HexToColour("9FCBF0FF") : new Color32(86, 86, 86, 255);
            topPanel.transform.Find("MatchControls/Short").GetComponent<Image>().color = Game.isInternational ? (Color32)Helpers.HexToColour("9FCBF0FF") : new Color32(86, 86, 86, 255);
            topPanel.transform.Find("MatchControls/Extended").GetComponent<Image>().color = Game.isInternational ? (Color32)Helpers.HexToColour("9FCBF0FF") : new Color32(86, 86, 86, 255);
 
            // The mapping matches the match-controls toggles: 0 is Full, 2 is Extended and 1 is
            // Short.
            if (highlightMode == 0)
                topPanel.transform.Find("MatchControls/Full").GetComponent<Image>().color = Game.isInternational ? (Color32)Helpers.HexToColour("28599AFF ") : new Color32(0, 172, 123, 255);
            else if (highlightMode == 2)
                topPanel.transform.Find("MatchControls/Extended").GetComponent<Image>().color = Game.isInternational ? (Color32)Helpers.HexToColour("28599AFF ") : new Color32(0, 172, 123, 255);
            else if (highlightMode == 1)
                topPanel.transform.Find("MatchControls/Short").GetComponent<Image>().color = Game.isInternational ? (Color32)Helpers.HexToColour("28599AFF ") : new Color32(0, 172, 123, 255);

            // Saved under the same key the match-controls highlight toggles use, so both controls
            // read and write one setting.
            PlayerPrefs.SetInt("HighlightMode_1.0.5", highlightMode);
        }


        /// <summary>
        /// Hides or shows the panel through its CanvasGroup rather than deactivating it. Alpha,
        /// raycast blocking and interactivity change together, and the background collider is
        /// switched with them so a hidden panel takes no input. The top panel's Controls button
        /// gets the active or inactive tint to match.
        /// </summary>
        public void SetMatchControlsVisible(bool visible)
        {
            matchControlsShown = visible;
            CanvasGroup canvasGroup = matchControls.transform.Find("Panel").GetComponent<CanvasGroup>();

            canvasGroup.alpha = matchControlsShown ? 1 : 0;
            canvasGroup.blocksRaycasts = matchControlsShown;
            canvasGroup.interactable = matchControlsShown;
            matchControls.transform.Find("Panel/ControlsBackground").GetComponent<BoxCollider2D>().enabled = matchControlsShown;
            topPanel.transform.Find("MatchControls/Controls").GetComponent<Image>().color = matchControlsShown ? new Color32(0, 172, 123, 255) : new Color32(86, 86, 86, 255);
        }


        /// <summary>
        /// Runs only when the match reports a non-empty suggestion. In many-match or speed-through
        /// debug runs it starts AutoCloseTactics so play does not wait for the user. For each
        /// recognised reason it sets a flag and forces a substitution. The tactics view opens for
        /// any non-empty suggestion, including values not handled below.
        /// </summary>
        void CheckForcedTactics()
        {
            if (sm.match.isTacticsChangeSuggested() != string.Empty)
            {
                if (debugManyMatches || instance.debugSpeedThrough)
                    StartCoroutine(AutoCloseTactics());

                // The suggestion is copied before clearSuggestedTacticsChange is called so the
                // cases below can still read it.
                string side = sm.match.tacticsChangeSuggested;
                sm.match.clearSuggestedTacticsChange();


                if (side == "injury")
                {
                    injuredPlayer = true;
                    // Takes the latest injury on the user's side. Last() throws if the list is
                    // empty, so an injury suggestion needs at least one entry in injIDs.
                    int injID = sm.matchStats.teams[homeAway].injIDs.Last();
                    // Player ids are added once only, so repeated suggestions for the same player
                    // do not create duplicates.
                    if (!tacticsScreen.injuredPlayers.Contains(sm.match.teams[homeAway].teamInfo.players[injID].id))
                        tacticsScreen.injuredPlayers.Add(sm.match.teams[homeAway].teamInfo.players[injID].id);
                    sm.match.forceSub = true;
                }

                if (side == "sendingOff")
                {
                    playerSentOff = true;
                    int rcID = sm.matchStats.teams[homeAway].rcIDs.Last();
                    // Counts the dismissed player's yellow cards. Exactly two marks the player as
                    // sent off for two yellows as well as in the sent-off list.
                    float ycs = sm.match.teams[homeAway].squad.getYCs(rcID - 1).Count;
                    if (!tacticsScreen.sentOffPlayers.Contains(sm.match.teams[homeAway].teamInfo.players[rcID].id))
                        tacticsScreen.sentOffPlayers.Add(sm.match.teams[homeAway].teamInfo.players[rcID].id);
                    if (ycs == 2 && !tacticsScreen.twoYellowCardPlayers.Contains(sm.match.teams[homeAway].teamInfo.players[rcID].id))
                        tacticsScreen.twoYellowCardPlayers.Add(sm.match.teams[homeAway].teamInfo.players[rcID].id);
                    sm.match.forceSub = true;
                }

                // The half-time, extra-time and extra-half-time flags tell ConfirmTacticChanges
                // and CancelTacticsChanges which score-panel label to hide again.
                if (side == "halfTime")
                {
                    halfTimeTacticsShown = true;
                    sm.match.forceSub = true;
                }

                if (side == "extraTime")
                {
                    extraTimeTacticsShown = true;
                    sm.match.forceSub = true;
                }

                if (side == "extraHalfTime")
                {
                    extraHalfTimeTacticsShown = true;
                    sm.match.forceSub = true;
                }

                
                ChangeView(MatchView.Tactics, false);
            }
        }

        /// <summary>
        /// Looks under PitchHolder for a child named with the club name and player surname
        /// separated by a space, and hides its NightShadow child. pitchPrefab is reassigned on each
        /// call. If a name is not found, Transform.Find returns null and the .gameObject access
        /// throws.
        /// </summary>
        private void RemoveShadow(int playerID) {
            short clubID = Player.GetClubID(playerID);
            pitchPrefab = GameObject.Find("PitchHolder").gameObject;
            GameObject goRef = pitchPrefab.transform.Find(Club.GetName(clubID) + " " + Player.GetSurname(playerID)).gameObject;
            goRef.transform.Find("NightShadow").gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the score panel for whichever break flag is set. The half-time case also shows
        /// the aggregate on a second leg. The method then applies or discards the edits, and in
        /// both cases resumes the match and returns to the previous view.
        /// </summary>
        private void ConfirmTacticChanges(int homeClubID) {
            if (halfTimeTacticsShown) {
                halfTimeTacticsShown = false;
                GameObject topPanelLocal = topPanel;
                topPanelLocal.transform.Find("ScorePanel/Time").gameObject.SetActive(true);
                topPanelLocal.transform.Find("ScorePanel/HalfTimeString").gameObject.SetActive(false);
                if (seFixInfo.fixtureInfo.isLeg2)
                    topPanelLocal.transform.Find("ScorePanel/agg").gameObject.SetActive(true);
            }

            if (extraTimeTacticsShown) {
                extraTimeTacticsShown = false;
                GameObject topPanelLocal = topPanel;
                topPanelLocal.transform.Find("ScorePanel/Time").gameObject.SetActive(true);
                topPanelLocal.transform.Find("ScorePanel/ExtraTimeString").gameObject.SetActive(false);
            }

            if (extraHalfTimeTacticsShown) {
                extraHalfTimeTacticsShown = false;
                GameObject topPanelLocal = topPanel;
                topPanelLocal.transform.Find("ScorePanel/Time").gameObject.SetActive(true);
                topPanelLocal.transform.Find("ScorePanel/ExtraHalfTimeString").gameObject.SetActive(false);
            }

            // SequenceEqual also compares order, so the same players in a different order count as
            // a change.
            bool TWOnoChanges = tacticsScreen.Lineup.SequenceEqual(tacticsScreen.currentLineup);
            // With no pending subs, no pending tactics and an unchanged lineup, it takes the same
            // reset path as cancelling: pending tactics are cleared and the screen reloads the
            // match's current tactics.
            if (tacticsScreen.subsPending.Count <= 0 && !tacticsScreen.tacticsMatch.pending && TWOnoChanges) {
                sm.match.clearPendingTactics(homeAway);
                tacticsScreen.tacticsMatch = sm.match.getTeamTactics(homeAway, true);
                tacticsScreen.originalInst.copy(tacticsScreen.tacticsMatch.inst);
                tacticsScreen.cancelChanges = true;
                tacticsScreen.ResetPlayerGameObjects();
            }
            else {
                // Otherwise the edited tactics are applied to the user's side, the injury and
                // sending-off flags and the suggestion are cleared, and the tactics screen commits
                // its changes.
                cTactics t = tacticsScreen.tacticsMatch;
                sm.match.setTeamTactics(t, homeAway);
                if (sm.match.teams[homeAway].squad.usedAllSubs()) {
                    tacticsScreen.usedAllSubs = true;
                    injuredPlayer = false;
                }
                injuredPlayer = false;
                playerSentOff = false;
                sm.match.clearSuggestedTacticsChange();
                tacticsScreen.confirmChanges = true;
                tacticsScreen.ConfirmChanges();
            }

            // This resume sequence runs whichever branch was taken above.
            matchRunning = true;
            tacticsScreen.hasSwapped = true;
            ChangeView(lastView, false);
            UnPauseGame();
            sm.match.rollback = true;
            tacticsOpen = false;
        }

        /// <summary>
        /// Discards the edits: it restores the score-panel labels, clears pending tactics, reloads
        /// the match's tactics into the screen and resumes. Unlike confirming, it does not show the
        /// aggregate, and it leaves injuredPlayer, playerSentOff and the suggestion as they are.
        /// </summary>
        private void CancelTacticsChanges() {
            if (halfTimeTacticsShown) {
                halfTimeTacticsShown = false;
                GameObject topPanelLocal = topPanel;
                topPanelLocal.transform.Find("ScorePanel/Time").gameObject.SetActive(true);
                topPanelLocal.transform.Find("ScorePanel/HalfTimeString").gameObject.SetActive(false);
            }

            if (extraTimeTacticsShown) {
                extraTimeTacticsShown = false;
                GameObject topPanelLocal = topPanel;
                topPanelLocal.transform.Find("ScorePanel/Time").gameObject.SetActive(true);
                topPanelLocal.transform.Find("ScorePanel/ExtraTimeString").gameObject.SetActive(false);
            }

            if (extraHalfTimeTacticsShown) {
                extraHalfTimeTacticsShown = false;
                GameObject topPanelLocal = topPanel;
                topPanelLocal.transform.Find("ScorePanel/Time").gameObject.SetActive(true);
                topPanelLocal.transform.Find("ScorePanel/ExtraHalfTimeString").gameObject.SetActive(false);
            }

            // Pending tactics are cleared before getTeamTactics is called, so the screen reloads
            // the tactics already in force.
            sm.match.clearPendingTactics(homeAway);
            tacticsScreen.tacticsMatch = sm.match.getTeamTactics(homeAway, true);
            tacticsScreen.originalInst.copy(tacticsScreen.tacticsMatch.inst);
            tacticsScreen.cancelChanges = true;
            tacticsScreen.ResetPlayerGameObjects();

            ChangeView(lastView, false);
            tacticsScreen.hasSwapped = true;
            UnPauseGame();
            matchRunning = true;

            // As in ConfirmTacticChanges, rollback is set and tacticsOpen cleared as the last
            // steps, after the view has changed and the game is unpaused.
            sm.match.rollback = true;
            tacticsOpen = false;
        }
    }
}
