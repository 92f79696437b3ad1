/*
 * Drives the football tactics screen as a Unity component. It lays out the starting eleven on a
 * pitch grid, the bench, the rest of the first-team squad, six role pickers (the captain and the
 * set-piece takers) and the team-instruction sliders and cyclers, and it turns mouse drags between
 * player cards into lineup swaps or role assignments. Outside a match, lineup is the same array as
 * the managed club's current tactics lineup, so lineup writes go straight into the saved tactics.
 * In a match it is a copy, and swaps are held as pending substitutions against currentLineup until
 * ConfirmChanges accepts them or ResetPlayerGameObjects discards them. Update polls the mouse each
 * frame, DrawTacticsScreen rebuilds every panel, and the draw methods reuse one pooled
 * TacticsPlayer card per player ID, with lineup slots 0 to 10 on the pitch and 11 upward on the
 * bench.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class TacticsScreen : MonoBehaviour
    {
        public enum RatingView { Overall, Individual, };
        /// <summary>
        /// Picks the slice that ToggleRating walks: LineUp reads lineup slots 0 to 10, Subs reads
        /// slots 11 to 17, and Squad reads up to seven entries of playersNotInLineup.
        /// </summary>
        public enum SquadView { LineUp, Subs, Squad };

        static UI ui;

        /// <summary>
        /// When true, ToggleRating shows the single overall rating badge on each card; when false,
        /// it shows the attack and defence badges instead.
        /// </summary>
        bool overallStats = true;

        /// <summary>
        /// Set to ask for a full rebuild. The next Update calls DrawTacticsScreen, which also
        /// re-runs InitTacticsScreen and clears this flag as its last step. ChangePlayerInLineup
        /// raises it so that the squad list is recomputed.
        /// </summary>
        public bool redraw;
        /// <summary>
        /// True until a DrawTacticsScreen pass finishes. Outside a match it makes that pass run
        /// InitTacticsScreen and makes PopulateSquadList recompute the squad.
        /// ResetPlayerGameObjects sets it again before redrawing.
        /// </summary>
        public bool firstDraw = true;

        /// <summary>
        /// Tints for a player-instruction direction toggle, applied by SetInstructions:
        /// noInstrColour when the toggle is off and instrColour when it is on.
        /// </summary>
        Color noInstrColour = new Color(255, 255, 255, 0.25f);
        Color instrColour = Color.yellow;

        /// <summary>
        /// Pitch grid size that CalculateFormationBoxPositions uses to cut the formation rect into
        /// cells. The seven columns match the 0 to 6 range that SwitchPosXFormationData maps to
        /// offsets -3 to 3.
        /// </summary>
        static byte numCols = 7;
        static byte numRows = 9;

        /// <summary>
        /// Highest formation ID that DrawFormation accepts; a larger ID wraps back to 0.
        /// </summary>
        static byte formationCount = 27;

        /// <summary>
        /// Name-label colour of each pitch card. DrawFormation generates slots 0 to 10 in order, so
        /// entry i belongs to slot i, and ResetBestPosition paints these colours back after drag
        /// highlighting.
        /// </summary>
        List<Color> currentPositionColours = new List<Color>();

        Vector3 mousePos = new Vector3();
        /// <summary>
        /// currentMousePos is scratch space for the drag position. originalObjectPos holds the
        /// dragged card's anchored position at the press, so the card can be put back on release.
        /// </summary>
        Vector3 currentMousePos = new Vector3();
        Vector3 originalObjectPos = new Vector3();

        /// <summary>
        /// True only while AutoPickTeam runs, so the nested redraw makes PopulateSquadList
        /// recompute playersNotInLineup from the new lineup.
        /// </summary>
        bool autoPick;
        /// <summary>
        /// Player IDs by lineup slot: 0 to 10 on the pitch and 11 upward on the bench. Outside a
        /// match, InitTacticsScreen points this at the club tactics array itself, so writes change
        /// the saved tactics; in a match it is a separate copy.
        /// </summary>
        int[] lineup;
        /// <summary>
        /// Cleared while the player-instruction toggles are shown, so Update ignores presses on
        /// cards.
        /// </summary>
        bool canDrag = true;
        bool plyInstShown;
        int teamRating = 100;

        public Sprite veryLowMorale;
        public Sprite lowMorale;
        public Sprite averageMorale;
        public Sprite goodMorale;
        public Sprite veryGoodMorale;

        /// <summary>
        /// Slot table of the formation last used for a lineup card. GeneratePlayer sets it, and
        /// showBestPositions reads each slot's grid column and row from it.
        /// </summary>
        FormationPosData[] currentPositions;

        /// <summary>
        /// Per-slot values that each DrawFormation call refills. playerRatings receives 100 minus
        /// the out-of-position distance from GetOutOfPosition.
        /// </summary>
        List<byte> playerRatings = new List<byte>();
        List<byte> playersMorale = new List<byte>();
        List<byte> playersFitness = new List<byte>();

        GameObject overlayCanvas;

        /// <summary>
        /// True from a press on a draggable card until the button is released or
        /// ForceReleaseDraggingPlayer runs; isDraggingPlayer exposes it.
        /// </summary>
        bool draggingObject;
        /// <summary>
        /// Screen position of the press. The card only leaves its slot and follows the cursor once
        /// the pointer is more than 5 pixels from here.
        /// </summary>
        Vector2 originalPressLocation = new Vector2();
        RaycastHit2D[] hits2D;
        /// <summary>
        /// Pool of cards made by FindOrCreateTacticsPlayer, one per player ID. Draw methods take
        /// cards from here and remove and destroy the ones whose player they no longer show.
        /// </summary>
        List<TacticsPlayer> tacticsPlayers = new List<TacticsPlayer>();

        /// <summary>
        /// Card pressed in the current gesture. ROLES cards are never kept here, and the field is
        /// cleared on every frame the button is up while input is being handled.
        /// </summary>
        TacticsPlayer playerToDrag;
        TacticsPlayer playerToReset;
        Vector3 firstPressCoords;

        /// <summary>
        /// pressTime grows by Time.deltaTime on each frame a drag is active. A release with
        /// pressTime above 0 and no more than 0.2 s counts as a tap and opens the profile card.
        /// </summary>
        float currentTime;
        float pressTime;

        /***********Match Stuff ***********/
        public cTactics tacticsMatch;
        /// <summary>
        /// Instruction snapshot that the match's edits are compared with. While tacticsMatch.inst
        /// differs from it, Update marks the match tactics as pending.
        /// </summary>
        public cInstructions originalInst = new cInstructions();

        /// <summary>
        /// Match-only lists of player IDs that GeneratePlayer turns into injured, yellow,
        /// second-yellow and red-card badges. sentOffPlayers also limits swaps and role choices.
        /// </summary>
        public List<int> injuredPlayers = new List<int>();
        public List<int> yellowCardPlayers = new List<int>();
        public List<int> twoYellowCardPlayers = new List<int>();
        public List<int> sentOffPlayers = new List<int>();

        /// <summary>
        /// In a match, the IDs that were on the bench when InitTacticsScreen ran (lineup slots 11
        /// to 18). A player from this list who leaves the pitch is not counted as a pending
        /// substitution, and ConfirmChanges drops anyone from it who is now in the eleven.
        /// </summary>
        public List<int> subLineup = new List<int>();
        /// <summary>
        /// Last confirmed match lineup. Update compares lineup with it to decide whether there are
        /// unconfirmed changes, and ResetPlayerGameObjects copies it back into lineup.
        /// </summary>
        public int[] currentLineup = new int[18];
        /// <summary>
        /// subsPending holds the IDs of players taken off in unconfirmed match changes.
        /// ConfirmChanges moves them into subbedOff and counts them toward numSubsUsed.
        /// </summary>
        public List<int> subsPending = new List<int>();
        public List<int> subbedOff = new List<int>();

        /// <summary>
        /// In a match, maps each lineup slot to a row of matchPlayerStats: GeneratePlayer reads
        /// matchPlayerStats[newLineupForStats[slot] + 1]. SwapPositions exchanges entries so that
        /// stats follow the player rather than the slot. The length is 24 for international games
        /// and 19 otherwise, and InitTacticsScreen's copy from tacticsMatch.lineUp requires that
        /// array to be no longer.
        /// </summary>
        int[] newLineupForStats = new int[Game.isInternational ? 24 : 19];
        /// <summary>
        /// Copy of newLineupForStats taken on the first swap of a session, so
        /// ResetPlayerGameObjects can undo every swap at once.
        /// </summary>
        int[] newLineupForStatsTemp = new int[Game.isInternational ? 24 : 19];

        /// <summary>
        /// Match statistics rows, indexed through newLineupForStats. GeneratePlayer reads fitness
        /// and perf from them, and a perf of -1 is shown as a dash on pitch cards.
        /// </summary>
        public cPlayerStats[] matchPlayerStats;

        /// <summary>
        /// While true, SwapPositions still exchanges lineup IDs but leaves the stats mapping and
        /// tacticsMatch.lineUp untouched.
        /// </summary>
        public bool usedAllSubs;
        /// <summary>
        /// Signals from the Cancel and Confirm buttons, cleared by ResetPlayerGameObjects and
        /// ConfirmChanges. While cancelChanges is set, GeneratePlayer does not grey pending
        /// substitutes.
        /// </summary>
        public bool cancelChanges;
        public bool confirmChanges;
        /// <summary>
        /// Confirmed substitutions. Once this plus the pending count reaches 3, Update refuses new
        /// swaps that touch the bench.
        /// </summary>
        int numSubsUsed;

        /// <summary>
        /// Set by the first match swap, so newLineupForStatsTemp is captured only once.
        /// </summary>
        public bool hasSwapped;

        /// <summary>
        /// Outside a match, the club's first-team players who are not in lineup, sorted by rating
        /// in descending order. PopulateSquadList recomputes it, and SwapPlayers edits it in place
        /// when a squad player is exchanged.
        /// </summary>
        List<int> playersNotInLineup;
        /// <summary>
        /// In a match, the pitch players who can still hold set-piece roles, built by
        /// DrawPlayerInstructions.
        /// </summary>
        List<int> playersAvailble = new List<int>();

        /// <summary>
        /// The UI camera in a match and the main camera otherwise; every screen-to-world conversion
        /// for raycasts and dragging goes through it.
        /// </summary>
        Camera camToUse;

        /************Instructions***********/
        TacticsPlayer captainTacticsPlayer;
        /// <summary>
        /// The six role cards, each created once by DrawPlayerInstructions under its role panel.
        /// They are ROLES cards, so they cannot be dragged, but they act as drop targets that
        /// assign the role.
        /// </summary>
        TacticsPlayer penTakerTacticsPlayer;
        TacticsPlayer fkTakerLeftTacticsPlayer;
        TacticsPlayer fkTakerRightTacticsPlayer;
        TacticsPlayer cornerTakerLeftTacticsPlayer;
        TacticsPlayer cornerTakerRightTacticsPlayer;

        /// <summary>
        /// Lineup slot of each role holder. These are bytes, so a decrement below 0 gives 255,
        /// which ChangePlayerInstruction treats as a wrap to slot 10.
        /// </summary>
        byte capIndex;
        byte penaltyIndex;
        byte freeKickLeftIndex;
        byte freeKickRightIndex;
        byte cornerTakerLeftIndex;
        byte cornerTakerRightIndex;

        /// <summary>
        /// Working copies of the team instructions. DrawTeamInstructions loads them, and its slider
        /// and cycler callbacks change them and write the new value back to the tactics.
        /// currWidthStyle also sets the horizontal spread in CalculateFormationBoxPositions.
        /// </summary>
        byte currCreativity;
        byte currTacklingStyle;
        byte currPassingStyle;
        byte currTempoStyle;
        byte currWidthStyle;
        byte currMentalityStyle;
        byte currAttStyle;
        byte currPressingStyle;
        byte currForwards;
        byte currMidfielders;
        byte currWingers;
        byte currBackLine;

        GameObject tacticsBG;
        /// <summary>
        /// Chooses match mode. It has to be set before InitTacticsScreen runs, because that call
        /// decides whether lineup is copied or shared.
        /// </summary>
        public bool isMatch;
        /// <summary>
        /// The formation ID last applied by DrawFormation, used to look up slot tables in
        /// FormationData.g_formations.
        /// </summary>
        byte currentFormationID;

        /// <summary>
        /// Match-only message popup for rejected swaps; Update looks it up again if it is still
        /// null.
        /// </summary>
        Toast toast;

        /// <summary>
        /// Returns the lineup array itself, so a caller's writes change the screen's lineup and,
        /// outside a match, the club tactics.
        /// </summary>
        public int[] Lineup
        {
            get { return lineup; }
        }

        public bool isDraggingPlayer
        {
            get { return draggingObject; }
        }

        /// <summary>
        /// Binds the screen to its lineup. In a match, the club's current lineup is copied into two
        /// separate arrays: lineup for editing and currentLineup as the confirmed state. The bench
        /// IDs are then saved as subLineup, and the stats mapping is seeded from
        /// tacticsMatch.lineUp. Outside a match, lineup simply shares the club array. The input
        /// camera is chosen last for both modes.
        /// </summary>
        public void InitTacticsScreen()
        {
            if (isMatch)
            {
                transform.Find("MatchBackground").gameObject.SetActive(true);
                lineup = new int[Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.lineUp.Length];
                currentLineup = new int[lineup.Length];
                Array.Copy(Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.lineUp, lineup, Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.lineUp.Length);
                Array.Copy(lineup, currentLineup, lineup.Length);
                // Bench slots from 11 onward, at most 8 IDs; a shorter lineup gives fewer.
                subLineup = lineup.Skip(11).Take(8).ToList();
                Array.Copy(tacticsMatch.lineUp, newLineupForStats, tacticsMatch.lineUp.Length);

                toast = GameObject.Find("Toast").GetComponent<Toast>();
            }
            else
                lineup = Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.lineUp;

            camToUse = isMatch ? MatchCameraController.instance.UICamera : Camera.main;
        }

        /// <summary>
        /// Every instruction and role read or write goes through here. In a match, edits land on
        /// tacticsMatch and leave the club's saved tactics alone; outside a match, they change the
        /// club tactics directly.
        /// </summary>
        public cTactics GetTacticsReference()
        {
            if (isMatch)
                return tacticsMatch;
            else
                return Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics;

        }

        /// <summary>
        /// Puts the right-panel tab strip back on its default tab when the component wakes.
        /// </summary>
        void Awake()
        {
            transform.Find("RightPanel/TacticsButtons").GetComponent<TabsBlue>().SetToDefaultTab();
        }

        /// <summary>
        /// Handles input and match state each frame. A press on a non-role card starts a drag, and
        /// moving more than 5 pixels while holding lifts the card, makes it follow the cursor and
        /// recolours the pitch names by fit. Letting go either opens the profile card for a short
        /// tap or drops the card on whatever is under the cursor. In a match, the Confirm and
        /// Cancel buttons are refreshed afterwards.
        /// </summary>
        void Update()
        {
            GameObject squadPanel = null;
            GameObject subBench = null;
            GameObject formation = null;

            squadPanel = transform.Find("RightPanel/SquadContainer").gameObject;
            subBench = squadPanel.transform.Find("SubBench").gameObject;
            formation = transform.Find("TacticPitch/Formation").gameObject;

            // A pending redraw request is handled before any input is read, so the drag code works
            // on freshly drawn cards.
            if (redraw)
                DrawTacticsScreen();

            GameObject pitch = transform.Find("TacticPitch").gameObject;
            GameObject formationGO = pitch.transform.Find("Formation").gameObject;

            // Fewer than 11 pitch cards means the formation has not been drawn yet, so it is drawn
            // from the tactics' formation ID.
            if (formationGO.transform.childCount < 11)
                DrawFormation(GetTacticsReference().inst.formationid);

            bool modalIsActive = false;
            bool isHovering = false;

            // An open modal or the secondary hover bar stops all drag handling for this frame.
            modalIsActive = ModalController.Instance().modalPanelActive || UI.GetInstance().isSecondBarHoverShowing;

            if (!modalIsActive && canDrag)
            {
                if (Input.GetMouseButton(0))
                {
                    // Only the first frame of a press looks for a card; later frames of the same
                    // hold continue the drag below.
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A RaycastAll with a zero direction acts as a point query: it returns the
                        // 2D colliders under the cursor's world position.
                        hits2D = Physics2D.RaycastAll((Vector2)camToUse.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                        // Only the first hit is checked, and the card component sits on the parent
                        // of the collider that was hit.
                        if (hits2D.Length != 0 && hits2D[0].transform.parent.GetComponent<TacticsPlayer>() != null)
                        {
                            playerToDrag = hits2D[0].transform.parent.GetComponent<TacticsPlayer>();

                            // Role cards are drop targets only and cannot be picked up.
                            if (playerToDrag.usedFor == TacticsUsage.ROLES)
                                playerToDrag = null;
                            else
                            {
                                originalObjectPos = playerToDrag.dragDropElement.GetComponent<RectTransform>().anchoredPosition;
                                originalPressLocation = Input.mousePosition;

                                draggingObject = true;
                            }
                        }
                    }


                }
                else
                {
                    // This branch runs on every frame the button is up, not only on release. With
                    // no card pressed, it only resets the press state.
                    draggingObject = false;

                    // Tap check. Example: a press held for nine frames at 60 fps gives a pressTime
                    // of 0.15, so the profile card opens; a 0.3 s hold does not. The drop code
                    // below still runs, but a release over the same card is skipped there.
                    if (pressTime > 0 && pressTime <= .2f)
                    {
                        if (isMatch)
                            GameObject.Find("AudioController").GetComponent<AudioController>().PlayButtonOnclick();

                        if (!ModalController.Instance().settingsPanelActive)
                        {
                            // Pitch cards pass their formation slot position and their slot; bench
                            // and squad cards pass a zero position and slot -1.
                            if (playerToDrag.usedFor == TacticsUsage.LINEUP)
                            {
                                FormationPosData posD = FormationData.g_formations[currentFormationID][playerToDrag.lineupIndex];
                                ModalController.Instance().ShowPlayerProfileModalCard(playerToDrag, posD.pos, this, playerToDrag.lineupIndex);
                            }
                            else
                                ModalController.Instance().ShowPlayerProfileModalCard(playerToDrag, new int[] { 0, 0 }, this, -1);
                        }
                        pressTime = 0;
                    }

                    if (playerToDrag != null)
                    {
                        // The card is first put back in its own slot. If the drop causes a swap,
                        // the redraw that follows places the cards.
                        ResetBestPosition();
                        playerToDrag.dragDropElement.transform.SetParent(playerToDrag.transform);
                        playerToDrag.dragDropElement.transform.SetSiblingIndex(1);
                        playerToDrag.dragDropElement.GetComponent<RectTransform>().anchoredPosition = originalObjectPos;
                        playerToDrag.dragDropElement.GetComponent<RectTransform>().sizeDelta = playerToDrag.GetComponent<RectTransform>().sizeDelta;

                        // Hits are taken at the release point, so the target is whatever is under
                        // the cursor now, not where the drag began.
                        RaycastHit2D[] hits2DOnRelease = Physics2D.RaycastAll((Vector2)camToUse.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                        if (hits2DOnRelease.Length != 0)
                        {
                            for (int i = 0; i < hits2DOnRelease.Length; i++)
                            {
                                // Only shirt elements that carry a DragDropElement count as
                                // targets, and the dragged card's own shirt is skipped.
                                if (hits2DOnRelease[i].transform.GetComponent<DragDropElement>())
                                {
                                    if (playerToDrag == hits2DOnRelease[i].transform.parent.GetComponent<TacticsPlayer>())
                                        continue;

                                    TacticsPlayer tacticsPlayer = hits2DOnRelease[i].transform.parent.GetComponent<TacticsPlayer>();

                                    // Dropping on a role card assigns that role. Only pitch cards
                                    // can take roles: for bench or squad cards the switch value
                                    // becomes NONE and nothing changes.
                                    if (tacticsPlayer.usedFor == TacticsUsage.ROLES)
                                    {
                                        switch (playerToDrag.usedFor == TacticsUsage.LINEUP ? tacticsPlayer.roleVal : TacticsInstructionRole.NONE)
                                        {
                                            case TacticsInstructionRole.CAPTAIN:
                                                {
                                                    // The captain may be any pitch slot including 0. The
                                                    // other five roles below refuse slot 0, which
                                                    // matches the minimum index of 1 they pass to
                                                    // GenerateRolePlayer.
                                                    capIndex = (byte)playerToDrag.lineupIndex;
                                                    GetTacticsReference().inst.captainid = lineup[capIndex];
                                                    GetTacticsReference().inst.captain = capIndex;
                                                    // GenerateRolePlayer wraps the index into range and
                                                    // refreshes the role card's name and rating.
                                                    GenerateRolePlayer(captainTacticsPlayer, ref capIndex, 0);
                                                    break;
                                                }
                                            case TacticsInstructionRole.PEN_TAKER:
                                                {
                                                    if (playerToDrag.lineupIndex != 0)
                                                    {
                                                        penaltyIndex = (byte)playerToDrag.lineupIndex;
                                                        GetTacticsReference().inst.penaltytakerid = lineup[penaltyIndex];
                                                        GetTacticsReference().inst.penaltytaker = penaltyIndex;
                                                        GenerateRolePlayer(penTakerTacticsPlayer, ref penaltyIndex, 1);
                                                    }
                                                    break;
                                                }
                                            case TacticsInstructionRole.FK_LEFT:
                                                {
                                                    if (playerToDrag.lineupIndex != 0)
                                                    {
                                                        freeKickLeftIndex = (byte)playerToDrag.lineupIndex;
                                                        GetTacticsReference().inst.deadballtakerleftid = lineup[freeKickLeftIndex];
                                                        GetTacticsReference().inst.deadballtakerleft = freeKickLeftIndex;
                                                        GenerateRolePlayer(fkTakerLeftTacticsPlayer, ref freeKickLeftIndex, 1);
                                                    }
                                                    break;
                                                }
                                            case TacticsInstructionRole.FK_RIGHT:
                                                {
                                                    if (playerToDrag.lineupIndex != 0)
                                                    {
                                                        freeKickRightIndex = (byte)playerToDrag.lineupIndex;
                                                        GetTacticsReference().inst.deadballtakerrightid = lineup[freeKickRightIndex];
                                                        GetTacticsReference().inst.deadballtakerright = freeKickRightIndex;
                                                        GenerateRolePlayer(fkTakerRightTacticsPlayer, ref freeKickRightIndex, 1);
                                                    }
                                                    break;
                                                }
                                            case TacticsInstructionRole.CORNER_LEFT:
                                                {
                                                    if (playerToDrag.lineupIndex != 0)
                                                    {
                                                        cornerTakerLeftIndex = (byte)playerToDrag.lineupIndex;
                                                        GetTacticsReference().inst.cornertakerleftid = lineup[cornerTakerLeftIndex];
                                                        GetTacticsReference().inst.cornertakerleft = cornerTakerLeftIndex;
                                                        GenerateRolePlayer(cornerTakerLeftTacticsPlayer, ref cornerTakerLeftIndex, 1);
                                                    }
                                                    break;
                                                }
                                            case TacticsInstructionRole.CORNER_RIGHT:
                                                {
                                                    if (playerToDrag.lineupIndex != 0)
                                                    {
                                                        cornerTakerRightIndex = (byte)playerToDrag.lineupIndex;
                                                        GetTacticsReference().inst.cornertakerrightid = lineup[cornerTakerRightIndex];
                                                        GetTacticsReference().inst.cornertakerright = cornerTakerRightIndex;
                                                        GenerateRolePlayer(cornerTakerRightTacticsPlayer, ref cornerTakerRightIndex, 1);
                                                    }
                                                    break;
                                                }
                                            case TacticsInstructionRole.NONE:
                                                break;
                                            default:
                                                break;
                                        }
                                        // Redrawn so that the captain armband moves to its new
                                        // holder.
                                        DrawFormation(currentFormationID);
                                    }
                                    else if (isMatch)
                                    {
                                        // Match swaps are checked in order: the same position
                                        // class, no player already subbed off, the
                                        // three-substitution limit, and no sent-off player
                                        // exchanged with the bench. The last three checks show a
                                        // toast when they refuse, and every refusal moves on to
                                        // the next hit without swapping.
                                        if (toast == null)
                                            toast = GameObject.Find("Toast").GetComponent<Toast>();

                                        if (PositionsCanSwapMatch(playerToDrag.playerID, tacticsPlayer.playerID))
                                        {
                                            if (subbedOff.Contains(tacticsPlayer.playerID) || subbedOff.Contains(playerToDrag.playerID))
                                            {
                                                toast.ShowToast(Translation.GetText("swaperr-subbed-off-player-on-pitch"));
                                                continue;
                                            }
                                            // Example: 2 confirmed and 1 pending substitution make
                                            // 3, so a new swap touching a bench slot is refused.
                                            // The exception is when one of the two players is
                                            // already a pending substitute, which lets a pending
                                            // change be undone or redirected.
                                            if ((numSubsUsed + subsPending.Count) >= 3)
                                            {
                                                if (tacticsPlayer.lineupIndex > 10 || playerToDrag.lineupIndex > 10)
                                                {
                                                    if (!subsPending.Contains(playerToDrag.playerID) && !subsPending.Contains(tacticsPlayer.playerID))
                                                    {
                                                        toast.ShowToast(Translation.GetText("swaperr-used-subs"));
                                                        continue;
                                                    }
                                                }
                                            }
                                            // A sent-off player may still move between pitch slots
                                            // but is never exchanged with a bench slot.
                                            if (sentOffPlayers.Contains(tacticsPlayer.playerID) || sentOffPlayers.Contains(playerToDrag.playerID))
                                            {
                                                if (tacticsPlayer.lineupIndex > 10 || playerToDrag.lineupIndex > 10)
                                                {
                                                    toast.ShowToast(Translation.GetText("swaperr-sent-off-player-off-pitch"));
                                                    continue;
                                                }
                                            }

                                            SwapPlayers(playerToDrag, tacticsPlayer);
                                        }
                                        continue;
                                    }
                                    else if (PositionsCanSwap(playerToDrag.playerID, tacticsPlayer.playerID, playerToDrag.lineupIndex, tacticsPlayer.lineupIndex))
                                    {
                                        // Outside a match, the more permissive goalkeeper rule in
                                        // PositionsCanSwap applies.
                                        SwapPlayers(playerToDrag, tacticsPlayer);
                                    }
                                }
                            }
                        }
                    }
                    // Press state is cleared on every frame the button is up, so the next press
                    // starts fresh.
                    pressTime = 0;
                    playerToDrag = null;
                }

                if (draggingObject)
                {
                    // pressTime only counts while a drag is live, which is what the tap check
                    // above measures.
                    pressTime += Time.deltaTime;

                    if (!isHovering && Vector2.Distance(originalPressLocation, (Vector2)Input.mousePosition) > 5)
                    {
                        // The card is reparented to the screen root so it draws over the panels
                        // while it follows the cursor. showBestPositions then recolours the pitch
                        // names for the dragged player on each frame.
                        playerToDrag.dragDropElement.transform.SetParent(transform, false);
                        SetDraggingPlayerPosition();
                        showBestPositions(playerToDrag.playerID);
                    }
                }
            }

            if (isMatch)
            {
                // Instructions count as pending whenever they differ from the snapshot in
                // originalInst.
                tacticsMatch.pending = !originalInst.equal(tacticsMatch.inst);
                bool isSequencethEqual = lineup.SequenceEqual(currentLineup);

                // Any pending substitution, instruction change or lineup difference turns the
                // button into Confirm and enables a red Cancel. Otherwise the button reads
                // Continue, and Cancel is greyed and disabled.
                if (subsPending.Count > 0 || tacticsMatch.pending || !isSequencethEqual)
                {
                    GameObject.Find("ConfirmBtn/Text").GetComponent<Text>().text = Translation.GetText("confirm");
                    GameObject.Find("CancelBtn").GetComponent<Image>().color = Color.red;
                    GameObject.Find("CancelBtn").GetComponent<Button>().enabled = true;
                }
                else
                {
                    GameObject.Find("ConfirmBtn/Text").GetComponent<Text>().text = Translation.GetText("continue");
                    GameObject.Find("CancelBtn").GetComponent<Image>().color = Color.grey;
                    GameObject.Find("CancelBtn").GetComponent<Button>().enabled = false;
                }
            }
        }

        /// <summary>
        /// Moves the lifted card to the cursor. Setting z to the active canvas's plane distance
        /// makes ScreenToWorldPoint return a point on that canvas plane rather than at the camera.
        /// The canvas is the match overlay in a match, the parent canvas on ultra-thin screens and
        /// the game canvas otherwise.
        /// </summary>
        void SetDraggingPlayerPosition()
        {
            currentMousePos = Input.mousePosition;

            if (isMatch)
                currentMousePos.z = GameObject.Find("OverlayCanvasMatch").GetComponent<Canvas>().planeDistance;
            else if (UI.GetInstance().isUltraThinScreen)
                currentMousePos.z = UI.GetInstance().gameCanvas.transform.parent.GetComponent<Canvas>().planeDistance;
            else
                currentMousePos.z = UI.GetInstance().gameCanvas.GetComponent<Canvas>().planeDistance;


            currentMousePos = camToUse.ScreenToWorldPoint(currentMousePos);

            playerToDrag.dragDropElement.transform.position = currentMousePos;
        }

        /// <summary>
        /// Puts the lifted card back into its slot the same way a release does, but without looking
        /// for a drop target. playerToDrag must be set when this is called.
        /// </summary>
        public void ForceReleaseDraggingPlayer()
        {
            draggingObject = false;

            ResetBestPosition();
            playerToDrag.dragDropElement.transform.SetParent(playerToDrag.transform);
            playerToDrag.dragDropElement.transform.SetSiblingIndex(1);
            playerToDrag.dragDropElement.GetComponent<RectTransform>().anchoredPosition = originalObjectPos;
            playerToDrag.dragDropElement.GetComponent<RectTransform>().sizeDelta = playerToDrag.GetComponent<RectTransform>().sizeDelta;
        }

        /// <summary>
        /// Cancel path for match edits. If the lineup differs from the confirmed one, it is
        /// replaced by a clone of currentLineup so the two arrays do not become one, and the stats
        /// mapping is restored from the snapshot. cancelChanges is cleared only after the redraw,
        /// so GeneratePlayer does not grey the abandoned substitutes, and subsPending is cleared
        /// last.
        /// </summary>
        public void ResetPlayerGameObjects()
        {
            bool isSequenceEqual = lineup.SequenceEqual(currentLineup);

            if (!isSequenceEqual)
            {
                lineup = (int[])currentLineup.Clone();
                Array.Copy(newLineupForStatsTemp, newLineupForStats, newLineupForStats.Length);
            }
            firstDraw = true;
            DrawTacticsScreen();
            cancelChanges = false;
            subsPending.Clear();
        }

        /// <summary>
        /// Accept path for match edits: the edited lineup becomes the confirmed one and pending
        /// substitutes become permanent. Example: 1 substitution already used plus 2 pending gives
        /// a numSubsUsed of 3, after which Update refuses further bench swaps. Bench players who
        /// are now in the first eleven leave subLineup.
        /// </summary>
        public void ConfirmChanges()
        {
            currentLineup = (int[])lineup.Clone();
            confirmChanges = false;
            numSubsUsed += subsPending.Count;
            subbedOff.AddRange(subsPending);
            subLineup.RemoveAll(i => lineup.ToList().GetRange(0, 11).Contains(i));
            subsPending.Clear();

        }

        /// <summary>
        /// Counts the goalkeeper-capable players in bench slots 11 upward.
        /// </summary>
        int GoalKeepersInSubs()
        {
            int count = 0;
            for (int i = 0; i < lineup.Length; i++)
            {
                if (i > 10)
                {
                    if (PlayerData.IsGoalKeeper(lineup[i]))
                        count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Swap rule outside a match. Two goalkeepers or two outfield players may swap, and so may
        /// two cards that are both off the pitch (slot above 10, or -1). A keeper and an outfielder
        /// may swap across pitch and bench only when the bench holds no keeper or more than one.
        /// Example: with one keeper on the bench, dragging an outfielder onto the starting keeper
        /// returns false.
        /// </summary>
        bool PositionsCanSwap(int playerID1, int playerID2, int lineupIx1, int lineupIx2)
        {
            bool sameIsGK = (Player.GetPosition(playerID1) & Constants.CONST_POSITION_MASK_GK) != 0 && (Player.GetPosition(playerID2) & Constants.CONST_POSITION_MASK_GK) != 0;
            bool sameIsOutfield = (Player.GetPosition(playerID1) & Constants.CONST_POSITION_MASK_GK) == 0 && (Player.GetPosition(playerID2) & Constants.CONST_POSITION_MASK_GK) == 0;
            bool isSubs = (lineupIx1 > 10 || lineupIx1 == -1) && (lineupIx2 > 10 || lineupIx2 == -1);
            bool goalKeeperInSubs = false;
            if (!isSubs)
            {
                int count = GoalKeepersInSubs();
                if (count == 0 || count > 1)
                    goalKeeperInSubs = true;
            }

            return sameIsGK || sameIsOutfield || isSubs || goalKeeperInSubs;
        }

        /// <summary>
        /// Swap rule in a match: only a goalkeeper for a goalkeeper or an outfielder for an
        /// outfielder, tested on the goalkeeper bit of each player's position mask.
        /// </summary>
        bool PositionsCanSwapMatch(int playerID1, int playerID2)
        {
            bool sameIsGK = (Player.GetPosition(playerID1) & Constants.CONST_POSITION_MASK_GK) != 0 && (Player.GetPosition(playerID2) & Constants.CONST_POSITION_MASK_GK) != 0;
            bool sameIsOutfield = (Player.GetPosition(playerID1) & Constants.CONST_POSITION_MASK_GK) == 0 && (Player.GetPosition(playerID2) & Constants.CONST_POSITION_MASK_GK) == 0;

            return sameIsGK || sameIsOutfield;
        }

        /// <summary>
        /// Applies an accepted drop. In a match, a swap across pitch and bench updates subsPending
        /// and rewrites role holders through PlayerInstructionSwap, while a swap within one area
        /// moves role slot indices along with the players. Outside a match, the action depends on
        /// the two cards' usages. Sibling indices are read first because SwapPositions redraws, and
        /// they are exchanged at the end except for two bench cards or two squad cards outside a
        /// match.
        /// </summary>
        void SwapPlayers(TacticsPlayer draggedPlayer, TacticsPlayer droppedOnPlayer)
        {
            bool shouldSwap = ShouldSwapDragPlayerInstruction(draggedPlayer.playerID, droppedOnPlayer.playerID);

            int draggedSibIx = draggedPlayer.transform.GetSiblingIndex();
            int droppedSibIx = droppedOnPlayer.transform.GetSiblingIndex();

            bool shouldNotSetSiblingIndexes = true;

            if (isMatch)
            {
                int draggedLineupIx = draggedPlayer.lineupIndex;
                int droppedLineupIx = droppedOnPlayer.lineupIndex;
                int draggedPlayerID = draggedPlayer.playerID;
                int droppedOnPlayerID = droppedOnPlayer.playerID;
                bool firstInstructionChanges = ShouldSwapDragPlayerInstruction(draggedLineupIx, droppedLineupIx); //only swap instructions

                // Squad cards carry slot -1 and are ignored in a match; both cards must hold
                // lineup slots.
                if (draggedLineupIx != -1 && droppedLineupIx != -1)
                {
                    // Returns the pitch-side slot when exactly one card is on the bench, and 0 for
                    // a swap within one area.
                    int playerOf = PlayerOffPitch(draggedLineupIx, droppedLineupIx);

                    // The dragged player is on the pitch and goes off for the bench player.
                    // Example: with nothing pending, dragging starter A onto bench player S adds A
                    // to subsPending. If S was himself a pending substitute, A takes over his
                    // entry, or the entry is removed when A started on the bench, so bringing
                    // someone back does not use a second substitution.
                    if (playerOf == draggedLineupIx)
                    {
                        if (subsPending.Contains(droppedOnPlayerID))
                        {
                            if (!subLineup.Contains(draggedPlayerID))
                            {
                                int index = subsPending.IndexOf(droppedOnPlayerID);
                                subsPending[index] = draggedPlayerID;
                            }
                            else
                                subsPending.Remove(droppedOnPlayerID);
                        }
                        else
                        {
                            if (!subLineup.Contains(draggedPlayerID))
                                subsPending.Add(draggedPlayerID);
                        }

                        PlayerInstructionSwap(droppedOnPlayerID, draggedPlayerID, (byte)draggedLineupIx);
                        droppedOnPlayer.transform.Find("PlayerShirt").GetComponent<Image>().color = Color.grey;
                        droppedOnPlayer.subbedOff = true;
                    }
                    else if (playerOf == droppedLineupIx)
                    {
                        // The mirror case: the dropped-on player is on the pitch and goes off for
                        // the dragged bench player, with the same bookkeeping on subsPending.
                        if (subsPending.Contains(draggedPlayerID))
                        {
                            if (!subLineup.Contains(droppedOnPlayerID))
                            {
                                int index = subsPending.IndexOf(draggedPlayerID);
                                subsPending[index] = droppedOnPlayerID;
                            }
                            else
                                subsPending.Remove(draggedPlayerID);
                        }
                        else
                        {
                            if (!subLineup.Contains(droppedOnPlayerID))
                                subsPending.Add(droppedOnPlayerID);
                        }

                        PlayerInstructionSwap(draggedPlayerID, droppedOnPlayerID, (byte)droppedLineupIx);
                        draggedPlayer.transform.Find("PlayerShirt").GetComponent<Image>().color = Color.grey;
                        draggedPlayer.subbedOff = true;
                    }
                    else if (firstInstructionChanges)
                    {
                        // Both players are in the same area. When the dragged slot holds a role,
                        // role indices are corrected around the dragged player; otherwise they are
                        // corrected around the dropped-on player. Example: dragging the captain in
                        // slot 3 onto slot 7, where the penalty taker plays, gives captain 7 and
                        // penalty taker 3.
                        CorrectInstructionIndex(draggedPlayerID, (byte)droppedLineupIx, (byte)draggedLineupIx);
                    }
                    else
                    {
                        CorrectInstructionIndex(droppedOnPlayerID, (byte)draggedLineupIx, (byte)droppedLineupIx);
                    }
                    SwapPositions(draggedPlayer, droppedOnPlayer);
                }
            }

            else if (draggedPlayer.usedFor == droppedOnPlayer.usedFor)
            {
                // Same-usage drops outside a match: two pitch cards exchange slots, while two
                // bench cards or two squad cards change nothing and keep their order.
                if (draggedPlayer.usedFor == TacticsUsage.LINEUP)
                    SwapPositions(draggedPlayer, droppedOnPlayer);
                else
                    shouldNotSetSiblingIndexes = false;
            }
            else
            {
                switch (draggedPlayer.usedFor)
                {
                    // A pitch card dropped on a bench card exchanges slots. Dropped on a squad
                    // card, the squad player takes the pitch slot, the pitch player takes his
                    // place in playersNotInLineup, and any roles the pitch player held pass to the
                    // newcomer at that slot.
                    case TacticsUsage.LINEUP:

                        if (droppedOnPlayer.usedFor == TacticsUsage.SUB)
                            SwapPositions(draggedPlayer, droppedOnPlayer);
                        else
                        {
                            if (playersNotInLineup.Contains(droppedOnPlayer.playerID))
                            {
                                int notInLineupIx = playersNotInLineup.IndexOf(droppedOnPlayer.playerID);
                                playersNotInLineup[notInLineupIx] = draggedPlayer.playerID;
                            }

                            ChangePlayerInLineup((byte)draggedPlayer.lineupIndex, droppedOnPlayer.playerID);
                            PlayerInstructionSwap(draggedPlayer.playerID, droppedOnPlayer.playerID, (byte)draggedPlayer.lineupIndex);
                        }
                        break;

                    case TacticsUsage.SUB:

                        if (droppedOnPlayer.usedFor == TacticsUsage.LINEUP)
                        {
                            SwapPositions(draggedPlayer, droppedOnPlayer);
                            // SwapPositions has exchanged the slots: the pitch slot is now the
                            // dragged player's.
                            PlayerInstructionSwap(droppedOnPlayer.playerID, draggedPlayer.playerID, (byte)draggedPlayer.lineupIndex);
                        }
                        else
                        {
                            // A bench card dropped on a squad card: the squad player takes the
                            // bench slot, and any role the benched player held passes to him.
                            ChangePlayerInLineup((byte)draggedPlayer.lineupIndex, droppedOnPlayer.playerID);
                            PlayerInstructionSwap(draggedPlayer.playerID, droppedOnPlayer.playerID, (byte)draggedPlayer.lineupIndex);
                        }
                        break;

                    // A squad card dropped on a pitch or bench card: the squad player takes the
                    // target's slot, the displaced player takes his place in the squad list, and
                    // roles pass to the newcomer.
                    case TacticsUsage.SQUAD:

                        if (playersNotInLineup.Contains(draggedPlayer.playerID))
                        {
                            int notInLineupIx = playersNotInLineup.IndexOf(draggedPlayer.playerID);
                            playersNotInLineup[notInLineupIx] = droppedOnPlayer.playerID;
                        }

                        ChangePlayerInLineup((byte)droppedOnPlayer.lineupIndex, draggedPlayer.playerID);
                        PlayerInstructionSwap(droppedOnPlayer.playerID, draggedPlayer.playerID, (byte)droppedOnPlayer.lineupIndex);
                        break;
                    default:
                        break;
                }
            }

            // Exchanging sibling indices keeps each card's position in its layout container in
            // step with the swap.
            if (shouldNotSetSiblingIndexes)
            {
                draggedPlayer.transform.SetSiblingIndex(droppedSibIx);
                droppedOnPlayer.transform.SetSiblingIndex(draggedSibIx);
            }
        }

        /// <summary>
        /// Keeps role slot indices pointing at the right players after two slots swap. For each
        /// role, if playerIdSwapped holds it, the slot becomes AddedIx. Otherwise, if the role sat
        /// at AddedIx, it moves to playerSwappedIX, the slot the other player left.
        /// </summary>
        void CorrectInstructionIndex(int playerIdSwapped, byte AddedIx, byte playerSwappedIX)
        {
            if (playerIdSwapped == GetTacticsReference().inst.captainid)
                GetTacticsReference().inst.captain = AddedIx;
            else if (AddedIx == GetTacticsReference().inst.captain)
                GetTacticsReference().inst.captain = playerSwappedIX;

            if (playerIdSwapped == GetTacticsReference().inst.penaltytakerid)
                GetTacticsReference().inst.penaltytaker = AddedIx;
            else if (AddedIx == GetTacticsReference().inst.penaltytaker)
                GetTacticsReference().inst.penaltytaker = playerSwappedIX;

            if (playerIdSwapped == GetTacticsReference().inst.deadballtakerleftid)
                GetTacticsReference().inst.deadballtakerleft = AddedIx;
            else if (AddedIx == GetTacticsReference().inst.deadballtakerleft)
                GetTacticsReference().inst.deadballtakerleft = playerSwappedIX;

            if (playerIdSwapped == GetTacticsReference().inst.deadballtakerrightid)
                GetTacticsReference().inst.deadballtakerright = AddedIx;
            else if (AddedIx == GetTacticsReference().inst.deadballtakerright)
                GetTacticsReference().inst.deadballtakerright = playerSwappedIX;

            if (playerIdSwapped == GetTacticsReference().inst.cornertakerleftid)
                GetTacticsReference().inst.cornertakerleft = AddedIx;
            else if (AddedIx == GetTacticsReference().inst.cornertakerleft)
                GetTacticsReference().inst.cornertakerleft = playerSwappedIX;

            if (playerIdSwapped == GetTacticsReference().inst.cornertakerrightid)
                GetTacticsReference().inst.cornertakerright = AddedIx;
            else if (AddedIx == GetTacticsReference().inst.cornertakerright)
                GetTacticsReference().inst.cornertakerright = playerSwappedIX;
        }

        /// <summary>
        /// Returns true when the first argument equals any of the six role slot indices in the
        /// club's current tactics. The match code passes lineup slots, so there it asks whether the
        /// dragged slot holds a role.
        /// </summary>
        bool ShouldSwapDragPlayerInstruction(int dragPlayerId, int hitPlayerId)
        {
            bool swap = false;

            ManagedClub managedClub = Game.instance.ManagedClub[Game.instance.g_currUser];

            if (dragPlayerId == managedClub.currentTactics.inst.captain ||
               dragPlayerId == managedClub.currentTactics.inst.penaltytaker ||
               dragPlayerId == managedClub.currentTactics.inst.deadballtakerleft ||
               dragPlayerId == managedClub.currentTactics.inst.deadballtakerright ||
               dragPlayerId == managedClub.currentTactics.inst.cornertakerleft ||
               dragPlayerId == managedClub.currentTactics.inst.cornertakerright)
            {
                swap = true;
            }
            return swap;
        }

        /// <summary>
        /// Returns the slot of the player on the pitch when exactly one of the two slots is on the
        /// bench (above 10), and 0 otherwise. Example: (4, 13) and (13, 4) both give 4, while (3,
        /// 7) gives 0.
        /// </summary>
        int PlayerOffPitch(int lineupIxPlayer1, int lineupPlayerIx2)
        {
            int lineupIx = 0;

            if (lineupIxPlayer1 > 10 && lineupPlayerIx2 <= 10)
                lineupIx = lineupPlayerIx2;
            else if (lineupPlayerIx2 > 10 && lineupIxPlayer1 <= 10)
                lineupIx = lineupIxPlayer1;

            return lineupIx;
        }


        /// <summary>
        /// Hands every role held by playerIdSwapped to playerIdAdded at slot AddedIx and refreshes
        /// that role card. Roles are matched by the stored holder IDs, not by slot, and the role
        /// cards must already exist.
        /// </summary>
        void PlayerInstructionSwap(int playerIdSwapped, int playerIdAdded, byte AddedIx)
        {
            GameObject rightPanel = transform.Find("RightPanel/Instructions/TeamInstructions/RoleInstructions/Content").gameObject;

            if (playerIdSwapped == GetTacticsReference().inst.captainid)
            {
                GetTacticsReference().inst.captainid = playerIdAdded;
                GetTacticsReference().inst.captain = AddedIx;
                // The card is refreshed through a ref to the stored slot, so any wrap that
                // GenerateRolePlayer applies is written back into the tactics. The captain allows
                // slot 0, while the other roles start at 1.
                GenerateRolePlayer(captainTacticsPlayer, ref GetTacticsReference().inst.captain);
            }

            if (playerIdSwapped == GetTacticsReference().inst.penaltytakerid)
            {
                GetTacticsReference().inst.penaltytakerid = playerIdAdded;
                GetTacticsReference().inst.penaltytaker = AddedIx;
                GenerateRolePlayer(penTakerTacticsPlayer, ref GetTacticsReference().inst.penaltytaker, 1);
            }

            if (playerIdSwapped == GetTacticsReference().inst.deadballtakerleftid)
            {
                GetTacticsReference().inst.deadballtakerleftid = playerIdAdded;
                GetTacticsReference().inst.deadballtakerleft = AddedIx;
                GenerateRolePlayer(fkTakerLeftTacticsPlayer, ref GetTacticsReference().inst.deadballtakerleft, 1);
            }

            if (playerIdSwapped == GetTacticsReference().inst.deadballtakerrightid)
            {
                GetTacticsReference().inst.deadballtakerrightid = playerIdAdded;
                GetTacticsReference().inst.deadballtakerright = AddedIx;
                GenerateRolePlayer(fkTakerRightTacticsPlayer, ref GetTacticsReference().inst.deadballtakerright, 1);
            }

            if (playerIdSwapped == GetTacticsReference().inst.cornertakerleftid)
            {
                GetTacticsReference().inst.cornertakerleftid = playerIdAdded;
                GetTacticsReference().inst.cornertakerleft = AddedIx;
                GenerateRolePlayer(cornerTakerLeftTacticsPlayer, ref GetTacticsReference().inst.cornertakerleft, 1);
            }

            if (playerIdSwapped == GetTacticsReference().inst.cornertakerrightid)
            {
                GetTacticsReference().inst.cornertakerrightid = playerIdAdded;
                GetTacticsReference().inst.cornertakerright = AddedIx;
                GenerateRolePlayer(cornerTakerRightTacticsPlayer, ref GetTacticsReference().inst.cornertakerright, 1);
            }
        }

        /// <summary>
        /// Exchanges two cards' lineup slots. In a match, the first swap snapshots the stats
        /// mapping. Then, unless all substitutions are used, the stats mapping entries are
        /// exchanged, and in tacticsMatch.lineUp the positions holding the two slot numbers are
        /// swapped. Example: card A in slot 2 and card B in slot 14 end with lineup[2] = B and
        /// lineup[14] = A, A in slot 14, B in slot 2, and the bench redrawn because slot 14 is
        /// involved.
        /// </summary>
        void SwapPositions(TacticsPlayer player1, TacticsPlayer player2)
        {
            if (isMatch)
            {
                if (!hasSwapped)
                {
                    newLineupForStatsTemp = (int[])newLineupForStats.Clone();
                    hasSwapped = true;
                }
                if (tacticsMatch != null)
                {
                    if (!usedAllSubs)
                    {
                        int[] tacticalLineup = tacticsMatch.lineUp;
                        int originalPlayer1 = newLineupForStats[player1.lineupIndex];
                        int originalPlayer2 = newLineupForStats[player2.lineupIndex];

                        newLineupForStats[player1.lineupIndex] = originalPlayer2;
                        newLineupForStats[player2.lineupIndex] = originalPlayer1;

                        // Array.IndexOf returns -1 for a missing value, and the writes below would
                        // then throw, so both slot numbers must be present in tacticsMatch.lineUp.
                        int ixTacticalLineup1 = Array.IndexOf(tacticalLineup, player1.lineupIndex);
                        int ixTacticalLineup2 = Array.IndexOf(tacticalLineup, player2.lineupIndex);

                        tacticalLineup[ixTacticalLineup1] = player2.lineupIndex;
                        tacticalLineup[ixTacticalLineup2] = player1.lineupIndex;

                        tacticsMatch.lineUp = tacticalLineup;
                    }
                }
            }

            // Worked out before the slots change: if either card is above slot 10, the bench must
            // be redrawn as well.
            bool includesSubs = (player1.lineupIndex > 10 || player2.lineupIndex > 10) ? true : false;
            int player1LineupIx = player1.lineupIndex;
            int player2LineupIx = player2.lineupIndex;

            lineup[player1.lineupIndex] = player2.playerID;
            lineup[player2.lineupIndex] = player1.playerID;
            player1.lineupIndex = player2LineupIx;
            player2.lineupIndex = player1LineupIx;


            DrawFormation(GetTacticsReference().inst.formationid);

            if (includesSubs)
                DrawSubs();
        }

        /// <summary>
        /// Writes one player into a slot and redraws only the area that holds it. redraw is raised
        /// before PopulateSquadList, so the squad list is recomputed from the new lineup now, and
        /// the next Update performs a full redraw.
        /// </summary>
        void ChangePlayerInLineup(int lineUpIndex, int playerIdToAdd)
        {
            lineup[lineUpIndex] = playerIdToAdd;
            if (lineUpIndex > 10)
                DrawSubs();
            else
                DrawFormation(GetTacticsReference().inst.formationid);
            redraw = true;

            PopulateSquadList();
        }

        /// <summary>
        /// While a card is dragged, colours each pitch slot's name by the dragged player's
        /// out-of-position distance at that slot. Slots whose grid mask shares a bit with the
        /// player's position mask are left alone. For the rest, the smallest Grid_outtapos_multi
        /// value over the player's position bits picks green at 0, orange below 15 and red
        /// otherwise. Formation child i is taken to be slot i.
        /// </summary>
        void showBestPositions(int playerID)
        {
            int playerPos = Player.GetPosition(playerID);
            GameObject pitch = transform.Find("TacticPitch").gameObject;
            GameObject formationGO = pitch.transform.Find("Formation").gameObject;

            for (int i = 0; i < 11; i++)
            {
                int x = currentPositions[i].pos[0];
                int y = currentPositions[i].pos[1];
                int smallestDist = 100;
                int posiIndex = 1;

                if ((playerPos & FormationData.g_black_gridpos[y, x]) == 0)
                {
                    if (i < formationGO.transform.childCount)
                    {
                        if (formationGO.transform.GetChild(i).Find("PlayerShirt/PlayerNameBox/TextVisual") != null)
                        {
                            GameObject playerNameBox = formationGO.transform.GetChild(i).Find("PlayerShirt/PlayerNameBox/TextVisual").gameObject;
                            // posiIndex walks the 16 single-bit masks 1, 2, 4 up to 32768, one per
                            // layer of Grid_outtapos_multi. Example: a position mask with bits 0
                            // and 3 set reads layers 0 and 3 at this cell and keeps the smaller
                            // value.
                            for (int j = 0; j < 16; j++)
                            {
                                if (j > 0)
                                    posiIndex <<= 1;

                                if ((playerPos & posiIndex) != 0)
                                {
                                    int pP = FormationData.Grid_outtapos_multi[j, y, x];
                                    if (pP < smallestDist)
                                        smallestDist = pP;
                                }
                            }

                            if (smallestDist == 0)
                                playerNameBox.GetComponent<Text>().color = Color.green;
                            else if (smallestDist < 15)
                                playerNameBox.GetComponent<Text>().color = Helpers.HexToColour("FF6200FF");
                            else
                                playerNameBox.GetComponent<Text>().color = Color.red;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores each pitch name colour saved in currentPositionColours, undoing
        /// showBestPositions after a drag ends.
        /// </summary>
        void ResetBestPosition()
        {
            for (int i = 0; i < currentPositionColours.Count; i++)
            {
                GameObject pitch = transform.Find("TacticPitch").gameObject;
                GameObject formationGO = pitch.transform.Find("Formation").gameObject;

                if (i < formationGO.transform.childCount)
                {
                    if (formationGO.transform.GetChild(i).Find("PlayerShirt/PlayerNameBox/TextVisual") != null)
                    {
                        GameObject playerNameBox = formationGO.transform.GetChild(i).Find("PlayerShirt/PlayerNameBox/TextVisual").gameObject;
                        playerNameBox.GetComponent<Text>().color = currentPositionColours[i];
                    }
                }
            }
        }

        /// <summary>
        /// Switches the rating badges in one container between the overall and attack/defence
        /// views. For LineUp the child index equals the slot, and for Subs, slots 11 to 17 map to
        /// children 0 to 6. For Squad, the loop bounds of 17 to 24 only give seven passes, which
        /// read playersNotInLineup[0] to [6] and skip indices past its count.
        /// </summary>
        public void ToggleRating(GameObject container, SquadView type)
        {
            int maxLength;
            int startIx;

            if (type == SquadView.LineUp)
            {
                maxLength = 11;
                startIx = 0;
            }
            else if (type == SquadView.Subs)
            {
                maxLength = 18;
                startIx = 11;
            }
            else
            {
                maxLength = 24;
                startIx = 17;
            }

            for (int i = startIx, j = 0; i < maxLength; i++, j++)
            {
                if (type == SquadView.Squad && j >= playersNotInLineup.Count)
                    continue;

                GameObject teamPlayer = type == SquadView.LineUp ? container.transform.GetChild(i).gameObject : container.transform.GetChild(j).gameObject;
                int playerID = type != SquadView.Squad ? lineup[i] : playersNotInLineup[j];
                int pos = PlayerData.GetPreferredPosition(playerID);
                bool isGK = (pos & Constants.CONST_POSITION_MASK_GK) != 0;
                PlayerAttributes playerAttributes = Attributes.GetAttributesForDisplay(playerID);


                if (!overallStats)
                {
                    teamPlayer.transform.Find("PlayerShirt/PlayerRatingOverall").gameObject.SetActive(false);
                    teamPlayer.transform.Find("PlayerShirt/PlayerRatingAttack").gameObject.SetActive(true);
                    teamPlayer.transform.Find("PlayerShirt/PlayerRatingDefence").gameObject.SetActive(true);
                }
                else
                {
                    teamPlayer.transform.Find("PlayerShirt/PlayerRatingOverall").gameObject.SetActive(true);
                    teamPlayer.transform.Find("PlayerShirt/PlayerRatingAttack").gameObject.SetActive(false);
                    teamPlayer.transform.Find("PlayerShirt/PlayerRatingDefence").gameObject.SetActive(false);
                    teamPlayer.transform.Find("PlayerShirt/PlayerRatingOverall/Image/Num").GetComponent<Text>().text = isGK ? playerAttributes.groupedAttrs[0].ToString() : playerAttributes.groupedAttrs[0].ToString();
                }
            }
        }

        /// <summary>
        /// Replaces the whole lineup with the game's automatic pick for the current formation and
        /// the next fixture's competition, using -1 for both when there is no fixture. For each
        /// pitch slot, roles are first moved from the old player to the new one while the old ID is
        /// still in lineup. The slot's tactical role is then set to the player's described role if
        /// that role is allowed at the slot's tactical position, or to role index 0 if not. All 18
        /// slots are overwritten and the screen is redrawn.
        /// </summary>
        public void AutoPickTeam()
        {
            short clubid = Game.GetCurrentUserClubID();
            Game.instance.MatchClubsSquadHealthCheck(new short[] { clubid }, Club.GetAssociationID(clubid));

            autoPick = true;
            Team team = new Team();
            team.clubid = clubid;

            int competitionID = -1;
            int competitionType = -1;

            if (Game.instance.g_matchday_nextfix != null)
            {
                competitionID = Game.instance.g_matchday_nextfix.competitionid;
                competitionType = Game.instance.g_matchday_nextfix.competitiontype;
            }
            Team.PickTeam(team, GetTacticsReference().inst.formationid, Game.instance.CurrentDate, 0, competitionType, competitionID);

            // Requires lineup and team.lineup to have at least 18 slots each.
            for (byte i = 0; i < 18; i++)
            {
                if (i < 11)
                {
                    PlayerInstructionSwap(lineup[i], team.lineup[i], i);

                    Tactics.TacticalPos tacticalPosition = Tactics.GetTacticalPosFromPosition(FormationData.g_formations[currentFormationID][i].pos);
                    int playerDesc = PlayerData.GetDescription(team.lineup[i]);
                    Tactics.PlayerRoles role = (Tactics.PlayerRoles)playerDesc;
                    int index = System.Array.IndexOf(Tactics.AvailableRoles[tacticalPosition], role);

                    // IndexOf returns -1 when the role is not offered at this position, so index 0
                    // is used instead.
                    if (index < 0)
                        index = 0;

                    GetTacticsReference().inst.playerRoles[i] = index;
                }
                lineup[i] = team.lineup[i];
            }

            DrawTacticsScreen();
            autoPick = false;
        }

        /// <summary>
        /// Rebuilds every panel. It first makes sure the club has the minimum number of first-team
        /// players, and it auto-picks a team when any slot is empty. The formation is positioned
        /// again after DrawTeamInstructions has loaded the width, and firstDraw and redraw are
        /// cleared only at the end, so every draw method in this pass still sees them.
        /// </summary>
        public void DrawTacticsScreen()
        {
            Translation.TranslateTacticsScreen(gameObject);

            if (isMatch)
                transform.Find("AutoPickButton").gameObject.SetActive(false);
            else
            {
                // The auto-pick listener is removed before it is added, so repeated draws leave a
                // single handler.
                transform.Find("AutoPickButton").GetComponent<Button>().onClick.RemoveAllListeners();
                transform.Find("AutoPickButton").GetComponent<Button>().onClick.AddListener(delegate { AutoPickTeam(); });
            }

            // The squad's lineup is taken on the screen's first draw too: a screen made but not yet shown has none. The
            // match's is taken when the match makes the screen, and a Cancel's redraw keeps the confirmed one.
            if (redraw || firstDraw && !isMatch)
            {
                InitTacticsScreen();
            }

            // Clicking the reset button redraws the current formation with every player role
            // cleared.
            transform.Find("ResetPlayerInstructionsButton").GetComponent<Button>().onClick.AddListener(delegate { DrawFormation(currentFormationID, true); });

            bool shouldSetLineup = false;

            // If the club is short of first-team players, players who are not in the first team
            // are promoted in list order, one at a time, until the minimum check passes or the
            // list runs out.
            if (!Player.checkMinFirstTeam(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID))
            {
                List<int> clubPlayers = ClubPlayer.GetPlayers(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
                for (int i = 0; i < clubPlayers.Count; i++)
                {
                    if (Player.GetFirstTeam(clubPlayers[i]))
                        continue;

                    Player.SetFirstTeam(clubPlayers[i], true);
                    if (Player.checkMinFirstTeam(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID))
                        break;
                }
            }

            // A 0 anywhere in lineup triggers an automatic pick.
            for (int i = 0; i < lineup.Length; i++)
            {
                if (lineup[i] == 0)
                {
                    shouldSetLineup = true;
                    break;
                }
            }

            if (shouldSetLineup)
            {
                // Role cards are built before AutoPickTeam because its PlayerInstructionSwap calls
                // refresh them, which requires the cards to exist.
                DrawPlayerInstructions();
                AutoPickTeam();
            }

            DrawSquadList();
            DrawFormation(GetTacticsReference().inst.formationid);
            DrawSubs();
            DrawPlayerInstructions();
            DrawTeamInstructions();
            // Run again after DrawTeamInstructions because that method loads currWidthStyle, which
            // sets the horizontal spread; DrawFormation placed the cards with the earlier value.
            CalculateFormationBoxPositions();

            // Think this should be within the redraw logic, but its safer not to change
            transform.transform.Find("TacticsSideTabs/FormationsButton").GetComponent<Button>().onClick.AddListener(delegate { DrawFormationPanel(); });
            SetFormationTabText();
            firstDraw = false;
            redraw = false;
        }

        /// <summary>
        /// Shows the name of the formation last applied on the formations tab.
        /// </summary>
        public void SetFormationTabText()
        {
            transform.transform.Find("TacticsSideTabs/FormationsButton/Text").GetComponent<Text>().text = FormationData.GetName(currentFormationID);
        }

        void DrawSquadList()
        {
            PopulateSquadList();
        }

        /// <summary>
        /// Fills the squad panel outside a match; in a match, the panel and its title are hidden.
        /// The list of players outside the lineup is recomputed only on a first draw, during an
        /// auto-pick or on a redraw, and only the first seven get cards, placed in list order. When
        /// the panel holds more cards than the list has players, the cards whose player has left
        /// the list are destroyed.
        /// </summary>
        void PopulateSquadList()
        {
            GameObject squadPanel = transform.Find("RightPanel/SquadContainer/SquadPanel").gameObject;

            if (isMatch)
            {
                squadPanel.SetActive(false);
                transform.Find("RightPanel/SquadContainer/SquadTitle").gameObject.SetActive(false);
            }
            else
            {
                if (firstDraw || autoPick || redraw)
                {
                    // All club players minus everyone in lineup, on the pitch or the bench, then
                    // narrowed to first-team players.
                    this.playersNotInLineup = ClubPlayer.GetPlayers(Game.instance.ManagedClub[0].ClubID).Except(lineup).ToList();
                    this.playersNotInLineup = this.playersNotInLineup.Where(i => Player.GetStatus(i).firstTeam).ToList();

                    this.playersNotInLineup.Sort(CustomSort.SortByRatingDesc);
                }

                for (int i = 0; i < this.playersNotInLineup.Count; i++)
                {
                    int playerNotInLineupId = this.playersNotInLineup[i];

                    if (i < 7)
                    {
                        GameObject squadPlayer = FindOrCreateTacticsPlayer(playerNotInLineupId, squadPanel.transform, TacticsUsage.SQUAD).gameObject;
                        squadPlayer.transform.SetSiblingIndex(i);
                        GeneratePlayer(squadPlayer, playerNotInLineupId, 0, TacticsUsage.SQUAD);
                    }
                }

                if (squadPanel.transform.childCount > this.playersNotInLineup.Count)
                {
                    List<TacticsPlayer> badPlayers = new List<TacticsPlayer>();
                    for (int j = 0; j < squadPanel.transform.childCount; j++)
                    {
                        TacticsPlayer squadTeamPlayer = squadPanel.transform.GetChild(j).GetComponent<TacticsPlayer>();
                        if (!this.playersNotInLineup.Contains(squadTeamPlayer.playerID))
                        {
                            badPlayers.Add(squadTeamPlayer);
                        }
                    }

                    for (int k = 0; k < badPlayers.Count; k++)
                    {
                        tacticsPlayers.Remove(badPlayers[k]);
                        Destroy(badPlayers[k].gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one card per bench slot, from slot 11 to the end of lineup, at child positions 0
        /// upward. Cards moving here from another area are reparented by FindOrCreateTacticsPlayer.
        /// When the bench holds more than seven cards, the ones whose player is nowhere in lineup
        /// are destroyed.
        /// </summary>
        void DrawSubs()
        {
            Transform subBench = transform.Find("RightPanel/SquadContainer/SubBench");
            for (int i = 11, j = 0; i < lineup.Length; i++, j++)
            {
                GameObject subBenchPlayer = FindOrCreateTacticsPlayer(lineup[i], subBench, TacticsUsage.SUB).gameObject;
                subBenchPlayer.transform.SetSiblingIndex(j);
                int benchPlayerID = lineup[i];
                subBenchPlayer.name = "Player" + benchPlayerID;
                GeneratePlayer(subBenchPlayer, benchPlayerID, i, TacticsUsage.SUB);
            }
            if (subBench.childCount > 7)
            {
                List<TacticsPlayer> badPlayers = new List<TacticsPlayer>();
                for (int k = 0; k < subBench.childCount; k++)
                {
                    TacticsPlayer subBenchPlayer = subBench.GetChild(k).GetComponent<TacticsPlayer>();
                    if (!lineup.Contains(subBenchPlayer.playerID))
                    {
                        badPlayers.Add(subBenchPlayer);
                    }
                }

                for (int l = 0; l < badPlayers.Count; l++)
                {
                    tacticsPlayers.Remove(badPlayers[l]);
                    Destroy(badPlayers[l].gameObject);
                }
            }
        }


        /// <summary>
        /// Applies a formation and redraws the eleven. IDs above formationCount wrap to 0. The
        /// per-slot lists are cleared and refilled in slot order 0 to 10, which lets
        /// ResetBestPosition restore colours by index. When resetInstructions is set, all player
        /// roles are cleared first. Extra cards whose player has left the lineup are destroyed, and
        /// the positions are recalculated.
        /// </summary>
        public void DrawFormation(byte formationID, bool resetInstructions = false)
        {
            if (formationID > formationCount)
                formationID = 0;
            else if (formationID < 0)
                formationID = formationCount;

            playerRatings.Clear();
            playersMorale.Clear();
            playersFitness.Clear();
            currentPositionColours.Clear();

            if (resetInstructions)
                GetTacticsReference().inst.ClearPlayerRoles();

            // Written to both the tactics and currentFormationID, which the slot lookups in
            // GeneratePlayer and CalculateFormationBoxPositions use.
            GetTacticsReference().inst.formationid = formationID;
            currentFormationID = formationID;

            GameObject pitch = transform.Find("TacticPitch").gameObject;
            GameObject formationGO = pitch.transform.Find("Formation").gameObject;


            for (int i = 0; i < 11; i++)
            {
                int playerID = lineup[i];
                playersFitness.Add(Player.GetFitness(playerID));
                playersMorale.Add(Player.GetMorale(playerID, Game.instance.CurrentDate));
                GameObject formationPlayer = FindOrCreateTacticsPlayer(playerID, formationGO.transform, TacticsUsage.LINEUP).gameObject;
                formationPlayer.transform.name = "Player" + playerID;
                GeneratePlayer(formationPlayer, playerID, i, TacticsUsage.LINEUP);
            }

            // Stale cards are only looked for when the Formation holds more than 11 cards; a card
            // is kept if its player is anywhere in lineup.
            if (formationGO.transform.childCount > 11)
            {
                List<TacticsPlayer> badPlayers = new List<TacticsPlayer>();
                for (int j = 0; j < formationGO.transform.childCount; j++)
                {
                    TacticsPlayer toFindFormationPlayer = formationGO.transform.GetChild(j).GetComponent<TacticsPlayer>();
                    if (!lineup.Contains(toFindFormationPlayer.playerID))
                        badPlayers.Add(toFindFormationPlayer);
                }

                for (int k = 0; k < badPlayers.Count; k++)
                {
                    tacticsPlayers.Remove(badPlayers[k]);
                    Destroy(badPlayers[k].gameObject);
                }
            }
            CalculateFormationBoxPositions();
            formationGO.SetActive(true);

        }

        /// <summary>
        /// Places each pitch card at its formation cell. The formation rect is cut into 7 by 9
        /// cells, and each card is anchored at the bottom centre. x = cell width × column offset ×
        /// (0.6 + 0.4 × (width − 1) / 4): width 1 gives 0.6 and width 5 gives 1.0, so with 100-unit
        /// cells, column 0 (offset 3) at width 3 gives 240. y = cell height × row plus half a cell.
        /// Every slot must already have a card.
        /// </summary>
        void CalculateFormationBoxPositions()
        {
            GameObject formationGO = transform.Find("TacticPitch/Formation").gameObject;
            Rect pitchRect = formationGO.GetComponent<RectTransform>().rect;
            pitchRect.width = pitchRect.width / numCols;
            pitchRect.height = pitchRect.height / numRows;
            float halfPitchHeight = pitchRect.height / 2;

            for (int i = 0; i < 11; i++)
            {
                int playerID = lineup[i];
                FormationPosData posD = FormationData.g_formations[currentFormationID][i];
                int genX = SwitchPosXFormationData(posD.pos[0]); // swap to use game engine formations
                TacticsPlayer player = FindTacticsPlayer(playerID);
                // Columns 4 to 6 map to negative offsets and count as the left side.
                player.isOnFormationLeft = genX < 0 ? true : false;
                // Rows above 3 shift by (mentality − 4) × 15 and rows 2 and 3 by (backline − 2) ×
                // 25. Example: mentality 6 lifts a row-5 player by 30, and backline 1 drops rows 2
                // and 3 by 25.
                float attackPositionChange = (GetTacticsReference().inst.mentality - 4) * (posD.pos[1] > 3 ? 15 : 0);
                float backlinePositionChange = (GetTacticsReference().inst.backline - 2) * ((posD.pos[1] > 1 && posD.pos[1] < 4) ? 25 : 0);
                RectTransform rectTransform = player.GetComponent<RectTransform>();

                rectTransform.anchorMin = new Vector2(0.5f, 0f);
                rectTransform.anchorMax = new Vector2(0.5f, 0f);
                rectTransform.anchoredPosition = new Vector2(pitchRect.width * genX * (0.6f + (0.4f * ((currWidthStyle - 1) / 4f))), pitchRect.height * posD.pos[1] + halfPitchHeight + attackPositionChange + backlinePositionChange);
            }
        }

        /// <summary>
        /// Fills one card from player data for a slot. Pitch cards use the player's actual
        /// position, a role arrow from the slot's tactical position and stored role index, the
        /// slot's position name, and an out-of-position name colour that is also saved for
        /// ResetBestPosition. Bench and squad cards use the preferred position and a white name. In
        /// a match, the card also gets card and substitution badges, a performance figure and the
        /// match fitness from matchPlayerStats.
        /// </summary>
        void GeneratePlayer(GameObject playerObject, int playerID, int playerIndex, TacticsUsage usage)
        {
            bool isInjured = isMatch ? injuredPlayers.Contains(playerID) : Player.IsInjured(playerID, Game.instance.CurrentDate);
            bool isSuspended = IsPlayerSuspended(playerID);
            bool isSentOff = isMatch ? sentOffPlayers.Contains(playerID) : false;
            bool isYellow = isMatch ? yellowCardPlayers.Contains(playerID) : false;
            bool isSecondYellow = isMatch ? twoYellowCardPlayers.Contains(playerID) : false;

            // Stats row for this slot. Example: if slot 2 maps to 5, the card reads
            // matchPlayerStats[6]. This value is only read in a match.
            int playerIndexCorrected = newLineupForStats[playerIndex] + 1;

            TacticsPlayer tp = playerObject.GetComponent<TacticsPlayer>();
            int pos = PlayerData.GetPreferredPosition(playerID);

            if (usage == TacticsUsage.LINEUP)
            {
                pos = PlayerData.GetPosition(playerID);
                tp.HideRoleArrow();
                Tactics.TacticalPos tacticalPosition = Tactics.GetTacticalPosFromPosition(FormationData.g_formations[currentFormationID][playerIndex].pos);
                Tactics.PlayerRoles role = Tactics.AvailableRoles[tacticalPosition][GetTacticsReference().inst.playerRoles[playerIndex]];
                tp.SetRoleArrowSprite(role);
            }
            else
                tp.HideRoleArrow();

            bool isGK = (pos & Constants.CONST_POSITION_MASK_GK) != 0;
            PlayerAttributes playerAttributes = Attributes.GetAttributesForDisplay(playerID);
            int countryDataId = PlayerData.GetCountryDataID(playerID);

            playerObject.name = "Player" + playerID;
            playerObject.transform.Find("Injured").gameObject.SetActive(isInjured);
            playerObject.transform.Find("Suspended").gameObject.SetActive(isSuspended);


            float fitness = Player.GetFitness(playerID);
            playerObject.transform.Find("PlayerShirt/progbar/Image").GetComponent<Image>().color = Game.instance.getColourForText(fitness / 10);
            playerObject.transform.Find("PlayerShirt/progbar").GetComponent<ProgressBar>().currentAmount = 0.0f;
            // In a match the fitness bar targets the match fitness from the stats row, otherwise
            // the stored fitness, on a scale of 100.
            if (isMatch)
                playerObject.transform.Find("PlayerShirt/progbar").GetComponent<ProgressBar>().targetAmount = matchPlayerStats[playerIndexCorrected].fitness;
            else
                playerObject.transform.Find("PlayerShirt/progbar").GetComponent<ProgressBar>().targetAmount = fitness;
            playerObject.transform.Find("PlayerShirt/progbar").GetComponent<ProgressBar>().maxAmount = 100.0f;

            tp.lineupIndex = (byte)playerIndex;

            playerObject.transform.Find("PlayerShirt/progbar/pointstext").GetComponent<Text>().text = fitness.ToString() + "%";

            string playerShortName = Player.GetShortName(playerID);

            // Names longer than 13 characters are cut to 13.
            if (playerShortName.Length > 13) {
                playerShortName = playerShortName.Substring(0, Math.Min(playerShortName.Length, 13));
            }

            playerObject.transform.Find("PlayerShirt/PlayerNameBox").GetComponent<Text>().text = playerShortName;
            playerObject.transform.Find("PlayerShirt/PlayerNameBox/TextVisual").GetComponent<Text>().text = playerShortName;
            playerObject.transform.Find("PlayerShirt/PlayerRatingOverall/Image/Num").GetComponent<Text>().text = isGK ? playerAttributes.groupedAttrs[0].ToString() : playerAttributes.groupedAttrs[0].ToString();
            playerObject.transform.Find("PlayerShirt/PlayerMoral/Moral").GetComponent<Image>().sprite = GetMoralSprite(Player.GetMorale(playerID, Game.instance.CurrentDate));
            playerObject.transform.Find("PlayerShirt/Pos").GetComponent<Text>().text = usage == TacticsUsage.LINEUP ? getFormationPositionName(FormationData.g_formations[currentFormationID][playerIndex]) : Helpers.GetPlayerPositionString(pos);
            playerObject.transform.Find("PlayerShirt").GetComponent<Image>().color = isGK ? Color.green : Helpers.HexToColour(Game.instance.g_ClubData[Game.instance.ManagedClub[Game.instance.g_currUser].ClubID].HomeColour1);
            playerObject.transform.Find("PlayerShirt").GetComponent<DragDropElement>().swapped = false;
            playerObject.transform.Find("PlayerShirt/PlayerRatingOverall/Image/Num").GetComponent<Text>().text = isGK ? playerAttributes.groupedAttrs[0].ToString() : playerAttributes.groupedAttrs[0].ToString();

            if (usage == TacticsUsage.LINEUP)
            {
                currentPositions = FormationData.g_formations[currentFormationID];
                int x = currentPositions[playerIndex].pos[0];
                int y = currentPositions[playerIndex].pos[1];
                playerObject.transform.Find("PlayerShirt/PlayerNameBox/TextVisual").GetComponent<Text>().color = GetOutOfPosition(pos, x, y);

                currentPositionColours.Add(playerObject.transform.Find("PlayerShirt/PlayerNameBox/TextVisual").GetComponent<Text>().color);
            }
            else
            {
                playerObject.transform.Find("PlayerShirt/PlayerNameBox/TextVisual").GetComponent<Text>().color = new Color(1, 1, 1);
            }

            if (Game.instance.IsChinaBuild)
            {
                playerObject.transform.Find("PlayerShirt/PlayerNationality").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(countryDataId));
                playerObject.transform.Find("PlayerShirt/PlayerNationality").gameObject.SetActive(true);
            }

            if (isMatch)
            {
                playerObject.transform.Find("Suspended").gameObject.SetActive(false);
                playerObject.transform.Find("Yellow").gameObject.SetActive(false);

                // && binds tighter than ||, so a player already subbed off is always greyed, while
                // a pending substitute is greyed only when no cancel is in progress.
                if (subbedOff.Contains(playerID) || subsPending.Contains(playerID) && !cancelChanges)
                {
                    playerObject.transform.Find("PlayerShirt").GetComponent<Image>().color = Color.grey;

                    if (isYellow)
                        playerObject.transform.Find("Yellow").gameObject.SetActive(true);
                }
                else if (isSecondYellow)
                {
                    playerObject.transform.Find("PlayerShirt").GetComponent<Image>().color = Color.grey;
                    playerObject.transform.Find("Suspended").gameObject.SetActive(true);
                }
                else if (isSentOff)
                {
                    playerObject.transform.Find("PlayerShirt").GetComponent<Image>().color = Color.grey;
                    playerObject.transform.Find("StraightRed").gameObject.SetActive(true);
                }
                else if (isYellow)
                {
                    playerObject.transform.Find("Yellow").gameObject.SetActive(true);
                }
                else {
                    playerObject.transform.Find("Suspended").gameObject.SetActive(false);
                    playerObject.transform.Find("StraightRed").gameObject.SetActive(false);
                }
                if (usage == TacticsUsage.LINEUP)
                {
                    playerObject.transform.Find("PlayerShirt/PlayerRating/Text").GetComponent<Text>().text = matchPlayerStats[playerIndexCorrected].perf != -1 ? matchPlayerStats[playerIndexCorrected].perf.ToString() : "-";
                    playerObject.transform.Find("PlayerShirt/PlayerRating").gameObject.SetActive(true);
                    playerObject.transform.Find("PlayerShirt/PlayerRating/Text").GetComponent<Text>().color = Game.instance.getColourForText(matchPlayerStats[playerIndexCorrected].perf);
                }

                if (usage == TacticsUsage.SUB)
                {
                    // Bench cards show a performance figure only for players who have left the
                    // pitch, whether confirmed or pending; the others show a dash.
                    playerObject.transform.Find("PlayerShirt/PlayerRating/Text").GetComponent<Text>().text = subbedOff.Contains(playerID) || subsPending.Contains(playerID) ? matchPlayerStats[playerIndexCorrected].perf.ToString() : "-";
                    playerObject.transform.Find("PlayerShirt/PlayerRating").gameObject.SetActive(true);
                    playerObject.transform.Find("PlayerShirt/PlayerRating/Text").GetComponent<Text>().color = Game.instance.getColourForText(matchPlayerStats[playerIndexCorrected].perf);
                }
            }
            // The armband goes on the pitch card whose slot equals the stored captain slot.
            playerObject.transform.Find("PlayerShirt/Captain").gameObject.SetActive(GetTacticsReference().inst.captain == playerIndex && usage == TacticsUsage.LINEUP);
        }

        /// <summary>
        /// Fills a role card for the player at the given slot. ChangePlayerInstruction first wraps
        /// the slot into the range minIndex to 10 and writes the result back through the ref, so
        /// callers that store the index afterwards store the wrapped value. The card hides
        /// position, fitness and morale and shows one displayed attribute chosen by the role; both
        /// free-kick roles share one attribute, and both corner roles share another.
        /// </summary>
        void GenerateRolePlayer(TacticsPlayer player, ref byte playerIndex, byte minIndex = 0)
        {
            string name = ChangePlayerInstruction(ref playerIndex, minIndex);

            player.playerID = lineup[playerIndex];

            if (name.Length > 13)
            {
                name = name.Substring(0, Math.Min(name.Length, 13));
            }

            player.transform.Find("PlayerShirt/PlayerNameBox").GetComponent<Text>().text = name;
            player.transform.Find("PlayerShirt/PlayerNameBox/TextVisual").GetComponent<Text>().text = name;

            int pos = PlayerData.GetPosition(player.playerID);
            bool isGK = (pos & Constants.CONST_POSITION_MASK_GK) != 0;

            player.transform.Find("PlayerShirt").GetComponent<Image>().color = isGK ? Color.green : Helpers.HexToColour(Game.instance.g_ClubData[Game.instance.ManagedClub[Game.instance.g_currUser].ClubID].HomeColour1);
            player.transform.Find("PlayerShirt/Pos").gameObject.SetActive(false);
            player.transform.Find("PlayerShirt/progbar").gameObject.SetActive(false);
            player.transform.Find("PlayerShirt/PlayerMoral").gameObject.SetActive(false);

            string text = string.Empty;
            PlayerAttributes playerAttributes = Attributes.GetAttributesForDisplay(player.playerID);

            switch (player.roleVal)
            {
                case TacticsInstructionRole.CAPTAIN:
                    {
                        text = playerAttributes.attrsDisplay[8].ToString();
                        break;
                    }
                case TacticsInstructionRole.PEN_TAKER:
                    {
                        text = playerAttributes.attrsDisplay[24].ToString();
                        break;
                    }
                case TacticsInstructionRole.FK_LEFT:
                case TacticsInstructionRole.FK_RIGHT:
                    {
                        text = playerAttributes.attrsDisplay[23].ToString();
                        break;
                    }
                case TacticsInstructionRole.CORNER_LEFT:
                case TacticsInstructionRole.CORNER_RIGHT:
                    {
                        text = playerAttributes.attrsDisplay[22].ToString();
                        break;
                    }
                    
            }

            player.transform.Find("PlayerShirt/PlayerRatingOverall/Image/Num").GetComponent<Text>().text = text;
        }

        /// <summary>
        /// Position names are looked up by the row and then the column of the slot's grid position.
        /// </summary>
        string getFormationPositionName(FormationPosData formationValues)
        {
            string text = string.Empty;
            text = Tactics.formationPositionNames[formationValues.pos[1], formationValues.pos[0]];
            return text;
        }

        /// <summary>
        /// The same distance search as showBestPositions, but without the grid-mask check. It
        /// appends 100 minus the smallest distance to playerRatings and returns white at 0, orange
        /// below 15 and red otherwise. Example: a distance of 10 gives a rating of 90 and orange,
        /// while a position mask with no bits set keeps 100, giving a rating of 0 and red.
        /// </summary>
        Color GetOutOfPosition(int playerPos, int x, int y)
        {
            int posiIndex = 1;
            byte smallestDist = 100;

            for (int i = 0; i < 16; i++)
            {
                if (i > 0)
                    posiIndex <<= 1;

                if ((playerPos & posiIndex) != 0)
                {
                    byte pP = FormationData.Grid_outtapos_multi[i, y, x];
                    if (pP < smallestDist)
                        smallestDist = pP;
                }
            }

            byte pv = (byte)(100 - smallestDist);

            playerRatings.Add(pv);

            if (smallestDist == 0)
            {
                return Color.white;
            }
            else if (smallestDist < 15)
                return Helpers.HexToColour("FF6200FF");
            else
                return Color.red;
        }

        /// <summary>
        /// Turns grid columns 0 to 6 into a mirrored, signed offset from the pitch centre: column 0
        /// is +3, column 3 is 0 and column 6 is -3. Any other value gives 0.
        /// </summary>
        int SwitchPosXFormationData(int posX)
        {
            switch (posX)
            {
                case 6:
                    return -3;
                case 5:
                    return -2;
                case 4:
                    return -1;
                case 3:
                    return 0;
                case 2:
                    return 1;
                case 1:
                    return 2;
                case 0:
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Builds the formation picker the first time it is opened, when the template box is still
        /// the only child. Each non-empty formation gets a clone showing its name, and the current
        /// formation starts switched on and highlighted. Turning a box on or off recolours it,
        /// applies that formation with player roles reset, completes a waiting tutorial step and
        /// updates the tab label. The template stays hidden.
        /// </summary>
        void DrawFormationPanel()
        {
            GameObject formations = transform.Find("RightPanel/Formations").gameObject;
            GameObject formationBox = formations.transform.Find("FormationContent/ScrollView/FormationPanel/FormationBox").gameObject;
            byte tacticsID = GetTacticsReference().inst.formationid;

            if (formationBox.transform.parent.childCount == 1)
            {
                for (byte i = 0; i < FormationData.g_formations.Length; i++)
                {
                    if (FormationData.g_formations[i].Length > 0)
                    {
                        // A fresh variable on each pass, so each listener keeps its own formation
                        // ID rather than the loop counter's final value.
                        byte formationID = i;
                        GameObject boxClone = Instantiate(formationBox, formationBox.transform.parent, false);
                        boxClone.name = "Formation " + i;
                        boxClone.transform.Find("FormationTitle").GetComponentInChildren<Text>().text = FormationData.GetName(i);

                        if (formationID == tacticsID)
                        {
                            boxClone.GetComponent<Toggle>().isOn = true;
                            boxClone.GetComponent<Image>().color = Helpers.HexToColour("04B07FFF");
                        }
                        boxClone.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value)
                        {
                            if (value == true)
                                boxClone.GetComponent<Image>().color = Helpers.HexToColour("04B07FFF");
                            else
                                boxClone.GetComponent<Image>().color = Helpers.HexToColour("565656ff");

                            DrawFormation(formationID, true);
                            if (Game.instance.tutorial.IsWaitingForAction())
                            {
                                Game.instance.tutorial.CompleteAction();
                            }
                            SetFormationTabText();
                        });

                        boxClone.SetActive(true);
                    }
                }
            }
            formationBox.SetActive(false);
        }

        /// <summary>
        /// Toggles the player-instruction overlay and disables dragging while it is shown. Each
        /// direction toggle on a pitch card gets one fresh listener, bound to instruction j + 1 and
        /// to the card's child index as the lineup slot. Toggles are enabled only while the overlay
        /// is shown, and on closing only the toggles that are off are hidden, so chosen directions
        /// stay visible.
        /// </summary>
        void ShowPlayerInstructions()
        {
            plyInstShown = !plyInstShown;
            canDrag = !plyInstShown;

            // Player Instructions
            GameObject formationGO = transform.Find("TacticPitch/Formation").gameObject;

            for (int i = 0; i < formationGO.transform.childCount; i++)
            {
                Transform instructionsDir = formationGO.transform.GetChild(i).transform.Find("Directions");

                if (instructionsDir != null)
                {
                    int lineupIx = i;

                    for (int j = 0; j < instructionsDir.transform.childCount; j++)
                    {
                        Transform child = instructionsDir.transform.GetChild(j);
                        int instruction = j + 1;

                        // Listeners are cleared first, so repeated toggling leaves one handler per
                        // toggle.
                        child.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();

                        child.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool value)
                        {
                            SetInstructions(value, child.gameObject, instruction, lineupIx);
                        });

                        child.GetComponent<Toggle>().enabled = plyInstShown;

                        if (!child.GetComponent<Toggle>().isOn)
                            child.gameObject.SetActive(plyInstShown);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the direction for one slot, using the instruction number when switched on and 0
        /// when off, and tints the toggle to match.
        /// </summary>
        void SetInstructions(bool value, GameObject playerInstrGO, int instruction, int lineupIx)
        {
            if (value == true)
            {
                playerInstrGO.transform.GetComponent<Image>().color = instrColour;
                GetTacticsReference().inst.plyrinst[lineupIx] = instruction;
            }
            else
            {
                playerInstrGO.transform.GetComponent<Image>().color = noInstrColour;
                GetTacticsReference().inst.plyrinst[lineupIx] = 0;
            }

        }

        /// <summary>
        /// Shows the chosen direction: 1 shows and switches on Up, and 2 shows and switches on
        /// Down. Any other value leaves both as they are.
        /// </summary>
        void FillDirectionIndicators(int instruction, GameObject playerDirections)
        {
            if (instruction == 1)
            {
                playerDirections.transform.Find("Up").gameObject.SetActive(true);
                playerDirections.transform.Find("Down").gameObject.SetActive(false);
                playerDirections.transform.Find("Up").GetComponent<Toggle>().isOn = true;
            }
            else if (instruction == 2)
            {
                playerDirections.transform.Find("Up").gameObject.SetActive(false);
                playerDirections.transform.Find("Down").gameObject.SetActive(true);
                playerDirections.transform.Find("Down").GetComponent<Toggle>().isOn = true;
            }
        }

        /// <summary>
        /// Loads each team instruction from the tactics and wires its control. Sliders are 0-based
        /// and the tactics are 1-based, so a slider at 2 stores 3. Cyclers step by one and wrap:
        /// going left from the first key reaches 0 and jumps to the last key, and going right past
        /// Count jumps to the first key, which relies on the keys running from 1 to Count. Width,
        /// mentality and backline changes re-run CalculateFormationBoxPositions because they move
        /// the cards.
        /// </summary>
        void DrawTeamInstructions()
        {
            Transform teamInstructions = transform.Find("RightPanel/Instructions/TeamInstructions");
            Transform generalInstructions = teamInstructions.Find("GeneralInstructions");
            Transform attackingInstructions = teamInstructions.Find("AttackingInstructions");
            Transform defensiveInstructions = teamInstructions.Find("DefenceInstructions");

            // Width
            currWidthStyle = GetTacticsReference().inst.width;
            generalInstructions.Find("Width/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.widthStyle[currWidthStyle]);

            generalInstructions.Find("Width/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float value)
           {
               currWidthStyle = (byte)Mathf.RoundToInt(value + 1);
               GetTacticsReference().inst.width = currWidthStyle;

               generalInstructions.Find("Width/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.widthStyle[currWidthStyle]);
               CalculateFormationBoxPositions();
           });

            // Setting the value after the listener is attached lets the callback run when the
            // value changes, which re-places the cards for the loaded width.
            generalInstructions.Find("Width/Slider").GetComponent<Slider>().value = currWidthStyle - 1;

            // Mentality
            currMentalityStyle = GetTacticsReference().inst.mentality;
            generalInstructions.Find("Mentality/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.mentalityStyle[currMentalityStyle]);
            generalInstructions.Find("Mentality/Slider").GetComponent<Slider>().value = currMentalityStyle - 1;

            generalInstructions.Find("Mentality/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float value)
           {
               currMentalityStyle = (byte)Mathf.RoundToInt(value + 1);
               GetTacticsReference().inst.mentality = currMentalityStyle;

               generalInstructions.Find("Mentality/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.mentalityStyle[currMentalityStyle]);
               CalculateFormationBoxPositions();
           });

            generalInstructions.Find("Mentality/Slider").GetComponent<Slider>().value = currMentalityStyle - 1;

            // TempBalance
            currTempoStyle = GetTacticsReference().inst.tempoid;
            // Tempo is kept in the range 1 to 3; values outside it are clamped before the label
            // lookup, and pressing is handled the same way.
            if (currTempoStyle > 3)
                currTempoStyle = 3;
            if (currTempoStyle < 1)
                currTempoStyle = 1;

            generalInstructions.Find("Tempo/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.tempoStyle[currTempoStyle]);
            generalInstructions.Find("Tempo/Slider").GetComponent<Slider>().value = currTempoStyle - 1;

            generalInstructions.Find("Tempo/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float value)
           {
               currTempoStyle = (byte)Mathf.RoundToInt(value + 1);
               GetTacticsReference().inst.tempoid = currTempoStyle;

               generalInstructions.Find("Tempo/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.tempoStyle[currTempoStyle]);
           });

            generalInstructions.Find("Tempo/Slider").GetComponent<Slider>().value = currTempoStyle - 1;

            // creativity
            currCreativity = GetTacticsReference().inst.creativity;

            Transform creativityCycler = generalInstructions.transform.Find("Creativity/Cycler");

            creativityCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.creativeStyle[currCreativity]);
            // Cycler listeners are cleared before new ones are added, so repeated draws keep one
            // handler per button.
            creativityCycler.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            creativityCycler.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currCreativity--;
                // Example: with creativity keys 1 to 3, pressing left at 1 gives 0, which wraps to
                // 3.
                if (currCreativity == 0)
                    currCreativity = Tactics.creativeStyle.Last().Key;
                creativityCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.creativeStyle[currCreativity]);
                GetTacticsReference().inst.creativity = currCreativity;
            });

            creativityCycler.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            creativityCycler.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currCreativity++;
                if (currCreativity > Tactics.creativeStyle.Count)
                    currCreativity = Tactics.creativeStyle.First().Key;
                creativityCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.creativeStyle[currCreativity]);
                GetTacticsReference().inst.creativity = currCreativity;
            });

            // Passing
            currPassingStyle = GetTacticsReference().inst.passingstyleid;

            Transform passingCycler = attackingInstructions.transform.Find("PassingStyle/Cycler");

            passingCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.passingStyles[currPassingStyle]);
            passingCycler.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            passingCycler.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currPassingStyle--;
                if (currPassingStyle == 0)
                    currPassingStyle = Tactics.passingStyles.Last().Key;
                passingCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.passingStyles[currPassingStyle]);
                GetTacticsReference().inst.passingstyleid = currPassingStyle;
            });

            passingCycler.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            passingCycler.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currPassingStyle++;
                if (currPassingStyle > Tactics.passingStyles.Count)
                    currPassingStyle = Tactics.passingStyles.First().Key;
                passingCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.passingStyles[currPassingStyle]);
                GetTacticsReference().inst.passingstyleid = currPassingStyle;
            });


            // Style
            currAttStyle = GetTacticsReference().inst.attackingstyle;

            Transform styleCycler = attackingInstructions.transform.Find("Style/Cycler");

            styleCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.attackingStyle[currAttStyle]);
            styleCycler.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            styleCycler.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currAttStyle--;
                if (currAttStyle == 0)
                    currAttStyle = Tactics.attackingStyle.Last().Key;
                styleCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.attackingStyle[currAttStyle]);
                GetTacticsReference().inst.attackingstyle = currAttStyle;
            });

            styleCycler.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            styleCycler.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currAttStyle++;
                if (currAttStyle > Tactics.attackingStyle.Count)
                    currAttStyle = Tactics.attackingStyle.First().Key;
                styleCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.attackingStyle[currAttStyle]);
                GetTacticsReference().inst.attackingstyle = currAttStyle;
            });

            // Forwards
            currForwards = GetTacticsReference().inst.attforwards;

            Transform forwardsCycler = attackingInstructions.transform.Find("Forwards/Cycler");

            forwardsCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.forwardsInstruction[currForwards]);
            forwardsCycler.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            forwardsCycler.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currForwards--;
                if (currForwards == 0)
                    currForwards = Tactics.forwardsInstruction.Last().Key;
                forwardsCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.forwardsInstruction[currForwards]);
                GetTacticsReference().inst.attforwards = currForwards;
            });

            forwardsCycler.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            forwardsCycler.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currForwards++;
                if (currForwards > Tactics.forwardsInstruction.Count)
                    currForwards = Tactics.forwardsInstruction.First().Key;
                forwardsCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.forwardsInstruction[currForwards]);
                GetTacticsReference().inst.attforwards = currForwards;
            });

            // Midfielders
            currMidfielders = GetTacticsReference().inst.attmidfielders;

            Transform midfieldersCycler = attackingInstructions.transform.Find("Midfielders/Cycler");

            midfieldersCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.midfieldersInstruction[currMidfielders]);
            midfieldersCycler.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            midfieldersCycler.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currMidfielders--;
                if (currMidfielders == 0)
                    currMidfielders = Tactics.midfieldersInstruction.Last().Key;
                midfieldersCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.midfieldersInstruction[currMidfielders]);
                GetTacticsReference().inst.attmidfielders = currMidfielders;
            });

            midfieldersCycler.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            midfieldersCycler.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currMidfielders++;
                if (currMidfielders > Tactics.midfieldersInstruction.Count)
                    currMidfielders = Tactics.midfieldersInstruction.First().Key;
                midfieldersCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.midfieldersInstruction[currMidfielders]);
                GetTacticsReference().inst.attmidfielders = currMidfielders;
            });

            // Wingers
            currWingers = GetTacticsReference().inst.attwingers;

            Transform wingersCycler = attackingInstructions.transform.Find("Wingers/Cycler");

            wingersCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.wingersInstruction[currWingers]);
            wingersCycler.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            wingersCycler.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currWingers--;
                if (currWingers == 0)
                    currWingers = Tactics.wingersInstruction.Last().Key;
                wingersCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.wingersInstruction[currWingers]);
                GetTacticsReference().inst.attwingers = currWingers;
            });

            wingersCycler.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            wingersCycler.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currWingers++;
                if (currWingers > Tactics.wingersInstruction.Count)
                    currWingers = Tactics.wingersInstruction.First().Key;
                wingersCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.wingersInstruction[currWingers]);
                GetTacticsReference().inst.attwingers = currWingers;
            });

            // Pressing
            currPressingStyle = GetTacticsReference().inst.pressingid;
            if (currPressingStyle > 3)
                currPressingStyle = 3;
            if (currPressingStyle < 1)
                currPressingStyle = 1;

            Transform pressingCycler = defensiveInstructions.transform.Find("Pressing/Cycler");

            pressingCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.pressingStyle[currPressingStyle]);
            pressingCycler.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            pressingCycler.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currPressingStyle--;
                if (currPressingStyle == 0)
                    currPressingStyle = Tactics.pressingStyle.Last().Key;
                pressingCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.pressingStyle[currPressingStyle]);
                GetTacticsReference().inst.pressingid = currPressingStyle;
            });

            pressingCycler.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            pressingCycler.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate {
                currPressingStyle++;
                if (currPressingStyle > Tactics.pressingStyle.Count)
                    currPressingStyle = Tactics.pressingStyle.First().Key;
                pressingCycler.Find("Selected").GetComponent<Text>().text = Translation.GetText(Tactics.pressingStyle[currPressingStyle]);
                GetTacticsReference().inst.pressingid = currPressingStyle;
            });

            // Tackling
            currTacklingStyle = GetTacticsReference().inst.tacklingstyle;
            defensiveInstructions.Find("Tackling/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.tacklingStyles[currTacklingStyle]);

            defensiveInstructions.Find("Tackling/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float value)
           {
               currTacklingStyle = (byte)Mathf.RoundToInt(value + 1);
               GetTacticsReference().inst.tacklingstyle = currTacklingStyle;

               defensiveInstructions.Find("Tackling/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.tacklingStyles[currTacklingStyle]);
           });

            defensiveInstructions.Find("Tackling/Slider").GetComponent<Slider>().value = currTacklingStyle - 1;

            // Backline
            currBackLine = GetTacticsReference().inst.backline;
            defensiveInstructions.Find("BackLine/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.backLineStyle[currBackLine]);

            defensiveInstructions.Find("BackLine/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float value)
           {
               currBackLine = (byte)Mathf.RoundToInt(value + 1);
               GetTacticsReference().inst.backline = currBackLine;

               defensiveInstructions.Find("BackLine/Slider/SliderLabel").GetComponent<Text>().text = Translation.GetText(Tactics.backLineStyle[currBackLine]);
               CalculateFormationBoxPositions();
           });

            defensiveInstructions.Find("BackLine/Slider").GetComponent<Slider>().value = currBackLine - 1;
        }

        /// <summary>
        /// Fills the six role pickers. In a match, each role is re-derived from its stored slot:
        /// the player now in that slot if he is still available on the pitch, and -1 otherwise.
        /// Each role ID is then turned into a lineup slot. When the ID is not in lineup, the
        /// fallback is slot 0 for the captain, slot 9 for penalties and slot 7 for free kicks and
        /// corners. Each arrow button steps the slot, lets GenerateRolePlayer wrap it, stores the
        /// new holder's ID and slot, and redraws the formation.
        /// </summary>
        void DrawPlayerInstructions()
        {
            GameObject rightPanel = transform.Find("RightPanel/Instructions/TeamInstructions/RoleInstructions/Content").gameObject;

            if (isMatch)
            {
                // Pitch slots only. Sent-off and subbed-off players are set to 0, so they match no
                // role and are then dropped.
                playersAvailble = lineup.ToList().GetRange(0, 11);

                for (int i = 0; i < playersAvailble.Count; i++)
                {
                    if (sentOffPlayers.Contains(playersAvailble[i]) || subbedOff.Contains(playersAvailble[i]))
                        playersAvailble[i] = 0;
                }
            }

            int captainID = GetTacticsReference().inst.captainid;
            int penTakerID = GetTacticsReference().inst.penaltytakerid;
            int freeKickLeftID = GetTacticsReference().inst.deadballtakerleftid;
            int freeKickRightID = GetTacticsReference().inst.deadballtakerrightid;
            int cornerTakerLeftID = GetTacticsReference().inst.cornertakerleftid;
            int cornerTakerRightID = GetTacticsReference().inst.cornertakerrightid;

            if (isMatch)
            {
                captainID = -1;
                penTakerID = -1;
                freeKickLeftID = -1;
                freeKickRightID = -1;
                cornerTakerLeftID = -1;
                cornerTakerRightID = -1;

                for (int i = 0; i < 11; i++)
                {
                    if (playersAvailble[i] == lineup[tacticsMatch.inst.captain])
                        captainID = playersAvailble[i];

                    if (playersAvailble[i] == lineup[tacticsMatch.inst.penaltytaker])
                        penTakerID = playersAvailble[i];

                    if (playersAvailble[i] == lineup[tacticsMatch.inst.deadballtakerleft])
                        freeKickLeftID = playersAvailble[i];

                    if (playersAvailble[i] == lineup[tacticsMatch.inst.deadballtakerright])
                        freeKickRightID = playersAvailble[i];

                    if (playersAvailble[i] == lineup[tacticsMatch.inst.cornertakerleft])
                        cornerTakerLeftID = playersAvailble[i];

                    if (playersAvailble[i] == lineup[tacticsMatch.inst.cornertakerright])
                        cornerTakerRightID = playersAvailble[i];
                }


                // Removed 0s after sent offs and when we sub players off dont allow to select them
                playersAvailble.RemoveAll(i => i == 0);
            }


            // IndexOf searches the whole lineup, so a holder now on the bench yields a slot above
            // 10, which GenerateRolePlayer wraps to the role's first slot. Example: a penalty
            // taker found at slot 13 becomes slot 1.
            if (Array.IndexOf(lineup, captainID) == -1)
            {
                this.capIndex = 0;
                captainID = lineup[this.capIndex];
            }
            else
            {
                this.capIndex = (byte)Array.IndexOf(lineup, captainID);
            }

            if (Array.IndexOf(lineup, penTakerID) == -1)
            {
                this.penaltyIndex = 9;
                penTakerID = lineup[this.penaltyIndex];
            }
            else
            {
                this.penaltyIndex = (byte)Array.IndexOf(lineup, penTakerID);
            }

            if (Array.IndexOf(lineup, freeKickLeftID) == -1)
            {
                this.freeKickLeftIndex = 7;
                freeKickLeftID = lineup[this.freeKickLeftIndex];
            }
            else
            {
                this.freeKickLeftIndex = (byte)Array.IndexOf(lineup, freeKickLeftID);
            }

            if (Array.IndexOf(lineup, freeKickRightID) == -1)
            {
                this.freeKickRightIndex = 7;
                freeKickRightID = lineup[this.freeKickRightIndex];
            }
            else
            {
                this.freeKickRightIndex = (byte)Array.IndexOf(lineup, freeKickRightID);
            }

            if (Array.IndexOf(lineup, cornerTakerLeftID) == -1)
            {
                this.cornerTakerLeftIndex = 7;
                cornerTakerLeftID = lineup[this.cornerTakerLeftIndex];
            }
            else
            {
                this.cornerTakerLeftIndex = (byte)Array.IndexOf(lineup, cornerTakerLeftID);
            }

            if (Array.IndexOf(lineup, cornerTakerRightID) == -1)
            {
                this.cornerTakerRightIndex = 7;
                cornerTakerRightID = lineup[this.cornerTakerRightIndex];
            }
            else
            {
                this.cornerTakerRightIndex = (byte)Array.IndexOf(lineup, cornerTakerRightID);
            }


            // Now populate the instructions combo boxes
            Transform captainOptions = rightPanel.transform.Find("Captain/Options");
            // Created only once; later draws reuse the card and just refresh it.
            if (this.captainTacticsPlayer == null)
            {
                this.captainTacticsPlayer = TacticsPlayer.CreateNew(captainID, captainOptions, TacticsUsage.ROLES);
                this.captainTacticsPlayer.roleVal = TacticsInstructionRole.CAPTAIN;

                RectTransform captainTransform = captainTacticsPlayer.GetComponent<RectTransform>();

                captainTransform.anchorMin = new Vector2(0.5f, 0.5f);
                captainTransform.anchorMax = new Vector2(0.5f, 0.5f);
                captainTransform.anchoredPosition = Vector2.zero;
            }

            GenerateRolePlayer(this.captainTacticsPlayer, ref this.capIndex);

            captainOptions.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            captainOptions.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                // Example: stepping capIndex 0 left gives 255, which wraps to 10; stepping right
                // from 10 gives 11, which wraps to 0.
                this.capIndex--;
                this.GenerateRolePlayer(this.captainTacticsPlayer, ref this.capIndex);
                // Stored after GenerateRolePlayer, so the tactics get the wrapped slot rather than
                // the raw step.
                GetTacticsReference().inst.captainid = this.lineup[this.capIndex];
                GetTacticsReference().inst.captain = this.capIndex;
                DrawFormation(currentFormationID);
            });

            captainOptions.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            captainOptions.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.capIndex++;
                this.GenerateRolePlayer(this.captainTacticsPlayer, ref this.capIndex);
                GetTacticsReference().inst.captainid = this.lineup[this.capIndex];
                GetTacticsReference().inst.captain = this.capIndex;
                DrawFormation(currentFormationID);
            });

            Transform penTakerOptions = rightPanel.transform.Find("PenTaker/Options");
            if (this.penTakerTacticsPlayer == null)
            {
                this.penTakerTacticsPlayer = TacticsPlayer.CreateNew(penTakerID, penTakerOptions, TacticsUsage.ROLES);
                this.penTakerTacticsPlayer.roleVal = TacticsInstructionRole.PEN_TAKER;

                RectTransform penTakerTransform = penTakerTacticsPlayer.GetComponent<RectTransform>();

                penTakerTransform.anchorMin = new Vector2(0.5f, 0.5f);
                penTakerTransform.anchorMax = new Vector2(0.5f, 0.5f);
                penTakerTransform.anchoredPosition = Vector2.zero;
            }

            GenerateRolePlayer(this.penTakerTacticsPlayer, ref this.penaltyIndex, 1);

            penTakerOptions.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            penTakerOptions.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                // Example: stepping a penaltyIndex of 1 left gives 0, which is below the first
                // slot of 1, so it wraps to 10.
                this.penaltyIndex--;
                this.GenerateRolePlayer(this.penTakerTacticsPlayer, ref this.penaltyIndex, 1);
                GetTacticsReference().inst.penaltytakerid = this.lineup[this.penaltyIndex];
                GetTacticsReference().inst.penaltytaker = this.penaltyIndex;
                DrawFormation(currentFormationID);
            });

            penTakerOptions.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            penTakerOptions.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.penaltyIndex++;
                this.GenerateRolePlayer(this.penTakerTacticsPlayer, ref this.penaltyIndex, 1);
                GetTacticsReference().inst.penaltytakerid = this.lineup[this.penaltyIndex];
                GetTacticsReference().inst.penaltytaker = this.penaltyIndex;
                DrawFormation(currentFormationID);
            });

            Transform fkLeftOptions = rightPanel.transform.Find("FreeKickL/Options");
            if (this.fkTakerLeftTacticsPlayer == null)
            {
                this.fkTakerLeftTacticsPlayer = TacticsPlayer.CreateNew(freeKickLeftID, fkLeftOptions, TacticsUsage.ROLES);
                this.fkTakerLeftTacticsPlayer.roleVal = TacticsInstructionRole.FK_LEFT;

                RectTransform fkTakerLeftTransform = fkTakerLeftTacticsPlayer.GetComponent<RectTransform>();

                fkTakerLeftTransform.anchorMin = new Vector2(0.5f, 0.5f);
                fkTakerLeftTransform.anchorMax = new Vector2(0.5f, 0.5f);
                fkTakerLeftTransform.anchoredPosition = Vector2.zero;
            }

            GenerateRolePlayer(this.fkTakerLeftTacticsPlayer, ref this.freeKickLeftIndex, 1);

            fkLeftOptions.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            fkLeftOptions.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.freeKickLeftIndex--;
                this.GenerateRolePlayer(this.fkTakerLeftTacticsPlayer, ref this.freeKickLeftIndex, 1);
                GetTacticsReference().inst.deadballtakerleftid = this.lineup[this.freeKickLeftIndex];
                GetTacticsReference().inst.deadballtakerleft = this.freeKickLeftIndex;
                DrawFormation(currentFormationID);
            });

            fkLeftOptions.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            fkLeftOptions.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.freeKickLeftIndex++;
                this.GenerateRolePlayer(this.fkTakerLeftTacticsPlayer, ref this.freeKickLeftIndex, 1);
                GetTacticsReference().inst.deadballtakerleftid = this.lineup[this.freeKickLeftIndex];
                GetTacticsReference().inst.deadballtakerleft = this.freeKickLeftIndex;
                DrawFormation(currentFormationID);
            });


            Transform fkRightOptions = rightPanel.transform.Find("FreeKickR/Options");
            if (this.fkTakerRightTacticsPlayer == null)
            {
                this.fkTakerRightTacticsPlayer = TacticsPlayer.CreateNew(freeKickRightID, fkRightOptions, TacticsUsage.ROLES);
                this.fkTakerRightTacticsPlayer.roleVal = TacticsInstructionRole.FK_RIGHT;

                RectTransform fkTakerRightTransform = fkTakerRightTacticsPlayer.GetComponent<RectTransform>();

                fkTakerRightTransform.anchorMin = new Vector2(0.5f, 0.5f);
                fkTakerRightTransform.anchorMax = new Vector2(0.5f, 0.5f);
                fkTakerRightTransform.anchoredPosition = Vector2.zero;
            }

            GenerateRolePlayer(this.fkTakerRightTacticsPlayer, ref this.freeKickRightIndex, 1);
            fkRightOptions.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            fkRightOptions.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.freeKickRightIndex--;
                this.GenerateRolePlayer(this.fkTakerRightTacticsPlayer, ref this.freeKickRightIndex, 1);
                GetTacticsReference().inst.deadballtakerrightid = this.lineup[this.freeKickRightIndex];
                GetTacticsReference().inst.deadballtakerright = this.freeKickRightIndex;
                DrawFormation(currentFormationID);
            });

            fkRightOptions.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            fkRightOptions.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.freeKickRightIndex++;
                this.GenerateRolePlayer(this.fkTakerRightTacticsPlayer, ref this.freeKickRightIndex, 1);
                GetTacticsReference().inst.deadballtakerrightid = this.lineup[this.freeKickRightIndex];
                GetTacticsReference().inst.deadballtakerright = this.freeKickRightIndex;
                DrawFormation(currentFormationID);
            });


            Transform cornerLeftOptions = rightPanel.transform.Find("CornerTakerL/Options");
            if (this.cornerTakerLeftTacticsPlayer == null)
            {
                this.cornerTakerLeftTacticsPlayer = TacticsPlayer.CreateNew(cornerTakerLeftID, cornerLeftOptions, TacticsUsage.ROLES);
                this.cornerTakerLeftTacticsPlayer.roleVal = TacticsInstructionRole.CORNER_LEFT;

                RectTransform cornerTakerLeftTransform = cornerTakerLeftTacticsPlayer.GetComponent<RectTransform>();

                cornerTakerLeftTransform.anchorMin = new Vector2(0.5f, 0.5f);
                cornerTakerLeftTransform.anchorMax = new Vector2(0.5f, 0.5f);
                cornerTakerLeftTransform.anchoredPosition = Vector2.zero;
            }

            GenerateRolePlayer(this.cornerTakerLeftTacticsPlayer, ref this.cornerTakerLeftIndex, 1);
            cornerLeftOptions.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            cornerLeftOptions.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.cornerTakerLeftIndex--;
                this.GenerateRolePlayer(this.cornerTakerLeftTacticsPlayer, ref this.cornerTakerLeftIndex, 1);
                GetTacticsReference().inst.cornertakerleftid = this.lineup[this.cornerTakerLeftIndex];
                GetTacticsReference().inst.cornertakerleft = this.cornerTakerLeftIndex;
                DrawFormation(currentFormationID);
            });

            cornerLeftOptions.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            cornerLeftOptions.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.cornerTakerLeftIndex++;
                this.GenerateRolePlayer(this.cornerTakerLeftTacticsPlayer, ref this.cornerTakerLeftIndex, 1);
                GetTacticsReference().inst.cornertakerleftid = this.lineup[this.cornerTakerLeftIndex];
                GetTacticsReference().inst.cornertakerleft = this.cornerTakerLeftIndex;
                DrawFormation(currentFormationID);
            });

            Transform cornerRightOptions = rightPanel.transform.Find("CornerTakerR/Options");
            if (this.cornerTakerRightTacticsPlayer == null)
            {
                this.cornerTakerRightTacticsPlayer = TacticsPlayer.CreateNew(cornerTakerRightID, cornerRightOptions, TacticsUsage.ROLES);
                this.cornerTakerRightTacticsPlayer.roleVal = TacticsInstructionRole.CORNER_RIGHT;

                RectTransform cornerTakerRightTransform = cornerTakerRightTacticsPlayer.GetComponent<RectTransform>();

                cornerTakerRightTransform.anchorMin = new Vector2(0.5f, 0.5f);
                cornerTakerRightTransform.anchorMax = new Vector2(0.5f, 0.5f);
                cornerTakerRightTransform.anchoredPosition = Vector2.zero;
            }

            GenerateRolePlayer(this.cornerTakerRightTacticsPlayer, ref this.cornerTakerRightIndex, 1);

            cornerRightOptions.Find("LeftBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            cornerRightOptions.Find("LeftBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.cornerTakerRightIndex--;
                this.GenerateRolePlayer(this.cornerTakerRightTacticsPlayer, ref this.cornerTakerRightIndex, 1);
                GetTacticsReference().inst.cornertakerrightid = this.lineup[this.cornerTakerRightIndex];
                GetTacticsReference().inst.cornertakerright = this.cornerTakerRightIndex;
                DrawFormation(currentFormationID);
            });

            cornerRightOptions.Find("RightBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            cornerRightOptions.Find("RightBtn").GetComponent<Button>().onClick.AddListener(delegate () {
                this.cornerTakerRightIndex++;
                this.GenerateRolePlayer(this.cornerTakerRightTacticsPlayer, ref this.cornerTakerRightIndex, 1);
                GetTacticsReference().inst.cornertakerrightid = this.lineup[this.cornerTakerRightIndex];
                GetTacticsReference().inst.cornertakerright = this.cornerTakerRightIndex;
                DrawFormation(currentFormationID);
            });
        }

        /// <summary>
        /// Wraps a role slot into the range startIndex to 10 and returns the short name of the
        /// player in that slot. A value below startIndex, or 255 from a byte decrement past 0, goes
        /// to 10; a value above 10 goes to startIndex.
        /// </summary>
        string ChangePlayerInstruction(ref byte playerIndex, byte startIndex = 0)
        {
            if (playerIndex < startIndex || playerIndex == byte.MaxValue)
            {
                playerIndex = 10;
            }
            else if (playerIndex > 10)
            {
                playerIndex = startIndex;
            }

            return Player.GetShortName(lineup[playerIndex]);
        }

        /// <summary>
        /// Morale bands: up to 2 is very low, 3 to 4 low, 5 to 6 average, 7 to 8 good, and above 8
        /// very good.
        /// </summary>
        Sprite GetMoralSprite(int morale)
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
        /// Suspension is checked against the competition of the managed club's next fixture; with
        /// no next fixture, the player counts as not suspended.
        /// </summary>
        bool IsPlayerSuspended(int playerID)
        {
            NextFixtureInfo nextFixture = Game.instance.GetNextFixture(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID);
            if (nextFixture != null)
            {
                Fixture fixture = nextFixture.fixture;
                return Player.IsSuspended(playerID, Player.GetAssociationID(playerID), fixture.competitiontype, fixture.competitionid);
            }
            else
                return false;
        }


        /// <summary>
        /// Returns the single pooled card for a player, creating and pooling one if none exists.
        /// When the card is requested under a different usage, it is moved to the new parent and
        /// relabelled, so a player moving between pitch, bench and squad keeps the same card
        /// object.
        /// </summary>
        TacticsPlayer FindOrCreateTacticsPlayer(int player, Transform parent, TacticsUsage use)
        {
            for (int i = 0; i < tacticsPlayers.Count; i++)
            {
                if (tacticsPlayers[i].playerID == player)
                {
                    if (use != tacticsPlayers[i].usedFor)
                    {
                        tacticsPlayers[i].transform.SetParent(parent);
                        tacticsPlayers[i].usedFor = use;
                    }
                    return tacticsPlayers[i];
                }
            }

            TacticsPlayer p = TacticsPlayer.CreateNew(player, parent, use);
            tacticsPlayers.Add(p);
            return p;
        }

        /// <summary>
        /// Pool lookup by player ID; returns null when the player has no card.
        /// </summary>
        TacticsPlayer FindTacticsPlayer(int playerid)
        {
            for (int i = 0; i < tacticsPlayers.Count; i++)
            {
                if (tacticsPlayers[i].playerID == playerid)
                {
                    return tacticsPlayers[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the tactical role index for one pitch slot; GeneratePlayer uses it to pick the
        /// card's role arrow on the next draw.
        /// </summary>
        public void SetPlayerRole(int lineupIndex, int roleIndex)
        {
            GetTacticsReference().inst.playerRoles[lineupIndex] = roleIndex;
        }
    }
}
