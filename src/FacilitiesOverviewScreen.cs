/*
 * DrawFacilitiesOverviewScreen fills the whole overview each time it runs. It shows the club
 * points from Game.instance, then for each tech tree the upgraded count against the total levels
 * summed over all branches' unlockables, plus a button that opens the tree's screen. Every
 * listener is cleared before one is added, so redrawing never stacks duplicate handlers. The reset
 * button asks for confirmation, and only then closes the modal and calls Shop.ResetFacilities.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// The facilities overview (GameScreens.BUY_FACILITIES): the club points to spend and, for each
    /// facility tree, the levels built out of all its levels, with a button to its screen; and the
    /// reset of every facility for credits (Shop.ResetFacilities).
    /// </summary>
    public class FacilitiesOverviewScreen : MonoBehaviour
    {
        // The screen of each tech tree (Constants.CONST_FACILITY_TECH_TREES index) and its title.
        static readonly int[] TREE_SCREENS =
        {
            (int)Constants.Screens.STADIUM_SCREEN, (int)Constants.Screens.YOUTH_ACADEMY_SCREEN,
            (int)Constants.Screens.TRAINING_SCREEN, (int)Constants.Screens.MEDICAL_SCREEN, (int)Constants.Screens.SCOUTS_SCREEN
        };
        /// <summary>
        /// Both arrays are indexed by tree index, so they must match CONST_FACILITY_TECH_TREES in
        /// length and order; a sixth tree would throw IndexOutOfRangeException here.
        /// </summary>
        static readonly string[] TREE_TITLES = { "stadium", "youth-academy", "training", "medical", "scouting" };

        public void DrawFacilitiesOverviewScreen()
        {
            transform.Find("ClubPoints/Title").GetComponent<Text>().text = Translation.GetText("club-points");
            transform.Find("ClubPoints/Value").GetComponent<Text>().text = Game.instance.ClubPoints.ToString();

            for (int i = 0; i < Constants.CONST_FACILITY_TECH_TREES.Length; i++)
            {
                int totalLevels = 0;
                foreach (FacilityBranch branch in Constants.CONST_FACILITY_TECH_TREES[i].Branches)
                {
                    foreach (FacilityUnlockable unlockable in branch.Unlockables)
                    {
                        // For example, a tree whose unlockables have 3, 5 and 2 levels totals 10,
                        // which shows as "4/10" after four upgrades.
                        totalLevels += unlockable.NumLevels;
                    }
                }
                Transform tree = transform.Find("Trees/Tree" + i);
                tree.Find("Name").GetComponent<Text>().text = Translation.GetText(TREE_TITLES[i]);
                tree.Find("Levels").GetComponent<Text>().text = Facilities.GetFacilityLevelsUpgraded(i) + "/" + totalLevels;

                // Declared inside the loop body, so each listener keeps its own screen id rather
                // than the final one.
                int screenID = TREE_SCREENS[i];
                Button button = tree.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    UI.GetInstance().ChangeScreen(screenID, new FacilityScreenStackOpts() { forceScreen = 1 });
                });
            }

            transform.Find("ResetBtn/Text").GetComponent<Text>().text = Translation.GetText("reset");
            Button reset = transform.Find("ResetBtn").GetComponent<Button>();
            reset.onClick.RemoveAllListeners();
            reset.onClick.AddListener(() =>
            {
                ModalController.Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                {
                    ModalController.Instance().CloseModal();
                    Shop.ResetFacilities();
                });
            });
        }
    }
}
