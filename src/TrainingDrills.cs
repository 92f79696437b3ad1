using System;
using UnityEngine;

namespace cyberio
{
    public class TrainingDrills
    {
        public static string getDrillName(int drillID)
        {
            throw new NotImplementedException();
        }

        public static Sprite GetDrillSprite(int drillID)
        {
            throw new NotImplementedException();
        }

        public static bool IsBasicDrill(int drillID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The facility that unlocks the drill.
        /// </summary>
        public static int Drill2FacilityID(int drillID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The drill in a training slot.
        /// </summary>
        public static int getSlotDrill(int slot)
        {
            throw new NotImplementedException();
        }

        public static void selectDrill(int slot, int drillID)
        {
            throw new NotImplementedException();
        }
    }
}
