/*
 * Binds a prefab of pre-placed facility buttons to the tech-tree data in
 * Constants.CONST_FACILITY_TECH_TREES and handles upgrades. DrawTree finds each button by branch
 * and facility id, copies that facility's data onto the button's own FacilityUnlockable component,
 * and writes its name, level and lock state. A click opens the upgrade modal through
 * ShowUpgradeModal, whose upgrade button calls UpgradeFacility. A successful upgrade redraws the
 * same tree, so new levels and unlocked tiers appear at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    /// <summary>
    /// Base of the facility screens that carry a tech tree (ScoutScreen, StadiumScreen).
    /// </summary>
    public class FacilitiesTechTree : MonoBehaviour
    {
        /// <summary>
        /// Draws the tree's facilities under treeContainer's "TrainingOptions": a button a facility
        /// ("Branch-&lt;branch&gt;/Facility-&lt;id&gt;", carrying its FacilityUnlockable) with its
        /// name and level, that opens the facility's upgrade modal. A redraw updates the buttons.
        /// </summary>
        public void DrawTechTree(GameObject screen, GameObject treeContainer, int techTreeIndex)
        {
            DrawTree(treeContainer, techTreeIndex);
        }

        public static void DrawTree(GameObject treeContainer, int techTreeIndex)
        {
            Transform options = treeContainer.transform.Find("TrainingOptions");
            foreach (FacilityBranch branch in Constants.CONST_FACILITY_TECH_TREES[techTreeIndex].Branches)
            {
                int highestTier = Facilities.GetHighestFullyUnlockedFacilityTier(techTreeIndex, branch.ID);
                foreach (FacilityUnlockable data in branch.Unlockables)
                {
                    // The prefab must already hold a child at every branch and facility path; if
                    // one is missing, Find returns null and reading gameObject throws.
                    GameObject button = options.Find("Branch-" + branch.ID + "/Facility-" + data.ID).gameObject;
                    FacilityUnlockable unlockable = button.GetComponent<FacilityUnlockable>();
                    // ShowUpgradeModal later reads the facility id back from this component, so
                    // the copy must happen before any click.
                    CopyUnlockable(data, unlockable);

                    int level = Facilities.GetFacilityLevel(data.ID);
                    button.transform.Find("Name").GetComponent<Text>().text = Translation.GetText(data.Name);
                    button.transform.Find("Level").GetComponent<Text>().text = level + "/" + data.NumLevels;
                    // A facility is locked when its tier is more than one past the highest fully
                    // unlocked tier. With highestTier 1, tiers up to 2 show open and tier 3 shows
                    // locked.
                    button.transform.Find("Locked").gameObject.SetActive(data.Tier > highestTier + 1);
                    button.transform.Find("NoBorder").gameObject.SetActive(level == 0);

                    Button btn = button.GetComponent<Button>();
                    btn.onClick.RemoveAllListeners();
                    // Clearing first leaves exactly one handler per button across redraws; the
                    // lambda captures this iteration's button.
                    btn.onClick.AddListener(() => { ShowUpgradeModal(button, treeContainer, techTreeIndex); });
                }
            }
        }

        /// <summary>
        /// Fields not copied here keep whatever the button's component already held.
        /// </summary>
        static void CopyUnlockable(FacilityUnlockable from, FacilityUnlockable to)
        {
            to.ID = from.ID;
            to.Tier = from.Tier;
            to.Cost = from.Cost;
            to.Name = from.Name;
            to.Description = from.Description;
            to.imagePath = from.imagePath;
            to.Benefits = from.Benefits;
            to.NumLevels = from.NumLevels;
            to.BoostPerLevel = from.BoostPerLevel;
        }

        /// <summary>
        /// Opens the facility's upgrade modal; its upgrade button spends the club points.
        /// </summary>
        static void ShowUpgradeModal(GameObject button, GameObject treeContainer, int techTreeIndex)
        {
            ModalController.Instance().ShowFacilityUpgradeModal(button);
            // The modal is looked up at its expected clone path, with a _Desktop suffix on
            // desktop. If it is not found, the method returns and the upgrade button gets no
            // handler from here.
            Transform modal = GameObject.Find("OverlayCanvas").transform.Find("ModalPanel(Clone)/FacilityUpgradeModal" + (Game.isDesktop ? "_Desktop" : string.Empty) + "(Clone)");
            if (modal == null)
            {
                return;
            }
            // Read once, so the handler upgrades this facility even if the button is redrawn
            // later.
            int facilityID = button.GetComponent<FacilityUnlockable>().ID;
            Button upgradeBtn = modal.Find("BottomPanel/UpgradeBtn").GetComponent<Button>();
            upgradeBtn.onClick.RemoveAllListeners();
            upgradeBtn.onClick.AddListener(() => { UpgradeFacility(facilityID, modal.gameObject, treeContainer, techTreeIndex); });
        }

        /// <summary>
        /// The modal's upgrade: the facility's next level for its club points; a locked tier, a
        /// finished facility or too few points refuse it (too few points offer the shop).
        /// </summary>
        public static void UpgradeFacility(int facilityID, GameObject modal, GameObject treeContainer, int techTreeIndex)
        {
            FacilityUnlockable unlockable = Facilities.GetFacilityUnlockable(facilityID);
            // A refusal shows facility-complete once the level has reached NumLevels and
            // facility-tier-locked otherwise; level 5 of 5 gives complete, while level 2 of 5
            // gives locked.
            if (!Facilities.CanUpgradeFacility(facilityID))
            {
                Helpers.ShowToast(Translation.GetText(Facilities.GetFacilityLevel(facilityID) >= unlockable.NumLevels ? "facility-complete" : "facility-tier-locked"));
                return;
            }
            // A false result from the upgrade is treated as too few club points.
            if (!Facilities.UpgradeFacility(facilityID))
            {
                ModalController.Instance().ShowConfirmModal(Translation.GetText("not-enough-club-points"), Translation.GetText("not-enough-club-points"), () =>
                {
                    // Opens the shop's points page, then closes every modal, the upgrade modal
                    // included.
                    UI.GetInstance().ChangeScreen((int)Constants.Screens.SHOP_SCREEN, ShopScreen.ScreenTypes.Points);
                    ModalController.Instance().CloseAllModals();
                }, Translation.GetText("go-to-shop"));
                return;
            }

            // After a successful upgrade, the open modal is refreshed and the tree is redrawn for
            // its new levels and locks. The top bar and facility indicators update next. The
            // training screen's unlockables are redrawn only when this is the training tree and
            // that screen exists.
            ModalController.Instance().RefreshFacilityUpgradeModal(facilityID, modal);
            DrawTree(treeContainer, techTreeIndex);
            UI.GetInstance().UpdateTopBar();
            UI.GetInstance().UpdateFacilitiesBlobs();
            if (UI.GetInstance().trainingScreen != null && techTreeIndex == Facilities.TREE_TRAINING)
            {
                UI.GetInstance().trainingScreen.RedrawAllUnlockedUnlockables();
            }
        }
    }
}
