/*
 * Creates the game's UI screens on demand from prefabs. An integer screen id picks a prefab name
 * from screenNames, and the prefab comes from the asset bundle or from Resources. The clone is
 * parented to gameCanvas, hidden, stored in the screens dictionary, and its component is put in a
 * typed field. A second CreateScreen for the same id throws, so callers go through
 * CheckForAndCreateScreenIfNeeded. The class also switches the second side-bar tab groups through
 * secondSideBars and currentSideBar, and fills the competition tabs, whose buttons call
 * ChangeScreen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public partial class UI : MonoBehaviour
    {
        /// <summary>
        /// EStart takes the start screen's id, so (int)EScreen.EStart is a key of screenNames and
        /// CreateScreen handles it.
        /// </summary>
        public enum EScreen
        {
            EStart = Constants.Screen.StartScreen,
            EGame = 14
        }

        /// <summary>
        /// Inside UI, the name UIScreens means this nested enum, not the top-level class of the
        /// same name; reaching that class from here needs the cyberio. qualifier.
        /// </summary>
        public enum UIScreens
        {
            StadiumShop = 8
        }

        /// <summary>
        /// Hands back the enumerator from StartConfirmedSavegameLoad for the given save id; the
        /// wrapper starts nothing itself, so whoever receives it must run it, e.g. with
        /// StartCoroutine.
        /// </summary>
        IEnumerator AssetBundlePromptWrapper(int recentSaveID)
        {
            return StartConfirmedSavegameLoad(recentSaveID);
        }

        /// <summary>
        /// Makes screen creation idempotent: CreateScreen registers with screens.Add, which throws
        /// ArgumentException for an id already present, so repeated requests for the same screen go
        /// through this check and reuse the first instance.
        /// </summary>
        public void CheckForAndCreateScreenIfNeeded(int screenID)
        {
            if (!screens.ContainsKey(screenID))
            {
                CreateScreen(screenID);
            }
        }

        // The screens that UI.screens holds by id, under the names the code finds them by (the object
        // names of PrefabControllerMobile's fields); each is a prefab of that name in Screens/.
        static readonly Dictionary<int, string> screenNames = new Dictionary<int, string>()
        {
            { (int)Constants.Screens.FINANCE_SCREEN, "ClubFinancesScreen" },
            { Constants.Screen.StartScreen, "StartScreen" },
            { Constants.Screen.ClubPickerAndStadiumScreen, "ClubPickerScreen" },
            { (int)Constants.Screens.OVERVIEW_SCREEN, "overviewScreen" },
            { (int)Constants.Screens.RECIVE_OFFERS_SCREEN, "worldScreen" },
            { (int)Constants.Screens.SEARCH_SCREEN, "searchScreen" },
            { (int)Constants.Screens.SHOP_SCREEN, "shopScreen" },
            { (int)Constants.Screens.SQUAD_SCREEN, "squadScreen" },
            { Constants.Screen.ACHIEVEMENTS, "trophyScreen" },
            { (int)Constants.Screens.SCHEDULE_SCREEN, "scheduleScreen" },
            { (int)Constants.Screens.LEAGUE_TABLES_SCREEN, "leagueTablesScreen" },
            { (int)Constants.Screens.TRAINING_SCREEN, "trainingScreen" },
            { (int)Constants.Screens.TACTICS_SCREEN, "tacticsScreen" },
            { (int)Constants.Screens.MANAGER_SCREEN, "managerScreen" },
            { (int)Constants.Screens.CLUB_LIST_SCREEN, "clubListScreen" },
            { (int)Constants.Screens.COMPARE_SCREEN, "playerCompareScreen" },
            { (int)Constants.Screens.CONTINENTAL_COMP_SCREEN, "continentalCompScreen" },
            { (int)Constants.Screens.SCOUTS_SCREEN, "scoutScreen" },
            { (int)Constants.Screens.CUP_OVERVIEW_SCREEN, "cupScreen" },
            { (int)Constants.Screens.MATCHDAY, "matchdayResultsFixturesScreen" },
            { (int)Constants.Screens.MATCH_PREVIEW_SCREEN, "matchPreviewScreen" },
            { (int)Constants.Screens.MEDICAL_SCREEN, "medicalScreen" },
            { (int)Constants.Screens.UNMANAGED_OVERVIEW_SCREEN, "unmanagableClubOverviewScreen" },
            { (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN, "unmanagedSquadScreen" },
            { (int)Constants.Screens.UNMANAGED_SCHEDULE_SCREEN, "unmanagedScheduleScreen" },
            { (int)Constants.Screens.UNMANAGED_STADIUM_SCREEN, "unmanagedStadiumScreen" },
            { (int)Constants.Screens.MATCH_REPORT_SCREEN, "matchReportScreen" },
            { (int)Constants.Screens.CUP_DRAW_SCREEN, "cupDrawScreen" },
            { (int)Constants.Screens.UNMANAGED_TRANSFERS_SCREEN, "unmanagedTransfersScreen" },
            { (int)Constants.Screens.CLUB_TRANSFERS_SCREEN, "clubsTransfersScreen" },
            { (int)Constants.Screens.YOUTH_ACADEMY_SCREEN, "youthScreen" },
            { (int)Constants.Screens.STADIUM_SCREEN, "stadiumScreen" },
            { (int)Constants.Screens.FACILITY_OVERVIEW_SCREEN, "facilitiesOverviewScreen" },
            { (int)Screens.SELECT_A_COUNTRY, "countryPickerScreen" },
            { (int)Constants.Screens.TRANSFER_SCREEN, "transferScreen" },
            { (int)Constants.Screens.USER_SEARCH_SCREEN, "searchClubScreen" },
            { (int)Constants.Screens.COMMUNITY_SCREEN, "communityScreen" }
        };

        // Loads the screen's prefab into the game canvas, hidden (ChangeScreen shows it), registers it
        // and points the screen's field at its component.
        public void CreateScreen(int screenID)
        {
            // The indexer throws KeyNotFoundException for an id missing from screenNames. Ids that
            // are in the table but have no case below (ACHIEVEMENTS, UNMANAGED_OVERVIEW_SCREEN,
            // Screens.SELECT_A_COUNTRY) are still built and registered, only without a typed
            // field.
            string screenName = screenNames[screenID];
            GameObject screen = null;
            // screen starts null so that, without a prefab bundle, the Resources fallback runs;
            // with folder "Screens" the method returns the prefab itself, not an instance, which
            // the next line clones.
            screen = LoadScreenFromAssetBundleOrResources(ref screen, screenName, "Screens");
            // If neither source had the prefab, Instantiate throws here on the null original.
            // Passing false places the clone relative to gameCanvas, keeping the prefab's local
            // layout.
            screen = Instantiate(screen, gameCanvas.transform, false);
            // Instantiate names the clone with a "(Clone)" suffix; resetting it to the table name,
            // e.g. "shopScreen", keeps name-based lookups matching.
            screen.name = screenName;
            screen.SetActive(false);
            screens.Add(screenID, screen);

            switch (screenID)
            {
                case Constants.Screen.StartScreen: Translation.TranslateSplashScreen(screen); break;
                case Constants.Screen.ClubPickerAndStadiumScreen: clubPickerScreen = screen.GetComponent<ClubPickerScreen>(); break;
                case (int)Constants.Screens.FINANCE_SCREEN: financeScreen = screen.GetComponent<FinanceScreen>(); break;
                case (int)Constants.Screens.OVERVIEW_SCREEN:
                    overviewScreen = screen.GetComponent<OverviewScreen>();
                    // The screen was deactivated above, so includeInactive must be true; without
                    // it GetComponentInChildren skips inactive objects and inboxScreen would be
                    // null.
                    inboxScreen = screen.GetComponentInChildren<InboxScreen>(true);
                    break;
                case (int)Constants.Screens.RECIVE_OFFERS_SCREEN:
                    clubWorldScreen = screen.GetComponent<ClubWorldScreen>();
                    // Initialised once here, at creation, while the screen is still hidden.
                    clubWorldScreen.initWorldScreen();
                    break;
                case (int)Constants.Screens.SEARCH_SCREEN: searchScreen = screen.GetComponent<ClubSearchScreen>(); break;
                case (int)Constants.Screens.SHOP_SCREEN: shopScreen = screen.GetComponent<ShopScreen>(); break;
                // Squad also serves the unmanaged squad prefab, with the two ids kept in separate
                // fields; ScheduleScreen, StadiumScreen and ClubTransfersScreen are shared the
                // same way.
                case (int)Constants.Screens.SQUAD_SCREEN: squadScreen = screen.GetComponent<Squad>(); break;
                case (int)Constants.Screens.SCHEDULE_SCREEN: scheduleScreen = screen.GetComponent<ScheduleScreen>(); break;
                case (int)Constants.Screens.LEAGUE_TABLES_SCREEN: leagueTablesScreen = screen.GetComponent<LeagueTablesScreen>(); break;
                case (int)Constants.Screens.TRAINING_SCREEN: trainingScreen = screen.GetComponent<TrainingScreen>(); break;
                case (int)Constants.Screens.TACTICS_SCREEN: tacticsScreen = screen.GetComponent<TacticsScreen>(); break;
                case (int)Constants.Screens.MANAGER_SCREEN: managerScreen = screen.GetComponent<ManagerScreen>(); break;
                case (int)Constants.Screens.CLUB_LIST_SCREEN: clubListScreen = screen.GetComponent<ClubListScreen>(); break;
                case (int)Constants.Screens.COMPARE_SCREEN: playerCompareScreen = screen.GetComponent<PlayerCompareScreen>(); break;
                case (int)Constants.Screens.CONTINENTAL_COMP_SCREEN: continentalCompScreen = screen.GetComponent<ContinentalCompScreen>(); break;
                case (int)Constants.Screens.SCOUTS_SCREEN: scoutScreen = screen.GetComponent<ScoutScreen>(); break;
                case (int)Constants.Screens.CUP_OVERVIEW_SCREEN: cupScreen = screen.GetComponent<CupScreen>(); break;
                case (int)Constants.Screens.MATCHDAY: matchdayResultsFixturesScreen = screen.GetComponent<MatchdayResultsFixturesScreen>(); break;
                case (int)Constants.Screens.MATCH_PREVIEW_SCREEN: matchPreviewScreen = screen.GetComponent<MatchPreviewScreen>(); break;
                case (int)Constants.Screens.MEDICAL_SCREEN: medicalScreen = screen.GetComponent<MedicalScreen>(); break;
                case (int)Constants.Screens.UNMANAGED_PLAYER_SCREEN: unmanagedSquadScreen = screen.GetComponent<Squad>(); break;
                case (int)Constants.Screens.UNMANAGED_SCHEDULE_SCREEN: unmanagedScheduleScreen = screen.GetComponent<ScheduleScreen>(); break;
                case (int)Constants.Screens.UNMANAGED_STADIUM_SCREEN: unmanagedStadiumScreen = screen.GetComponent<StadiumScreen>(); break;
                case (int)Constants.Screens.MATCH_REPORT_SCREEN: matchReportScreen = screen.GetComponent<MatchReportScreen>(); matchReportScreen.InitMatchReportScreen(); break;
                case (int)Constants.Screens.CUP_DRAW_SCREEN: cupDrawScreen = screen.GetComponent<CupDrawScreen>(); break;
                case (int)Constants.Screens.UNMANAGED_TRANSFERS_SCREEN: unmanagedTransfersScreen = screen.GetComponent<ClubTransfersScreen>(); break;
                case (int)Constants.Screens.CLUB_TRANSFERS_SCREEN: clubTransfersScreen = screen.GetComponent<ClubTransfersScreen>(); break;
                case (int)Constants.Screens.YOUTH_ACADEMY_SCREEN: youthScreen = screen.GetComponent<YouthScreen>(); break;
                case (int)Constants.Screens.STADIUM_SCREEN: stadiumScreen = screen.GetComponent<StadiumScreen>(); break;
                case (int)Constants.Screens.FACILITY_OVERVIEW_SCREEN: faciltiiesOverviewScreen = screen.GetComponent<FacilitiesOverviewScreen>(); break;
                case (int)Constants.Screens.TRANSFER_SCREEN: transferScreen = screen.GetComponent<TransferScreen>(); break;
                case (int)Constants.Screens.USER_SEARCH_SCREEN: searchClubScreen = screen.GetComponent<SearchClubScreen>(); break;
                case (int)Constants.Screens.COMMUNITY_SCREEN: communityScreen = screen.GetComponent<CommunityScreen>(); break;
            }
        }

        // The prefab comes from the prefab bundle when one is loaded, otherwise from Resources/<folder>.
        // Overlay elements are placed on the overlay canvas at once (CreateOverlayElement names the clone);
        // screens and modals come back as prefabs for the caller to instantiate.
        public GameObject LoadScreenFromAssetBundleOrResources(ref GameObject screen, string objectName, string folder)
        {
            // With no bundle loaded, screen keeps the value passed in by reference, so a non-null
            // argument skips both loads.
            if (prefabAssetBundle != null)
            {
                // as GameObject yields null when the bundle's asset is null or of another type,
                // which lets the Resources fallback below take over.
                screen = LoadScreenFromAssetBundle(objectName).asset as GameObject;
            }
            if (screen == null)
            {
                // Builds a Resources path such as "Screens/shopScreen" from folder and objectName;
                // Resources.Load returns null when no prefab is at that path.
                screen = Resources.Load<GameObject>(folder + "/" + objectName);
            }
            // The comparison is exact and case-sensitive; any other folder string returns the
            // prefab uninstantiated.
            if (folder == "Overlay")
            {
                return Instantiate(screen, overlayCanvas.transform, false);
            }
            return screen;
        }

        // Shows one group of second side-bar tabs and hides the others; null hides them all.
        public void ToggleSideBarTabs(SecondSideBars? sideBar)
        {
            foreach (SecondSideBars bar in secondSideBars.Keys)
            {
                // bar == sideBar uses lifted nullable equality: it is false for every bar when
                // sideBar is null, so all groups are hidden, and otherwise at most the matching
                // group stays active.
                secondSideBars[bar].SetActive(bar == sideBar);
            }

            // A null request leaves currentSideBar at the last shown group, so HideSelectedSubMenu
            // still acts on that group.
            if (sideBar != null)
            {
                currentSideBar = sideBar.Value;
            }
        }

        // Hides the second side-bar tabs of the current menu (as the home button and tactics do).
        public void HideSelectedSubMenu()
        {
            // Only hides; currentSideBar stays as it was, so ToggleSideBarTabs(currentSideBar)
            // brings the same group back. Throws KeyNotFoundException if currentSideBar has no
            // entry in secondSideBars.
            secondSideBars[currentSideBar].SetActive(false);
        }

        public void ShowTabs(int tabs)
        {
            throw new NotImplementedException();
        }

        // The competition tabs of a country, in the order that ScreenSpecifics selects them by
        // index: the league (0), the country's cups (CompetitionID + 1), then the continental
        // competitions ("ContinentalCup" + their index in g_continentalCompetitions).
        public void DrawCompTabs(int countryID, int leagueID)
        {
            GameObject compTabs = secondSideBars[SecondSideBars.CompTabs];

            // Tab buttons are looked up by child name under the CompTabs group; a missing child
            // makes Find return null and the GetComponent call after it throw
            // NullReferenceException.
            Button leagueTab = compTabs.transform.Find("LeagueTab").GetComponent<Button>();
            leagueTab.transform.Find("Text").GetComponent<Text>().text = LeagueData.GetName(leagueID);
            // Listeners added at runtime would pile up over redraws, making one click call
            // ChangeScreen several times; clearing first keeps a single handler per tab.
            leagueTab.onClick.RemoveAllListeners();
            leagueTab.onClick.AddListener(() => { ChangeScreen((int)Constants.Screens.LEAGUE_TABLES_SCREEN, leagueID); });

            foreach (Cup cup in Game.instance.g_season.Cups)
            {
                // Only cups whose AssocID equals countryID get a tab.
                if (cup.AssocID != countryID)
                {
                    continue;
                }

                Cup tabCup = cup;
                // The child name comes from the competition id: CompetitionID 2 looks up "Cup2",
                // so each cup of the country needs a matching child under CompTabs.
                Button cupTab = compTabs.transform.Find("Cup" + cup.CompetitionID).GetComponent<Button>();
                cupTab.gameObject.SetActive(true);
                cupTab.transform.Find("Text").GetComponent<Text>().text = Helpers.getCompetitionName(Constants.CONST_LTYPE_CUP, cup.CompetitionID, countryID);
                cupTab.onClick.RemoveAllListeners();
                cupTab.onClick.AddListener(() => { ChangeScreen((int)Constants.Screens.CUP_OVERVIEW_SCREEN, tabCup); });
            }

            // i counts continental competitions in the dictionary's enumeration order, e.g. the
            // third one fills "ContinentalCup2"; unlike cups, these are not filtered by country.
            int i = 0;
            foreach (ContinentalComp comp in Game.instance.g_continentalCompetitions.Values)
            {
                // Copying the id to a local lets the lambda keep just the int; the screen receives
                // it wrapped in ContinentalCompScreenStackOpts.
                int compID = comp.competitionid;
                Button compTab = compTabs.transform.Find("ContinentalCup" + i).GetComponent<Button>();
                compTab.gameObject.SetActive(true);
                compTab.transform.Find("Text").GetComponent<Text>().text = comp.name;
                compTab.onClick.RemoveAllListeners();
                compTab.onClick.AddListener(() => { ChangeScreen((int)Constants.Screens.CONTINENTAL_COMP_SCREEN, new ContinentalCompScreenStackOpts() { CompID = compID }); });
                i++;
            }
        }

        void SetupNavBarDesktop()
        {
            throw new NotImplementedException();
        }
    }
}
