/*
 * Drives the match overlay and a runtime debug panel for the match screen. updateMatchStats copies
 * team counters from sm.matchStats into text rows and hands each pair to updateStatsBarWidth,
 * which splits a row's width into home and away bars. A group of camera helpers cycles the camera
 * list, stores the choice and sets fog and orthographic zoom. UpdateRuntimeVars builds the debug
 * panel in one fixed sequence of Editable*, EditableTitle and WatchVar calls. On the first pass,
 * while generatedSettings is false, that sequence creates rows from Resources prefabs and
 * registers them under a running counter, numElements. Later passes must repeat the same order so
 * each counter value finds its own widget; they then copy widget values back into the ref fields
 * and refresh the watched text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Events;

namespace cyberio
{
        public partial class SeController : MonoBehaviour
        {
            /// <summary>
            /// Finds the overlay and its Stats container by hierarchy path on every call, so
            /// renaming either object breaks the whole panel. Rows Stat1 to Stat6 hold possession,
            /// shot, shotot, corner, yc and rc. Each row gets two text labels and a bar pair.
            /// </summary>
            private void updateMatchStats()
            {
                GameObject overlayCanvas = GameObject.Find("OverlayCanvasMatch");
                statsPanel = overlayCanvas.transform.Find("OverviewMode/statsPanel/Stats").gameObject;
                // The summed possession is the denominator for both percentages. The zero check on
                // the next lines shows 0 % for both sides before any possession is counted,
                // instead of dividing by zero.
                float totalPossession = sm.matchStats.teams["home"].poss + sm.matchStats.teams["away"].poss;
                // Example: home poss 30 and away 20 give a total of 50, so home is 60 and away is
                // 40. Format "n0" rounds to a whole number, so 66.7 is shown as "67 % ".
                float homePossessionPct = ((totalPossession != 0f) ? ((float)sm.matchStats.teams["home"].poss / totalPossession * 100f) : 0f);
                float awayPossessionPct = ((totalPossession != 0f) ? ((float)sm.matchStats.teams["away"].poss / totalPossession * 100f) : 0f);
                statsPanel.transform.Find("Stat1/HomeText").GetComponent<Text>().text = homePossessionPct.ToString("n0") + " % ";
                statsPanel.transform.Find("Stat1/AwayText").GetComponent<Text>().text = awayPossessionPct.ToString("n0") + " % ";
                // The possession bar is sized from the percentages. The other rows pass raw
                // counts, because updateStatsBarWidth uses only the ratio of its two values.
                updateStatsBarWidth(statsPanel.transform.Find("Stat1/StatBars").gameObject, homePossessionPct, awayPossessionPct);
                // From here on, rows show raw counts as plain integers, and each bar is split by
                // home count over the sum of both counts.
                statsPanel.transform.Find("Stat2/HomeText").GetComponent<Text>().text = sm.matchStats.teams["home"].shot.ToString();
                statsPanel.transform.Find("Stat2/AwayText").GetComponent<Text>().text = sm.matchStats.teams["away"].shot.ToString();
                updateStatsBarWidth(statsPanel.transform.Find("Stat2/StatBars").gameObject, sm.matchStats.teams["home"].shot, sm.matchStats.teams["away"].shot);
                statsPanel.transform.Find("Stat3/HomeText").GetComponent<Text>().text = sm.matchStats.teams["home"].shotot.ToString();
                statsPanel.transform.Find("Stat3/AwayText").GetComponent<Text>().text = sm.matchStats.teams["away"].shotot.ToString();
                updateStatsBarWidth(statsPanel.transform.Find("Stat3/StatBars").gameObject, sm.matchStats.teams["home"].shotot, sm.matchStats.teams["away"].shotot);
                statsPanel.transform.Find("Stat4/HomeText").GetComponent<Text>().text = sm.matchStats.teams["home"].corner.ToString();
                statsPanel.transform.Find("Stat4/AwayText").GetComponent<Text>().text = sm.matchStats.teams["away"].corner.ToString();
                updateStatsBarWidth(statsPanel.transform.Find("Stat4/StatBars").gameObject, sm.matchStats.teams["home"].corner, sm.matchStats.teams["away"].corner);
                statsPanel.transform.Find("Stat5/HomeText").GetComponent<Text>().text = sm.matchStats.teams["home"].yc.ToString();
                statsPanel.transform.Find("Stat5/AwayText").GetComponent<Text>().text = sm.matchStats.teams["away"].yc.ToString();
                updateStatsBarWidth(statsPanel.transform.Find("Stat5/StatBars").gameObject, sm.matchStats.teams["home"].yc, sm.matchStats.teams["away"].yc);
                statsPanel.transform.Find("Stat6/HomeText").GetComponent<Text>().text = sm.matchStats.teams["home"].rc.ToString();
                statsPanel.transform.Find("Stat6/AwayText").GetComponent<Text>().text = sm.matchStats.teams["away"].rc.ToString();
                updateStatsBarWidth(statsPanel.transform.Find("Stat6/StatBars").gameObject, sm.matchStats.teams["home"].rc, sm.matchStats.teams["away"].rc);
            }

            /// <summary>
            /// Maps the screen aspect ratio linearly onto the game camera's orthographic size. At
            /// 16:9, zoomT is 0 and the size is 4.4. At 4:3, zoomT is 1 and the size is 5.4, so
            /// narrower screens see more of the pitch. Nothing clamps the value: an aspect of 2.0
            /// gives zoomT = (2.0 - 1.7778) / (1.3333 - 1.7778) = -0.5 and a size of 3.9.
            /// </summary>
            private void UpdateCameraZoom()
            {
                float aspect = (float)Screen.width / (float)Screen.height;
                float wideAspect = 1.7777778f;
                float narrowAspect = 4f / 3f;
                float zoomT = (aspect - wideAspect) / (narrowAspect - wideAspect);
                float orthoSize = 4.4f + zoomT * 1f;
                // narrowScreen is only ever cleared here, and only when the aspect is more than
                // 0.3 wider than 16:9, which is about 2.08 or more. In every other case its
                // earlier value stays.
                if (aspect - wideAspect > 0.3f)
                {
                    narrowScreen = false;
                }

                // The camera is looked up by its full scene path on every call. The size takes
                // effect on the next rendered frame.
                GameObject.Find("SceneManager/CameraAnchor/GameCamera").GetComponent<Camera>().orthographicSize = orthoSize;
            }

            /// <summary>
            /// Sizes the two child bars, StatBarHome and StatBarAway, from the container's current
            /// rect width. Only the x of sizeDelta changes; each bar keeps its height. Five units
            /// are taken from each bar so a gap stays between them. If the container has not been
            /// laid out yet, its width may be zero and both bars get negative widths.
            /// </summary>
            private void updateStatsBarWidth(GameObject statBar, float homeValue, float awayValue)
            {
                RectTransform homeBar = statBar.transform.Find("StatBarHome").GetComponent<RectTransform>();
                RectTransform awayBar = statBar.transform.Find("StatBarAway").GetComponent<RectTransform>();
                float width = statBar.GetComponent<RectTransform>().rect.width;
                // Both values are non-zero, so the split is proportional. Example: width 200, home
                // 3 and away 1 give 200 * 0.75 - 5 = 145 and 200 * 0.25 - 5 = 45.
                if (homeValue != 0f && awayValue != 0f)
                {
                    homeBar.sizeDelta = new Vector2(width * (homeValue / (homeValue + awayValue)) - 5f, homeBar.sizeDelta.y);
                    awayBar.sizeDelta = new Vector2(width * (awayValue / (homeValue + awayValue)) - 5f, awayBar.sizeDelta.y);
                }
                else if (homeValue == 0f && awayValue == 0f)
                {
                    homeBar.sizeDelta = new Vector2(width / 2f - 5f, homeBar.sizeDelta.y);
                    awayBar.sizeDelta = new Vector2(width / 2f - 5f, awayBar.sizeDelta.y);
                }
                else if (homeValue == 0f)
                {
                    homeBar.sizeDelta = new Vector2(width * 0.1f - 5f, homeBar.sizeDelta.y);
                    awayBar.sizeDelta = new Vector2(width * 0.9f - 5f, awayBar.sizeDelta.y);
                }
                else if (awayValue == 0f)
                {
                    homeBar.sizeDelta = new Vector2(width * 0.9f - 5f, homeBar.sizeDelta.y);
                    awayBar.sizeDelta = new Vector2(width * 0.1f - 5f, awayBar.sizeDelta.y);
                }
            }

            /// <summary>
            /// Moves to the next camera index and wraps to 0 after the last one. The index is saved
            /// under the PlayerPrefs key "MatchCameraAngle" so the angle can be reused later. Fog
            /// is set before ChangeView switches back to the pitch view.
            /// </summary>
            private void NextCamera()
            {
                currentCam++;
                if (currentCam >= cameras.Length)
                {
                    currentCam = 0;
                }

                SetFogDensity();
                PlayerPrefs.SetInt("MatchCameraAngle", currentCam);
                ChangeView(MatchView.Pitch, false);
            }

            /// <summary>
            /// A fogDensity of zero turns scene fog off entirely and returns early. Any other value
            /// turns fog on and applies fogDensity whatever currentCam is.
            /// </summary>
            private void SetFogDensity()
            {
                if (fogDensity == 0f)
                {
                    RenderSettings.fog = false;
                    return;
                }

                RenderSettings.fog = true;
                if (currentCam == 0)
                {
                    RenderSettings.fogDensity = fogDensity;
                }
                else
                {
                    RenderSettings.fogDensity = fogDensity;
                }
            }

            /// <summary>
            /// Enables only the first camera and points the overlay canvas at it. The button label
            /// still shows currentCam + 1, the stored choice counted from one, not the camera being
            /// drawn. The cameras array must hold at least one camera.
            /// </summary>
            private void ShowTopCam()
            {
                for (int i = 0; i < cameras.Length; i++)
                {
                    cameras[i].enabled = ((i == 0) ? true : false);
                }

                topPanel.transform.Find("CameraButton/Text").GetComponent<Text>().text = (currentCam + 1).ToString();
                GameObject.Find("OverlayCanvasMatch").GetComponent<Canvas>().worldCamera = cameras[0];
            }

            /// <summary>
            /// Enables exactly one camera, the one at currentCam, and disables the rest. The
            /// overlay canvas is rendered through that same camera. currentCam must be a valid
            /// index into cameras.
            /// </summary>
            private void DrawCurrentCam()
            {
                for (int i = 0; i < cameras.Length; i++)
                {
                    cameras[i].enabled = ((i == currentCam) ? true : false);
                }

                topPanel.transform.Find("CameraButton/Text").GetComponent<Text>().text = (currentCam + 1).ToString();
                GameObject.Find("OverlayCanvasMatch").GetComponent<Canvas>().worldCamera = cameras[currentCam];
            }

            /// <summary>
            /// Waits until the end of the frame so the layout has been computed before the box is
            /// read. It then sets the Home image's fill to half.
            /// </summary>
            private IEnumerator AdjustLast5PossesionForDesktop()
            {
                // Running as a coroutine lets this yield; the caller must start it with
                // StartCoroutine, or nothing after this line runs.
                yield return new WaitForEndOfFrame();
                float boxWidth = GameObject.Find("OverlayCanvasMatch/MatchOverlay/Last5Possesion").GetComponent<RectTransform>().rect.width;
                GameObject.Find("OverlayCanvasMatch/MatchOverlay/Last5Possesion/Home").GetComponent<Image>().fillAmount = 0.5f;
            }

            /// <summary>
            /// Shows or hides the debug options through their CanvasGroup. Setting interactable and
            /// blocksRaycasts together with alpha stops a hidden panel from catching clicks.
            /// </summary>
            public void SettingsToggled()
            {
                debugOptionsVisible = !debugOptionsVisible;
                debugOptions.GetComponent<CanvasGroup>().alpha = ((debugOptionsVisible == true) ? 1f : 0f);
                debugOptions.GetComponent<CanvasGroup>().interactable = debugOptionsVisible;
                debugOptions.GetComponent<CanvasGroup>().blocksRaycasts = debugOptionsVisible;
                // The first toggle builds every row while generatedSettings is still false, then
                // sets the flag, so later UpdateRuntimeVars calls only sync values. The goal debug
                // points are drawn once, on that first build, when showDebugMarkings is set.
                if (!generatedSettings)
                {
                    UpdateRuntimeVars();
                    generatedSettings = true;
                    if (showDebugMarkings)
                    {
                        DrawGoalDebugPoints();
                    }
                }
            }

            /// <summary>
            /// Resetting numElements to zero makes each helper below get the same key on every
            /// pass. Editable* and WatchVar calls advance the counter; EditableTitle and
            /// EditableButton do not. Adding, removing or reordering a counted call changes the key
            /// of every later row. After the first build, each ref field is overwritten with its
            /// widget's current value on every pass.
            /// </summary>
            public void UpdateRuntimeVars()
            {
                numElements = 0;
                EditableBool("Use aheadTime", ref debugUseAheadTime);
                EditableSlider("GameSpeed", ref debugGameSpeed, 0f, 4f);            
                // The Replay slider and the Replay and Input toggles are kept in fields, so other
                // code can reach those widgets directly. On refresh passes, the helpers return the
                // stored widget, or null if no widget is registered under that key.
                debugReplayTimeSlider = EditableSlider("ReplayTime", ref debugReplayDelta, 0f, 300f);                
                debugReplayToggle = EditableBool("Replay", ref debugReplayMatch);                
                EditableBool("Pause", ref debugReplayPause);
                debugInputToggle = EditableBool("Input", ref debugReplayInput);                                
                EditableBool("Knobble Away", ref debugKnobbleBots);

                EditableTitle("Camera Settings");
                EditableSlider("Camera Smoothness", ref cameraSmoothness, 0.1f, 2.5f);
                // The debug camera's X range runs between the two bottom corners and its Y range
                // between a top and a bottom corner, so the sliders stay within the pitch as
                // described by sm.places.
                EditableSlider("Debug Cam X", ref MatchCameraController.instance.debugCamPosition.vx, sm.places.bottomCorner[0].vx, sm.places.bottomCorner[1].vx);
                EditableSlider("Debug Cam Y", ref MatchCameraController.instance.debugCamPosition.vy, sm.places.topCorner[0].vy, sm.places.bottomCorner[0].vy);
                EditableSlider("Debug Cam Rotation", ref MatchCameraController.instance.debugCamRotation, -180f, 180f);

                EditableTitle("Debug Spot Settings");
                EditableBool("Spot Home", ref debugSpotHome);
                // The index of the chosen option is written to debugSpotType, so index 0 is
                // "Corners" and the index follows the order of this array.
                EditableDropdown("Debug Spot P", new string[4] { "Corners", "Throw Ins", "Goal Kicks", "Give Away" }, ref debugSpotType);
                EditableBool("Speed Through", ref debugSpeedThrough);
                EditableBool("Force Penalty", ref debugForcePenalty);
                EditableBool("Spot Side", ref debugSpotSide);
                // Each team's override is a ref to one element of debugForceFouls: index 0 for
                // home and index 1 for away. Both use the same six options.
                EditableDropdown("home fouls", new string[6] { "Auto", "No Fouls", "Warning1", "Warning2", "Yellow", "Red" }, ref debugForceFouls[0]);
                EditableDropdown("away fouls", new string[6] { "Auto", "No Fouls", "Warning1", "Warning2", "Yellow", "Red" }, ref debugForceFouls[1]);
                EditableDropdown("injuries", new string[3] { "Auto", "None", "Lots" }, ref debugForceInjuries);
                EditableBool("Deadball Speedup", ref debugDeadballSpeedup);
                EditableBool("Many Matches", ref debugManyMatches);
                EditableBool("Dribble Velocity", ref debugDribbleVelocity);
                EditableBool("Trigger Shootout", ref debugTriggerShootout);

                EditableTitle("Debug Settings");
                EditableBool("No Offsides", ref debugNoOffsides);
                EditableBool("No Away Tackle", ref debugNoBotTackle);
                EditableBool("No Away Slide", ref debugNoBotSlide);
                EditableBool("No Away Pass", ref debugNoBotPass);
                EditableBool("No Pass Error", ref debugNoPassError);
                EditableBool("No Spaceball Error", ref debugNoSpaceballError);
                EditableBool("No Cross Error", ref debugNoCrossError);
                EditableBool("No Longball Error", ref debugNoLongballError);
                EditableBool("No Corner Error", ref debugNoCornerError);
                EditableBool("No Shot Error", ref debugNoShotError);
                EditableBool("No Shot Curl", ref debugNoShotCurl);
                // The button only sets match.debugSpot. Any action from it happens wherever that
                // flag is read.
                EditableButton("Kick out of play", () => { match.debugSpot = true; });

                EditableTitle(string.Empty);
                EditableTitle("Visuals + Camera");
                EditableBool("Show Player Names", ref debugShowPlayerNames);
                // Swaps the home and away badges, both in the top panel and on the overview
                // screen, for the default image loaded from the shown base address.
                EditableButton("Hide Club Badges", () =>
                {
                    Game.instance.LoadDefaultImage("https://images.example/images/logos/clubs/", topPanel.transform.Find("HomeTeam/HomeBadge").GetComponent<Image>());
                    Game.instance.LoadDefaultImage("https://images.example/images/logos/clubs/", topPanel.transform.Find("AwayTeam/AwayBadge").GetComponent<Image>());
                    Game.instance.LoadDefaultImage("https://images.example/images/logos/clubs/", overviewScreen.transform.Find("Goalscorers/Score/HomeTeam/HomeBadge").GetComponent<Image>());
                    Game.instance.LoadDefaultImage("https://images.example/images/logos/clubs/", overviewScreen.transform.Find("Goalscorers/Score/AwayTeam/AwayBadge").GetComponent<Image>());
                });                

                // Watch values are rebuilt as strings on every pass. They show the state as of the
                // last UpdateRuntimeVars call, not a live view.
                WatchVar("Prev : ", match.prevPlayerOnBall.ToString() + ", " + match.prevTeamInPlay);
                WatchVar("Curr : ", match.playerOnBall.ToString() + ", " + match.teamInPlay);
                WatchVar("Next : ", match.nextPlayerOnBall.ToString() + ", " + match.nextTeamInPlay);
                // Empty WatchVar calls act as spacer rows, but they still use counter slots.
                WatchVar(string.Empty, string.Empty);
                WatchVar(string.Empty, string.Empty);
                WatchVar("Engine States", string.Empty);
                // Each engine-state line shows the constant's name from
                // engineStates.GetConstantName, followed by its raw value.
                WatchVar("Prev : ", engineStates.GetConstantName(match.prevEngineState) + ", " + match.prevEngineState);
                WatchVar("Curr : ", engineStates.GetConstantName(match.engineState) + ", " + match.engineState);
                WatchVar("Next : ", engineStates.GetConstantName(match.nextEngineState) + ", " + match.nextEngineState);
                WatchVar(string.Empty, string.Empty);
                WatchVar("Match Actions", string.Empty);
                WatchVar("Prev : ", match.prevAction.ToString());
                WatchVar("Curr : ", match.action.ToString());
                WatchVar(string.Empty, string.Empty);

                // Puts each entry of the current engine-state info on its own indented line as
                // "key : value". A null dictionary is shown as the text "null", and an empty one
                // gives an empty string.
                string text = string.Empty;
                if (match.engineStateInfo != null)
                {
                    foreach (KeyValuePair<string, object> item in match.engineStateInfo)
                    {
                        text += System.Environment.NewLine;
                        text = text + "       -> " + item.Key + "  :  ";
                        if (item.Value is v3d)
                        {
                            text += ((v3d)item.Value).ToString();
                        }
                        else
                        {
                            text += item.Value.ToString();
                        }
                    }
                }
                else
                {
                    text = "null";
                }

                WatchVarMultiline("Curr ESI : ", text);
                WatchVar(string.Empty, string.Empty);

                // Formats the next engine-state info the same way as the current one.
                string nextEsiText = string.Empty;
                if (match.nextEngineStateInfo != null)
                {
                    foreach (KeyValuePair<string, object> item2 in match.nextEngineStateInfo)
                    {
                        nextEsiText += System.Environment.NewLine;
                        nextEsiText = nextEsiText + "       -> " + item2.Key + "  :  ";
                        if (item2.Value is v3d)
                        {
                            nextEsiText += ((v3d)item2.Value).ToString();
                        }
                        else
                        {
                            nextEsiText += item2.Value.ToString();
                        }
                    }
                }
                else
                {
                    nextEsiText = "null";
                }

                WatchVarMultiline("Next ESI : ", nextEsiText);
                WatchVar(string.Empty, string.Empty);

                // Formats the previous engine-state info the same way.
                string prevEsiText = string.Empty;
                if (match.prevEngineStateInfo != null)
                {
                    foreach (KeyValuePair<string, object> item3 in match.prevEngineStateInfo)
                    {
                        prevEsiText += System.Environment.NewLine;
                        prevEsiText = prevEsiText + "       -> " + item3.Key + "  :  ";
                        if (item3.Value is v3d)
                        {
                            prevEsiText += ((v3d)item3.Value).ToString();
                        }
                        else
                        {
                            prevEsiText += item3.Value.ToString();
                        }
                    }
                }
                else
                {
                    prevEsiText = "null";
                }

                WatchVarMultiline("Prev ESI : ", prevEsiText);
            }

            /// <summary>
            /// numElements is advanced before anything else, so the slider's key is its position
            /// among the counted calls of this pass. It is public and returns the Slider, so a
            /// caller can keep a handle, as UpdateRuntimeVars does for ReplayTime.
            /// </summary>
            public Slider EditableSlider(string varName, ref float varUsed, float minVal, float maxVal)
            {
                numElements++;
                Slider result = null;
                // Refresh path: the slider's value replaces the field and the value label is
                // rewritten. Format "0.###" keeps up to three decimals, so 1.23456 is shown as
                // "1.235" and 2 as "2". If no slider is registered at this key, the field is left
                // alone and null is returned.
                if (generatedSettings)
                {
                    if (sliders.ContainsKey(numElements))
                    {
                        varUsed = sliders[numElements].value;
                        sliders[numElements].transform.parent.Find("ValueBox/Value").GetComponent<Text>().text = varUsed.ToString("0.###");
                        result = sliders[numElements];
                    }

                    return result;
                }

                // The row prefab is loaded from Resources once and cached for later rows.
                if (debugSliderRow == null)
                {
                    debugSliderRow = Resources.Load<GameObject>("DebugSliderRow");
                }

                // Passing false keeps the prefab's local layout values under the scroll area
                // instead of keeping its world position.
                GameObject obj = UnityEngine.Object.Instantiate(debugSliderRow, debugScrollArea, false);
                obj.transform.Find("VarName").GetComponent<Text>().text = varName;
                obj.transform.Find("ValueBox/Value").GetComponent<Text>().text = varUsed.ToString("0.###");
                result = obj.transform.Find("Slider").GetComponent<Slider>();
                // The bounds are set before the value, because a Unity Slider clamps its value to
                // the current min and max. Setting the value first could cut it to the prefab's
                // default range.
                result.minValue = minVal;
                result.maxValue = maxVal;
                result.value = varUsed;
                // Dictionary.Add throws if the key already exists, so this build path must run
                // only once for each counter value.
                sliders.Add(numElements, result);
                return result;
            }

            /// <summary>
            /// Works like EditableSlider for a toggle: on refresh passes, the toggle's isOn state
            /// is copied into the ref field. On the first pass, the toggle is created, starts from
            /// the field's value and is registered under the current counter value.
            /// </summary>
            private Toggle EditableBool(string varName, ref bool varUsed)
            {
                numElements++;
                Toggle result = null;
                if (generatedSettings)
                {
                    if (toggles.ContainsKey(numElements))
                    {
                        varUsed = toggles[numElements].isOn;
                        result = toggles[numElements];
                    }

                    return result;
                }

                if (debugBoolRow == null)
                {
                    debugBoolRow = Resources.Load<GameObject>("DebugBoolRow");
                }

                GameObject obj = UnityEngine.Object.Instantiate(debugBoolRow, debugScrollArea, false);
                result = obj.transform.Find("Toggle").GetComponent<Toggle>();
                obj.transform.Find("VarName").GetComponent<Text>().text = varName;
                result.isOn = varUsed;
                toggles.Add(numElements, result);
                return result;
            }

            /// <summary>
            /// Adds a divider row to the scroll area, and only on the first pass. It does not
            /// advance numElements, so titles can be added or moved without changing widget keys.
            /// They still change where rows appear on screen.
            /// </summary>
            private void EditableTitle(string text)
            {
                if (!generatedSettings)
                {
                    if (debugDividerRow == null)
                    {
                        debugDividerRow = Resources.Load<GameObject>("DebugDividerRow");
                    }

                    GameObject obj = UnityEngine.Object.Instantiate(debugDividerRow, debugScrollArea, false);
                    obj.transform.Find("Title").GetComponent<Text>().text = text;
                }
            }

            /// <summary>
            /// Watch rows go into debugVarsArea, apart from the editable rows. The first pass
            /// creates the row and stores its Text under the current counter value. Later passes
            /// only rewrite that Text, so a slot must have been created on the first pass before it
            /// can be refreshed.
            /// </summary>
            private void WatchVar(string varName, string var)
            {
                numElements++;
                if (!generatedSettings)
                {
                    if (debugPrintRow == null)
                    {
                        debugPrintRow = Resources.Load<GameObject>("DebugPrintVariable");
                    }

                    GameObject obj = UnityEngine.Object.Instantiate(debugPrintRow, debugVarsArea, false);
                    obj.transform.Find("Title").GetComponent<Text>().text = varName + " " + var;
                    vars[numElements] = obj.transform.Find("Title").GetComponent<Text>();
                }
                else
                {
                    vars[numElements].text = varName + " " + var;
                }
            }

            /// <summary>
            /// Uses a prefab whose Text sits on the root object rather than on a Title child. Line
            /// breaks in var, such as the engine-state info, stay visible.
            /// </summary>
            private void WatchVarMultiline(string varName, string var)
            {
                numElements++;
                if (!generatedSettings)
                {
                    if (debugPrintMultiline == null)
                    {
                        debugPrintMultiline = Resources.Load<GameObject>("DebugPrintMultiLineVariable");
                    }

                    GameObject gameObject = UnityEngine.Object.Instantiate(debugPrintMultiline, debugVarsArea, false);
                    gameObject.GetComponent<Text>().text = varName + " " + var;
                    vars[numElements] = gameObject.GetComponent<Text>();
                }
                else
                {
                    vars[numElements].text = varName + " " + var;
                }
            }

            /// <summary>
            /// On the first pass, creates a dropdown row whose option indexes follow
            /// dropdownOptions. On refresh passes, copies the selected index into valueUpdated.
            /// </summary>
            private Dropdown EditableDropdown(string varName, string[] dropdownOptions, ref int valueUpdated)
            {
                numElements++;
                Dropdown dropdown = null;
                List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
                if (generatedSettings)
                {
                    if (dropdowns.ContainsKey(numElements))
                    {
                        valueUpdated = dropdowns[numElements].value;
                        dropdown = dropdowns[numElements];
                        // The row's LayoutElement minHeight becomes 215 when the dropdown object
                        // has more than three children, and 65 otherwise. This check runs only on
                        // refresh passes.
                        if (dropdown.transform.childCount > 3)
                        {
                            dropdown.transform.parent.GetComponent<LayoutElement>().minHeight = 215f;
                        }
                        else
                        {
                            dropdown.transform.parent.GetComponent<LayoutElement>().minHeight = 65f;
                        }
                    }

                    return dropdown;
                }

                if (debugDropdownRow == null)
                {
                    debugDropdownRow = Resources.Load<GameObject>("DebugDropdownRow");
                }

                GameObject obj = UnityEngine.Object.Instantiate(debugDropdownRow, debugScrollArea, false);
                obj.transform.Find("VarName").GetComponent<Text>().text = varName;
                dropdown = obj.transform.Find("Dropdown").GetComponent<Dropdown>();
                // ClearOptions removes any options that come with the prefab, so the indexes match
                // the dropdownOptions array exactly.
                dropdown.ClearOptions();
                string[] array = dropdownOptions;
                foreach (string text in array)
                {
                    list.Add(new Dropdown.OptionData(text));
                }

                dropdown.AddOptions(list);
                // The stored int is applied after the options are added, so an index within the
                // array selects that option.
                dropdown.value = valueUpdated;
                dropdowns.Add(numElements, dropdown);
                return dropdown;
            }

            /// <summary>
            /// Buttons use no counter slot and do nothing on refresh passes, so they return null
            /// after the first build. The listener wraps methodToRun, which runs on every click.
            /// </summary>
            private Button EditableButton(string buttonText, Action methodToRun)
            {
                Button result = null;
                if (!generatedSettings)
                {
                    if (debugButtonRow == null)
                    {
                        debugButtonRow = Resources.Load<GameObject>("DebugButtonRow");
                    }

                    GameObject obj = UnityEngine.Object.Instantiate(debugButtonRow, debugScrollArea, false);
                    obj.transform.Find("Button/ButtonText").GetComponent<Text>().text = buttonText;
                    result = obj.transform.Find("Button").GetComponent<Button>();
                    result.onClick.AddListener(delegate
                    {
                        methodToRun();
                    });
                }

                return result;
            }

            /// <summary>
            /// Marks the centre with a yellow point and the edge with green points spaced π/16
            /// radians apart over one full turn. Each point's object is destroyed after timeVisible
            /// seconds, 2 by default.
            /// </summary>
            public void DrawCircleOnPitch(v3d pos, float radius, float timeVisible = 2f)
            {
                pitchDebugPoint obj = new pitchDebugPoint(pos, new Color(0.8f, 0.8f, 0.0f));
                UnityEngine.Object.Destroy(DrawDebugPoint(obj), timeVisible);
                float steps = 16f;
                for (float angle = 0f; angle < Mathf.PI * 2f; angle += Mathf.PI / steps)
                {
                    // The 0.15 delta pulls each edge point slightly inside the requested radius.
                    v3d pointOnCircle = GetPointOnCircle(pos, radius, 0.15f, angle);
                    obj = new pitchDebugPoint(pointOnCircle, new Color(0.2f, 1f, 0f));
                    UnityEngine.Object.Destroy(DrawDebugPoint(obj), timeVisible);
                }
            }

            /// <summary>
            /// Returns a point on the XY plane around center, keeping center's z. The radius is
            /// first reduced by delta. Example: radius 2, delta 0.15 and angle 0 give (center.vx +
            /// 1.85, center.vy, center.vz).
            /// </summary>
            public v3d GetPointOnCircle(v3d center, float radius, float delta, float angle)
            {
                radius -= delta;
                float vx = center.vx + radius * Mathf.Cos(angle);
                float vy = center.vy + radius * Mathf.Sin(angle);
                return new v3d(vx, vy, center.vz);
            }

            /// <summary>
            /// playerNum counts from one, so player 1 maps to index 0. A playerNum of 0 or above
            /// the list size goes out of range.
            /// </summary>
            private PlayerVisuals GetPlayerVisual(int playerNum, bool homeTeam)
            {
                if (homeTeam)
                {
                    return team1Players[playerNum - 1];
                }

                return team2Players[playerNum - 1];
            }

            /// <summary>
            /// Finds the player on the ball by using the team-in-play key on match.teams and then
            /// the player number on that team's playerCache.
            /// </summary>
            public cPlayer GetPlayerOnBall()
            {
                return match.teams[match.teamInPlay].playerCache[match.playerOnBall];
            }

            public PlayerVisuals GetPlayerOnBallVisual()
            {
                // Any team key other than "home" picks the second team's visuals.
                return GetPlayerVisual(match.playerOnBall, match.teamInPlay == "home");
            }

            public PlayerVisuals GetNextPlayerOnBallVisual()
            {
                return GetPlayerVisual(match.nextPlayerOnBall, match.nextTeamInPlay == "home");
            }

            /// <summary>
            /// Waits half a second, then confirms tactics using the home club's data ID from the
            /// fixture info. It must be started as a coroutine.
            /// </summary>
            private IEnumerator AutoCloseTactics()
            {
                yield return new WaitForSeconds(0.5f);
                ConfirmTacticChanges(seFixInfo.fixtureInfo.home.clubDataID);
            }

            /// <summary>
            /// Judges the result from the controlled side in homeAway, using match.matchStats.
            /// Example: home 2, away 1 with homeAway "away" gives LOST. Equal scores always give
            /// DRAW.
            /// </summary>
            public MatchResult GetMatchResult()
            {
                if (match.matchStats.teams["home"].score == match.matchStats.teams["away"].score)
                {
                    return MatchResult.DRAW;
                }

                if (match.matchStats.teams["home"].score > match.matchStats.teams["away"].score)
                {
                    // Any homeAway value other than "home" is treated as the away side.
                    return (!(homeAway == "home")) ? MatchResult.LOST : MatchResult.WON;
                }

                return (!(homeAway == "home")) ? MatchResult.WON : MatchResult.LOST;
            }

            /// <summary>
            /// Returns false during goals, substitutions, sending-offs, every injury state and the
            /// kick-off lineup and kick-off states listed here. Every other engine state returns
            /// true.
            /// </summary>
            public bool IsValidPlayerLookState()
            {
                if (match.engineState == engineStates.GOAL || match.engineState == engineStates.SUB_START || match.engineState == engineStates.SUB_END || match.engineState == engineStates.SENDING_OFF || match.engineState == engineStates.INJURY || match.engineState == engineStates.INJURY_ASSESS || match.engineState == engineStates.INJURY_MEDICS_ASSESS || match.engineState == engineStates.INJURY_NO_WITHDRAWAL || match.engineState == engineStates.INJURY_PHYSIO_ASSESS || match.engineState == engineStates.INJURY_PHYSIO_RUN_ON || match.engineState == engineStates.INJURY_TEMP_WITHDRAWAL || match.engineState == engineStates.INJURY_WITHDRAWAL || match.engineState == engineStates.KICKOFF_LINEUP_END || match.engineState == engineStates.KICKOFF_LINEUP_PAUSE || match.engineState == engineStates.KICKOFF_LINEUP_START || match.engineState == engineStates.KICKOFF_RETURN || match.engineState == engineStates.KICK_OFF_PREPARE || match.engineState == engineStates.KICK_OFF)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Reads the animation controller of home player 1 only, so every player is assumed to
            /// share it. The player visuals must exist before this runs.
            /// </summary>
            public void CalculatePlayerAnimationDelays()
            {
                RuntimeAnimatorController runtimeAnimatorController = GetPlayerVisual(1, homeTeam: true).playerAnimator.runtimeAnimatorController;
                AnimationClip[] animationClips = runtimeAnimatorController.animationClips;
                foreach (AnimationClip animationClip in animationClips)
                {
                    AnimationEvent[] events = animationClip.events;
                    foreach (AnimationEvent animationEvent in events)
                    {
                        // Only the first "Delay" event of each clip name is kept. The ContainsKey
                        // guard also keeps repeated calls, or a clip listed more than once, from
                        // adding a duplicate key.
                        if (animationEvent.functionName == "Delay" && !animationDelays.ContainsKey(animationClip.name))
                        {
                            animationDelays.Add(animationClip.name, animationEvent.time);
                            // A playback speed is recorded only when the Delay event's float
                            // parameter is positive. Clips without one get a delay entry but no
                            // speed entry.
                            if ((double)animationEvent.floatParameter > 0.0)
                            {
                                animationSpeeds.Add(animationClip.name, animationEvent.floatParameter);
                            }
                        }
                    }
                }

                Game.LogConsole("Done calculating animation delays.");
            }

            /// <summary>
            /// Returns the Delay event time in seconds for the animation. Most cases divide it by
            /// the recorded speed so the timing matches faster or slower playback. Example: a delay
            /// of 0.6 at speed 1.5 gives 0.4. The cases that divide need a speed entry for that
            /// clip, or the dictionary lookup throws. Unlisted animation types return 0.
            /// </summary>
            public float GetAnimationDelay(PlayerAnimation animType, float animPower = 0f)
            {
                switch (animType)
                {
                    case PlayerAnimation.SHOOT:
                        return animationDelays["Shoot"] / animationSpeeds["Shoot"];
                    case PlayerAnimation.HEADER:
                        return animationDelays["Header1"] / animationSpeeds["Header1"];
                    case PlayerAnimation.SLIDE_TACKLE:
                        return animationDelays["SlideTackle"] / animationSpeeds["SlideTackle"];
                    case PlayerAnimation.KEEPER_KICK:
                        return animationDelays["KeeperKick"];
                    case PlayerAnimation.PASS:
                        // Any non-zero animPower picks the long pass clip; only exactly zero uses
                        // the short pass.
                        if (animPower == 0f)
                        {
                            return animationDelays["PassShort"];
                        }
                        return animationDelays["PassLong"];
                    case PlayerAnimation.CONTROL:
                        return animationDelays["ControlBall"] / animationSpeeds["ControlBall"];
                    case PlayerAnimation.CHEST:
                        return animationDelays["ChestBall"];
                    case PlayerAnimation.TACKLE:
                        return animationDelays["StandingTackle1"] / animationSpeeds["StandingTackle1"];
                    case PlayerAnimation.THROW_IN:
                        return animationDelays["ThrowIn"] / animationSpeeds["ThrowIn"];
                    case PlayerAnimation.DIVE_HIGH:
                        return animationDelays["HighSaveDive"] / animationSpeeds["HighSaveDive"];
                    case PlayerAnimation.DIVE_MID:
                        return animationDelays["MidSaveDive"] / animationSpeeds["MidSaveDive"];
                    case PlayerAnimation.DIVE_LOW:
                        return animationDelays["LowSaveDive"] / animationSpeeds["LowSaveDive"];
                    case PlayerAnimation.CATCH_HIGH:
                        return animationDelays["CatchHigh"] / animationSpeeds["CatchHigh"];
                    case PlayerAnimation.CATCH_MID:
                        return animationDelays["StandingCatch"];
                    case PlayerAnimation.CATCH_LOW:
                        return animationDelays["CatchLow"];
                    default:
                        return 0f;
                }
            }

            /// <summary>
            /// NUM_PLAYERS, the SND_ ids and UnityDeltaTime are static, so every SeController
            /// instance shares one copy of each. The SND_ ids are the distinct integers 0 to 8.
            /// </summary>
            private static int NUM_PLAYERS = 18;

            [HideInInspector]
            public static float UnityDeltaTime = 0f;

            public static readonly v3d centerSpotPos = new v3d(0f, 0f, 0f);

            public static int SND_WHISTLE = 0;

            public static int SND_BALL = 1;

            public static int SND_CROWD = 2;

            public static int SND_GOAL = 3;

            public static int SND_MISS = 4;

            public static int SND_FARMISS = 5;

            public static int SND_ROAR = 6;

            public static int SND_JEER = 7;

            public static int SND_CROWD_INT = 8;

            /// <summary>
            /// Holds one keeper reaction: which keeper it is, whether the dive goes the wrong way
            /// and whether the ball is caught. The two-argument constructor leaves catching false.
            /// distanceToBall starts at 15, and time stays 0 until SetKeeperDiveTime is called.
            /// </summary>
            public class KeeperAnimation
            {
                public cPlayer keeper;

                public bool wrongway;

                public bool catching;

                public float time;

                public float distanceToBall = 15f;

                public KeeperAnimation(cPlayer player, bool wrong)
                {
                    keeper = player;
                    wrongway = wrong;
                }

                public KeeperAnimation(cPlayer player, bool catchit, bool wrong)
                {
                    keeper = player;
                    wrongway = wrong;
                    catching = catchit;
                }

                public void SetKeeperDiveTime(float timeToDive)
                {
                    time = timeToDive;
                }
            }

            /// <summary>
            /// Groups the scene objects and components that draw one player. playerHeightFactor
            /// defaults to 1. team1Players and team2Players hold these, and GetPlayerVisual reads
            /// them counting from one.
            /// </summary>
            public class PlayerVisuals
            {
                public GameObject playerObject = null;

                public GameObject playerPivot = null;

                public GameObject playerAnimObject;

                public GameObject playerDetails;

                public SkinnedMeshRenderer playerMesh = null;

                public PlayerDetailsCircleController playerCircle;

                public Animator playerAnimator = null;

                public IKControl playerIK = null;

                public float playerHeightFactor = 1f;
            }

            /// <summary>
            /// Describes one sound trigger with a time, an id, a type string that starts empty, and
            /// a volume that defaults to 1.
            /// </summary>
            public class cSoundTrigger
            {
                public float time;

                public int id;

                public string type = string.Empty;

                public float volume = 1f;
            }
        }
}
