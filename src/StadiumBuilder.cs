/*
 * Drives the stadium screen's panels: a stats panel for the managed club or a viewed club, a
 * construction panel with a paid "finish now" option, and an edit overlay with per-piece upgrade
 * buttons plus a box for cycling pitch mowing patterns. Start wires the edit button to
 * ToggleEditScreen. SetupStadiumInfo fills the stats and ends by calling ToggleConstructionPanel.
 * FinishNowStadiumUpgrade checks credits and posts a sync request. FinishNowStadiumUpgradeCallback
 * then clears construction state in Game.instance and Stadium.yourStadium, saves, rebuilds the
 * model and re-runs SetupStadiumInfo. The editScreenShown flag is shared between the edit toggle
 * and the construction panel's positioning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace cyberio {
    public class StadiumBuilder : MonoBehaviour {
        /// <summary>
        /// True while the edit overlay is visible. Only ToggleEditScreen flips it, and it does so
        /// last. ToggleConstructionPanel reads it to decide whether to snap the panel back to its
        /// default anchor.
        /// </summary>
        bool editScreenShown;

        void Start( ) {
            // Registered once per component lifetime; each click flips the edit overlay on or off.
            transform.Find( "EditPanel/EditButton" ).GetComponent<Button>( ).onClick.AddListener( ( ) => {
                ToggleEditScreen();
            } );
        }

        /// <summary>
        /// outputs information on club staidum
        /// </summary>
        public void SetupStadiumInfo() {
            Transform statsTransform = transform.Find( "StatsPanel" );
            // Defaults to the local managed club. Any UnmanagedClubID of 0 or more switches every
            // stat below to that club.
            short targetClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
            if (StadiumScreen.UnmanagedClubID > -1) {
                targetClubID = StadiumScreen.UnmanagedClubID;
            }

            // generate Club Stadium labels
            statsTransform.Find( "CapacityPanel/CapacityTitle" ).GetComponent<Text>( ).text = Translation.GetText( "facilities-capacity" );
            statsTransform.Find( "AvgAttendance/AttendanceTitle" ).GetComponent<Text>( ).text = Translation.GetText( "attendance-average" );
            statsTransform.Find( "PotentialAttendance/PotentialTitle" ).GetComponent<Text>( ).text = Translation.GetText( "fanbase" );

            // get stadium data
            int stadiumDataID = Club.GetStadiumDataID( targetClubID );

            // club information
            statsTransform.Find( "StadiumName" ).GetComponent<Text>( ).text = StadiumData.GetName( stadiumDataID );

            // capacity
            statsTransform.Find( "CapacityPanel/CapacityText" ).GetComponent<Text>( ).text = string.Format( "{0:#,###0}", StadiumData.GetSize( stadiumDataID ) );

            // average attendance
            List<int[]> attendances = new List<int[]>();

            // Collects attendance paired with clubid[0], only from fixtures whose competitiontype
            // is 2 and whose possession[0] is nonzero.
            List<FixtureSet> fixtureSets = Game.instance.g_season.Schedule.schedule.List;

            foreach (FixtureSet set in fixtureSets) {
                foreach (Fixture fixture in set.Fixtures) {
                    if (fixture.possession[0] != 0 && fixture.competitiontype == 2) {
                        attendances.Add( new int[] { fixture.attendance, fixture.clubid[0] } );
                    }
                }
            }

            double totalAttendance = 0, totalGames = 0;

            // Sums only entries credited to the target club. For example, 10000 and 15001 give
            // 25001 / 2 = 12500.5, which floors to 12500.
            for (int i = 0; i < attendances.Count; i++) {
                if (targetClubID == attendances[i][1]) {
                    totalAttendance += attendances[i][0];
                    totalGames++;
                }
            }

            double avgAttendance = 0;
            if (totalGames > 0) {
                avgAttendance = Math.Floor( totalAttendance / totalGames );
            }

            // A dash is shown both when no games matched and when the matched games average to
            // zero.
            if (avgAttendance == 0) {
                statsTransform.Find( "AvgAttendance/AttendanceText" ).GetComponent<Text>( ).text = "-";
            }
            else {
                statsTransform.Find( "AvgAttendance/AttendanceText" ).GetComponent<Text>( ).text = string.Format( "{0:#,###0}", avgAttendance );
            }

            int potentialAttendance = Economy.CalcClubPotentialAttendance( targetClubID, Game.instance.CurrentDate );
            // Integer division adds a truncated tenth. For example, 45678 becomes 45678 + 4567 =
            // 50245.
            potentialAttendance += potentialAttendance / 10; // We also need to take into account the additional spectators expected with each win
            statsTransform.Find( "PotentialAttendance/PotentialText" ).GetComponent<Text>( ).text = string.Format( "{0:#,###0}", potentialAttendance );

            // handle visibility of construction panel
            ToggleConstructionPanel( Game.instance.g_StadiumUpgradeInProgress && StadiumScreen.UnmanagedClubID == -1 );
        }

        /// <summary>
        /// Hides the panel through its CanvasGroup rather than deactivating it, so transform.Find
        /// still reaches it. The translated labels are written whether or not it is shown.
        /// </summary>
        public void ToggleConstructionPanel( bool show ) {
            Transform constructionPanel = transform.Find( "ConstructionPanel" );

            constructionPanel.GetComponent<CanvasGroup>( ).alpha = show ? 1 : 0;
            constructionPanel.GetComponent<CanvasGroup>( ).interactable = show;
            constructionPanel.GetComponent<CanvasGroup>( ).blocksRaycasts = show;
            constructionPanel.transform.Find( "DatePanel/CompleteText" ).GetComponent<Text>( ).text = Translation.GetText( "complete" );
            constructionPanel.transform.Find( "FinishNowButton/FinishText" ).GetComponent<Text>( ).text = Translation.GetText( "finish-now" );

            if (show) {
                // update with end date
                constructionPanel.Find( "DatePanel/FinishDateBox" ).GetComponent<Text>( ).text = Helpers.GetCurrentDateString( Game.instance.g_StadiumPieceConstructionFinish );

                // setup skip button
                int finishCost = CalculateFinishNowCost( );

                constructionPanel.Find( "FinishNowButton/FinishPrice/PriceText" ).GetComponent<Text>().text = finishCost.ToString();

                // Clearing listeners first keeps repeated calls from stacking handlers; stacked
                // handlers would send one purchase request per handler on a single click.
                constructionPanel.Find( "FinishNowButton" ).GetComponent<Button>( ).onClick.RemoveAllListeners();
                constructionPanel.Find( "FinishNowButton" ).GetComponent<Button>( ).onClick.AddListener( ( ) => {
                    FinishNowStadiumUpgrade();
                } );
            }

            // While the edit overlay is open, SetupEditBoxes places the panel at the anchor of the
            // piece under construction, so it is only reset to the default anchor otherwise.
            if (!editScreenShown) {
                constructionPanel.position = transform.Find( "ConstructionAnchor" ).position;
            }
        }

        /// <summary>
        /// Charges 25 per whole week left, with the remainder truncated. For example, 20 days gives
        /// 20 / 7 = 2 weeks, so 50 credits. Anything under 7 days gives 0.
        /// </summary>
        public int CalculateFinishNowCost( ) {
            TimeSpan timeLeft = Game.instance.g_StadiumPieceConstructionFinish - Game.instance.CurrentDate;
            return 25 * (timeLeft.Days / 7);
        }
        /// <summary>
        /// Handles the server reply to the finish-now sync. The success flag alone picks between
        /// completing the upgrade and the not-enough-credits modal. The amount logged to the three
        /// analytics services is recomputed from the current date, not taken from the request.
        /// </summary>
        public void FinishNowStadiumUpgradeCallback(WWW response) {
            UI.GetInstance().HideGenericLoading();
            SimpleJSON.JSONNode stadiumSyncJson = SimpleJSON.JSON.Parse(response.text);
            bool success = stadiumSyncJson["success"].AsBool;
            if (success) {
                AppsFlyerPluginWrapper.TrackRichEvent("InGamePurchase", new Dictionary<string, string>() {
                           {"Type", "stadiumupgrade"},
                           {"Amount", CalculateFinishNowCost().ToString()}
                       });
                Analytics.CustomEvent( "InGamePurchase", new Dictionary<string, object> {
                        { "Type", "stadiumupgrade" },
                        { "Amount", CalculateFinishNowCost() }
                    } );
                FacebookManager.CustomEvent( "InGamePurchase", new Dictionary<string, object>()
                    {{"Type", "stadiumupgrade"},
                     {"Amount", CalculateFinishNowCost()}
                });

                Game game = Game.instance;
                // The server's balance replaces the local credit value outright instead of
                // subtracting the cost locally.
                int currentBalance = stadiumSyncJson["balance"].AsInt;
                game.SaveSMCreditValue(currentBalance);

                // Clears the flag on every piece of the cached local stadium, not just the one
                // that was being built.
                for(int k = 0; k < Stadium.yourStadium.Length; k++) {
                    Stadium.yourStadium[k].underConstruction = false;
                }

                // Seats under construction move into the added total before attendance is
                // recalculated, so the new figure includes them.
                game.g_AddedStadiumSeats += game.g_BuildingSeats;
                game.g_BuildingSeats = 0;
                game.g_StadiumUpgradeInProgress = false;

                int clubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
                ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
                managedClub.Attendance = Economy.CalcClubAttendance((short)clubID, Game.instance.CurrentDate);

                // Saves before the UI refresh, so the completed state is persisted even if the
                // later steps fail.
                Save.SaveData(Save.currentSlot, true);
                ToggleConstructionPanel(false);

                StadiumBuilderModel model = transform.Find("PitchModelHolder").GetComponent<StadiumBuilderModel>();
                // Leaves edit mode first, so the overlay and the model's edit state agree before
                // the stadium is rebuilt.
                if (model.inEditMode) {
                    ToggleEditScreen();
                }

                // Rebuilds the 3D stadium for the managed club so the finished piece appears.
                model.GetComponentInChildren<StadiumGenerator>(true).GenerateStadium(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID, false, true);

                // With the upgrade flag now false, this also hides the construction panel again.
                SetupStadiumInfo( );
                UI.GetInstance().UpdateTopBar();
                UI.GetInstance().updateBottomBar();
            } else {
                ShowNotEnoughCredits();
            }
        }
        /// <summary>
        /// The local credit check only decides whether to send the request; the callback's success
        /// flag decides the outcome. The achievement and message 707 are recorded when the request
        /// is sent, before any reply arrives.
        /// </summary>
        public void FinishNowStadiumUpgrade() {
            Game game = Game.instance;
            int finishCost = CalculateFinishNowCost();

            if (game.SMCredits >= finishCost) {
                UI.GetInstance().ShowGenericLoading();
                    AjaxRequest req = new AjaxRequest();
                    Dictionary<string, string> stadiumSyncData = new Dictionary<string, string>();
                    stadiumSyncData.Add("action", "sync");
                    stadiumSyncData.Add("productname", "stadiumupgrade");
                    stadiumSyncData.Add("credits", finishCost.ToString());
                    stadiumSyncData.Add("clubdataid", Club.GetClubDataID(Game.instance.ManagedClub[ 0 ].ClubID).ToString());
                    if (!Game.ShowOffineText) {
                        cyberio.Messages.Add(707);
                    }
                    Achievements.SetUpradeStadium();
                    req.Post(stadiumSyncData, new AjaxRequestWWWCallback(FinishNowStadiumUpgradeCallback));
            }
            else {
                ShowNotEnoughCredits();
            }
        }

        void ShowNotEnoughCredits() {
            // Accepting opens the stadium shop on its credits tab and closes every open modal.
            ModalController.Instance().ShowConfirmModal( Translation.GetText( "not-enough-credits" ), Translation.GetText( "not-enough-credits" ), ( ) => {
                UI.GetInstance( ).ChangeScreen( (int)UI.UIScreens.StadiumShop, ShopScreen.ScreenTypes.Credits );
                ModalController.Instance( ).CloseAllModals( );
            }, Translation.GetText( "go-to-shop" ) );
        }

        /// <summary>
        /// Rebuilds the edit boxes on every toggle, both when opening and when closing. The new
        /// state is derived from the current flag, which is flipped only at the end.
        /// </summary>
        public void ToggleEditScreen() {
            SetupEditBoxes();

            // toggle visibility
            float newAlpha = 1;
            if (editScreenShown) {
                newAlpha = 0;

                // fix construction panel position
                Transform constructionPanel = transform.Find( "ConstructionPanel" );
                constructionPanel.position = transform.Find( "ConstructionAnchor" ).position;
            }

            CanvasGroup editPanel = transform.Find( "EditModeScreen" ).GetComponent<CanvasGroup>();

            // The model is told the state being switched to, which is the inverse of the flag
            // before the flip.
            transform.Find( "PitchModelHolder" ).GetComponent<StadiumBuilderModel>().inEditMode = !editScreenShown;

            editPanel.interactable = !editScreenShown;
            editPanel.blocksRaycasts = !editScreenShown;
            editPanel.alpha = newAlpha;

            editScreenShown = !editScreenShown;
        }

        /// <summary>
        /// Child i of EditModeScreen maps to piece i, and child 8 is the pitch box. The hierarchy
        /// therefore needs a box for each piece, plus the pitch box at index 8. The stadium is
        /// generated on demand, so Stadium.yourStadium is filled before it is read.
        /// </summary>
        public void SetupEditBoxes() {

            if (!Stadium.yourStadiumGenerated) {
                Stadium.SetupStadium();
            }

            StadiumPiece[] pieces = Stadium.yourStadium;
            Transform editMode = transform.Find("EditModeScreen");
            Transform pieceTransform;
            int pieceCapacity = 0;

            for (int i = 0; i < pieces.Length; i++) {
                pieceTransform = editMode.GetChild(i);

                pieceTransform.Find ("Level").GetComponent<Text>().text = Translation.GetText("facilities-level") + " " + pieces[i].pieceLevel;
                pieceCapacity = StadiumStaticData.GetStadiumPieceCapacity(pieces[i].pieceLevel, i);
                pieceTransform.Find ("Capacity").GetComponent<Text>().text = Translation.GetText("facilities-capacity") + " " + string.Format( "{0:#,###0}", pieceCapacity);

                // During an upgrade every piece box is hidden, and the construction panel is moved
                // onto the box of the piece being built.
                if (Game.instance.g_StadiumUpgradeInProgress) {
                    if (pieceTransform.gameObject.activeSelf) {
                        pieceTransform.gameObject.SetActive (false);
                    }

                    if (pieces [i].underConstruction) {
                        Transform constructionPanel = transform.Find ("ConstructionPanel");
                        constructionPanel.position = pieceTransform.Find ("ConstructAnchor").position;
                    }
                } else {
                    string buttonText = Translation.GetText ("facilities-upgrade");
                    // A stand at MAX_STAND_LEVEL loses both its click handler and its upgrade
                    // button.
                    if (pieces [i].pieceLevel == Stadium.MAX_STAND_LEVEL) {
                        pieceTransform.GetComponent<Button> ().onClick.RemoveAllListeners ();
                        pieceTransform.Find ("UpgradeButton").gameObject.SetActive (false);
                    } else {
                        bool showUpgradeButton = true;

                        // A corner cannot outgrow its neighbouring stands. For example, a level-2
                        // corner between stands at 3 and 2 has a lowest neighbour of 2, so its
                        // button is hidden.
                        if (pieces [i].isCorner && StadiumBuilderModel.GetLowestAdjacentStandLevel (i) == pieces [i].pieceLevel) {
                            showUpgradeButton = false;
                        }

                        pieceTransform.GetComponent<Button> ().onClick.RemoveAllListeners ();

                        if (showUpgradeButton) {
                            pieceTransform.Find ("UpgradeButton").gameObject.SetActive (true);

                            // A fresh copy declared inside the loop gives each click handler its
                            // own piece. Capturing i in the lambda would instead see the loop's
                            // final value.
                            StadiumPiece piece = new StadiumPiece (pieces [i].pieceLocation, pieces [i].pieceLevel);

                            piece.roofType = pieces [i].roofType;

                            pieceTransform.GetComponent<Button> ().onClick.AddListener (() => {
                                transform.Find ("PitchModelHolder").GetComponent<StadiumBuilderModel> ().ShowStadiumPartPickerModal (piece);
                            });

                            // Pieces at the NONEXISTENT level show "build" instead of "upgrade".
                            if (pieces [i].pieceLevel == (int)StadiumUpgradeInfo.StandLevel.NONEXISTENT) {
                                buttonText = Translation.GetText ("build");
                            }
                        } else {
                            pieceTransform.Find ("UpgradeButton").gameObject.SetActive (false);
                        }
                    }

                    pieceTransform.Find ("UpgradeButton/Upgrade").GetComponent<Text> ().text = buttonText;
                }

                // Corners are shown only once both neighbouring stands reach level 2 or higher;
                // stands are always shown when no upgrade is running.
                if (!Game.instance.g_StadiumUpgradeInProgress) {
                    if (pieces [i].isCorner) {
                        if (StadiumBuilderModel.GetLowestAdjacentStandLevel (i) < 2) {
                            if (pieceTransform.gameObject.activeSelf) {
                                pieceTransform.gameObject.SetActive (false);
                            }
                        } else if (!pieceTransform.gameObject.activeSelf) {
                            pieceTransform.gameObject.SetActive (true);
                        }
                    } else if (!pieceTransform.gameObject.activeSelf) {
                        pieceTransform.gameObject.SetActive (true);
                    }
                }
            }

            // build pitch box
            Transform pitchEdit = editMode.GetChild(8);

            // Replaces the handler on each setup, so repeated toggles do not make one click
            // advance the pattern several times.
            pitchEdit.GetComponent<Button> ().onClick.RemoveAllListeners ();
            pitchEdit.GetComponent<Button> ().onClick.AddListener (() => {
                NextPitchPattern ();
            });

            UpdatePitchCutBox();
        }

        /// <summary>
        /// Cycles the mowing pattern through 2 plus the PitchManager facility level. For example,
        /// at level 1 it runs 0, 1, 2, then back to 0. The choice is stored per save slot under the
        /// same key that SetupStadium resets to 0.
        /// </summary>
        public void NextPitchPattern() {
            int numPatterns = 2 + Facilities.GetFacilityLevel((int)Facilities.StaffAndFacilities.PitchManager);

            ++Stadium.yourGrassCut;
            if (Stadium.yourGrassCut >= numPatterns) {
                Stadium.yourGrassCut = 0;
            }
            UpdatePitchCutBox();

            StadiumBuilderModel model = transform.Find("PitchModelHolder").GetComponent<StadiumBuilderModel>();
            model.GetComponentInChildren<StadiumGenerator>(true).SetPitchPattern(true);

            PlayerPrefs.SetInt("GrassCutType" + Save.currentSlot, Stadium.yourGrassCut);
        }

        void UpdatePitchCutBox() {
            Transform editMode = transform.Find("EditModeScreen");
            Transform pitchEdit = editMode.GetChild(8);

            // The style number is shown 1-based, so pattern 0 displays as "style 1".
            pitchEdit.Find("Level").GetComponent<Text>().text = Translation.GetText("style") + " " + (Stadium.yourGrassCut + 1);
            pitchEdit.Find("UpgradeButton/Upgrade").GetComponent<Text>().text = Translation.GetText("next");
        }

    }
}
