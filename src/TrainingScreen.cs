/*
 * Keeps the training view in step with Game.instance.g_TrainingDrillSlots, an array with one drill
 * id or NO_DRILL per slot. RedrawAllUnlockedUnlockables draws everything from it, while
 * addDrillToSlot and updateSelectedDrillCounts redraw single parts and write nothing back.
 * BeginTraining hands the session to Training and then redraws only the report, and switchScreens
 * swaps the drills view with the tech tree inherited from FacilitiesTechTree. Every child is found
 * by path, so a renamed or missing object makes the lookup throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The training screen: the drills ("TrainingDrillsContainer/Drills/Drill-&lt;id&gt;", dragged
    /// by DragDropController into the slots "TrainingDrillsContainer/Slots/Slot&lt;n&gt;"), the
    /// begin-training button, the last session's report, and the training tech tree.
    /// </summary>
    public class TrainingScreen : FacilitiesTechTree
    {
        /// <summary>
        /// Points at this screen's own object once RedrawAllUnlockedUnlockables has run.
        /// </summary>
        public GameObject trainingScreen;

        /// <summary>
        /// The names of the attributes the drill trains, comma separated.
        /// </summary>
        public static string getDrillAttributesString(int trainingDrillID)
        {
            // Keeper drills use the keeper names of their attributes; DRILL_ATTRIBUTES is indexed
            // by drill id, and a drill training two attributes gives "A, B".
            bool keeper = TrainingDrills.IsKeeperDrill(trainingDrillID);
            return string.Join(", ", TrainingDrills.DRILL_ATTRIBUTES[trainingDrillID].Select(a => AttributesFunctions.GetAttributeName(a, keeper)).ToArray());
        }

        /// <summary>
        /// Draws the drills (a locked drill greyed, a drill in a slot shown as selected), the slots,
        /// the begin-training button, the last report and the tree.
        /// </summary>
        public void RedrawAllUnlockedUnlockables()
        {
            trainingScreen = gameObject;
            Transform drills = transform.Find("TrainingDrillsContainer/Drills");
            int[] slots = Game.instance.g_TrainingDrillSlots;
            // Every id below NumDrills needs a Drill-<id> child; Find returns null for a missing
            // one and the next call throws.
            for (int drillID = 0; drillID < TrainingDrills.NumDrills; drillID++)
            {
                GameObject drill = drills.Find("Drill-" + drillID).gameObject;
                drill.GetComponent<DragDropElement>().TrainingDrillID = drillID;
                // Level 0 means locked; selected holds when any slot holds this id.
                bool unlocked = TrainingDrills.GetDrillLevel(drillID) > 0;
                bool selected = slots.Contains(drillID);
                drill.transform.Find("Available/Name").GetComponent<Text>().text = selected ? Translation.GetText("selected") : TrainingDrills.getDrillName(drillID);
                drill.transform.Find("Available/Image").GetComponent<Image>().sprite = TrainingDrills.GetDrillSprite(drillID);
                drill.transform.Find("Available").gameObject.SetActive(unlocked);
                drill.transform.Find("Locked").gameObject.SetActive(!unlocked);
                // The collider is off for locked drills and for drills already placed, so such a
                // drill is not offered for dragging again.
                drill.GetComponent<BoxCollider2D>().enabled = unlocked && !selected;
            }
            // There must be a Slot<n> child for every entry of the slots array.
            for (int slot = 0; slot < slots.Length; slot++)
            {
                Slot slotComponent = transform.Find("TrainingDrillsContainer/Slots/Slot" + slot).GetComponent<Slot>();
                slotComponent.SlotNum = slot;
                if (slots[slot] == TrainingDrills.NO_DRILL)
                {
                    slotComponent.isEmpty = true;
                    // The tag marks the slot as open; the empty slot's name is cleared.
                    slotComponent.tag = "TrainingOpenSlot";
                    slotComponent.transform.Find("Name").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    // addDrillToSlot draws the filled slot's name, image and attribute list.
                    addDrillToSlot(slots[slot], slot);
                }
            }
            updateSelectedDrillCounts();

            Button begin = transform.Find("TrainingDrillsContainer/SlotInfo/BeginTrainingBtn").GetComponent<Button>();
            // Listeners are cleared first, so repeated redraws do not stack handlers and one click
            // runs one session.
            begin.onClick.RemoveAllListeners();
            begin.onClick.AddListener(BeginTraining);
            transform.Find("TrainingDrillsContainer/SlotInfo/BeginTrainingBtn/Text").GetComponent<Text>().text = Translation.GetText("begin-training");

            DrawTrainingReport();
            // The tree is drawn even while hidden, so switching views needs no redraw.
            DrawTechTree(gameObject, transform.Find("TreeContainer").gameObject, Facilities.TREE_TRAINING);
        }

        /// <summary>
        /// Runs today's session now, when it has not run and there are drills in the slots.
        /// </summary>
        void BeginTraining()
        {
            // Either no drill is slotted or today's session has already run; the toast picks its
            // message by checking for slotted drills first.
            if (!Training.CanTrainingBeRun())
            {
                Helpers.ShowToast(Translation.GetText(Training.GetSlotDrills().Length == 0 ? "training-no-drills" : "training-done-today"));
                return;
            }
            Training.RunTraining();
            // Only the report and the side bar blobs are redrawn after the session; the drill
            // cards and slots stay as drawn.
            DrawTrainingReport();
            UI.GetInstance().UpdateFacilitiesSideBarBlobs();
            // A tutorial step waiting on this action is completed only after the session has run.
            if (Game.instance.tutorial.IsWaitingForAction())
            {
                Game.instance.tutorial.CompleteAction();
            }
        }

        /// <summary>
        /// The last session: its date, and a line for each attribute a player gained, by drill.
        /// </summary>
        void DrawTrainingReport()
        {
            LastTrainingReport report = Game.instance.g_LastTrainingReport;
            Transform panel = transform.Find("TrainingReport");
            panel.Find("Title").GetComponent<Text>().text = Translation.GetText("training-report");
            // A null drill list means no session has run yet.
            if (report.lastTrainingDrills == null)
            {
                panel.Find("Date").GetComponent<Text>().text = string.Empty;
                panel.Find("Changes").GetComponent<Text>().text = Translation.GetText("None");
                return;
            }
            panel.Find("Date").GetComponent<Text>().text = report.lastTrainingRun.ToString("dd/MM/yyyy");
            List<string> lines = new List<string>();
            foreach (int drillID in report.lastTrainingDrills)
            {
                PlayerTrainingAttributeReportList changes;
                // A drill with no entry in the changes map adds no lines.
                if (!report.lastAttributeChanges.TryGetValue(drillID, out changes))
                {
                    continue;
                }
                foreach (PlayerTrainingAttributeReport change in changes.list)
                {
                    // Each line reads drill, player, attribute and gain, with keeper attribute
                    // names for goalkeepers; a gain of 2 ends in " +2".
                    lines.Add(TrainingDrills.getDrillName(drillID) + ": " + Player.GetName(change.playerId, false) + " "
                        + AttributesFunctions.GetAttributeName(change.attributeId, PlayerData.IsGoalKeeper(change.playerId)) + " +" + change.fullAttributeChange);
                }
            }
            // Lines are joined by newlines; a session with no gains shows the None text.
            panel.Find("Changes").GetComponent<Text>().text = lines.Count > 0 ? string.Join("\n", lines.ToArray()) : Translation.GetText("None");
        }

        /// <summary>
        /// forceScreen 1 shows the tech tree, 2 the drills, and 0 flips whichever is showing.
        /// </summary>
        public void switchScreens(int forceScreen)
        {
            GameObject drills = transform.Find("TrainingDrillsContainer").gameObject;
            GameObject tree = transform.Find("TreeContainer").gameObject;
            // A forced value shows one view and hides the other; any value other than 1 or 2 hides
            // both.
            if (forceScreen != 0)
            {
                drills.SetActive(forceScreen == 2);
                tree.SetActive(forceScreen == 1);
            }
            else
            {
                // Flipping swaps the views only while exactly one is showing; if both are hidden,
                // both become shown.
                drills.SetActive(!drills.activeSelf);
                tree.SetActive(!tree.activeSelf);
            }

            Button toggle = transform.Find("toggleBtn").GetComponent<Button>();
            toggle.onClick.RemoveAllListeners();
            // Listeners are reset on every call, and the toggle always flips, whatever value this
            // call was given.
            toggle.onClick.AddListener(() => { switchScreens(0); });
            transform.Find("toggleBtn/Text").GetComponent<Text>().text = drills.activeSelf ? Translation.GetText("assign-points") : Translation.GetText("training");
        }

        public void showTechTree()
        {
            switchScreens(1);
        }

        public GameObject findDrillGameObject(int trainingDrillID)
        {
            // Throws when no drill card has that id, since Find returns null.
            return transform.Find("TrainingDrillsContainer/Drills/Drill-" + trainingDrillID).gameObject;
        }

        /// <summary>
        /// Shows the drill in the slot.
        /// </summary>
        public void addDrillToSlot(int trainingDrillID, int slotNum)
        {
            // Only the view changes: g_TrainingDrillSlots is not written, and the count and the
            // drill card are not redrawn here.
            Transform slot = transform.Find("TrainingDrillsContainer/Slots/Slot" + slotNum);
            Slot slotComponent = slot.GetComponent<Slot>();
            slotComponent.SlotNum = slotNum;
            slotComponent.isEmpty = false;
            slot.Find("Name").GetComponent<Text>().text = TrainingDrills.getDrillName(trainingDrillID);
            slot.Find("Image").GetComponent<Image>().sprite = TrainingDrills.GetDrillSprite(trainingDrillID);
            slot.Find("Attributes").GetComponent<Text>().text = getDrillAttributesString(trainingDrillID);
        }

        /// <summary>
        /// The slots filled out of all the slots.
        /// </summary>
        public void updateSelectedDrillCounts()
        {
            int[] slots = Game.instance.g_TrainingDrillSlots;
            // Counts entries other than NO_DRILL: slots {3, NO_DRILL, 5} show "2/3".
            transform.Find("TrainingDrillsContainer/SlotInfo/Count").GetComponent<Text>().text = slots.Count(d => d != TrainingDrills.NO_DRILL) + "/" + slots.Length;
        }
    }
}
