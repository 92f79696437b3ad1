/*
 * Builds and fills the career-mode modal dialogs: transfer-status filter, manager trait, match
 * report, league select, scout assignment, level-up rewards, facility upgrade, training drill and
 * data-pack choice. Most Show methods pick a desktop or mobile prefab, pass it to DisplayModal
 * with a translated title and stop early if that returns null. They then reach children by fixed
 * hierarchy paths to set translated text, sprites and button listeners, and most handlers push a
 * choice to another screen or to Game before calling CloseModal. ShowFacilityUpgradeModal hands
 * its new modal to RefreshFacilityUpgradeModal, which can also be called with only an id to find
 * and redraw an already open facility modal. ShowDataPackModal renames its instance so that a
 * second call finds it by name and returns without opening another.
 */
namespace cyberio
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public partial class ModalController : MonoBehaviour
    {

        /// <summary>
        /// show the Transfer Status modal
        /// </summary>
        public void ShowTransferStatusModal()
        {
            // modalScreen starts as null because the mobile path passes it by ref into
            // LoadScreenFromAssetBundleOrResources. The desktop path skips that loader and takes
            // the desktop prefab straight from Resources.
            GameObject modalScreen = null;
            if (Game.isDesktop)
                modalScreen = Resources.Load<GameObject>("Modals/TransferStatusModal_Desktop");
            else
                modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "TransferStatusModal", "Modals");

            // Everything below edits the returned instance, not the prefab, and a null result ends
            // the method before any Find call could dereference it.
            var modal = DisplayModal(modalScreen, Translation.GetText("transfer-status"));

            if (modal == null) return;

            // The five option labels are filled from Translation at runtime, so the prefab text is
            // replaced on every open.
            modal.transform.Find("BottomPanel/ScrollView/Content/Any/Text").GetComponent<Text>().text = Translation.GetText("any");
            modal.transform.Find("BottomPanel/ScrollView/Content/NotListed/Text").GetComponent<Text>().text = Translation.GetText("not-listed");
            modal.transform.Find("BottomPanel/ScrollView/Content/TransferListed/Text").GetComponent<Text>().text = Translation.GetText("transfer-listed");
            modal.transform.Find("BottomPanel/ScrollView/Content/LoanListed/Text").GetComponent<Text>().text = Translation.GetText("loan-listed");
            modal.transform.Find("BottomPanel/ScrollView/Content/FreeAgent/Text").GetComponent<Text>().text = Translation.GetText("free-agent");
            
            Button btnAny = modal.transform.Find("BottomPanel/ScrollView/Content/Any").GetComponent<Button>();
            Button btnNotListed = modal.transform.Find("BottomPanel/ScrollView/Content/NotListed").GetComponent<Button>();
            Button btnTransferListed = modal.transform.Find("BottomPanel/ScrollView/Content/TransferListed").GetComponent<Button>();
            Button btnLoanListed = modal.transform.Find("BottomPanel/ScrollView/Content/LoanListed").GetComponent<Button>();
            Button btnFreeAgent = modal.transform.Find("BottomPanel/ScrollView/Content/FreeAgent").GetComponent<Button>();

            // Listeners are cleared first so that each button runs only the single handler added
            // below and not any listener it already carries.
            btnAny.onClick.RemoveAllListeners();
            btnNotListed.onClick.RemoveAllListeners();
            btnTransferListed.onClick.RemoveAllListeners();
            btnLoanListed.onClick.RemoveAllListeners();
            btnFreeAgent.onClick.RemoveAllListeners();

            // Each button passes a fixed status index to ClubSearchScreen before closing: Any 0,
            // NotListed 1, TransferListed 2, LoanListed 3, FreeAgent 4. Reordering these numbers
            // changes which search filter each button selects.
            btnAny.onClick.AddListener(() =>
            {
                ClubSearchScreen.SetTransferStatusToSearch(0);
                CloseModal();
            });

            btnNotListed.onClick.AddListener(() =>
            {
                ClubSearchScreen.SetTransferStatusToSearch(1);
                CloseModal();
            });

            btnTransferListed.onClick.AddListener(() =>
            {
                ClubSearchScreen.SetTransferStatusToSearch(2);
                CloseModal();
            });

            btnLoanListed.onClick.AddListener(() =>
            {
                ClubSearchScreen.SetTransferStatusToSearch(3);
                CloseModal();
            });

            btnFreeAgent.onClick.AddListener(() =>
            {
                ClubSearchScreen.SetTransferStatusToSearch(4);
                CloseModal();
            });

        }

        /// <summary>
        /// show the manager traits modal
        /// </summary>
        public void showManagerTraitModal(int selectedTrait)
        {
            GameObject modalScreen = null;
            // This modal has no desktop variant, so the same prefab name is loaded on every
            // platform.
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "ManagerTraitModal", "Modals");

            var modal = DisplayModal(modalScreen, Translation.GetText("manager-traits"));

            if (modal == null) return;

            GameObject traitName = modal.transform.Find("BottomPanel/TraitName").gameObject;
            GameObject traitImage = modal.transform.Find("BottomPanel/TraitImage").gameObject;
            GameObject traitDesc = modal.transform.Find("BottomPanel/TraitDesc").gameObject;
            GameObject traitBenefit = modal.transform.Find("BottomPanel/TraitBenefit").gameObject;

            // Name and description both come from ManagerTraitData using the selectedTrait index
            // that the caller passes in.
            traitName.GetComponent<Text>().text = ManagerTraitData.getName(selectedTrait);
            traitDesc.GetComponent<Text>().text = ManagerTraitData.getDescription(selectedTrait);

        }

        /// <summary>
        /// shows match report screen as a modal
        /// </summary>
        /// <param name="matchReportOpts">match report options holding the fixture</param>
        public void ShowMatchReportModal(MatchReportScreenStackOpts matchReportOpts)
        {
            GameObject modalScreen = null;
            // The prefab name is chosen by platform, but both names go through the same loader,
            // unlike the desktop path in ShowTransferStatusModal.
            string modalName = Game.isDesktop ? "MatchReportModal_Desktop" : "MatchReportModal";

            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, modalName, "Modals");

            var modal = DisplayModal(modalScreen, Translation.GetText("MatchReport"));

            if (modal == null) return;

            // InitMatchReportScreen runs before DrawMatchReport on the same MatchReportScreen
            // component of the modal root, and the fixture to draw is taken from the options
            // object.
            modal.GetComponent<MatchReportScreen>().InitMatchReportScreen();
            modal.GetComponent<MatchReportScreen>().DrawMatchReport(matchReportOpts.fixture);
        }

        /// <summary>
        /// shows league select modal
        /// </summary>
        public void showLeagueSelectModal()
        {

            GameObject modalScreen = null;
            string modalName = Game.isDesktop ? "LeagueSelectModal_Desktop" : "LeagueSelectModal";

            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, modalName, "Modals");

            var modal = DisplayModal(modalScreen, Translation.GetText("league-select"));

            if (modal == null) return;

            // ChosenCountry is a template child that is cloned once per chosen country. The
            // original stays in the container, and only the clones are switched on.
            GameObject container = modal.transform.Find("BottomPanel/ScrollView/Container").gameObject;
            GameObject chosenCountry = container.transform.Find("ChosenCountry").gameObject;

            List<int> chosenCountriesList = Game.instance.ChosenCountries;

            List<League> leaguesList = Game.instance.g_season.Leagues;

            // Nested scan: for every chosen country id, every league of the current season is
            // checked, and only leagues whose AssocID equals that id get a button. For example, 3
            // countries and 40 leagues give 120 checks, and leagues of countries that were not
            // chosen get no button.
            foreach (int countryID in chosenCountriesList)
            {
                GameObject chosenCountryObj = Instantiate(chosenCountry);
                chosenCountryObj.transform.SetParent(container.transform);
                // SetParent with its default keeps the world transform and so can alter the local
                // scale. Copying the template's localScale back keeps each clone the same size as
                // the template.
                chosenCountryObj.transform.localScale = chosenCountry.transform.localScale;
                chosenCountryObj.SetActive(true);


                // The flag sprite is looked up by the country's code, while the label uses the
                // country's name for the same id.
                chosenCountryObj.transform.Find("CountryDetails/Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(countryID));
                chosenCountryObj.transform.Find("CountryDetails/Text").GetComponent<Text>().text = CountryData.GetName(countryID);


                // LeagueBtn is the per-league template inside the clone's own Leagues child, so
                // each country's buttons are built from its clone's template.
                GameObject leagueBtn = chosenCountryObj.transform.Find("Leagues/LeagueBtn").gameObject;

                for (int k = 0; k < leaguesList.Count; k++)
                {

                    // league is declared inside the loop body, so each button's click lambda
                    // captures its own league rather than the last one iterated.
                    League league = leaguesList[k];

                    // The photo filename is read from g_LeagueData by LeagueDataID for every
                    // league, including those skipped by the country check below.
                    string PhotoFilename = Game.instance.g_LeagueData[league.LeagueDataID].PhotoFilename;

                    if ((countryID == leaguesList[k].AssocID))
                    {

                        GameObject leagueBtnObj = Instantiate(leagueBtn);
                        leagueBtnObj.transform.SetParent(chosenCountryObj.transform.Find("Leagues"));
                        leagueBtnObj.transform.localScale = leagueBtn.transform.localScale;

                        leagueBtnObj.SetActive(true);

                        leagueBtnObj.transform.Find("Text").GetComponent<Text>().text = LeagueData.GetName(league.LeagueDataID);

                        // An empty filename falls back to LoadDefaultImage for the badge.
                        // Otherwise LoadImage runs as a coroutine on this component with the
                        // league image URL, the filename, the target Image, the league image cache
                        // and a cache name, so the badge can fill in after the modal is shown.
                        if (PhotoFilename.Length == 0)
                        {
                            Game.instance.LoadDefaultImage("https://img.pitchboss.example/images/logos/leagues/", leagueBtnObj.transform.Find("LeagueBadge").GetComponent<Image>());
                        }
                        else
                        {
                            StartCoroutine(Game.instance.LoadImage(
                                Helpers.GetLeagueImageUrl(PhotoFilename),
                                PhotoFilename,
                                leagueBtnObj.transform.Find("LeagueBadge").GetComponent<Image>(),
                                Game.instance.cachedLeagueImages, 
                                "SM2018_league_image_cache",
                                "https://img.pitchboss.example/images/logos/leagues/"));
                        }

                        // A click redraws the league tables for this league, moves the competition
                        // menu to the league's association and league, and then closes the modal.
                        leagueBtnObj.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            UI.GetInstance().leagueTablesScreen.drawLeagueTablesScreen(league.LeagueDataID);
                            UI.GetInstance().ChangeCompMenuToMatchCountry(league.AssocID, league.LeagueDataID);
                            CloseModal();
                        });

                    }

                }

            }

        }

        /// <summary>
        /// Only builds the modal and returns it, which may be null, leaving the caller to fill its
        /// contents.
        /// </summary>
        public GameObject ShowAssignScoutModal()
        {

            string modalName = string.Empty;
            modalName = Game.isDesktop ? "AssignScoutModal_Desktop" : "AssignScoutModal";

            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, modalName, "Modals");

            var modal = DisplayModal(modalScreen, Translation.GetText("scouting-assignment"));

            return modal;
        }

        public void ShowLevelUpModal(int managerLevel)
        {
            GameObject modalScreen = null;

            // The level-up prefab has no desktop variant, so the same name is loaded on every
            // platform.
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "LevelupModal", "Modals");

            var modal = DisplayModal(modalScreen, Translation.GetText("congratulations"));

            if (modal == null) return;

            // Transform converts to bool, so the close handler is attached only when the prefab
            // actually has TopPanel/CloseBtn.
            if (modal.transform.Find("TopPanel/CloseBtn"))
            {
                modal.transform.Find("TopPanel/CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CloseModal();
                });
            }

            modal.transform.Find("BottomPanel/RewardsPanel/RewardsTopBar/RewardsText").GetComponent<Text>().text = Translation.GetText("rewards");
            var titleText = modal.transform.Find("BottomPanel/Text").gameObject;
            var creditsAmount = modal.transform.Find("BottomPanel/RewardsPanel/CreditsBox/CreditsAmount").gameObject;
            var clubPointsAmount = modal.transform.Find("BottomPanel/RewardsPanel/PointsBox/ClubPointsAmount").gameObject;

            // When IsChinaBuild is set, the club point icon sprite is swapped for one from the
            // ChinaShop resources folder.
            if (Game.instance.IsChinaBuild)
            {
                modal.transform.Find("BottomPanel/RewardsPanel/PointsBox/Clubpoint").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
            }

            modal.transform.Find("BottomPanel/Text").GetComponent<Text>().text = Translation.GetText("rewards");
            // The unlock text fills two placeholders. For example, managerLevel 5 puts the
            // translated manager-level label in Manager Level and "5" in Number.
            titleText.GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("manager-level-unlocked")
                , new System.Collections.Generic.Dictionary<string, string>() {
            { "Manager Level", Translation.GetText("manager-level") },
            {"Number",managerLevel.ToString() }
            });


            int clubId = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;

            // reward
            ManagerLevelReward managerLevelReward = Constants.CONST_MANAGER_LEVEL_REWARDS[managerLevel];

            // The credits line is the number followed by a space and the translated unit. For
            // example, 500 credits gives "500 " plus the upgrades-sm-credits text.
            creditsAmount.GetComponent<Text>().text = managerLevelReward.Credits +  " " + Translation.GetText("upgrades-sm-credits");
            clubPointsAmount.GetComponent<Text>().text = Translation.TemplateReplace(
            Translation.GetText("number-of-club-points"),
            new System.Collections.Generic.Dictionary<string, string>() {
                {"Number", managerLevelReward.ClubPoints.ToString() }
            });

            // The sprite path is built by appending the level. For example, level 5 loads
            // "Managerlevels/managerlevel5" from Resources.
            modal.transform.Find("BottomPanel/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Managerlevels/managerlevel" + managerLevel);
        }

        public void ShowFacilityUpgradeModal(GameObject unlockable)
        {
            GameObject modalScreen = null;
            // The FacilityUnlockable component is read before loading because its Name is the
            // modal title, so the unlockable object must carry that component.
            FacilityUnlockable facilityUnlockable = unlockable.GetComponent<FacilityUnlockable>();

            if (Game.isDesktop)
                modalScreen = Resources.Load<GameObject>("Modals/FacilityUpgradeModal_Desktop");
            else
            {
                modalScreen = null;
                modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "FacilityUpgradeModal", "Modals");
            }
            var modal = DisplayModal(modalScreen, Translation.GetText(facilityUnlockable.Name));

            if (modal == null) return;

            modal.transform.Find("BottomPanel/FacilityDesc").GetComponent<Text>().text =
            Translation.GetText(facilityUnlockable.Description);
            modal.transform.Find("BottomPanel/Panel (1)/BenefitsTitle").GetComponent<Text>().text =
            Translation.GetText("benefits");

            // The new modal is passed explicitly, so the refresh step does not need to search
            // OverlayCanvas for it.
            RefreshFacilityUpgradeModal(facilityUnlockable.ID, modal);

            // Upgrade button cost text
            if (facilityUnlockable.Cost == 1)
            {
                modal.transform.Find("BottomPanel/UpgradeBtn/Text").GetComponent<Text>().text =
                    Translation.GetText("one-club-point");
            }
            else
            {
                modal.transform.Find("BottomPanel/UpgradeBtn/Text").GetComponent<Text>().text =
                    Translation.TemplateReplace(
                        Translation.GetText("number-of-club-points"),
                        new System.Collections.Generic.Dictionary<string, string>() {
                            {"Number", facilityUnlockable.Cost.ToString()}
                        });
            }

            modal.transform.Find("BottomPanel/Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>(facilityUnlockable.imagePath);

        }

        /// <summary>
        /// When modal is null, the open instance is looked up by its clone name under
        /// OverlayCanvas, with the desktop suffix on desktop. For example, on desktop the path is
        /// "ModalPanel(Clone)/FacilityUpgradeModal_Desktop(Clone)".
        /// </summary>
        public void RefreshFacilityUpgradeModal(int id, GameObject modal = null)
        {
            string deskTopKeyWord = string.Empty;
            if (Game.isDesktop)
                deskTopKeyWord = "_Desktop";

            var overlayCanvas = GameObject.Find("OverlayCanvas");

            modal = (modal != null) ? modal :
            overlayCanvas.transform.Find("ModalPanel(Clone)/FacilityUpgradeModal" + deskTopKeyWord + "(Clone)").gameObject;

            if (modal != null)
            {
                // Tree, branch, current level, level count and highest fully unlocked tier are all
                // derived from the same facility id.
                var facilityUnlockable = Facilities.GetFacilityUnlockable(id);
                int facilityTreeID = Facilities.GetFacilityTree(id);
                string facilityBranchID = Facilities.GetFacilityBranch(id);
                int currentFacilityLevel = Facilities.GetFacilityLevel(id);
                int numFacilityLevels = Facilities.GetFacilityNumLevels(id);
                int highestUnlockedTier = Facilities.GetHighestFullyUnlockedFacilityTier(
                    facilityTreeID, facilityBranchID);

                // Other locked tiers in the same branch
                if (facilityUnlockable.Tier <= highestUnlockedTier + 1)
                {
                    modal.transform.Find("BottomPanel/Locked").gameObject.SetActive(false);
                }

                // Level
                modal.transform.Find("BottomPanel/Panel (3)/Text").GetComponent<Text>().text =
                    (currentFacilityLevel > 0)
                         ? Translation.GetText("facilities-level") + " " + currentFacilityLevel
                         : string.Empty;
                // Shows progress as current over total levels, for example "2/5".
                modal.transform.Find("BottomPanel/Image (1)/Text").GetComponent<Text>().text =
                    currentFacilityLevel + "/" + numFacilityLevels;

                // Border
                if (currentFacilityLevel > 0)
                {
                    modal.transform.Find("BottomPanel/NoBorder").gameObject.SetActive(false);
                }

                // Benefits
                var benefitsString = Facilities.GetFacilityBenefitsString(facilityUnlockable,
                    currentFacilityLevel, false);
                modal.transform.Find("BottomPanel/Benefits").GetComponent<Text>().text = benefitsString;
            }
        }


        public void ShowTrainingDrillModal(int trainingDrillId)
        {
            GameObject modalScreen = null;
            modalScreen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalScreen, "TrainingDrillModal", "Modals");

            // The title is the drill's own name from TrainingDrills rather than a translation key.
            var modal = DisplayModal(modalScreen, TrainingDrills.getDrillName(trainingDrillId));

            if (modal == null) return;

            modal.transform.Find("BottomPanel/BenefitsTitle").GetComponent<Text>().text = Translation.GetText("benefits");

            string benefitsString = string.Empty;

            // Basic drills are treated as level 1 and always unlocked. Their benefits text is a
            // bullet, a zero-width no-break space and the drill's attribute string.
            if (TrainingDrills.IsBasicDrill(trainingDrillId))
            {
                benefitsString += " •\uFEFF ";
                benefitsString += TrainingScreen.getDrillAttributesString(trainingDrillId);
                modal.transform.Find("BottomPanel/Panel (3)/Text").GetComponent<Text>().text =
                    Translation.GetText("facilities-level") + " 1";
                modal.transform.Find("BottomPanel/Locked").gameObject.SetActive(false);
            }
            else
            {
                // Non-basic drills are mapped to a facility id and looked up in the facility tech
                // tree at index 2 of CONST_FACILITY_TECH_TREES.
                FacilityTree facilityTree = Constants.CONST_FACILITY_TECH_TREES[2];
                int facilityID = TrainingDrills.Drill2FacilityID(trainingDrillId);

                FacilityUnlockable facilityUnlockable = Facilities.GetFacilityUnlockable(facilityID, facilityTree);
                int currentFacilityLevel = Facilities.GetFacilityLevel(facilityID);
                int numFacilityLevels = Facilities.GetFacilityNumLevels(facilityID);

                if (facilityUnlockable.Benefits != null)
                {

                    foreach (FacilityBenefit benefit in facilityUnlockable.Benefits)
                    {
                        // Each benefit becomes one line. Increase is "+1" at level 0 or 1; at
                        // level 3 it traces to "+" + 1 + "-3", giving "+1-3".
                        benefitsString += Translation.TemplateReplace(
                            Translation.GetText(benefit.TemplateText),
                            new System.Collections.Generic.Dictionary<string, string>()
                            {
                        { "Beneficiary", Translation.GetText(benefit.Beneficiary) },
                        { "Increase", "+" + 1 +  ((currentFacilityLevel > 1) ? "-" + currentFacilityLevel : string.Empty) }
                            });
                        // A newline follows every benefit, so the text ends with a trailing line
                        // break.
                        benefitsString += Environment.NewLine;
                    }

                }
                // Shows the level when it is above zero, and otherwise the translated "locked"
                // text.
                modal.transform.Find("BottomPanel/Panel (3)/Text").GetComponent<Text>().text =
                    (currentFacilityLevel > 0)
                         ? Translation.GetText("facilities-level") + " " + currentFacilityLevel
                         : Translation.GetText("locked");
                // remove lock
                if (currentFacilityLevel > 0)
                {
                    modal.transform.Find("BottomPanel/Locked").gameObject.SetActive(false);
                }


            }

            // Set for both branches. It stays empty for a non-basic drill whose facility has no
            // Benefits list.
            modal.transform.Find("BottomPanel/Benefits").GetComponent<Text>().text = benefitsString;

            modal.transform.Find("BottomPanel/Image").GetComponent<Image>().sprite =
                TrainingDrills.GetDrillSprite(trainingDrillId);
        }

        public void ShowDataPackModal(bool showInfoPanel, bool showCloseBtn = true)
        {

            GameObject modalScreen = null;


            // GameObject.Find sees only active objects by name. Because the modal is renamed to
            // DataPackModal below, a second call returns here while one is open.
            if (GameObject.Find("DataPackModal"))
            {
                return;
            }
            if (Game.isDesktop)
                modalScreen = Resources.Load<GameObject>("Modals/DataPackModal_Desktop");
            else
            {
                // The mobile prefab comes from the StartUpFiles resources folder rather than
                // Modals.
                modalScreen = Resources.Load<GameObject>("StartUpFiles/DataPackModal");
            }

            var modal = DisplayModal(modalScreen, Translation.GetText("choose-data-pack"));
            if (modal == null) return;
            modal.transform.name = "DataPackModal";

            GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;
            // IsChinaBuild decides which info panel is used, and the other panel is left as the
            // prefab set it.
            GameObject infoPanel = Game.instance.IsChinaBuild ? modal.transform.Find("InfoPanel").gameObject : modal.transform.Find("InfoPanelWest").gameObject;

            GameObject pleaseWaitText = modal.transform.Find("BottomPanel/PleaseWaitText").gameObject;

            pleaseWaitText.GetComponent<Text>().text = Translation.GetText("please-wait");
            pleaseWaitText.SetActive(true);
            // The text object stays active in both cases; ShowOffineText only swaps its message
            // from please-wait to the server error text.
            if (Game.ShowOffineText)
            {
                pleaseWaitText.GetComponent<Text>().text = Translation.GetText("error-server");
            }

            if (Game.isDesktop)
            {
                GameObject packListScrollBar = modal.transform.Find("BottomPanel/ScrollView/Scrollbar").gameObject;
                RectTransform pos = packListScrollBar.GetComponent<RectTransform>();

                // On desktop the pack list scrollbar is given a fixed size of 1100 by 10.
                pos.sizeDelta = new Vector2(1100f, 10f);

            }

            GameObject reportPack = modal.transform.Find("BottomPanel/ReportPack").gameObject;
            reportPack.SetActive(false);

            var footerBtn = modal.transform.Find("BottomPanel/FooterText").GetComponent<Text>();
            var linkTemplate = Translation.GetText("data-pack-info-link");


            // The footer fills two placeholders with translated link words before it is shown.
            footerBtn.text = Translation.TemplateReplace(linkTemplate, new System.Collections.Generic.Dictionary<string, string>() {
            {"Click here",Translation.GetText("click-here")},
            {"Data Packs",Translation.GetText("data-packs")}
            });

            modal.transform.Find("BottomPanel/FooterText").gameObject.SetActive(true);
            // Clearing first means a click on the footer opens only this one page in the system
            // browser.
            modal.transform.Find("BottomPanel/FooterText").GetComponent<Button>().onClick.RemoveAllListeners();
            modal.transform.Find("BottomPanel/FooterText").GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL("https://www.pitchboss.example/data-packs/");
            });

            // add data pack information
            GameObject dataPackInfo = modal.transform.Find("BottomPanel/Description").gameObject;
            dataPackInfo.SetActive(true);
            Text infoText = dataPackInfo.transform.Find("Text").GetComponent<Text>();

            // Three translated paragraphs are joined with newlines between them. The product-name
            // placeholder is replaced with fixed text, and the data-pack placeholder with its
            // translation.
            string[] infoTemplates = {
            Translation.TemplateReplace(Translation.GetText("data-pack-info1"),new System.Collections.Generic.Dictionary<string, string>() {
            { "Soccer Manager","Pitch Boss" }
            }),Environment.NewLine,
            Translation.TemplateReplace(Translation.GetText("data-pack-info2"),new System.Collections.Generic.Dictionary<string, string>() {
            {"Soccer Manager","Pitch Boss"},
            {"Data Pack",Translation.GetText("datapack")}
            }),Environment.NewLine,
            Translation.TemplateReplace(Translation.GetText("data-pack-info3"),new System.Collections.Generic.Dictionary<string, string>() {
            {"Data Pack",Translation.GetText("datapack")}
            })
            };

            infoText.text = string.Concat(infoTemplates);

            dataPackInfo.transform.Find("Link/Text").GetComponent<Text>().text = Translation.GetText("community-data-packs");
            // The Description link opens the community data pack page through Application.OpenURL.
            dataPackInfo.transform.Find("Link").GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL("https://www.pitchboss.example/community-data-packs.php");
            });

            // Reconfigure modal for desktop
            if (Game.isDesktop)
            {
                // On desktop the scroll view is given a fixed minimum height of 1100.
                modal.transform.Find("BottomPanel/ScrollView").GetComponent<LayoutElement>().minHeight = 1100f;
            }

            // When showCloseBtn is false, the close button is hidden and the modal offers no close
            // control of its own.
            if (!showCloseBtn)
            {
                modal.transform.Find("TopPanel/CloseBtn").gameObject.SetActive(false);
            }
            // Get the name list

            Game.instance.GetNamePackList();

            // With showInfoPanel, the modal first shows the intro panel in place of the pack list.
            // The pack-list button swaps back to the list in the same modal, while the other
            // button applies a fixed pack and closes.
            if (showInfoPanel)
            {

                bottomPanel.SetActive(false);
                infoPanel.SetActive(true);

                var officialGameText = infoPanel.transform.Find("OfficalGameText").GetComponent<Text>();
                var cslTemplate = Translation.GetText("official-game-csl");
                // Both placeholders are replaced with empty strings, which removes those names
                // from the displayed text.
                officialGameText.text = Translation.TemplateReplace(cslTemplate, new System.Collections.Generic.Dictionary<string, string>() { { "CSL", string.Empty } });

                var wikiText = infoPanel.transform.Find("WikiText").GetComponent<Text>();
                var wikiTemplate = Translation.GetText("powered-by-soccer-wiki");
                wikiText.text = Translation.TemplateReplace(wikiTemplate, new System.Collections.Generic.Dictionary<string, string>() { { "Soccer Wiki", string.Empty } });


                infoPanel.transform.Find("Title").GetComponent<Text>().text = Translation.GetText("pick-your-data-pack");
                infoPanel.transform.Find("Description").GetComponent<Text>().text = Translation.GetText("data-pack-info");

                var highestRatingBtn = infoPanel.transform.Find("HighestRating").GetComponent<Button>();
                var packListBtn = infoPanel.transform.Find("DataPackBtn").GetComponent<Button>();

                highestRatingBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("use-highest-rated-data-pack");
                packListBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("choose-data-pack");


                highestRatingBtn.onClick.AddListener(() =>
                {
                    // Applies a fixed pack id and name through Game without showing the list.
                    Game.instance.ChangeNamePack(16, "Ultra World Pack");
                    CloseModal();
                });

                packListBtn.onClick.AddListener(() =>
                {
                    // The bottom panel with the pack list was built above, so switching panels is
                    // all that is needed.
                    bottomPanel.SetActive(true);
                    infoPanel.SetActive(false);
                });

            }

        }
    }
}
