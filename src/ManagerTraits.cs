using System.Collections.Generic;

namespace cyberio
{
    public class ManagerTraits
    {
        /// <summary>
        /// The traits the manager holds: one for each manager level reached, numbered by the level
        /// that gives it (ModalController.showManagerTraitModal takes a trait number).
        /// </summary>
        public static List<int> levelManagerTraits = new List<int>();

        public static void fillLevelManagerTraits()
        {
            levelManagerTraits.Clear();
            for (int level = 1; level <= Game.instance.ManagerLevel; level++)
            {
                levelManagerTraits.Add(level);
            }
        }
    }
}
