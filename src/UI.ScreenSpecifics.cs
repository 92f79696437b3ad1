/*
 * Finishes a screen change in the shared UI class by drawing the chosen screen's content and
 * setting up the bars around it. ScreenSpecifics draws the screen from an untyped opts argument
 * whose runtime type depends on the screen ID. On non-desktop builds it selects the matching tab
 * in the active secondary side bar, logs shop and facility visits to three analytics sinks, and
 * finally shows either the managed club or the viewed club in the top bar. OverlaySpecifics makes
 * the top, side and bottom bars visible, titles the page and picks the secondary tab group, then
 * hides pieces again for match, shop and draw screens. Both work through the static dictionaries
 * of screens, bottom bars and secondary side bars. The oppClubID field written by the unmanaged
 * cases is what the unmanaged bottom-bar click handlers and the outside-club side-bar logic read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

namespace cyberio
{
    public partial class UI : MonoBehaviour
    {
        private static bool isFirstDraw = true;
        public static AssetBundle prefabAssetBundle = new AssetBundle();
        public static AssetBundle matchSceneBundle = new AssetBundle();
        /// <summary>
        /// Screen objects keyed by screen ID. hideScreens reads key 0 directly, so an entry under 0
        /// must be registered before it is called, or the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, GameObject> screens = new Dictionary<int, GameObject>();

        /// <summary>
        /// Bottom bar objects keyed by bar type. ChangeBottomBar looks every key up with
        /// ContainsKey, so a bar type that was never registered is simply skipped rather than
        /// throwing.
        /// </summary>
        public static Dictionary<Constants.ScreenBottomBars, GameObject> bottomBars =
            new Dictionary<Constants.ScreenBottomBars, GameObject>();

        /// <summary>
        /// Secondary side-bar tab groups keyed by group. ScreenSpecifics indexes this with
        /// currentSideBar on non-desktop builds, so an entry for that group must exist there or the
        /// indexer throws.
        /// </summary>
        public static Dictionary<SecondSideBars, GameObject> secondSideBars =
            new Dictionary<SecondSideBars, GameObject>();

        /// <summary>
        /// Draws screenID's content and, on mobile, highlights its tab. opts must hold the type
        /// each case casts to, for example a ShopScreen.ScreenTypes for the shop, a
        /// FacilityScreenStackOpts for facility screens, a boxed short club ID for unmanaged
        /// schedule or transfers, or a List&lt;int&gt; of player IDs for comparison. A value of the
        /// wrong type throws InvalidCastException. Most cases do nothing when opts is null. The
        /// backBtnPressed flag makes some cases keep their current content instead of redrawing it.
        /// </summary>
        public void ScreenSpecifics(int screenID, object opts)
        {
            // Default club for the top-bar update at the end. The unmanaged squad, stadium,
            // schedule and transfers cases overwrite it with the viewed club's ID, so the top bar
            // shows that club instead.
            short clubID = Game.instance.ManagedClub[0].ClubID;

            //Change the on click listeners for the team name and the club logo in the top bar to go to the squad screen
            topBar.transform.Find("TeamName").GetComponent<Button>().onClick.RemoveAllListeners();
            // RemoveAllListeners on the line above is what keeps repeated calls from stacking
            // handlers. Without it, each call to ScreenSpecifics would add another listener, and
            // one click would run ChangeScreen several times.
            topBar.transform.Find("TeamName").GetComponent<Button>().onClick.AddListener(() => ChangeScreen((int) Constants.Screens.SQUAD_SCREEN));

            topBar.transform.Find("ClubLogo").GetComponent<Button>().onClick.RemoveAllListeners();
            topBar.transform.Find("ClubLogo").GetComponent<Button>().onClick.AddListener(() => ChangeScreen((int) Constants.Screens.SQUAD_SCREEN));

            // Each case casts opts to the type its screen expects. The numbers passed to
            // TabSelectedIndex are positions of the tab inside whichever secondary side bar
            // OverlaySpecifics made current for that screen group.
            switch (screenID)
            {
                // opts must be a boxed ManagerScreen.ScreenTypes. On both platforms a null opts
                // leaves the manager screen undrawn here. Only on mobile is tab 5 selected after
                // drawing.
                case (int) Constants.Screens.MANAGER_SCREEN:
                    if (Game.isDesktop == false)
                    {
                        if (opts != null)
                        {
                            ManagerScreen.ScreenTypes managerScreenType = (ManagerScreen.ScreenTypes) opts;
                            managerScreen.DrawManagerScreen(managerScreenType);

                            if (Game.isDesktop == false)
                            {
                                secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(5);
                            }
                        }
                    }
                    else
                    {
                        if (opts != null)
                        {
                            ManagerScreen.ScreenTypes managerScreenType = (ManagerScreen.ScreenTypes) opts;
                            managerScreen.DrawManagerScreen(managerScreenType);

                            if (Game.isDesktop == false)
                            {
                                secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(5);
                            }
                        }
                    }
                    break;
                case (int) Constants.Screens.COMMUNITY_SCREEN:
                    communityScreen.DrawCommunityScreen();
                    break;
                // Draws the requested shop section and selects the tab whose index is that
                // section's numeric enum value. For example, a section with value 2 selects tab 2,
                // so the ShopTabs order must follow ShopScreen.ScreenTypes.
                case (int) Constants.Screens.SHOP_SCREEN:
                    if (opts != null)
                    {
                        ShopScreen.ScreenTypes shopScreenType = (ShopScreen.ScreenTypes) opts;
                        shopScreen.DrawShopScreen(shopScreenType);

                        if (!Game.isDesktop)
                        {
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(
                                (int) shopScreenType);
                        }
                    }

                    // Analytics for the shop. A first-visit event goes out once per device,
                    // guarded by a PlayerPrefs key that is set right after. A per-visit event goes
                    // out on every call. Each event is sent to three sinks.
                    if (opts != null)
                    {
                        if ((ShopScreen.ScreenTypes) opts == ShopScreen.ScreenTypes.Spotlight)
                        {
                            if (PlayerPrefs.HasKey("prefanalyticsvisitedshopspotlight") == false)
                            {
                                AppsFlyerPluginWrapper.TrackEvent("VisitedShopSpotlight", "true");
                                Analytics.CustomEvent("VisitedShopSpotlight");
                                FacebookManager.CustomEvent("VisitedShopSpotlight");
                                // Once this key exists HasKey returns true, so the first-visit
                                // block is skipped on later visits until PlayerPrefs are deleted.
                                PlayerPrefs.SetInt("prefanalyticsvisitedshopspotlight", 1);
                            }

                            AppsFlyerPluginWrapper.TrackEvent("VisitShopSpotlight", "true");
                            Analytics.CustomEvent("VisitShopSpotlight");
                            FacebookManager.CustomEvent("VisitedShopSpotlight");
                        }
                        else if ((int) (ShopScreen.ScreenTypes) opts == 0)
                        {
                            AppsFlyerPluginWrapper.TrackEvent("VisitShopBundles", "true");
                            Analytics.CustomEvent("VisitShopBundles");
                            FacebookManager.CustomEvent("VisitShopBundles");
                        }
                        else if ((ShopScreen.ScreenTypes) opts == ShopScreen.ScreenTypes.Cash)
                        {
                            AppsFlyerPluginWrapper.TrackEvent("VisitShopCash", "true");
                            Analytics.CustomEvent("VisitShopCash");
                            FacebookManager.CustomEvent("VisitShopCash");
                        }
                        else if ((ShopScreen.ScreenTypes) opts == ShopScreen.ScreenTypes.Points)
                        {
                            AppsFlyerPluginWrapper.TrackEvent("VisitShopPoints", "true");
                            Analytics.CustomEvent("VisitShopPoints");
                            FacebookManager.CustomEvent("VisitShopPoints");
                        }
                        else if ((ShopScreen.ScreenTypes) opts == ShopScreen.ScreenTypes.Credits)
                        {
                            AppsFlyerPluginWrapper.TrackEvent("VisitShopCredits", "true");
                            Analytics.CustomEvent("VisitShopCredits");
                            FacebookManager.CustomEvent("VisitShopCredits");
                        }
                        else
                        {
                            AppsFlyerPluginWrapper.TrackEvent("VisitShopBundles", "true");
                            Analytics.CustomEvent("VisitShopBundles");
                            FacebookManager.CustomEvent("VisitShopBundles");
                        }
                    }
                    else
                    {
                        // With no section given, no shop section is drawn here and no tab is
                        // selected. The visit still counts as a first shop visit once per device
                        // and as a bundles visit every time.
                        if (PlayerPrefs.HasKey("prefanalyticsvisitedshop") == false)
                        {
                            AppsFlyerPluginWrapper.TrackEvent("VisitedShop", "true");
                            Analytics.CustomEvent("VisitedShop");
                            FacebookManager.CustomEvent("VisitedShop");
                            PlayerPrefs.SetInt("prefanalyticsvisitedshop", 1);
                        }

                        AppsFlyerPluginWrapper.TrackEvent("VisitShopBundles", "true");
                        Analytics.CustomEvent("VisitShopBundles");
                        FacebookManager.CustomEvent("VisitShopBundles");
                    }

                    break;
                // opts must be a boxed TransferScreen.ScreenTypes. Its numeric value doubles as
                // the tab index on mobile, in the same way as the shop case. With null, nothing is
                // drawn.
                case (int) Constants.Screens.TRANSFER_SCREEN:
                    if (opts != null)
                    {
                        TransferScreen.ScreenTypes transferScreenType = (TransferScreen.ScreenTypes) opts;
                        transferScreen.drawScreen(transferScreenType);

                        if (!Game.isDesktop)
                        {
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(
                                (int) transferScreenType);
                        }
                    }

                    break;
                // Always redraws the overview and selects tab 0 on mobile. The first-visit
                // analytics event is guarded by its own PlayerPrefs key, separate from the shop
                // keys.
                case (int) Constants.Screens.FACILITY_OVERVIEW_SCREEN:
                    faciltiiesOverviewScreen.DrawFacilitiesOverviewScreen();

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(0);
                    }

                    if (PlayerPrefs.HasKey("prefanalyticsvisitedfacilities") == false)
                    {
                        AppsFlyerPluginWrapper.TrackEvent("VisitedFacilities", "true");
                        Analytics.CustomEvent("VisitedFacilities");
                        FacebookManager.CustomEvent("VisitedFacilities");
                        PlayerPrefs.SetInt("prefanalyticsvisitedfacilities", 1);
                    }

                    break;
                // Unlockables are redrawn before switching. The sub-screen then comes from
                // opts.forceScreen, or is INFO when opts is null. Tab 1 matches the facilities
                // group order used by the scouts (2), stadium (3) and youth (4) cases below.
                case (int) Constants.Screens.TRAINING_SCREEN:
                    trainingScreen.RedrawAllUnlockedUnlockables();

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(1);
                    }

                    if (opts != null)
                    {
                        FacilityScreenStackOpts trainingScreenOptions = (FacilityScreenStackOpts) opts;
                        trainingScreen.switchScreens(trainingScreenOptions.forceScreen);
                    }
                    else
                    {
                        trainingScreen.switchScreens((int) FacilityScreen.Screens.INFO);
                    }

                    break;
                // Same pattern as training. The scout screen is drawn, then the sub-screen is
                // forced from opts or falls back to INFO.
                case (int) Constants.Screens.SCOUTS_SCREEN:
                    scoutScreen.drawScoutScreen();

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(2);
                    }

                    if (opts != null)
                    {
                        FacilityScreenStackOpts scoutScreenOptions = (FacilityScreenStackOpts) opts;
                        scoutScreen.switchScreens(scoutScreenOptions.forceScreen);
                    }
                    else
                    {
                        scoutScreen.switchScreens((int) FacilityScreen.Screens.INFO);
                    }

                    break;
                // Opens the stadium sub-screen from opts, or PROGRESS by default. The page title
                // then becomes the first managed club's stadium name instead of the translated
                // screen name.
                case (int) Constants.Screens.STADIUM_SCREEN:
                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(3);
                    }

                    if (opts != null)
                    {
                        FacilityScreenStackOpts stadiumScreenOptions = (FacilityScreenStackOpts) opts;
                        stadiumScreen.SwitchScreens(stadiumScreenOptions.forceScreen, false);
                    }
                    else
                    {
                        stadiumScreen.SwitchScreens((int) StadiumScreens.StadiumScreensEnum.PROGRESS, false);
                    }

                    topBar.transform.Find("PageName").GetComponent<Text>().text =
                        StadiumData.GetName(Club.GetStadiumDataID(clubID));

                    // Passing true to GetComponentInChildren also finds components on inactive
                    // children, so the builder and its model are found even while their panels are
                    // hidden.
                    StadiumBuilderModel stadiumBuilderModel =
                        stadiumScreen.GetComponentInChildren<StadiumBuilderModel>(true);
                    StadiumBuilder stadiumBuilder = stadiumScreen.GetComponentInChildren<StadiumBuilder>(true);

                    // When the builder is still in edit mode, toggling switches it back out.
                    // Together with hiding the part picker, this means the screen opens in its
                    // normal state rather than mid-edit.
                    if (stadiumBuilderModel.inEditMode)
                    {
                        stadiumBuilder.ToggleEditScreen();
                    }

                    stadiumBuilderModel.HideStadiumPartPickerModal();

                    //Draw the stadium screen first and then if user is in stadium builder, we need to generate
                    //his new stadium, if the stadium builder isn't opened we end the if statement without having
                    //generated the stadium and when the user goes to stadium screen we recognize that his
                    //stadium doesn't have a dataid anymore and it redirects to stadium generation screen
                    if (stadiumScreen.GetComponentInChildren<StadiumGenerator>(true) != null)
                    {
                        // Generation uses the club at index g_currUser of ManagedClub, and it runs
                        // only when a StadiumGenerator exists somewhere under the stadium screen,
                        // including inactive children.
                        stadiumScreen.GetComponentInChildren<StadiumGenerator>(true)
                            .GenerateStadium(Game.instance.ManagedClub[Game.instance.g_currUser].ClubID, false, true);
                    }

                    // Drawing runs after any generation above, so drawStadiumScreen sees whatever
                    // stadium data the generator has just produced.
                    stadiumScreen.drawStadiumScreen();
                    break;
                // Same pattern as training and scouts, with tab 4. The default sub-screen is INFO
                // when opts is null.
                case (int) Constants.Screens.YOUTH_ACADEMY_SCREEN:
                    youthScreen.RedrawAllUnlockedUnlockables();

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(4);
                    }

                    if (opts != null)
                    {
                        FacilityScreenStackOpts youthDevScreenOptions = (FacilityScreenStackOpts) opts;
                        youthScreen.SwitchScreens(youthDevScreenOptions.forceScreen);
                    }
                    else
                    {
                        youthScreen.SwitchScreens((int) FacilityScreen.Screens.INFO);
                    }

                    break;
                // Medical only refreshes its unlockables. opts is ignored and no tab is selected.
                case (int) Constants.Screens.MEDICAL_SCREEN:
                    medicalScreen.RedrawAllUnlockedUnlockables();
                    break;
                // opts must be a MatchdayResultsFixturesScreenStackOpts, which is handed to
                // drawMatchdayFixtures whole. With null, nothing is drawn.
                case (int) Constants.Screens.MATCHDAY:
                    if (opts != null)
                    {
                        MatchdayResultsFixturesScreenStackOpts screenOpts =
                            (MatchdayResultsFixturesScreenStackOpts) opts;
                        matchdayResultsFixturesScreen.drawMatchdayFixtures(screenOpts);
                    }

                    break;
                case (int) Constants.Screens.CONTINENTAL_COMP_SCREEN:
                    ContinentalCompScreenStackOpts opts2 = (ContinentalCompScreenStackOpts) opts;
                    if (opts != null)
                    {
                        continentalCompScreen.drawContinentalCompScreen(opts2.CompID);

                        //Get the index of the new competition
                        int i = 0;
                        // Counts the competitions that come before the one whose competitionid
                        // equals CompID. For example, if it is the third value enumerated, i is 2
                        // and the tab looked up is ContinentalCup2. CompID must belong to a listed
                        // competition, because a tab with the resulting suffix has to exist.
                        foreach (ContinentalComp continentalCup in Game.instance.g_continentalCompetitions.Values)
                        {
                            if (continentalCup.competitionid == opts2.CompID)
                            {
                                break;
                            }

                            i++;
                        }

                        if (!Game.isDesktop)
                        {
                            // Selection is by tab object rather than by index, because the
                            // continental cup tabs are found by name.
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelected(secondSideBars[currentSideBar].transform.Find("ContinentalCup" + i).gameObject);
                        }
                    }

                    break;
                // Always draws the first managed club, ignoring opts, and selects the first tab of
                // the club group.
                case (int) Constants.Screens.SQUAD_SCREEN:
                    squadScreen.DrawSquad(Game.instance.ManagedClub[0].ClubID);

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(0);
                    }

                    break;
                // opts must be a SquadScreenStackOpts. Its clubID becomes both the local clubID
                // used for the top bar and the oppClubID field that the unmanaged bottom-bar
                // handlers and HideSideBarTabsForOutsideClub read.
                case (int) Constants.Screens.UNMANAGED_PLAYER_SCREEN:
                    SquadScreenStackOpts unmanagedSquadScreenStackOpts = (SquadScreenStackOpts) opts;
                    clubID = unmanagedSquadScreenStackOpts.clubID;
                    oppClubID = unmanagedSquadScreenStackOpts.clubID;

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(0);
                    }

                    unmanagedSquadScreen.DrawSquad(clubID);
                    break;
                // Same club bookkeeping as the unmanaged squad case. The stadium is drawn for that
                // club, and the page title is set to its stadium name.
                case (int) Constants.Screens.UNMANAGED_STADIUM_SCREEN:
                    StadiumScreenStackOpts stadiumScreenStackOpts = (StadiumScreenStackOpts) opts;
                    clubID = stadiumScreenStackOpts.clubID;
                    oppClubID = stadiumScreenStackOpts.clubID;

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(4);
                    }

                    unmanagedStadiumScreen.drawStadiumScreenUnmanaged(clubID);
                    topBar.transform.Find("PageName").GetComponent<Text>().text =
                        StadiumData.GetName(Club.GetStadiumDataID(clubID));
                    break;
                case (int) Constants.Screens.TACTICS_SCREEN:
                    // The redraw flag is raised before DrawTacticsScreen on every visit to this
                    // screen.
                    tacticsScreen.redraw = true;
                    tacticsScreen.DrawTacticsScreen();
                    break;
                case (int) Constants.Screens.LEAGUE_TABLES_SCREEN:
                    // When arriving via the back button, the shown table and tab stay as they
                    // were. Otherwise opts is a boxed int passed to drawLeagueTablesScreen,
                    // defaulting to 0. Tab 0 is the league-tables slot of the competition tab
                    // group.
                    if (!backBtnPressed)
                    {
                        if (opts != null)
                        {
                            leagueTablesScreen.drawLeagueTablesScreen((int) opts);
                        }
                        else
                        {
                            leagueTablesScreen.drawLeagueTablesScreen(0);
                        }

                        if (!Game.isDesktop)
                        {
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(0);
                        }
                    }

                    break;
                case (int) Constants.Screens.SCHEDULE_SCREEN:
                    // The schedule is redrawn only on a forward visit, but tab 2 is reselected on
                    // mobile even after a back press, unlike the league tables case.
                    if (!backBtnPressed)
                    {
                        scheduleScreen.drawScheduleScreen(0);
                    }

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(2);
                    }

                    break;
                case (int) Constants.Screens.FINANCE_SCREEN:
                    // On either platform the finance screen is redrawn only when not arriving via
                    // back. Tab 4 is selected only on mobile.
                    if (!Game.isDesktop)
                    {
                        if (!backBtnPressed)
                        {
                            financeScreen.drawFinanceScreen();
                        }

                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(4);
                    }
                    else
                    {
                        if (!backBtnPressed)
                        {
                            financeScreen.drawFinanceScreen();
                        }

                        if (!Game.isDesktop)
                        {
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(4);
                        }
                    }

                    break;
                case (int) Constants.Screens.CUP_OVERVIEW_SCREEN:
                    // opts must be the Cup itself. The tab index is CompetitionID + 1 because tab
                    // 0 of the competition group is used by league tables. For example,
                    // competition 0 selects tab 1 and competition 2 selects tab 3.
                    if (opts != null)
                    {
                        Cup domesticComp = (Cup) opts;
                        cupScreen.drawCupScreen(domesticComp);

                        if (!Game.isDesktop)
                        {
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(
                                domesticComp.CompetitionID + 1);
                        }
                    }

                    break;
                // opts is a boxed int handed to drawClubList. The list keeps its current content
                // when arriving via back or when opts is null.
                case (int) Constants.Screens.CLUB_LIST_SCREEN:
                    if (!backBtnPressed)
                    {
                        if (opts != null)
                        {
                            clubListScreen.drawClubList((int) opts);
                        }
                    }

                    break;
                // Only the fixture field of the MatchReportScreenStackOpts is used to build the
                // report.
                case (int) Constants.Screens.MATCH_REPORT_SCREEN:
                    if (opts != null)
                    {
                        MatchReportScreenStackOpts matchReportScreenOpts = (MatchReportScreenStackOpts) opts;
                        matchReportScreen.DrawMatchReport(matchReportScreenOpts.fixture);
                    }

                    break;
                case (int) Constants.Screens.MATCH_PREVIEW_SCREEN:
                    if (opts != null)
                    {
                        MatchPreviewScreenStackOpts matchPreviewScreenOpts = (MatchPreviewScreenStackOpts) opts;
                        matchPreviewScreen.DrawMatchPreview();
                    }

                    break;
                // The club search part is always drawn first. A boolean opts then adds the
                // transfer list when true or the loan list when false, and null adds neither.
                case (int) Constants.Screens.SEARCH_SCREEN:
                    searchScreen.drawClubSearchScreen();

                    if (opts != null)
                    {
                        bool anyList = (bool) opts;
                        if (anyList == true)
                        {
                            searchScreen.drawTransferList();
                        }
                        else
                        {
                            searchScreen.drawLoanList();
                        }
                    }

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(0);
                    }

                    break;
                // The offers and user search screens draw nothing here. On mobile they only move
                // the search group's highlight to tab 1 or tab 2.
                case (int) Constants.Screens.RECIVE_OFFERS_SCREEN:
                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(1);
                    }

                    break;
                case (int) Constants.Screens.USER_SEARCH_SCREEN:
                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(2);
                    }

                    break;
                case (int) Constants.Screens.OVERVIEW_SCREEN:
                    overviewScreen.DrawOverviewScreen();
                    break;
                // opts is a boxed short club ID. Unlike the other unmanaged cases, neither clubID
                // nor oppClubID is updated here.
                case (int) Constants.Screens.UNMANAGED_OVERVIEW_SCREEN:
                    if (opts != null)
                    {
                        overviewScreen.DrawOverviewScreen((short) opts);
                    }

                    break;
                // opts must box a short. A boxed int fails the unboxing cast with
                // InvalidCastException. The club becomes the local clubID used for the top bar,
                // but oppClubID is not changed.
                case (int) Constants.Screens.UNMANAGED_SCHEDULE_SCREEN:
                    if (opts != null)
                    {
                        clubID = (short) opts;
                        unmanagedScheduleScreen.drawScheduleScreen((short) opts);

                        if (!Game.isDesktop)
                        {
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(1);
                        }
                    }

                    break;
                // Same pattern as the unmanaged schedule case, selecting tab 2 of the opposition
                // group on mobile.
                case (int) Constants.Screens.UNMANAGED_TRANSFERS_SCREEN:
                    if (opts != null)
                    {
                        clubID = (short) opts;
                        unmanagedTransfersScreen.DrawClubTransfers((short) opts);

                        if (!Game.isDesktop)
                        {
                            secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(2);
                        }
                    }

                    break;
                // Dispatches on the exact runtime type, so a subclass of either type matches
                // neither branch. A cup draw is drawn with the negation of DrawIsDue as its second
                // argument.
                case (int) Constants.Screens.CUP_DRAW_SCREEN:
                    if (opts != null)
                    {
                        if (opts.GetType() == typeof(ContinentalComp))
                        {
                            ContinentalComp comp = (ContinentalComp) opts;
                            cupDrawScreen.drawGroupDrawScreen(comp);
                        }
                        else if (opts.GetType() == typeof(Cup))
                        {
                            Cup cup = (Cup) opts;
                            cupDrawScreen.drawCupDrawScreen(cup, !cup.DrawIsDue);
                        }
                    }

                    break;

                // opts must be a List<int> holding at least two player IDs, or the indexer throws.
                // Only the first two are compared.
                case (int) Constants.Screens.COMPARE_SCREEN:
                    if (opts != null)
                    {
                        List<int> IDs = (List<int>) opts;
                        playerCompareScreen.DrawPlayerCompareScreen(IDs[0], IDs[1]);
                    }

                    break;

                case (int) Constants.Screens.CLUB_TRANSFERS_SCREEN:
                    clubTransfersScreen.DrawClubTransfers();

                    if (!Game.isDesktop)
                    {
                        secondSideBars[currentSideBar].GetComponent<TabsBlue>().TabSelectedIndex(3);
                    }

                    break;
            }

            // Update the top bar to show the right club (managed or unmanaged)
            if (!Game.instance.ReturningFromMatchday)
            {
                // Skipped while ReturningFromMatchday is set. Opposition screens show the club in
                // clubID. Every other screen shows the managed club.
                if (IsOppositionClubScreen(screenID))
                {
                    topBar.GetComponent<TopBar>().ShowUnmanagedClub(clubID);
                }
                else
                {
                    topBar.GetComponent<TopBar>().ShowManagedClub();

                    // On desktop, a managed-club screen restores the five menu entries that
                    // HideSideBarTabsForOutsideClub hides while a chosen-country opposition club
                    // is viewed.
                    if (Game.isDesktop)
                    {
                        GameObject menu = sideBar.transform.Find("Menu").gameObject;
                        GameObject search = menu.transform.Find("Panel/Search").gameObject;
                        GameObject shop = menu.transform.Find("Panel/Shop").gameObject;
                        GameObject settings = menu.transform.Find("Panel/Settings").gameObject;
                        GameObject newsfeed = menu.transform.Find("Panel/Newsfeed").gameObject;
                        GameObject transfers = menu.transform.Find("Panel/Transfers").gameObject;
                        search.SetActive(true);
                        shop.SetActive(true);
                        settings.SetActive(true);
                        newsfeed.SetActive(true);
                        transfers.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the top bar, side bar and, on mobile, the bottom bar visible and titles the page
        /// for screenID. The switch then picks the secondary tab group and hides pieces again.
        /// Later SetActive calls override earlier ones, so the shop and match cases win over the
        /// defaults set above them.
        /// </summary>
        public void OverlaySpecifics(int screenID, int clubID = 0)
        {
            // Menu is re-resolved from the overlay canvas on every call, so the desktop
            // back-button lookups below use the current hierarchy.
            Menu = overlayCanvas.transform.Find("SideBar/Menu/Panel").gameObject;
            bool screenNameFound = true;

            if (topBar != null)
            {
                topBar.SetActive(true);
                // TranslateScreenName returns false when the screen ID has no name entry. That
                // case is logged below rather than thrown, and the page keeps going.
                screenNameFound = Translation.TranslateScreenName(topBar.transform.Find("PageName").gameObject,
                    screenID); //Translate each new screen name
            }

            if (!screenNameFound)
            {
                Debug.LogError("Screen ID '" + screenID + "' not found in Constants.ScreenNames!");
            }

            if (!Game.isDesktop)
            {
                // On mobile the back button sits under SideBar on the overlay canvas. On desktop
                // it sits inside the menu panel, which is why the two branches look in different
                // places.
                if (overlayCanvas.transform.Find("SideBar/BackBtn") != null)
                {
                    overlayCanvas.transform.Find("SideBar/BackBtn").gameObject.SetActive(true);

                    //Custom back button screen names
                    screenNameFound = Translation.TranslateScreenName(topBar.transform.Find("PageName").gameObject,
                        screenID);
                }

                if (bottomBar != null)
                {
                    bottomBar.SetActive(true);
                }
            }
            else
            {
                if (Menu.transform.Find("BackBtn") != null)
                {
                    Menu.transform.Find("BackBtn").gameObject.SetActive(true);
                }

                // On desktop the competition tabs follow the managed club's association and
                // league. The three competition screens are excluded so that the tabs the user
                // picked there stay in place. A club ID of 0 skips the update.
                short managedClubID = Game.GetCurrentUserClubID();
                if (managedClubID != 0 &&
                    screenID != (int) Constants.Screens.LEAGUE_TABLES_SCREEN &&
                    screenID != (int) Constants.Screens.CONTINENTAL_COMP_SCREEN &&
                    screenID != (int) Constants.Screens.CUP_OVERVIEW_SCREEN)
                {
                    GetInstance().ChangeCompMenuToMatchCountry(Club.GetAssociationID(managedClubID),
                        Club.GetLeagueDataId(managedClubID));
                }
            }

            // These calls restore visibility that an earlier match or shop screen may have turned
            // off. The switch below can hide them again for this screen.
            topBar.SetActive(true);

            if (!Game.isDesktop)
            {
                bottomBar.SetActive(true);
            }

            sideBar.SetActive(true);
            //if is in "Club" Methaphor
            switch (screenID)
            {
                // Tactics only calls HideSelectedSubMenu and leaves the current tab group as it
                // was.
                case (int) Constants.Screens.TACTICS_SCREEN:
                    HideSelectedSubMenu();
                    break;
                case (int) Constants.Screens.SQUAD_SCREEN:
                case (int) Constants.Screens.SCHEDULE_SCREEN:
                case (int) Constants.Screens.MANAGER_SCREEN:
                case (int) Constants.Screens.COMPARE_SCREEN:
                case (int) Constants.Screens.CLUB_TRANSFERS_SCREEN:
                case (int) Constants.Screens.FINANCE_SCREEN:
                    ToggleSideBarTabs(SecondSideBars.ClubTabs);
                    break;
                //if is in "Facilities" Methaphor
                case (int) Constants.Screens.TRAINING_SCREEN:
                case (int) Constants.Screens.SCOUTS_SCREEN:
                case (int) Constants.Screens.YOUTH_ACADEMY_SCREEN:
                case (int) Constants.Screens.MEDICAL_SCREEN:
                case (int) Constants.Screens.CLUB_DEVELOPMENT_SCREEN:
                case (int) Constants.Screens.STADIUM_SCREEN:
                case (int) Constants.Screens.FACILITY_OVERVIEW_SCREEN:
                    // After switching to the facilities group, UpdateFacilitiesSideBarBlobs
                    // refreshes the blobs on those tabs for every facility screen.
                    ToggleSideBarTabs(SecondSideBars.FacilitiesTabs);
                    UpdateFacilitiesSideBarBlobs();
                    break;
                case (int) Constants.Screens.LEAGUE_TABLES_SCREEN:
                case (int) Constants.Screens.CONTINENTAL_COMP_SCREEN:
                case (int) Constants.Screens.CUP_OVERVIEW_SCREEN:
                    ToggleSideBarTabs(SecondSideBars.CompTabs);
                    break;
                //if is in "TRANSFER" Methaphor
                case (int) Constants.Screens.TRANSFER_SCREEN:
                    ToggleSideBarTabs(SecondSideBars.TransferTabs);
                    break;
                //if is in "COMMUNITY" Methaphor
                case (int) Constants.Screens.COMMUNITY_SCREEN:
                    ToggleSideBarTabs(SecondSideBars.CommunityTabs);
                    break;
                //if is in "SHOP" Methaphor
                case (int) Constants.Screens.SHOP_SCREEN:
                    ToggleSideBarTabs(SecondSideBars.ShopTabs);
                    // On mobile the shop hides the top bar. On desktop it shows it again,
                    // overriding nothing since it was already activated above.
                    if (!Game.isDesktop)
                    {
                        topBar.SetActive(false);
                    }
                    else
                    {
                        topBar.SetActive(true);
                    }

                    break;
                case (int) Constants.Screens.SEARCH_SCREEN:
                case (int) Constants.Screens.CLUB_LIST_SCREEN:
                case (int) Constants.Screens.RECIVE_OFFERS_SCREEN:
                //user search screen
                case (int) Constants.Screens.USER_SEARCH_SCREEN:
                    ToggleSideBarTabs(SecondSideBars.SearchTabs);
                    break;
                //if is in "OUTSIDE CLUB" Methaphor
                case (int) Constants.Screens.UNMANAGED_PLAYER_SCREEN:
                case (int) Constants.Screens.UNMANAGED_SEARCH_SCREEN:
                case (int) Constants.Screens.UNMANAGED_OVERVIEW_SCREEN:
                case (int) Constants.Screens.UNMANAGED_SCHEDULE_SCREEN:
                case (int) Constants.Screens.UNMANAGED_TRANSFERS_SCREEN:
                case (int) Constants.Screens.UNMANAGED_STADIUM_SCREEN:
                    // Opposition screens first show OppClubTabs and then let
                    // HideSideBarTabsForOutsideClub trim the navigation. That method reads
                    // oppClubID as it stands at this call.
                    ToggleSideBarTabs(SecondSideBars.OppClubTabs);
                    HideSideBarTabsForOutsideClub();
                    break;
                //if is in "MATCH" Methaphor
                case (int) Constants.Screens.MATCH_REPORT_SCREEN:
                    // A match report hides the top bar and the back button on both platforms.
                    // Mobile also hides the bottom bar, and desktop hides the side bar. Both
                    // back-button lookups are null-checked here.
                    if (!Game.isDesktop)
                    {
                        bottomBar.SetActive(false);
                        topBar.SetActive(false);
                        if (overlayCanvas.transform.Find("SideBar/BackBtn") != null)
                        {
                            overlayCanvas.transform.Find("SideBar/BackBtn").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        topBar.SetActive(false);
                        sideBar.SetActive(false);
                        if (Menu.transform.Find("BackBtn") != null)
                        {
                            Menu.transform.Find("BackBtn").gameObject.SetActive(false);
                        }
                    }

                    break;
                // Preview and cup draw clear the tab group and hide the back button. On desktop
                // the top and side bars stay visible.
                case (int) Constants.Screens.MATCH_PREVIEW_SCREEN:
                case (int) Constants.Screens.CUP_DRAW_SCREEN:
                        ToggleSideBarTabs(null);
                        if (!Game.isDesktop)
                        {
                            bottomBar.SetActive(false);
                            topBar.SetActive(false);
                            overlayCanvas.transform.Find("SideBar/BackBtn").gameObject.SetActive(false);
                        }
                        else
                        {
                            Menu.transform.Find("BackBtn").gameObject.SetActive(false);
                        }
                        break;
                default:
                    // Any screen not listed above gets no secondary tab group and no back button.
                    ToggleSideBarTabs(null);
                    if (!Game.isDesktop)
                    {
                        overlayCanvas.transform.Find("SideBar/BackBtn").gameObject.SetActive(false);
                    }
                    else
                    {
                        Menu.transform.Find("BackBtn").gameObject.SetActive(false);
                    }

                    break;
            }
        }

        /// <summary>
        /// Changes navigation depending on whether oppClubID's association is among
        /// ChosenCountries. On desktop, a chosen-country club swaps the five main menu entries for
        /// the opposition tabs, while any other club gets the menu back and the opposition tabs
        /// hidden. On mobile, the schedule and club transfers tabs appear only for chosen-country
        /// clubs, and the stadium tab is activated in both branches.
        /// </summary>
        private void HideSideBarTabsForOutsideClub()
        {
            if (Game.isDesktop)
            {
                GameObject menu = sideBar.transform.Find("Menu").gameObject;
                GameObject oppClubTabs = sideBar.transform.Find("OppClubTabs").gameObject;
                GameObject search = menu.transform.Find("Panel/Search").gameObject;
                GameObject shop = menu.transform.Find("Panel/Shop").gameObject;
                GameObject settings = menu.transform.Find("Panel/Settings").gameObject;
                GameObject newsfeed = menu.transform.Find("Panel/Newsfeed").gameObject;
                GameObject transfers = menu.transform.Find("Panel/Transfers").gameObject;

                //if is from managed country, show the opposition club tabs and hide the main menu entries
                if (Game.instance.ChosenCountries.Contains(Club.GetAssociationID(oppClubID)))
                {
                    oppClubTabs.SetActive(true);
                    search.SetActive(false);
                    shop.SetActive(false);
                    settings.SetActive(false);
                    newsfeed.SetActive(false);
                    transfers.SetActive(false);
                }
                else
                {
                    oppClubTabs.SetActive(false);
                    sideBar.SetActive(true);

                    search.SetActive(true);
                    shop.SetActive(true);
                    settings.SetActive(true);
                    newsfeed.SetActive(true);
                    transfers.SetActive(true);
                }
            }
            else
            {
                //if is from managed country, show schedule, club transfers and stadium tabs
                if (Game.instance.ChosenCountries.Contains(Club.GetAssociationID(oppClubID)))
                {
                    
                    //Add schedule and clubtransfer tab
                    secondSideBars[SecondSideBars.OppClubTabs].transform.Find("ScheduleTab").gameObject.SetActive(true);
                    secondSideBars[SecondSideBars.OppClubTabs].transform.Find("ClubTransfersTab").gameObject.SetActive(true);
                    secondSideBars[SecondSideBars.OppClubTabs].transform.Find("StadiumTab").gameObject.SetActive(true);

                }
                else
                {
                    //Remove schedule and clubtransfer tab
                    secondSideBars[SecondSideBars.OppClubTabs].transform.Find("ScheduleTab").gameObject.SetActive(false);
                    secondSideBars[SecondSideBars.OppClubTabs].transform.Find("ClubTransfersTab").gameObject.SetActive(false);
                    secondSideBars[SecondSideBars.OppClubTabs].transform.Find("StadiumTab").gameObject.SetActive(true);

                }
            }
        }
        
        /// <summary>
        /// Walks every enum value, activates the one equal to bottomBarID and deactivates the rest,
        /// so at most one registered bar is visible afterwards. Passing null hides every registered
        /// bar, because a lifted comparison with null is false for each value.
        /// </summary>
        public void ChangeBottomBar(Constants.ScreenBottomBars? bottomBarID)
        {
            Constants.ScreenBottomBars[] screenBottomBars =
                (Constants.ScreenBottomBars[]) Enum.GetValues(typeof(Constants.ScreenBottomBars));
            for (int i = 0; i < screenBottomBars.Length; i++)
            {
                if (screenBottomBars[i] == bottomBarID)
                {
                    if (bottomBars.ContainsKey(screenBottomBars[i]))
                    {
                        bottomBars[screenBottomBars[i]].SetActive(true);
                    }
                }
                else
                {
                    if (bottomBars.ContainsKey(screenBottomBars[i]))
                    {
                        bottomBars[screenBottomBars[i]].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the listeners on every child, then rebinds four named buttons. Each child needs a
        /// Button component for GetComponent to return one. The lambdas read the oppClubID field
        /// when clicked, not when bound, so they follow whichever club was set most recently.
        /// </summary>
        public void setUnmanagedClubBottomBarOnclicks()
        {
            GameObject unmanagedBottomBar = bottomBars[Constants.ScreenBottomBars.UNMANAGED_CLUB_BOTTOM_BAR];

            for (int i = 0; i < unmanagedBottomBar.transform.childCount; i++)
            {
                unmanagedBottomBar.transform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
            }

            unmanagedBottomBar.transform.Find("OverviewBtn").GetComponent<Button>().onClick
                .AddListener(() => ChangeScreen((int) Constants.Screens.UNMANAGED_OVERVIEW_SCREEN, oppClubID));
            unmanagedBottomBar.transform.Find("SquadBtn").GetComponent<Button>().onClick
                .AddListener(() => DrawClubScreen(oppClubID));
            unmanagedBottomBar.transform.Find("ScheduleBtn").GetComponent<Button>().onClick.AddListener(() =>
                ChangeScreen((int) Constants.Screens.UNMANAGED_SCHEDULE_SCREEN, oppClubID));
            unmanagedBottomBar.transform.Find("TransfersBtn").GetComponent<Button>().onClick.AddListener(() =>
                ChangeScreen((int) Constants.Screens.UNMANAGED_TRANSFERS_SCREEN, oppClubID));
        }

        /// <summary>
        /// Returns true only for the five unmanaged screens listed. UNMANAGED_OVERVIEW_SCREEN is
        /// not among them, so ScreenSpecifics shows the managed club in the top bar for it.
        /// </summary>
        public bool IsOppositionClubScreen(int screenID)
        {
            bool unmanagedClubScreen = false;

            if (screenID == (int) Constants.Screens.UNMANAGED_PLAYER_SCREEN ||
                screenID == (int) Constants.Screens.UNMANAGED_SEARCH_SCREEN ||
                screenID == (int) Constants.Screens.UNMANAGED_SCHEDULE_SCREEN ||
                screenID == (int) Constants.Screens.UNMANAGED_TRANSFERS_SCREEN ||
                screenID == (int) Constants.Screens.UNMANAGED_STADIUM_SCREEN)
            {
                unmanagedClubScreen = true;
            }

            return unmanagedClubScreen;
        }

        /// <summary>
        /// Deactivates only the screen stored under key 0. Other registered screens keep their
        /// state.
        /// </summary>
        public void hideScreens()
        {
            screens[0].SetActive(false);
        }

        public Toast getToast()
        {
            return toast;
        }

        public Toast getSaveToast()
        {
            return saveToast;
        }

        public Toast getMusicToast()
        {
            return musicToast;
        }

        /// <summary>
        /// Swaps in new empty dictionaries rather than clearing the old ones, so any code still
        /// holding the old instances keeps their entries. Screens, bars and side bars must be
        /// registered again before ScreenSpecifics, ChangeBottomBar or hideScreens index them.
        /// </summary>
        public static void resetDictionaries()
        {
            screens = new Dictionary<int, GameObject>();
            bottomBars = new Dictionary<Constants.ScreenBottomBars, GameObject>();
            secondSideBars = new Dictionary<SecondSideBars, GameObject>();
        }

        /// <summary>
        /// Each flying effect is instantiated as a child of source. With worldPositionStays set to
        /// false, the prefab keeps its local transform relative to that parent.
        /// </summary>
        public void DrawManagerFlying(GameObject source)
        {
            Instantiate(flyingManagerPrefab, source.transform, false);
        }
        public void DrawCashFlying(GameObject source)
        {
            Instantiate(flyingCashPrefab, source.transform, false);
        }
        public void DrawCreditsFlying(GameObject source)
        {
            Instantiate(flyingCreditsPrefab, source.transform, false);
        }
        public void DrawVIPFlying(GameObject source)
        {
            // Unlike the other effects, the VIP one ignores source and parents to the object named
            // shopScreen. GameObject.Find only finds active objects, so that screen must be active
            // when this runs.
            Instantiate(flyingVIPPrefab, GameObject.Find("shopScreen").transform, false);
        }
        public void DrawTokensFlying(GameObject source)
        {
            Instantiate(flyingTokenPrefab, source.transform, false);
        }

        public Tutorial getTutorialObject()
        {
            return tutorial.GetComponent<Tutorial>();
        }

        public void ChangeCompMenuToMatchCountry(int countryID, int leagueID)
        {
            //Used to change sidebar tabs when desktop
            DrawCompTabs(countryID, leagueID);
        }

        /// <summary>
        /// Shows the settings blob with the unread support-message count. For example, 3 unread
        /// messages give a visible blob reading 3. Zero unread, or hideBlobs set to true, hides it.
        /// Nothing happens when settingsBlob is null.
        /// </summary>
        public void UpdateSupportBlobImages(bool hideBlobs = false)
        {
            if (settingsBlob != null)
            {
                if (hideBlobs == false)
                {
                    if (Game.instance.NumUnreadSupportMsgs > 0)
                    {
                        settingsBlob.gameObject.SetActive(true);
                        settingsBlob.transform.Find("Text").GetComponent<Text>().text =
                            Game.instance.NumUnreadSupportMsgs.ToString();
                    }
                    else
                    {
                        settingsBlob.SetActive(false);
                    }
                }
                else
                {
                    settingsBlob.SetActive(false);
                }
            }
        }
    }
}
