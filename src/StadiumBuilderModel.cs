/*
 * Drives the stadium view and its upgrade picker. Start wires the sibling UpgradeModal's buttons,
 * spawns the pitch model under this object and draws the managed club's stadium. Update tilts and
 * spins that model every frame and, while the picker is open, sways the preview stand.
 * ShowStadiumPartPickerModal sets the allowed level range for one piece and calls
 * ViewUpgradeLevel, which builds the preview and fills the cost, capacity and time panels.
 * ConfirmUpgrade then charges the club using the standCost and capacityDifference that
 * ViewUpgradeLevel left behind, upgrades the piece and redraws the stadium.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;

namespace cyberio {
    public class StadiumBuilderModel : MonoBehaviour {
        private bool inputDisabled = false;

        /// <summary>
        /// Angular velocities that Mathf.SmoothDampAngle reads and writes back through ref each
        /// frame; they must persist between frames for the damping to stay smooth.
        /// </summary>
        private Vector3 intermediateAngle;
        private float intermediateX = 0;
        private float intermediateY = 0;
        /// <summary>
        /// Degrees per second added to the model's yaw target outside edit mode, so the stadium
        /// turns about 10 degrees each second.
        /// </summary>
        private float rotationSpeed = 10f;
        /// <summary>
        /// Rate at which the sway timer t moves per second; a full sweep from -1 to 1 takes 2 /
        /// 0.3, about 6.7 seconds.
        /// </summary>
        private float previewSpeed = 0.3f;

        public GameObject pitchModelPrefab;
        private GameObject currentStadiumModel;
        private Text levelText;
        private Transform stadiumScaler;

        private int seatColour = 0;
        private int selectionLevel = 0;
        private int selectedPieceLoc = 0;
        /// <summary>
        /// Upper and lower bounds of the picker's level range, reset by ShowStadiumPartPickerModal
        /// for each selected piece and used to enable the arrow buttons.
        /// </summary>
        private int MAX_UPGRADE_LEVEL = 8;
        private int MIN_UPGRADE_LEVEL = 8;
        /// <summary>
        /// Both are computed in ViewUpgradeLevel and later consumed by ConfirmUpgrade, so a preview
        /// must be shown before an upgrade is confirmed.
        /// </summary>
        private double standCost;
        private int capacityDifference;

        private StadiumPiece selectedPiece;

        private bool selectionIsCorner;

        private Light pitchLight;

        /// <summary>
        /// Ranges from -1 to 1 and scales both the preview's sideways offset (up to 60 units) and
        /// its yaw (up to 20 degrees).
        /// </summary>
        private float t = 0.0f; // timer
        private float previewPosMax = 60;
        private float previewRotMax = 20;
        private bool rotateLeft;

        /// <summary>
        /// Set by RequestStadiumRedraw and consumed on the next Update, so several requests in one
        /// frame cause a single rebuild.
        /// </summary>
        private bool redrawStadium = false;
        private bool pickerModalOpen;

        private GameObject pickerModal;

        public bool inEditMode = false;

        // Use this for initialization
        void Start() {
            // The modal is found as a sibling under this object's parent, so the hierarchy must
            // contain an UpgradeModal child there.
            pickerModal = transform.parent.Find("UpgradeModal").gameObject;

            pickerModal.transform.Find("TopPanel/CloseBtn").GetComponent<Button>().onClick.AddListener(() => { HideStadiumPartPickerModal(); });

            Transform bottomPanel = pickerModal.transform.Find("BottomPanel");

            Transform contentGroup = bottomPanel.Find("ScrollView/Content");

            bottomPanel.Find("BuildButton").GetComponent<Button>().onClick.AddListener(() => { ConfirmUpgrade(); });

            levelText = contentGroup.Find("LevelText").GetComponent<Text>();

            // stadiumScaler used to reposition the stadium during upgrades
            stadiumScaler = contentGroup.Find("StandScaler");

            // The pitch model becomes a child of this object while keeping its local transform
            // (worldPositionStays false).
            currentStadiumModel = Instantiate(pitchModelPrefab, transform, false);

            pitchLight = currentStadiumModel.GetComponentInChildren<Light>();

            // pitchLight must already be assigned here, because hiding the modal re-enables that
            // light.
            HideStadiumPartPickerModal();
            currentStadiumModel.transform.localPosition += new Vector3(0, 0, 0);

            // An UnmanagedClubID of -1 means the user's own club is being viewed, so its stadium
            // is drawn at once; another club's stadium is drawn later through
            // RequestStadiumRedraw.
            if(StadiumScreen.UnmanagedClubID == -1) {
                currentStadiumModel.GetComponentInChildren<StadiumGenerator>(true).GenerateStadium(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID, false, true);
            }
        }

        public void RequestStadiumRedraw() {
            redrawStadium = true;
        }

        public void GenerateOppStadium() {
            currentStadiumModel.GetComponentInChildren<StadiumGenerator>(true).GenerateStadium(StadiumScreen.UnmanagedClubID, false, true);
        }

        // Update is called once per frame
        void Update() {
            // Only another club's stadium is rebuilt here. The flag is cleared either way, so a
            // request made while viewing the own club is dropped.
            if(redrawStadium) {
                if(StadiumScreen.UnmanagedClubID != -1) {
                    GenerateOppStadium();
                }

                redrawStadium = false;
            }

            if(!inputDisabled) {
                if(pickerModalOpen) {
                    // Ping-pong: t climbs to 1, is clamped, flips direction, then falls to -1 and
                    // flips again. With t = 0.5 the preview sits 30 units to the side and is
                    // turned 10 degrees.
                    if(rotateLeft) {
                        t += previewSpeed * Time.deltaTime;
                        if(t > 1f) {
                            t = 1f;
                            rotateLeft = !rotateLeft;
                        }
                    }
                    else {
                        t -= previewSpeed * Time.deltaTime;
                        if(t < -1f) {
                            t = -1f;
                            rotateLeft = !rotateLeft;
                        }
                    }

                    stadiumScaler.localPosition = new Vector3((previewPosMax * t), stadiumScaler.localPosition.y, stadiumScaler.localPosition.z);
                    stadiumScaler.transform.localEulerAngles = new Vector3(stadiumScaler.transform.localEulerAngles.x, previewRotMax * t, stadiumScaler.transform.localEulerAngles.z);
                }
            }

            float newXAngle = 0;
            float newYAngle = 0;

            // Tilts the model to 90 degrees on X normally and to 60 degrees in edit mode, easing
            // over about 0.2 seconds.
            float targetXAngle = 90;
            if(inEditMode == true) {
                targetXAngle = 60;
            }

            newXAngle = Mathf.SmoothDampAngle(currentStadiumModel.transform.localEulerAngles.x, targetXAngle,
                                                                         ref intermediateX, 0.2f);
            // Aiming a little ahead of the current yaw each frame gives a steady spin. In edit
            // mode the target is 0, so the model eases back to face front.
            float currentYAngle = currentStadiumModel.transform.localEulerAngles.y + rotationSpeed * Time.deltaTime;
            if(inEditMode == true) {
                currentYAngle = 0;
            }
            newYAngle = Mathf.SmoothDampAngle(currentStadiumModel.transform.localEulerAngles.y, currentYAngle, ref intermediateY, 0.2f);
            Vector3 newRot = new Vector3(newXAngle, newYAngle, currentStadiumModel.transform.localEulerAngles.z);

            currentStadiumModel.transform.localEulerAngles = newRot;
        }

        /// <summary>
        /// Maps a piece object's name to its StadiumPos index; an unknown name is printed and falls
        /// back to 0 (NORTH).
        /// </summary>
        private int GetPieceIDFromName(string name) {
            switch(name) {
                case "StandN":
                    return (int)StadiumGenerator.StadiumPos.NORTH;
                case "CornerNE":
                    return (int)StadiumGenerator.StadiumPos.NORTH_EAST;
                case "StandE":
                    return (int)StadiumGenerator.StadiumPos.EAST;
                case "CornerSE":
                    return (int)StadiumGenerator.StadiumPos.SOUTH_EAST;
                case "StandS":
                    return (int)StadiumGenerator.StadiumPos.SOUTH;
                case "CornerSW":
                    return (int)StadiumGenerator.StadiumPos.SOUTH_WEST;
                case "StandW":
                    return (int)StadiumGenerator.StadiumPos.WEST;
                case "CornerNW":
                    return (int)StadiumGenerator.StadiumPos.NORTH_WEST;
                default:
                    print("Invalid stadium piece selected. With name: " + name);
                    return 0;
            }
        }

        /// <summary>
        /// Reverse of the overload above: returns the object name for a StadiumPos index, falling
        /// back to "StandN" for unknown values.
        /// </summary>
        private string GetPieceIDFromName(int ID) {
            switch(ID) {
                case (int)StadiumGenerator.StadiumPos.NORTH:
                    return "StandN";
                case (int)StadiumGenerator.StadiumPos.NORTH_EAST:
                    return "CornerNE";
                case (int)StadiumGenerator.StadiumPos.EAST:
                    return "StandE";
                case (int)StadiumGenerator.StadiumPos.SOUTH_EAST:
                    return "CornerSE";
                case (int)StadiumGenerator.StadiumPos.SOUTH:
                    return "StandS";
                case (int)StadiumGenerator.StadiumPos.SOUTH_WEST:
                    return "CornerSW";
                case (int)StadiumGenerator.StadiumPos.WEST:
                    return "StandW";
                case (int)StadiumGenerator.StadiumPos.NORTH_WEST:
                    return "CornerNW";
                default:
                    print("Invalid stadium piece selected. With ID: " + ID);
                    return "StandN";
            }
        }

        /// <summary>
        /// Pushes the parent back to z 500 and turns off the pitch light while the picker is shown;
        /// HideStadiumPartPickerModal restores both.
        /// </summary>
        public void ShowStadiumPartPickerModal(StadiumPiece piece) {
            transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, 500);

            pitchLight.enabled = false;

            // Odd StadiumPos values are corners and even values are stands.
            selectionIsCorner = !(piece.pieceLocation % 2 == 0);
            
            // This writes into the passed piece itself, so a level-0 corner keeps the adjacent
            // stand level after the picker closes.
            if(selectionIsCorner && piece.pieceLevel == 0) {
                // Corner is level 0 should use lowest level adjacent stand
                piece.pieceLevel = GetLowestAdjacentStandLevel(piece.pieceLocation);
            }

            selectionLevel = piece.pieceLevel;
            selectedPieceLoc = piece.pieceLocation;
            selectedPiece = piece;

            // Range rules: a stand may go up to 8 and a corner only up to its lowest neighbouring
            // stand, then both are capped at one level above the current one. For example, a stand
            // at 3 gives 3 to 4. A corner at 2 with neighbours at 5 and 4 gives 2 to 3. A corner
            // at 2 whose lowest neighbour is 2 gives 2 to 2.
            MIN_UPGRADE_LEVEL = piece.pieceLevel;

            if(selectionIsCorner) {
                // Clamp at lowest stand level
                MAX_UPGRADE_LEVEL = GetLowestAdjacentStandLevel(piece.pieceLocation);
            }
            else {
                MAX_UPGRADE_LEVEL = 8;
            }

            // Limit max upgrades to +1 level
            if(MAX_UPGRADE_LEVEL > MIN_UPGRADE_LEVEL + 1) {
                MAX_UPGRADE_LEVEL = MIN_UPGRADE_LEVEL + 1;
            }

            // ViewUpgradeLevel replaces its argument with MAX_UPGRADE_LEVEL, so the picker opens
            // on the highest level allowed.
            ViewUpgradeLevel(selectionLevel);

            pickerModalOpen = true;

            pickerModal.SetActive(true);
        }

        /// <summary>
        /// The null check lets this run safely before Start has found the modal. The open flag is
        /// cleared in every case, which stops the preview sway in Update.
        /// </summary>
        public void HideStadiumPartPickerModal() {
            if(pickerModal != null) {
                transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, 0);

                pickerModal.SetActive(false);

                pitchLight.enabled = true;
            }

            pickerModalOpen = false;
        }

        /// <summary>
        /// Rebuilds the preview and every info field for one level. The incoming value is
        /// overwritten with MAX_UPGRADE_LEVEL before use. The method stores selectionLevel, which
        /// ConfirmUpgrade applies, and it sets standCost and capacityDifference, which
        /// ConfirmUpgrade charges and records.
        /// </summary>
        public void ViewUpgradeLevel(int newLevel) {
            // sets new upgrade level defaults to max upgrade level 
            newLevel = MAX_UPGRADE_LEVEL;

            // use stadiumScaler to reposition the stand golass when upgearding etc..
            Transform standHolder = stadiumScaler.transform.Find("StandHolder");

            // destort the stand
            for(int i = 0; i < standHolder.childCount; i++) {
                // Destroy is deferred to the end of the frame, so old preview children still exist
                // while the new one is added below.
                Destroy(standHolder.GetChild(i).gameObject);
            }

            // Update the level discription
            levelText.text = Translation.GetText("facilities-level") + " " + newLevel;
            // selectionLevel is stored before the corner adjustment below. A level-1 corner
            // therefore keeps 1 here, while every later use of newLevel in this method (arrows,
            // build button, capacities) sees 0.
            selectionLevel = newLevel;

            if(newLevel > 0) {
                string resourceName = string.Empty;

                if(selectionIsCorner) {
                    resourceName = "CornerLevel";
                    // A level-1 corner has no model of its own and is shown empty, because the
                    // check below skips loading when newLevel reaches 0.
                    if(newLevel == 1) {
                        newLevel = 0; // Corner level 0 is same as CornerLevel 1 
                    }
                }
                else {
                    resourceName = "StandLevel";
                }

                if(newLevel > 0) {
                    // Loads the prefab named resource plus level, for example "StandLevel4" or
                    // "CornerLevel3".
                    GameObject go = LoadFromAssetsOrResources(resourceName, newLevel, standHolder);

                    if(go.transform.Find("ConcreteBack") != null) {
                        go.transform.Find("ConcreteBack").gameObject.SetActive(false); // to remove duplicate mesh 3D
                    }

                    if(selectionIsCorner) {
                        // Corner prefabs are turned -45 degrees so they face the viewer like the
                        // stands.
                        standHolder.localEulerAngles = new Vector3(0, -45, 0);
                    }
                    else {
                        standHolder.localEulerAngles = new Vector3(0, 0, 0);
                    }

                    // Update all new level mesh renderers to match the base materials
                    StadiumPieceModel[] standPos = go.GetComponentsInChildren<StadiumPieceModel>();
                    for(int i = 0; i < standPos.Length; i++) {
                        // sharedMaterials returns an array that must be assigned back for the slot
                        // changes to take effect. The materials used are the static ones from the
                        // last StadiumGenerator.GenerateStadium call, so the preview matches the
                        // club colours.
                        Material[] matArr = standPos[i].GetComponent<MeshRenderer>().sharedMaterials;
                        matArr[standPos[i].seatsMaterialSlot] = StadiumGenerator.seatsMaterial;
                        matArr[standPos[i].crowdMaterialSlot] = StadiumGenerator.crowdMaterial;
                        standPos[i].GetComponent<MeshRenderer>().sharedMaterials = matArr;
                    }

                    // if we have no roof showing on this new upgrade level lets hide it
                    if(selectedPiece.roofType == 0) {
                        // For a piece without a roof, the preview's roof is shown or hidden
                        // according to Stadium.ShouldPieceHaveRoof.
                        go.transform.Find("Roof").gameObject.SetActive(Stadium.ShouldPieceHaveRoof(Stadium.yourStadium));
                    }

                    // if this this stand hide the tutnel
                    if(!selectedPiece.isCorner && selectedPiece.pieceLocation > 0) {
                        // Only the stand at location 0 keeps its tunnel; any other stand hides it.
                        go.transform.Find("Tunnel").gameObject.SetActive(false);
                    }
                }
            }

            // dispaly the title text
            pickerModal.transform.Find("TopPanel/Text").GetComponent<Text>().text = Translation.GetText("choose-upgrade");

            Transform bottomPanel = pickerModal.transform.Find("BottomPanel");

            Transform scrollContent = bottomPanel.Find("ScrollView/Content");

            // clamp arrows if bigger the max or smaller the min
            if(newLevel + 1 > MAX_UPGRADE_LEVEL) {
                // With the range 3 to 4 and newLevel 4, the right arrow is disabled (5 > 4) and
                // the left arrow is enabled (3 is not < 3).
                scrollContent.Find("ArrowRight").GetComponent<Button>().interactable = false;
            }
            else {
                scrollContent.Find("ArrowRight").GetComponent<Button>().interactable = true;
            }

            if(newLevel - 1 < MIN_UPGRADE_LEVEL) {
                scrollContent.Find("ArrowLeft").GetComponent<Button>().interactable = false;
            }
            else {
                scrollContent.Find("ArrowLeft").GetComponent<Button>().interactable = true;
            }

            // The build button is hidden when the previewed level equals the piece's stored level,
            // since there is nothing to build.
            if(newLevel == Stadium.yourStadium[selectedPieceLoc].pieceLevel) {
                if(bottomPanel.Find("BuildButton").gameObject.activeSelf == true) {
                    bottomPanel.Find("BuildButton").gameObject.SetActive(false);
                }
            }
            else {
                if(bottomPanel.Find("BuildButton").gameObject.activeSelf == false) {
                    bottomPanel.Find("BuildButton").gameObject.SetActive(true);
                }
            }

            // gets new values to be updated
            Transform infoPanel = bottomPanel.Find("InfoPanel/LeftPanel");

            int previousLevel = Stadium.yourStadium[selectedPieceLoc].pieceLevel;

            double upkeepTotal = Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet[Game.instance.ManagedClub[Game.instance.g_currUser].CurrentBalanceSheet].GroundMaintenance;

            int yourStadiumDataNum = Club.GetStadiumDataID(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);

            int yourStadiumSizeOld = StadiumData.GetSize(yourStadiumDataNum);

            // The change in this piece's seats. For example, 1,400 at the new level minus 1,000 at
            // the old level gives 400.
            capacityDifference = StadiumStaticData.GetStadiumPieceCapacity(newLevel, selectedPieceLoc) - StadiumStaticData.GetStadiumPieceCapacity(previousLevel, selectedPieceLoc);

            int buildDays = StadiumStaticData.GetStadiumPieceBuildDays(selectionLevel, selectedPieceLoc);
            // buildDays / 7 is integer division, so the value is truncated before rounding. For
            // example, 20 days becomes 2 weeks.
            int buildWeeks = Mathf.RoundToInt(buildDays / 7);

            DateTime tempDate = Game.instance.CurrentDate.AddDays(StadiumStaticData.GetStadiumPieceBuildDays(selectionLevel, selectedPieceLoc));
            
            // Cost = (new piece capacity × 150 + added seats × 2500) × (average rating / 99)^8.
            // For example, capacity 1,000 with 400 added gives 1,150,000; at rating 99 the factor
            // is 1, and at 89.1 it is 0.9^8 ≈ 0.43, for about 495,000.
            standCost = (StadiumStaticData.GetStadiumPieceCapacity(newLevel, selectedPieceLoc) * 150 + (capacityDifference * 2500)) * Math.Pow(Club.GetAverageRatingPrecise(Game.GetCurrentUserClubID()) / 99f, 8);

            // Extra season income shown to the player: ticket price × 20 × added seats. For
            // example, a price of 30 and 400 seats gives 240,000.
            float upkeepDifference = Game.instance.ManagedClub[Game.instance.g_currUser].TicketPrice * 20 * capacityDifference;

            // Update costs ########################
            //Season
            infoPanel.Find("UpkeepCost/Title").GetComponent<Text>().text = Translation.GetText("season-income");
            if(previousLevel == newLevel) {
                infoPanel.Find("UpkeepCost/UpkeepTotal").GetComponent<Text>().color = Helpers.HexToColour("FFFFFFFF");

                infoPanel.Find("UpkeepCost/UpkeepTotal").GetComponent<Text>().text = "-";
                infoPanel.Find("UpkeepCost/UpkeepNew").GetComponent<CanvasGroup>().alpha = 0;
            }
            else {
                infoPanel.Find("UpkeepCost/UpkeepTotal").GetComponent<Text>().color = Helpers.HexToColour("4EFF40FF");

                infoPanel.Find("UpkeepCost/UpkeepTotal").GetComponent<Text>().text = Helpers.GetValueText(upkeepDifference, true);
                infoPanel.Find("UpkeepCost/UpkeepNew").GetComponent<CanvasGroup>().alpha = 1;
            }

            infoPanel.Find("UpkeepCost/UpkeepNew").GetComponent<Text>().text = "-";


            // Total Cap
            infoPanel.Find("TotalCapacity/Title").GetComponent<Text>().text = Translation.GetText("facilities-name-stadium-capacity");
            // The "#,###0" format adds group separators, so 12345 shows as "12,345" in cultures
            // that use commas. The large figure is the projected total, and the smaller
            // CapacityDifference label holds the current total.
            infoPanel.Find("TotalCapacity/CapacityCurrent").GetComponent<Text>().text = String.Format("{0:#,###0}", yourStadiumSizeOld + capacityDifference);
            if(previousLevel == newLevel) {
                infoPanel.Find("TotalCapacity/CapacityCurrent").GetComponent<Text>().color = Helpers.HexToColour("FFFFFFFF");

                infoPanel.Find("TotalCapacity/CapacityDifference").GetComponent<CanvasGroup>().alpha = 0.0f;
                infoPanel.Find("TotalCapacity/Arrow").GetComponent<CanvasGroup>().alpha = 0.0f;
            }
            else {
                infoPanel.Find("TotalCapacity/CapacityCurrent").GetComponent<Text>().color = Helpers.HexToColour("4EFF40FF");

                infoPanel.Find("TotalCapacity/CapacityDifference").GetComponent<CanvasGroup>().alpha = 1;

                infoPanel.Find("TotalCapacity/CapacityDifference").GetComponent<Text>().text = String.Format("{0:#,###0}", yourStadiumSizeOld);
                infoPanel.Find("TotalCapacity/Arrow").GetComponent<CanvasGroup>().alpha = 1.0f;
            }

            // New Cap
            infoPanel.Find("PieceCapacity/Title").GetComponent<Text>().text = Translation.GetText("facilities-capacity");
            infoPanel.Find("PieceCapacity/CapacityCurrent").GetComponent<Text>().text = String.Format("{0:#,###0}", StadiumStaticData.GetStadiumPieceCapacity(newLevel, selectedPieceLoc));
            if(previousLevel == newLevel) {
                infoPanel.Find("PieceCapacity/CapacityCurrent").GetComponent<Text>().color = Helpers.HexToColour("FFFFFFFF");

                infoPanel.Find("PieceCapacity/CapacityDifference").GetComponent<CanvasGroup>().alpha = 0.0f;
                infoPanel.Find("PieceCapacity/Arrow").GetComponent<CanvasGroup>().alpha = 0.0f;
            }
            else {
                infoPanel.Find("PieceCapacity/CapacityCurrent").GetComponent<Text>().color = Helpers.HexToColour("4EFF40FF");

                infoPanel.Find("PieceCapacity/CapacityDifference").GetComponent<CanvasGroup>().alpha = 1;

                infoPanel.Find("PieceCapacity/CapacityDifference").GetComponent<Text>().text = String.Format("{0:#,###0}", StadiumStaticData.GetStadiumPieceCapacity(previousLevel, selectedPieceLoc));
                infoPanel.Find("PieceCapacity/Arrow").GetComponent<CanvasGroup>().alpha = 1.0f;
            }

            // Building Time
            infoPanel.Find("BuildTime/Title").GetComponent<Text>().text = Translation.GetText("build-time");
            if(previousLevel == newLevel) {
                infoPanel.Find("BuildTime/BuildDuration").GetComponent<Text>().color = Helpers.HexToColour("FFFFFFFF");

                infoPanel.Find("BuildTime/BuildDuration").GetComponent<Text>().text = "-";
                infoPanel.Find("BuildTime/CompleteDate").GetComponent<CanvasGroup>().alpha = 0;
            }
            else {
                infoPanel.Find("BuildTime/BuildDuration").GetComponent<Text>().color = Helpers.HexToColour("4EFF40FF");

                infoPanel.Find("BuildTime/BuildDuration").GetComponent<Text>().text = buildWeeks + " " + Translation.GetText("weeks");
                infoPanel.Find("BuildTime/CompleteDate").GetComponent<CanvasGroup>().alpha = 1;
                infoPanel.Find("BuildTime/CompleteDate").GetComponent<Text>().text = Helpers.GetCurrentDateString(tempDate);
            }
            
            // update build button
            bottomPanel.Find("BuildButton/BuildText").GetComponent<Text>().text = Translation.GetText("build");
            bottomPanel.Find("BuildButton/BuildCost/CostText").GetComponent<Text>().text = Helpers.GetValueText(standCost, true);
        }

        /// <summary>
        /// Instantiates the Resources prefab named name plus level under the given parent, keeping
        /// the prefab's local transform.
        /// </summary>
        private GameObject LoadFromAssetsOrResources(string resourceName, int newLevel, Transform stadiumPieceTransform) {
            return Instantiate(
                     Resources.Load<GameObject>(resourceName + newLevel), stadiumPieceTransform, false);
        }

        /// <summary>
        /// Returns the lower level of the two stands beside a corner. It returns -1 for a cornerID
        /// of 0 or less and -2 for an even (stand) ID. For example, corner 3 compares stands 2 and
        /// 4, and corner 7 compares stand 6 with stand 0.
        /// </summary>
        public static int GetLowestAdjacentStandLevel(int cornerID) {
            if(cornerID > 0) {
                if(cornerID % 2 != 0) {
                    int cachedLowest = Stadium.yourStadium[cornerID - 1].pieceLevel;

                    // if corner is not last, otherwise wrap to the first stand
                    if(cornerID < (Stadium.yourStadium.Length - 1)) {
                        if(Stadium.yourStadium[cornerID + 1].pieceLevel < cachedLowest) {
                            cachedLowest = Stadium.yourStadium[cornerID + 1].pieceLevel;
                        }
                    }
                    else {
                        // The last corner wraps around to index 0, which closes the ring of
                        // pieces.
                        if(Stadium.yourStadium[0].pieceLevel < cachedLowest) {
                            cachedLowest = Stadium.yourStadium[0].pieceLevel;
                        }
                    }
                    return cachedLowest;
                }
                return -2;
            }
            return -1;
        }

        /// <summary>
        /// Charges standCost only when the transfer budget covers it. The cost is taken from the
        /// transfer budget and the balance and is added to this sheet's other outgoings. Otherwise
        /// the picker closes and a prompt offers the cash shop.
        /// </summary>
        public void ConfirmUpgrade() {
            // if we have cash build it
            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];
            if(managedClub.TransferBudget >= standCost) {
                managedClub.TransferBudget -= standCost;
                managedClub.Balance -= standCost;
                managedClub.BalanceSheet[managedClub.CurrentBalanceSheet].OtherOutgoings += standCost;

                ManagedClub.RecalculateBudgets(Game.instance.ManagedClub[Game.instance.g_currUser]);

                // The piece is upgraded before the stadium is regenerated, so the redraw picks up
                // the new level and its construction state.
                Stadium.UpgradePiece(selectedPieceLoc, selectionLevel);

                // redraw with correct geometry
                currentStadiumModel.GetComponentInChildren<StadiumGenerator>(true).GenerateStadium(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID, false, true);

                HideStadiumPartPickerModal();

                // The completion date uses the same build-days lookup as the preview's completion
                // date.
                Game.instance.g_StadiumPieceConstructionFinish = Game.instance.CurrentDate.AddDays(StadiumStaticData.GetStadiumPieceBuildDays(selectionLevel, selectedPieceLoc));

                Game.instance.g_StadiumUpgradeInProgress = true;

                print("Due to finish this upgrade at: " + Game.instance.g_StadiumPieceConstructionFinish);

                transform.parent.GetComponent<StadiumBuilder>().SetupEditBoxes();
                transform.parent.GetComponent<StadiumBuilder>().ToggleConstructionPanel(true);

                // Records the seat gain computed by the last ViewUpgradeLevel call.
                Game.instance.g_BuildingSeats = capacityDifference;

                UI.GetInstance().UpdateTopBar();
                UI.GetInstance().updateBottomBar();

                string event_name = "stadiumupgrade-";

                // The event suffix is chosen by location: 0 and 4 give "stand", 2 and 6 give
                // "goal", and odd locations give "corner".
                if(selectedPieceLoc % 4 == 0) {
                    event_name = event_name + "stand";
                }
                else if(selectedPieceLoc % 2 == 0) {
                    event_name = event_name + "goal";
                }
                else {
                    event_name = event_name + "corner";
                }

                Game.TrackEvent(event_name);

                Game.TrackEvent("stadiumupgrade-" + "Level" + selectionLevel);

                // The PlayerPrefs key makes the RunStadiumBuilding event fire only the first time
                // an upgrade is confirmed on this device, while StadiumBuilding below fires on
                // every upgrade.
                if(!PlayerPrefs.HasKey("prefanalyticsrunstadiumbuilding")) {
                    AppsFlyerPluginWrapper.TrackEvent("RunStadiumBuilding", "true");
                    Analytics.CustomEvent("RunStadiumBuilding");
                    FacebookManager.CustomEvent("RunStadiumBuilding");
                    PlayerPrefs.SetInt("prefanalyticsrunstadiumbuilding", 1);
                }

                AppsFlyerPluginWrapper.TrackEvent("StadiumBuilding", "true");
                Analytics.CustomEvent("StadiumBuilding");
                FacebookManager.CustomEvent("StadiumBuilding");

                Game.SaveNextContinue = true;
            }
            else {
                // Closing the picker first keeps it from staying open behind the confirm modal.
                // Choosing the shop switches to its cash tab and closes all modals.
                HideStadiumPartPickerModal();

                ModalController.Instance().ShowConfirmModal(Translation.GetText("not-enough-cash"), Translation.GetText("youre-out-of-cash-message"), 
                    ()=> {
                        UI.GetInstance().ChangeScreen((int)ScreenNames.SHOPSCREEN, ShopScreen.ScreenTypes.Cash);
                        ModalController.Instance().CloseAllModals();
                    },
                Translation.GetText("go-to-shop"));
            }
        }
    }
}
