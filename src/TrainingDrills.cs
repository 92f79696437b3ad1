using System;
using System.Linq;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// The training drills: the attributes each works on, and the drill in each training slot
    /// (Game.g_TrainingDrillSlots). The basic drills are always there; the others come with their
    /// facility of the training tree (Drill2FacilityID).
    /// </summary>
    public class TrainingDrills
    {
        public const int NUM_SLOTS = 4;
        public const int NO_DRILL = -1;
        public const int NUM_BASIC_DRILLS = 5;

        // Attribute ids (Attributes) each drill trains, by drill id. Goalkeeping drills (KEEPER_DRILLS)
        // train the keepers' attributes, the others the outfield players'.
        public static readonly int[][] DRILL_ATTRIBUTES = new int[][]
        {
            new int[] { 4, 5, 25 },     // fitness: pace, strength, stamina
            new int[] { 21, 20, 19 },   // passing: passing, long passing, control
            new int[] { 14, 16, 13 },   // attacking: movement, dribbling, creativity
            new int[] { 12, 2, 6 },     // defending: positioning, concentration, aerial ability
            new int[] { 12, 14, 15 },   // goalkeeping: handling, shot stopping, positioning
            new int[] { 18, 22 },       // crossing: crossing, corners
            new int[] { 15, 17 },       // finishing: finishing, long shots
            new int[] { 10, 11 },       // tackling: marking, tackling
            new int[] { 10, 11, 13 },   // advanced goalkeeping: command of area, distribution, one on ones
            new int[] { 23, 24 }        // set pieces: free kicks, penalties
        };
        public static readonly int[] KEEPER_DRILLS = { 4, 8 };

        public static int NumDrills
        {
            get { return DRILL_ATTRIBUTES.Length; }
        }

        public static string getDrillName(int drillID)
        {
            return Translation.GetText("drill-" + drillID);
        }

        public static Sprite GetDrillSprite(int drillID)
        {
            return Resources.Load<Sprite>("TrainingDrills/drill" + drillID);
        }

        public static bool IsBasicDrill(int drillID)
        {
            return drillID < NUM_BASIC_DRILLS;
        }

        public static bool IsKeeperDrill(int drillID)
        {
            return KEEPER_DRILLS.Contains(drillID);
        }

        /// <summary>
        /// The facility that unlocks the drill.
        /// </summary>
        public static int Drill2FacilityID(int drillID)
        {
            return Facilities.FIRST_DRILL_FACILITY + drillID - NUM_BASIC_DRILLS;
        }

        /// <summary>
        /// The drill's level: 1 for a basic drill, else its facility's level (0 while locked).
        /// </summary>
        public static int GetDrillLevel(int drillID)
        {
            return IsBasicDrill(drillID) ? 1 : Facilities.GetFacilityLevel(Drill2FacilityID(drillID));
        }

        /// <summary>
        /// The drill in a training slot.
        /// </summary>
        public static int getSlotDrill(int slot)
        {
            return Game.instance.g_TrainingDrillSlots[slot];
        }

        /// <summary>
        /// Puts the drill in the slot; a drill already in another slot leaves it.
        /// </summary>
        public static void selectDrill(int slot, int drillID)
        {
            int[] slots = Game.instance.g_TrainingDrillSlots;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] == drillID)
                {
                    slots[i] = NO_DRILL;
                }
            }
            slots[slot] = drillID;
        }
    }
}
