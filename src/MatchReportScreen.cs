/*
 * Builds a post-match report view in Unity UI from a Fixture: score header, match facts bars, man
 * of the match card, home and away lineups, and a minute-by-minute timeline of events.
 * InitMatchReportScreen must run first, because it resolves the panels under this transform (or
 * under BottomPanel when isModal is set) and wires the tab buttons. DrawMatchReport then calls
 * FillFixtureData, which splits the fixture into per-team dictionaries of MatchReportPlayer and a
 * sorted matchEvents list, and every later drawing step reads those shared fields. The timeline is
 * drawn in a coroutine after the end of the frame, and it tears down the markers, listeners and
 * triggers from the previous draw before it builds new ones. ShowMatchReportTab decides which of
 * the three panels is visible.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace cyberio
{
    /// <summary>
    /// Per-draw state lives in fields. FillFixtureData rebuilds the player dictionaries, formation
    /// lists and event list on every DrawMatchReport, and DrawTimeline destroys the markers that
    /// the previous draw created.
    /// </summary>
    public class MatchReportScreen : MonoBehaviour
    {
        /// <summary>
        /// Icons are assigned in the Inspector, and the timeline and event rows pick one per event
        /// type; assistIcon is used only by DrawMatchEvents.
        /// </summary>
        public Sprite goalIcon;
        public Sprite assistIcon;
        public Sprite yellowCardIcon;
        public Sprite redCardIcon;
        public Sprite injuryIcon; 
        public Sprite subIcon;
       
        /// <summary>
        /// When true, every panel is looked up under BottomPanel and the continue buttons are never
        /// looked up or wired, so continueBtn stays null in modal use.
        /// </summary>
        public bool isModal;
        
        /// <summary>
        /// Set by DrawMatchReport. DrawHomeTeam and DrawLineup read this field rather than a
        /// parameter, so it must be assigned before they run.
        /// </summary>
        private Fixture fixture;

        /// <summary>
        /// These references are resolved by InitMatchReportScreen; none of them is valid before it
        /// runs.
        /// </summary>
        private GameObject topPanel;
        private GameObject homeTeamStats;
        private GameObject MatchStats;
        private GameObject awayTeamStats;
        private GameObject lineupPlayerRow;
        private Button continueBtn;
        private GameObject HeaderTabs;
        /// <summary>
        /// Child TimelineContainer of MatchStats. DrawTimeline finds the Timeline bar beneath it,
        /// along with its KO/HT/FT/ET labels and the two team event rows.
        /// </summary>
        private GameObject timelineContainer;
        private Button homeHelperBtn;
        /// <summary>
        /// Disabled-style copy of the continue button, shown instead of continueBtn when the
        /// managed club's MatchdayType is non-zero.
        /// </summary>
        private GameObject continueBtnDiabled;

        public GameObject gameCanvasDesktop;
        public GameObject overlayCanvasDesktop;

        /// <summary>
        /// Parent object for the rows that DrawMatchEvents instantiates.
        /// </summary>
        private GameObject matchEventsContainer;
        // Prefabs
        private GameObject homeEventRow;
        /// <summary>
        /// Row templates cloned once per event by DrawMatchEvents. Event rows carry one player,
        /// goal rows add a line for the assisting player, and sub rows show the player coming on
        /// and the player going off.
        /// </summary>
        private GameObject awayEventRow;
        private GameObject homeGoalRow;
        private GameObject awayGoalRow;
        private GameObject homeSubRow;
        private GameObject awaySubRow;
        
        /// <summary>
        /// Copied from fixture.clubid[0] and clubid[1]; FillFixtureData compares formations against
        /// homeClubID.
        /// </summary>
        private int homeClubID;
        private int awayClubID;

        /// <summary>
        /// Keyed by player id from the fixture squad arrays. Throughout the class, team membership
        /// is decided by homePlayers.ContainsKey: any id not in homePlayers is treated as away, and
        /// the lookup in awayPlayers then throws if the id is absent there too.
        /// </summary>
        private Dictionary<int, MatchReportPlayer> homePlayers;
        private Dictionary<int, MatchReportPlayer> awayPlayers;

        /// <summary>
        /// Every fixture formation whose clubid differs from the home club goes into
        /// awayFormations. The team panels read only element 0, so each list needs at least one
        /// entry.
        /// </summary>
        private List<Formation> homeFormations;
        private List<Formation> awayFormations;

        /// <summary>
        /// Each entry is {minute, MatchEventType as int, index into the matching fixture list}.
        /// FillFixtureData sorts the list so the latest minute comes first.
        /// </summary>
        private List<int[]> matchEvents;
        /// <summary>
        /// Despite the name, this holds the timeline event-detail panels that are currently open.
        /// After any click it holds at most one panel, so a click on another marker can close it.
        /// </summary>
        private List<GameObject> activePlayers;
        /// <summary>
        /// Marker objects cloned by DrawTimeline; they are destroyed at the start of the next
        /// timeline draw.
        /// </summary>
        private List<GameObject> timelineMarkers = new List<GameObject>();
        /// <summary>
        /// Close-details callbacks added to the three tab buttons on non-desktop builds. They are
        /// kept so the next timeline draw can remove exactly these listeners and leave the
        /// tab-switching listeners in place.
        /// </summary>
        private List<UnityAction> tabCloseActions = new List<UnityAction>();
        /// <summary>
        /// EventTrigger components added to the tabs on non-desktop builds, one per tab for each
        /// timeline event. They are destroyed on the next timeline draw.
        /// </summary>
        private List<EventTrigger> tabTriggers = new List<EventTrigger>();

        /// <summary>
        /// Values understood by ShowMatchReportTab; the tab listeners in InitMatchReportScreen pass
        /// the same numbers as literals.
        /// </summary>
        private const int MATCH_STATS_TAB = 1;
        private const int AWAY_STATS_TAB = 2;
        private const int HOME_STATS_TAB = 3;

        public void Update() {
           
        }
        
        // UTIL
        private enum MatchReportTabs {
            /// <summary>
            /// ShowTab turns MatchFactscontents on only for MatchStats and off for any other value.
            /// </summary>
            MatchStats,
            MatchEvents
        }

        private enum MatchReportTeam {
            Home,
            Away
        }

        /// <summary>
        /// The numeric values 0 to 5 are stored in matchEvents and drive the sort order. At the
        /// same minute a higher value comes first, so a sub precedes a goal and an assist precedes
        /// its goal.
        /// </summary>
        private enum MatchEventType {
            Goal, 
            Assist,
            Injury,
            YellowCard,
            RedCard,
            Sub
        }
        
        /// <summary>
        /// Must run once before DrawMatchReport. Paths are relative to this transform, with a
        /// BottomPanel prefix in modal mode; if a child is missing, Find returns null and the
        /// following .gameObject throws. A second call adds a second copy of each tab listener.
        /// </summary>
        public void InitMatchReportScreen() {

            topPanel = isModal ? transform.Find("BottomPanel/TopPanel").gameObject : transform.Find("TopPanel").gameObject;
            homeTeamStats = isModal ? transform.Find("BottomPanel/HomeTeamStats").gameObject : transform.Find("HomeTeamStats").gameObject;
            MatchStats = isModal ? transform.Find("BottomPanel/MatchStats").gameObject :transform.Find("MatchStats").gameObject;
            awayTeamStats = isModal ? transform.Find("BottomPanel/AwayTeamStats").gameObject : transform.Find("AwayTeamStats").gameObject;
            HeaderTabs = isModal ? transform.Find("BottomPanel/Headers").gameObject : transform.Find("Headers").gameObject;
            activePlayers = new List<GameObject>();
            // TimelineContainer is resolved through MatchStats, so MatchStats has to be found
            // before this line.
            timelineContainer = MatchStats.transform.Find("TimelineContainer").gameObject;
            // The continue controls exist only in the non-modal layout. Desktop builds keep them
            // under Continue, and other builds keep them under TopPanel.
            if (!isModal) {
                continueBtn = Game.isDesktop
                    ? transform.Find("Continue/ContinueBtn").GetComponent<Button>()
                    : topPanel.transform.Find("ContinueBtn").GetComponent<Button>();
                continueBtn.GetComponentInChildren<Text>().text = Translation.GetText("continue");
                // The click coroutine is started on Game.instance instead of this component, so it
                // is not stopped if this screen's GameObject is deactivated while it runs.
                continueBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Game.instance.StartCoroutine(UI.GetInstance().ContinueButtonClick(continueBtn));
                });
                continueBtnDiabled = Game.isDesktop ? 
                    transform.Find("Continue/ContinueBtnDisabled").gameObject : 
                    topPanel.transform.Find("ContinueBtnDisabled").gameObject;
                continueBtnDiabled.GetComponentInChildren<Text>().text = Translation.GetText("continue");
                // For the current user's managed club, any MatchdayType other than 0 hides the
                // live button and shows the disabled copy in its place.
                if (Game.instance.ManagedClub[Game.instance.g_currUser].MatchdayType != 0) {
                    continueBtn.gameObject.SetActive(false);
                    continueBtnDiabled.SetActive(true);
                }

            }
            // Static captions are translated once here and are not set again by the draw methods.
            topPanel.transform.Find("ScorePanel/pen/pentitle").GetComponent<Text>().text = Translation.GetText("PenMarker");
            MatchStats.transform.Find("MatchFactscontents/Possession/Title").GetComponent<Text>().text = Translation.GetText("possession");
            MatchStats.transform.Find("MatchFactscontents/shots/Title").GetComponent<Text>().text = Translation.GetText("shots");
            MatchStats.transform.Find("MatchFactscontents/Shotsontarget/Title").GetComponent<Text>().text = Translation.GetText("shots-on-target");
            MatchStats.transform.Find("MatchFactscontents/Corners/Title").GetComponent<Text>().text = Translation.GetText("attr-corners");
            MatchStats.transform.Find("MatchFactscontents/AttendanceTitle").GetComponent<Text>().text = Translation.GetText("attendance")+":";
            HeaderTabs.transform.Find("MatchstatsTab/Text").GetComponent<Text>().text = Translation.GetText("stats");
            HeaderTabs.transform.Find("HomeTeamTab/Text").GetComponent<Text>().text = Translation.GetText("home");
            HeaderTabs.transform.Find("AwayTeamTab/Text").GetComponent<Text>().text = Translation.GetText("away");

            // Both man-of-the-match cards receive their captions here, and DrawManOfMatch later
            // writes values into both.
            MatchStats.transform.Find("goalkeepermanofthematch/Panel/Manofthematchtitle").GetComponent<Text>().text = Translation.GetText("playerinfo-manofmatch");
            MatchStats.transform.Find("goalkeepermanofthematch/goals").GetComponent<Text>().text = Translation.GetText("goals-conceded");
            MatchStats.transform.Find("goalkeepermanofthematch/rating").GetComponent<Text>().text = Translation.GetText("Squad-Rating");
            MatchStats.transform.Find("Manofthematch/Panel/Manofthematchtitle").GetComponent<Text>().text = Translation.GetText("playerinfo-manofmatch");
            MatchStats.transform.Find("Manofthematch/goals").GetComponent<Text>().text = Translation.GetText("goals");
            MatchStats.transform.Find("Manofthematch/assists").GetComponent<Text>().text = Translation.GetText("assists");
            MatchStats.transform.Find("Manofthematch/rating").GetComponent<Text>().text = Translation.GetText("Squad-Rating");

            // Tabs to switch between stats, home team and away team
            HeaderTabs.transform.Find("MatchstatsTab").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Each tab first hides the other two panels, and then ShowMatchReportTab sets all
                // three panels from the number it is given. The visible result therefore depends
                // only on that number: 1 for stats, 3 for home, 2 for away.
                awayTeamStats.gameObject.SetActive(false);
                homeTeamStats.gameObject.SetActive(false);
                ShowMatchReportTab(1);
            });
            HeaderTabs.transform.Find("HomeTeamTab").GetComponent<Button>().onClick.AddListener(() =>
            {
                awayTeamStats.gameObject.SetActive(false);
                MatchStats.gameObject.SetActive(false);
                ShowMatchReportTab(3);
            });
            HeaderTabs.transform.Find("AwayTeamTab").GetComponent<Button>().onClick.AddListener(() =>
            {
                MatchStats.gameObject.SetActive(false);
                homeTeamStats.gameObject.SetActive(false);
                ShowMatchReportTab(2);
            });
        }

        //----------------------
        // Draw Screens
        //----------------------
        public void DrawMatchReport(Fixture fix) {
            // Stored first because DrawHomeTeam and DrawLineup read the field. FillFixtureData
            // must run before every other step, since the draw methods index the homePlayers,
            // awayPlayers, formation lists and matchEvents that it creates.
            fixture = fix;
            // Fill match data
            FillFixtureData(fixture);
            
            // Home Team stats
            DrawHomeTeam(fixture);
            
            // Away Team stats
            DrawAwayTeam(fixture);
            
            // Match statistics
            DrawMatchFacts(fixture);
            
            // Man of the match
            DrawManOfMatch(fixture);
            
            // Detailed match stats (shots / possession / ...)
            DrawMatchStats(fixture);
            
            // New Timeline design
            Game.instance.StartCoroutine(DrawTimeline(fixture));
           
            // Set the default tab to show
            ShowTab(MatchReportTabs.MatchStats);

            // 1 is MATCH_STATS_TAB, so every new report opens on the statistics panel with both
            // team panels hidden.
            int Tabindex = 1;
            ShowMatchReportTab(Tabindex);
        }

        //----------------------
        // Screen specific methods
        //----------------------
        private void DrawHomeTeam(Fixture fixure) {
            
            // Reads the fixture field, not the fixure parameter; both refer to the same object
            // when called from DrawMatchReport. Index 0 of clubid is the home club throughout this
            // class.
            string LogoFilename = Game.instance.g_ClubData[fixture.clubid[0]].LogoFilename;
            GameObject teamInfo = homeTeamStats.transform.Find("Team Info").gameObject;
            // This local shadows the timelineContainer field and points one level deeper, at the
            // Timeline bar that holds the team badges.
            GameObject timelineContainer = MatchStats.transform.Find("TimelineContainer/Timeline").gameObject;
            // Shows the first home formation entry; this throws if homeFormations is empty.
            teamInfo.transform.Find("Formation").GetComponentInChildren<Text>().text = FormationData.GetName(homeFormations[0].formationid);
            teamInfo.transform.Find("Panel/Title").GetComponentInChildren<Text>().text = Club.GetName(fixture.clubid[0]);
            
            // TEAM CREST in Headers tab and matchevents details tab
            StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(LogoFilename), LogoFilename,
                teamInfo.transform.Find("TeamBadge").GetComponent<Image>(), 
                Game.instance.cachedClubImages,
                "TELSANEX_club_image_cache",
                "https://images.example/images/logos/clubs/"));
            
            // The same crest is requested a second time for the home badge above the timeline bar,
            // with the same club image cache arguments.
            StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(LogoFilename), LogoFilename,
                timelineContainer.transform.Find("HomeTeamBadge").GetComponent<Image>(), 
                Game.instance.cachedClubImages,
                "TELSANEX_club_image_cache",
                "https://images.example/images/logos/clubs/"));
            
            // Lineup
            DrawLineup(homeTeamStats, MatchReportTeam.Home);
            homeTeamStats.transform.Find("Firstteamtable/Panel/Title").GetComponent<Text>().text = Translation.GetText("Squad-LineUp");
            homeTeamStats.transform.Find("SubsTable/Panel/Title").GetComponent<Text>().text = Translation.GetText("Squad-Substitutes");
        }

        /// <summary>
        /// Mirrors DrawHomeTeam for clubid[1], awayFormations and the AwayTeamBadge; this method
        /// reads its own parameter rather than the field.
        /// </summary>
        private void DrawAwayTeam(Fixture fixture) {
            string LogoFilename = Game.instance.g_ClubData[fixture.clubid[1]].LogoFilename;
            GameObject teamInfo = awayTeamStats.transform.Find("Team Info").gameObject;
            GameObject timelineContainer = MatchStats.transform.Find("TimelineContainer/Timeline").gameObject;
            teamInfo.transform.Find("Formation").GetComponentInChildren<Text>().text = FormationData.GetName(awayFormations[0].formationid);
            teamInfo.transform.Find("Panel/Title").GetComponentInChildren<Text>().text = Club.GetName(fixture.clubid[1]);
            
            // TEAM CREST in Headers tab and matchevents details tab
            StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(LogoFilename), LogoFilename,
                teamInfo.transform.Find("TeamBadge").GetComponent<Image>(), 
                Game.instance.cachedClubImages,
                "TELSANEX_club_image_cache",
                "https://images.example/images/logos/clubs/"));
            
            StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(LogoFilename), LogoFilename,
                timelineContainer.transform.Find("AwayTeamBadge").GetComponent<Image>(), 
                Game.instance.cachedClubImages,
                "TELSANEX_club_image_cache",
                "https://images.example/images/logos/clubs/"));
            
            // Lineup
            DrawLineup(awayTeamStats, MatchReportTeam.Away);
            awayTeamStats.transform.Find("Firstteamtable/Panel/Title").GetComponent<Text>().text = Translation.GetText("Squad-LineUp");
            awayTeamStats.transform.Find("SubsTable/Panel/Title").GetComponent<Text>().text = Translation.GetText("Squad-Substitutes");
        }
        
        /// <summary>
        /// Fills the 18 prebuilt rows, Playerrow0 to Playerrow17, of one team panel from the
        /// fixture player ids and the MatchReportPlayer data collected by FillFixtureData. Indices
        /// 0 to 10 are the eleven starters under Firstteamtable, and 11 to 17 are the seven bench
        /// rows under SubsTable. The team's id array needs at least 18 entries, and every id must
        /// be a key in that team's dictionary, or the lookup throws.
        /// </summary>
        private void DrawLineup(GameObject team,MatchReportTeam homeAway) {
            int[] playing = homeAway == MatchReportTeam.Home ? fixture.tm1_playerid : fixture.tm2_playerid;
            Dictionary<int, MatchReportPlayer> players = homeAway == MatchReportTeam.Home ? homePlayers : awayPlayers;
            GameObject starting = team.transform.Find("Firstteamtable").gameObject;//first team
            GameObject subbing = team.transform.Find("SubsTable").gameObject;//bench
            for (int i = 0; i < 18; i++) {
                GameObject gao;
                
                if (i <= 10) {
                    gao = starting.transform.Find("Playerrow"+i).gameObject;
                } else {
                    gao = subbing.transform.Find("Playerrow" + i).gameObject;
                }

                int playerID = playing[i];
                int goals = players[playerID].goals.Count;
                int assists = players[playerID].assists.Count;
                int yellow = players[playerID].yellow.Count;
                int red = players[playerID].red.Count;
                int injuries = players[playerID].injuries.Count;
                int subs = players[playerID].sub.Count;
                // From here on, each indicator is either switched on with its value or explicitly
                // switched off. The rows are reused between reports and would otherwise keep the
                // previous match's badges.
                gao.transform.Find("Playername").GetComponent<Text>().text = Player.GetShortName(playerID);
                // Goals
                if (goals > 0) {
                    gao.transform.Find("Goals").gameObject.SetActive(true);
                    gao.transform.Find("Goals").GetComponentInChildren<Text>().text = goals.ToString();
                }
                else {
                    gao.transform.Find("Goals").gameObject.SetActive(false);
                }
                
                // assists
                if (assists > 0) {
                    gao.transform.Find("assists").gameObject.SetActive(true);
                    gao.transform.Find("assists").GetComponentInChildren<Text>().text = assists.ToString();
                } else {
                    gao.transform.Find("assists").gameObject.SetActive(false);
                }
                
                // Rating
                
                if (players[playerID].performance > 0) {
                    // A performance of 0 or less hides the rating. Otherwise the number is shown,
                    // with its text colour taken from Game.instance.getColourForText for that
                    // value.
                    gao.transform.Find("RatingStar").gameObject.SetActive(true);
                    gao.transform.Find("RatingStar/rating").GetComponent<Text>().text = players[playerID].performance.ToString();
                    gao.transform.Find("RatingStar/rating").GetComponent<Text>().color = Game.instance.getColourForText(players[playerID].performance);
                } else {
                    gao.transform.Find("RatingStar").gameObject.SetActive(false);
                }
                
                // Yellow
                if (yellow > 0) {
                    // Cards and injuries only show or hide an icon; a count above 1 is not
                    // displayed.
                    gao.transform.Find("yellowcard").gameObject.SetActive(true);
                } else {
                    gao.transform.Find("yellowcard").gameObject.SetActive(false);
                }

                // Red
                if (red > 0) {
                    gao.transform.Find("Redcard").gameObject.SetActive(true);
                } else {
                    gao.transform.Find("Redcard").gameObject.SetActive(false);
                }
                
                // Injury
                if (injuries > 0) {
                    gao.transform.Find("Injuryicon").gameObject.SetActive(true);
                } else {
                    gao.transform.Find("Injuryicon").gameObject.SetActive(false);
                }
                
                // Subs
                gao.transform.Find("Subtimeoff").gameObject.SetActive(false);
                // Both sub times are hidden first. The loop then visits every sub the player took
                // part in: where the player is playeroffid, the minute goes to Subtimeoff;
                // otherwise the player came on and the minute goes to Subtimeon. A player brought
                // on at 60 and taken off at 80 shows both times, and with several subs of the same
                // kind, the last one in the list wins.
                gao.transform.Find("Subtimeon").gameObject.SetActive(false);
                for (int j = 0; j < subs; j++) {
                    if (players[playerID].sub[j].playeroffid == playerID) {
                        gao.transform.Find("Subtimeoff").GetComponentInChildren<Text>().text = players[playerID].sub[j].time.ToString();
                        gao.transform.Find("Subtimeoff").gameObject.SetActive(true);
                    } else {
                        gao.transform.Find("Subtimeon").GetComponentInChildren<Text>().text = players[playerID].sub[j].time.ToString();
                        gao.transform.Find("Subtimeon").gameObject.SetActive(true);
                    }
                }
                
                // Every one of the 18 rows is enabled, including rows for players with no events.
                gao.SetActive(true);
            }
        }

        /// <summary>
        /// Destroys every child of the team's Firstteamtable and leaves SubsTable untouched.
        /// DrawLineup finds rows by name, so it cannot refill a table that this method has emptied.
        /// </summary>
        private void ClearLineup(GameObject team) {
            foreach (Transform child in team.transform.Find("Firstteamtable"))
            {
                Destroy(child.gameObject);
            }
        }
        
        /// <summary>
        /// Fills the score header and the match details: crests, club names, score, competition,
        /// date and stadium, plus the aggregate and penalty lines. The aggregate and penalty lines
        /// are explicitly hidden when they do not apply, so a reused screen does not keep old
        /// values.
        /// </summary>
        private void DrawMatchFacts(Fixture fixture) {
            
            // Fill Header with match info and logos/crests
            string lang = Helpers.GetLocale();
            string homeImg = Game.instance.g_ClubData[fixture.clubid[0]].LogoFilename;
            string awayImg = Game.instance.g_ClubData[fixture.clubid[1]].LogoFilename;

           // NewdesignTopTeamsinformation
            
            StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(homeImg), homeImg,
                topPanel.transform.Find("HomeTeamImage/Image").GetComponent<Image>(),
                Game.instance.cachedClubImages,
                "TELSANEX_club_image_cache", 
                "https://images.example/images/logos/clubs/"));
            StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(awayImg), awayImg,
                topPanel.transform.Find("AwayTeamImage/Image").GetComponent<Image>(), Game.instance.cachedClubImages, 
                "TELSANEX_club_image_cache",
                "https://images.example/images/logos/clubs/"));
            topPanel.transform.Find("HomeTeam/teamname").GetComponent<Text>().text = Club.GetName(fixture.clubid[0]);
            topPanel.transform.Find("AwayTeam/teamname").GetComponent<Text>().text = Club.GetName(fixture.clubid[1]);
            topPanel.transform.Find("ScorePanel/hometeamscore").GetComponent<Text>().text = fixture.score[0].ToString();
            topPanel.transform.Find("ScorePanel/awayteamscore").GetComponent<Text>().text = fixture.score[1].ToString();

            GameObject info = MatchStats.transform.Find("Competition").gameObject;
            info.transform.Find("Comp").GetComponent<Text>().text = Helpers.getCompetitionName(fixture.competitiontype, fixture.competitionid, fixture.countryid);
            // The date is formatted with a culture built from Helpers.GetLocale, so the weekday
            // and month names follow that locale. CreateSpecificCulture throws for a culture name
            // it does not recognise.
            info.transform.Find("Date").GetComponent<Text>().text = fixture.Time.ToString("ddd dd MMM yyyy", CultureInfo.CreateSpecificCulture(lang));
            info.transform.Find("Stadium").GetComponent<Text>().text = StadiumData.GetName(fixture.stadiumid);
            
            // Show aggregate score if a 2nd leg continental match
            if (fixture.competitiontype == 4) {
                // competitiontype 4 is the only type checked for a second leg. The aggregate adds
                // the first leg's score[1] to this match's score[0], and vice versa, so the two
                // sides are treated as having swapped home and away between legs. Example: a first
                // leg of 2-1 and this leg 1-0 give (1+1) - (2+0), shown as (2 - 2).
                EngineQuick.ContinentalSecondLegDetails secondLegDetails = EngineQuick.IsContinentalSecondLeg(fixture);
                if (secondLegDetails.isSecondLeg) {
                    topPanel.transform.Find("ScorePanel/agg").gameObject.SetActive(true);
                    topPanel.transform.Find("ScorePanel/agg/aggregatescore").GetComponent<Text>().text =
                        "(" + (secondLegDetails.firstLegFix.score[1] + fixture.score[0]) + " - " +
                        (secondLegDetails.firstLegFix.score[0] + fixture.score[1]) + ")";
                } else {
                    topPanel.transform.Find("ScorePanel/agg").gameObject.SetActive(false);
                }
            } else {
                topPanel.transform.Find("ScorePanel/agg").gameObject.SetActive(false);
            }
            
            // Show penalty score if both teams have one
            int pen1 = fixture.pen[0];
            // A negative value in either slot means there was no shootout. Both values must be 0
            // or more for the penalty line to appear; for example, pen {4, 3} shows (4 - 3).
            int pen2 = fixture.pen[1];
            if (pen1 >= 0 && pen2 >= 0) {
                topPanel.transform.Find("ScorePanel/pen").gameObject.SetActive(true);
                topPanel.transform.Find("ScorePanel/pen/penscore").GetComponent<Text>().text = "(" + pen1 + " - " + pen2 + ")";
            } else {
                topPanel.transform.Find("ScorePanel/pen").gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Shows the man of the match in one of two cards: the goalkeeper card when
        /// Player.GetPosition returns 1, and the outfield card otherwise. The side comes from the
        /// homePlayers lookup, and the id must be present in one of the two dictionaries, or the
        /// awayPlayers lookup throws.
        /// </summary>
        private void DrawManOfMatch(Fixture fixture) {
           
            GameObject motm;
            // Set the man of the match for everyone to see
            int manOfMatchID = fixture.manofmatch;
            //check if player is Goalkeeper if yes then disable the motm gameoobject if player is defender,midfilder or striker it will disable goalkeeper players card
            
            bool gk = Player.GetPosition(manOfMatchID)==1;
            // check if manOfMatchID is home or away player
            MatchReportTeam homeAway = homePlayers.ContainsKey(manOfMatchID) ? MatchReportTeam.Home : MatchReportTeam.Away;
            MatchReportPlayer motmPlayer = homeAway == MatchReportTeam.Home ? homePlayers[manOfMatchID] : awayPlayers[manOfMatchID];

            if(gk){
               
                motm = MatchStats.transform.Find("goalkeepermanofthematch").gameObject;
                motm = MatchStats.transform.Find("Manofthematch/Panel").gameObject;
                // Only one of the two cards is active afterwards; the other is hidden, so a card
                // left over from an earlier report does not remain on screen.
                MatchStats.transform.Find("goalkeepermanofthematch").gameObject.SetActive(true);
                MatchStats.transform.Find("Manofthematch").gameObject.SetActive(false);
           }else{
               
                motm = MatchStats.transform.Find("Manofthematch").gameObject;
                MatchStats.transform.Find("goalkeepermanofthematch").gameObject.SetActive(false);
                MatchStats.transform.Find("Manofthematch").gameObject.SetActive(true);
                
            }
            // Name and rating are written to both cards whatever the position, so whichever card
            // is visible shows current values.
            GameObject panel = MatchStats.transform.Find("Manofthematch").gameObject;
            GameObject gkpanel = MatchStats.transform.Find("goalkeepermanofthematch").gameObject;

            panel.transform.Find("Playernamemotm").GetComponent<Text>().text = Player.GetName(manOfMatchID, false);
            panel.transform.Find("ratingnumber").GetComponent<Text>().text = motmPlayer.performance.ToString();

            gkpanel.transform.Find("Playernamemotm").GetComponent<Text>().text = Player.GetName(manOfMatchID, false);
            gkpanel.transform.Find("ratingnumber").GetComponent<Text>().text = motmPlayer.performance.ToString();

            // If the man of the match, set the image banner
            string motmimage = Game.instance.g_PlayerData[manOfMatchID].PhotoFileName;
            //manofthematch panel logo
            if (motmimage.Length == 0) {
            }
            else
            {
                // An empty PhotoFileName leaves the image as it was. Otherwise the photo is loaded
                // into the outfield card, even when that card is hidden.
                StartCoroutine(Game.instance.LoadImage(
                    Helpers.GetPlayerImageUrl(motmimage), motmimage,
                    panel.transform.Find("MomImagePanel/motmplayerimage").GetComponent<Image>(),
                    Game.instance.cachedPlayerImages,
                    "TELSANEX_player_image_cache",
                    "https://images.example/images/player/"));
            }

            //manofthematch logo
            string manofthematchlogo = Game.instance.g_PlayerData[manOfMatchID].PhotoFileName;

            // The goalkeeper card gets the same photo only when the player is a goalkeeper; the
            // check reads the same PhotoFileName as the request above.
            if (gk){
                if (manofthematchlogo.Length == 0) {
                }else{
                StartCoroutine(Game.instance.LoadImage(
                    Helpers.GetPlayerImageUrl(motmimage), motmimage,
                    gkpanel.transform.Find("MomImagePanel/motmplayerimage").GetComponent<Image>(),
                    Game.instance.cachedPlayerImages, 
                    "TELSANEX_player_image_cache",
                    "https://images.example/images/player/"));
                
                }
            }
            // For a goalkeeper, the goals figure means goals conceded, which is the opponent's
            // score; a home keeper in a 2-1 match therefore shows 1. Outfield players get their
            // own goal and assist counts from the lists FillFixtureData filled.
            if (gk)
            {
                if (homeAway == MatchReportTeam.Home)
                {
               
                    gkpanel.transform.Find("numberofgoals").GetComponent<Text>().text = fixture.score[1].ToString();
                }else{
               
                    gkpanel.transform.Find("numberofgoals").GetComponent<Text>().text = fixture.score[0].ToString();
                }
            }else
                {
                panel.transform.Find("numberofgoals").GetComponent<Text>().text = motmPlayer.goals.Count.ToString();
                panel.transform.Find("numberofassists").GetComponent<Text>().text = motmPlayer.assists.Count.ToString();
                    
            }
        }
        
        /// <summary>
        /// Draws the figures under MatchFactscontents. Possession, shots, shots on target and
        /// corners appear as two-part bars in kit colours, followed by per-team card badges and the
        /// attendance. Every bar is sized with the width and height of the possession bar, so all
        /// four bars share one size.
        /// </summary>
        private void DrawMatchStats(Fixture fixture) {
            GameObject matchStats = MatchStats.transform.Find("MatchFactscontents").gameObject;
            GameObject info = MatchStats.transform.Find("Competition").gameObject;
            matchStats.transform.Find("Panel/Manofthematchtitle").GetComponent<Text>().text = Translation.GetText("match-stats");
            info.transform.Find("Panel/Title").GetComponent<Text>().text = Translation.GetText("match-details");

            Club homeClub = Game.instance.g_ClubData[fixture.clubid[0]];
            Club AwayClub = Game.instance.g_ClubData[fixture.clubid[1]];

            // The helper receives the home club's home colours and the away club's home and away
            // colours. The bars are tinted with the homeColour1 and awayColour1 it exposes
            // afterwards.
            FixtureKitHelper fixtureKitHelper = new FixtureKitHelper();
            fixtureKitHelper.SetFixtureKits(
                homeClub.HomeColour1, homeClub.HomeColour2, 
                AwayClub.HomeColour1, AwayClub.HomeColour2,
                AwayClub.AwayColour1, AwayClub.AwayColour2
            );

            float width = matchStats.transform.Find("Possession/PercentageBar").GetComponent<RectTransform>().rect.width;
            float height = matchStats.transform.Find("Possession/PercentageBar").GetComponent<RectTransform>().rect.height;
            float totalAmount, homeAmount, awayAmount, homeSize, awaySize;

            // Each half of a bar is kept at least 80 units wide so that a small share stays
            // visible; the other half shrinks by the same amount, so the total stays equal to
            // width. Example with width 400 and possession 15/85: 60 and 340 become 80 and 320.
            int minSize = 80;
            homeSize = fixture.possession[0] / 100.0f * width;
            awaySize = fixture.possession[1] / 100.0f * width;
            if (homeSize < minSize) {
                awaySize = awaySize -= minSize - homeSize;
                homeSize = minSize;
            } else if (awaySize < minSize) {
                homeSize -= minSize - awaySize;
                awaySize = minSize;
            }
 
            matchStats.transform.Find("Possession/PercentageBar/Home").GetComponent<Image>().color = fixtureKitHelper.homeColour1;
            matchStats.transform.Find("Possession/PercentageBar/Away").GetComponent<Image>().color = fixtureKitHelper.awayColour1;
            
            matchStats.transform.Find("Possession/PercentageBar/Home").GetComponent<RectTransform>()
                .sizeDelta = new Vector2(homeSize, height);
            matchStats.transform.Find("Possession/HomeText").GetComponent<Text>().text = fixture.possession[0] + "%";
            matchStats.transform.Find("Possession/PercentageBar/Away").GetComponent<RectTransform>()
                .sizeDelta = new Vector2(awaySize, height);
            matchStats.transform.Find("Possession/AwayText").GetComponent<Text>().text = fixture.possession[1] + "%";

            // The three arrays are matched by index: index 0 fills the shots panel from
            // shotsongoal, index 1 fills Shotsontarget, and index 2 fills Corners.
            byte[] homeStats = new byte[3] {
                fixture.shotsongoal[0], 
                fixture.shotsontarget[0], 
                fixture.corners[0]
            };
            byte[] awayStats = new byte[3] {
                fixture.shotsongoal[1], 
                fixture.shotsontarget[1], 
                fixture.corners[1]
            };
            Transform[] statistics = new Transform[3] {
                matchStats.transform.Find("shots"), 
                matchStats.transform.Find("Shotsontarget"), 
                matchStats.transform.Find("Corners"), 
            };
            
            for (int i = 0; i < homeStats.Length; i++) {
                // The counts are held in floats, so the share below is a real division rather than
                // integer division.
                homeAmount = homeStats[i];
                awayAmount = awayStats[i];
                totalAmount = homeAmount + awayAmount;
                // The split is proportional to the two counts and uses the same 80-unit floor; for
                // example, 1 and 9 on width 400 give 40/360, which is adjusted to 80/320. When
                // both counts are zero, the bar is split evenly instead of dividing by a zero
                // total.
                if (totalAmount > 0) {
                    homeSize = (homeAmount / totalAmount) * width;
                    awaySize = (awayAmount / totalAmount) * width;
                    if (homeSize < minSize) {
                        awaySize = awaySize - (minSize - homeSize); 
                        homeSize = minSize;
                    } else if (awaySize < minSize) {
                        homeSize = homeSize - (minSize - awaySize);
                        awaySize = minSize;
                    }
                } else {
                    homeSize = (width / 2.0f);
                    awaySize = (width / 2.0f);
                }
                statistics[i].Find("PercentageBar/Home").GetComponent<Image>().color = fixtureKitHelper.homeColour1;
                statistics[i].Find("PercentageBar/Away").GetComponent<Image>().color = fixtureKitHelper.awayColour1;
                
                statistics[i].Find("PercentageBar/Home").GetComponent<RectTransform>()
                    .sizeDelta = new Vector2(homeSize, height);
                // The float count prints as a whole number, for example 7 rather than 7.0.
                statistics[i].Find("HomeText").GetComponent<Text>().text = homeAmount.ToString();
                statistics[i].Find("PercentageBar/Away").GetComponent<RectTransform>()
                    .sizeDelta = new Vector2(awaySize, height);
                statistics[i].Find("AwayText").GetComponent<Text>().text = awayAmount.ToString();
            }       
            
            // count the number of yellow and red cards for home and away sides
            int homeyellow = 0;
            // Cards are assigned to a side by player id: any card whose player is not in
            // homePlayers counts for the away side.
            int awayyellow = 0;
            int homered = 0;
            int awayred = 0;

            for(int i=0;i<fixture.yellow.Count;i++)
            {
                if(homePlayers.ContainsKey(fixture.yellow[i].playerid))
                {
                    homeyellow ++;
                }
                else
                {
                    awayyellow ++;
                }
            }

            for(int i=0;i<fixture.red.Count;i++)
            {
                if(homePlayers.ContainsKey(fixture.red[i].playerid))
                {
                    homered ++;
                }
                else
                {
                    awayred ++;
                }
            }

            // Each of the four card badges is hidden when its count is zero and shows the number
            // otherwise.
            if(homeyellow>0)
            {
                matchStats.transform.Find("hometeamyellowcards").gameObject.SetActive(true);
                matchStats.transform.Find("hometeamyellowcards").GetComponentInChildren<Text>().text=homeyellow.ToString();
            }
            else
            {
                matchStats.transform.Find("hometeamyellowcards").gameObject.SetActive(false);
            }


            if(awayyellow>0)
            {
                matchStats.transform.Find("awayteamyellowcards").gameObject.SetActive(true);
                matchStats.transform.Find("awayteamyellowcards").GetComponentInChildren<Text>().text=awayyellow.ToString();
            }
            else
            {
                matchStats.transform.Find("awayteamyellowcards").gameObject.SetActive(false);
            }

            if(homered>0)
            {
                matchStats.transform.Find("hometeamredcards").gameObject.SetActive(true);
                matchStats.transform.Find("hometeamredcards").GetComponentInChildren<Text>().text=homered.ToString();
            }
            else
            {
                matchStats.transform.Find("hometeamredcards").gameObject.SetActive(false);
            }


            if(awayred>0)
            {
                matchStats.transform.Find("awayteamredcards").gameObject.SetActive(true);
                matchStats.transform.Find("awayteamredcards").GetComponentInChildren<Text>().text=awayred.ToString();
            }
            else
            {
                matchStats.transform.Find("awayteamredcards").gameObject.SetActive(false);
            }


// Attendance panel and stadium info replacemnet competition information begin
            
            // Attendance
GameObject attendance = MatchStats.transform.Find("MatchFactscontents").gameObject;
            info.transform.Find("Stadium").GetComponent<Text>().text = StadiumData.GetName(fixture.stadiumid);
            // The #,###0 format inserts group separators from the current culture, so 12345 prints
            // as 12,345 under English cultures, and 0 prints as 0.
            attendance.transform.Find("Attendance").GetComponent<Text>().text = String.Format("{0:#,###0}", fixture.attendance);
// Attendance panel and stadium info replacemnet competition information end 

        }
    
        /// <summary>
        /// Rebuilds the event markers on the timeline bar. It waits until the end of the frame
        /// before reading rect widths or touching the panels. It then removes everything the
        /// previous call created: the marker objects, the close listeners on the tabs and the
        /// EventTrigger components added to them. Because activePlayers is cleared, no detail panel
        /// from an earlier report stays registered as open.
        /// </summary>
        private IEnumerator DrawTimeline(Fixture fixture) {
            var timing=new WaitForEndOfFrame();
            yield return timing;
            GameObject homeTeamEvents = timelineContainer.transform.Find("Timeline/HomeTeamEvents").gameObject;
            GameObject awayTeamEvents = timelineContainer.transform.Find("Timeline/AwayTeamEvents").gameObject;
            // HelperIncedent is the template inside each team row. Clones are made under the same
            // row, and they keep the template's local y and z.
            GameObject HomeHelperIncident = homeTeamEvents.transform.Find("HelperIncedent").gameObject;
            GameObject AwayHelperIncident = awayTeamEvents.transform.Find("HelperIncedent").gameObject;
            foreach (GameObject marker in timelineMarkers) {
                Destroy(marker);
            }
            timelineMarkers.Clear();
            activePlayers.Clear();
            foreach (UnityAction closeAction in tabCloseActions) {
                HeaderTabs.transform.Find("HomeTeamTab").GetComponent<Button>().onClick.RemoveListener(closeAction);
                HeaderTabs.transform.Find("AwayTeamTab").GetComponent<Button>().onClick.RemoveListener(closeAction);
                HeaderTabs.transform.Find("MatchstatsTab").GetComponent<Button>().onClick.RemoveListener(closeAction);
            }
            tabCloseActions.Clear();
            foreach (EventTrigger trigger in tabTriggers) {
                Destroy(trigger);
            }
            tabTriggers.Clear();
            // IsChinaBuild selects a separate set of translation keys for the kick-off, half-time
            // and full-time labels.
            timelineContainer.transform.Find("Timeline/KO").GetComponent<Text>().text = Game.instance.IsChinaBuild ? Translation.GetText("mrbar-ko") : Translation.GetText("kick-off-abbr");
            timelineContainer.transform.Find("Timeline/HT").GetComponent<Text>().text = Game.instance.IsChinaBuild ? Translation.GetText("mrbar-ht") : Translation.GetText("half-time-abbr");
            timelineContainer.transform.Find("Timeline/FT").GetComponent<Text>().text = Game.instance.IsChinaBuild ? Translation.GetText("mrbar-ft") : Translation.GetText("full-time-abbr");
//print timeline marks on the bar
bool currentEvent = true;
            //check if is extra time
                            bool isExtraTime = false;
                            float matchLength = 90f;
                            // Only competition types 3 and 4 can switch the bar to a 120-minute
                            // scale, and only when some event happens after minute 90. For any
                            // other type, the scale stays at 90 whatever the event minutes are.
                            if (fixture.competitiontype == 4 || fixture.competitiontype == 3) {
                                for (int i = 0; i < matchEvents.Count; i++) {
                                    int time = matchEvents[i][0];
                                    if (time > 90) {
                                        isExtraTime = true;
                                        break;
                                    }
                                }
                            }

                            if (isExtraTime) {
                                matchLength = 120f;
                            }

            // Each sorted event can become one marker. Assist events fall into the default branch
            // and are skipped, so a goal gets a marker and its assist gets none.
            for (int i = 0; i < matchEvents.Count; i++) {
                
                int time = matchEvents[i][0];
                int type = matchEvents[i][1]; // 0 = goal, 1 = assist, 2 = injury, 3 = yc, 4 = rc, 5 = sub
                int index = matchEvents[i][2];
                bool isHome = false;
                int playerID = 0;
                
                switch (type) {
                    case (int)MatchEventType.Goal:
                        playerID = fixture.goal[index].playerid;
                        break;
                    case (int)MatchEventType.Injury:
                        playerID = fixture.injury[index].playerid;
                        break;
                    case (int)MatchEventType.YellowCard:
                        playerID = fixture.yellow[index].playerid;
                        break;
                    case (int)MatchEventType.RedCard:
                        playerID = fixture.red[index].playerid;
                        break;
                    case (int)MatchEventType.Sub:
                        // A substitution marker is placed on the side of the player coming on.
                        playerID = fixture.sub[index].playeronid;
                        break;
                    default:
                        continue;
                }
               
               
               // check if home or away
                MatchReportTeam homeAway = homePlayers.ContainsKey(playerID) ? MatchReportTeam.Home : MatchReportTeam.Away;
                // The side is decided by membership in homePlayers; any id not found there is
                // placed on the away row.
                isHome = homeAway == MatchReportTeam.Home ? true : false;

               

                GameObject helperEvent = isHome ? HomeHelperIncident : AwayHelperIncident;
                GameObject parentForTimelineBar = isHome ? homeTeamEvents : awayTeamEvents;
                

               GameObject matchEventTemp;
               // Goal is also the default branch, though only the five types that pass the first
               // switch can reach this point.
               switch (type) {
                    case (int)MatchEventType.Injury:
                        matchEventTemp = Instantiate(helperEvent, parentForTimelineBar.transform, false);
                        matchEventTemp.transform.GetComponent<Image>().sprite = injuryIcon;
                        break;
                    case (int)MatchEventType.YellowCard:
                        matchEventTemp = Instantiate(helperEvent, parentForTimelineBar.transform, false);
                        matchEventTemp.transform.GetComponent<Image>().sprite = yellowCardIcon;
                        break;
                    case (int)MatchEventType.RedCard:
                        matchEventTemp = Instantiate(helperEvent, parentForTimelineBar.transform, false);
                        matchEventTemp.transform.GetComponent<Image>().sprite = redCardIcon;
                        break;
                    case (int)MatchEventType.Sub:
                        matchEventTemp = Instantiate(helperEvent, parentForTimelineBar.transform, false);
                        matchEventTemp.transform.GetComponent<Image>().sprite = subIcon;
                        break;
                    case (int)MatchEventType.Goal:
                    default:
                        matchEventTemp = Instantiate(helperEvent,parentForTimelineBar.transform,false);
                        matchEventTemp.transform.GetComponent<Image>().sprite = goalIcon;
                        break;
               }
               
               

               // set the time(minute of the event)
               matchEventTemp.transform.Find("IncedentTime").GetComponent<Text>().text = time.ToString();
               // The marker is activated and recorded so that the next DrawTimeline can destroy
               // it.
               matchEventTemp.SetActive(true);
               timelineMarkers.Add(matchEventTemp);
               
               // set the postion of the incidnet on the timeline bar for x position and x position is relative to the length of the timeline bar

               float tlLen = parentForTimelineBar.GetComponent<RectTransform>().rect.width;

               Vector3 gaoPos = matchEventTemp.GetComponent<RectTransform>().localPosition;
                // x runs from -tlLen/2 at kick-off to +tlLen/2 at matchLength, measured from the
                // centre of the row. Example with a 600-wide row on the 90-minute scale: minute 45
                // gives 300 - 300 = 0, and minute 90 gives 300. On the 120-minute scale, minute
                // 105 gives 525 - 300 = 225. Only x changes.
                float targetPos =tlLen/ matchLength * time-tlLen/2f;
               matchEventTemp.GetComponent<RectTransform>().localPosition = new Vector3(targetPos, gaoPos.y, gaoPos.z);
               
               
             
               
               // Get Event Details Object to toggle on click
               GameObject eventDetails = matchEventTemp.transform.Find("EventDetail").gameObject;

               // Fill the name of the player
               eventDetails.transform.Find("NAME").GetComponent<Text>().text = Player.GetName(playerID, false);

                // Add the CLick event to open/close details
               matchEventTemp.transform.GetComponent<Button>().onClick.AddListener(() => {
                   
                    // A click closes every other open detail panel and then toggles this marker's
                    // panel. activePlayers is rebuilt to hold only this panel when it ends up
                    // visible, so clicks never leave two markers showing details at once.
                    foreach (GameObject g in activePlayers) {
                        if (g != eventDetails) {
                            g.SetActive(false);
                        }
                    }

                   activePlayers.Clear();
                    
                    eventDetails.gameObject.SetActive(!eventDetails.activeSelf);
                    
                    if (eventDetails.activeSelf) {
                        activePlayers.Add(eventDetails);
                    }
                });
                // Desktop version, the detail shall appear on mouse hover and disapear on mouse out
                if (Game.isDesktop) {
                    // On desktop, the details follow the pointer as well as the click toggle:
                    // entering the marker shows them and leaving it hides them.
                    EventTrigger.Entry entryPointerEnter = new EventTrigger.Entry {
                        eventID = EventTriggerType.PointerEnter
                    };
                    entryPointerEnter.callback.AddListener((eventData) => {
                        eventDetails.gameObject.SetActive(true);
                    });

                    EventTrigger.Entry entryPointerExit = new EventTrigger.Entry {
                        eventID = EventTriggerType.PointerExit
                    };
                    entryPointerExit.callback.AddListener((eventData) => { 
                        eventDetails.gameObject.SetActive(false);
                    });

                    Button b = matchEventTemp.transform.GetComponent<Button>();
                    matchEventTemp.AddComponent<EventTrigger>().triggers.Add(entryPointerEnter);
                    matchEventTemp.AddComponent<EventTrigger>().triggers.Add(entryPointerExit);

                }

                // We want to open the details on mobile touch, then close the details when a tab is entered or touched
                // For mobile we need to listen to all the tabs and add opne listener as well to close the details (board)

                if (!Game.isDesktop) {
                    // On non-desktop builds, clicking or entering any tab closes this marker's
                    // details. Each event adds one onClick listener per tab, stored in
                    // tabCloseActions, and one new EventTrigger per tab, stored in tabTriggers, so
                    // that the next DrawTimeline can remove both.
                    GameObject homeTeamTab =  HeaderTabs.transform.Find("HomeTeamTab").gameObject;
                    GameObject awayTeamTab =  HeaderTabs.transform.Find("AwayTeamTab").gameObject;
                    GameObject matchStatsTab =  HeaderTabs.transform.Find("MatchstatsTab").gameObject;
                    

                    UnityAction closeDetails = () => {
                        eventDetails.gameObject.SetActive(false);
                    };
                    tabCloseActions.Add(closeDetails);
                    HeaderTabs.transform.Find("HomeTeamTab").GetComponent<Button>().onClick.AddListener(closeDetails);
                    HeaderTabs.transform.Find("AwayTeamTab").GetComponent<Button>().onClick.AddListener(closeDetails);
                    HeaderTabs.transform.Find("MatchstatsTab").GetComponent<Button>().onClick.AddListener(closeDetails);
                    
                    
                    // One entry object is shared by all three tab triggers, and its callback only
                    // hides this event's detail panel.
                    EventTrigger.Entry entryPointerEnter = new EventTrigger.Entry {
                        eventID = EventTriggerType.PointerEnter
                    };
                    entryPointerEnter.callback.AddListener((eventData) => { 
                        eventDetails.gameObject.SetActive(false);
                    });


                    
                    EventTrigger homeTrigger = homeTeamTab.AddComponent<EventTrigger>();
                    homeTrigger.triggers.Add(entryPointerEnter);
                    tabTriggers.Add(homeTrigger);
                    EventTrigger awayTrigger = awayTeamTab.AddComponent<EventTrigger>();
                    awayTrigger.triggers.Add(entryPointerEnter);
                    tabTriggers.Add(awayTrigger);
                    EventTrigger statsTrigger = matchStatsTab.AddComponent<EventTrigger>();
                    statsTrigger.triggers.Add(entryPointerEnter);
                    tabTriggers.Add(statsTrigger);


               
                }

            }
            
            //add extra time to the timeline if need
            if(isExtraTime)
            {   
                // With extra time, the HT mark moves to minute 45 and the ET mark appears at
                // minute 90 on the 120-minute scale, measured on the Timeline width rather than
                // the team row width. Example with a 600-wide bar: HT lands at 225 - 300 = -75 and
                // ET at 450 - 300 = 150.
                GameObject ETline = timelineContainer.transform.Find("Timeline/ET").gameObject;

                GameObject HTline = timelineContainer.transform.Find("Timeline/HT").gameObject;

                float tlLen = timelineContainer.transform.Find("Timeline").GetComponent<RectTransform>().rect.width;
                
                Vector3 gaoPos = HTline.GetComponent<RectTransform>().localPosition;
                float targetPos =tlLen/ matchLength * 45f-tlLen/2f;
                HTline.GetComponent<RectTransform>().localPosition = new Vector3(targetPos, gaoPos.y, gaoPos.z);
                
                 gaoPos = ETline.GetComponent<RectTransform>().localPosition;
                 targetPos =tlLen/ matchLength * 90f-tlLen/2f;
                ETline.GetComponent<RectTransform>().localPosition = new Vector3(targetPos, gaoPos.y, gaoPos.z);
                ETline.gameObject.SetActive(true);
            


            }
            else
            {
                // A report drawn before on this screen may have shown ET and moved HT for extra time.
                timelineContainer.transform.Find("Timeline/ET").gameObject.SetActive(false);
                // HT returns to x = 0, the centre of the bar, which is minute 45 on the 90-minute
                // scale.
                Vector3 htPos = timelineContainer.transform.Find("Timeline/HT").localPosition;
                timelineContainer.transform.Find("Timeline/HT").localPosition = new Vector3(0f, htPos.y, htPos.z);
            }
            
            
           yield return null;
        }
        /// <summary>
        /// Instantiates one row per sorted event into matchEventsContainer from the row templates,
        /// latest minute first. Assist events get no row of their own. At equal minutes an assist
        /// sorts ahead of its goal, so its player id is held in assistPlayerId until the goal
        /// arrives, and the goal then uses the two-player goal row. A sub uses the same two
        /// variables for the player coming on and the player going off.
        /// </summary>
        private void DrawMatchEvents(Fixture fixture) {
            // Parse all the events and transform into a list of lists with 
            // [time, type (goal, sub, assist, etc.), index of goal/sub/etc. in that list]
            // then sort this list to get the order of events. We can have "all the goals, then all the assists, then all the sub" then list all the events if we wish. 
            int goalPlayerId = 0;
            int assistPlayerId = 0;
            
            for (int i = 0; i < matchEvents.Count; i++) {
                int time = matchEvents[i][0];
                int type = matchEvents[i][1]; // 0 = goal, 1 = assist, 2 = injury, 3 = yc, 4 = rc, 5 = sub
                int index = matchEvents[i][2];
                bool isHome = false;
                switch (type) {
                    case (int)MatchEventType.Goal:
                        goalPlayerId = fixture.goal[index].playerid;
                        break;
                    case (int)MatchEventType.Assist:
                        assistPlayerId = fixture.assist[index].playerid;
                        continue; // We should have the goal first so skip
                    case (int)MatchEventType.Injury:
                        goalPlayerId = fixture.injury[index].playerid;
                        break;
                    case (int)MatchEventType.YellowCard:
                        goalPlayerId = fixture.yellow[index].playerid;
                        break;
                    case (int)MatchEventType.RedCard:
                        goalPlayerId = fixture.red[index].playerid;
                        break;
                    case (int)MatchEventType.Sub:
                        goalPlayerId = fixture.sub[index].playeronid;
                        assistPlayerId = fixture.sub[index].playeroffid;
                        break;
                    default:
                        continue;
                }
                
                GameObject row;
                // goalPlayerId holds the main player for every event type, so the row's side
                // follows that player; for a sub, this is the player coming on.
                MatchReportTeam homeAway = homePlayers.ContainsKey(goalPlayerId) ? MatchReportTeam.Home : MatchReportTeam.Away;
                isHome = homeAway == MatchReportTeam.Home ? true : false;
                switch (type) {
                    case (int)MatchEventType.Goal:
                    case (int)MatchEventType.Assist:
                    default:
                        // A goal takes the default branch. An assist id above 0 selects the goal
                        // row, with a second line for the assisting player; otherwise a
                        // single-player event row is used.
                        if (assistPlayerId > 0) {
                            row = Instantiate(isHome ? homeGoalRow : awayGoalRow, matchEventsContainer.transform, false);
                            row.transform.GetChild(0).Find("Image2").GetComponent<Image>().sprite = assistIcon;
                            row.transform.GetChild(0).Find("Player2").GetComponent<Text>().text = Player.GetName(assistPlayerId, false);
                        }
                        else {
                            row = Instantiate(isHome ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
                        }
                        row.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = goalIcon;
                        row.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(goalPlayerId, false);
                        break;
                    case (int)MatchEventType.Injury:
                        row = Instantiate(isHome ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
                        row.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = injuryIcon;
                        row.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(goalPlayerId, false);
                        break;
                    case (int)MatchEventType.YellowCard:
                        row = Instantiate(isHome ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
                        row.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = yellowCardIcon;
                        row.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(goalPlayerId, false);
                        break;
                    case (int)MatchEventType.RedCard:
                        row = Instantiate(isHome ? homeEventRow : awayEventRow, matchEventsContainer.transform, false);
                        row.transform.GetChild(0).Find("Image1").GetComponent<Image>().sprite = redCardIcon;
                        row.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(goalPlayerId, false);
                        break;
                    case (int)MatchEventType.Sub:
                        row = Instantiate(isHome ? homeSubRow : awaySubRow, matchEventsContainer.transform, false);
                        row.transform.GetChild(0).Find("Player1").GetComponent<Text>().text = Player.GetName(goalPlayerId, false);
                        row.transform.GetChild(0).Find("Player2").GetComponent<Text>().text = Player.GetName(assistPlayerId, false);
                        break;
                }
                
                // GetChild(0) is the content holder of each template. Every row type needs Time
                // and Player1 under it, and the goal and event rows also need Image1.
                row.transform.GetChild(0).Find("Time").GetComponent<Text>().text = time.ToString();
                
                row.SetActive(true);

                // Undo 
                if (type == (int)MatchEventType.Goal) {
                    // Cleared after each goal, so that a later goal without an assist gets a
                    // single-player row.
                    assistPlayerId = 0;
                }
            }
            
        }

        /// <summary>
        /// Only the MatchFactscontents child is toggled here; ShowMatchReportTab switches the
        /// MatchStats panel itself.
        /// </summary>
        private void ShowTab(MatchReportTabs tab) {
            if (tab == MatchReportTabs.MatchStats) {
                MatchStats.transform.Find("MatchFactscontents").gameObject.SetActive(true);
           
            } else  {
                MatchStats.transform.Find("MatchFactscontents").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the per-match state that every drawing method reads. It allocates fresh
        /// dictionaries and lists and splits the formations by club. It creates one
        /// MatchReportPlayer for each entry of both squad arrays. It then walks goals, assists,
        /// injuries, yellow cards, red cards and subs, adding each event to matchEvents and to its
        /// player's list, and finally sorts matchEvents.
        /// </summary>
        private void FillFixtureData(Fixture fixture){
            homePlayers = new Dictionary<int, MatchReportPlayer>();
            awayPlayers = new Dictionary<int, MatchReportPlayer>();
            homeFormations = new List<Formation>();
            awayFormations = new List<Formation>();
            matchEvents = new List<int[]>();

            homeClubID = fixture.clubid[0];
            awayClubID = fixture.clubid[1];
           

            for (int i = 0; i < fixture.formation.Length; i++) {
                if (fixture.formation[i].clubid == homeClubID) {
                    homeFormations.Add(fixture.formation[i]);
                } else {
                    awayFormations.Add(fixture.formation[i]);
                }
            }
            

            // The tm1 and tm2 arrays are read with the same index, so both teams' id, performance,
            // start and finish arrays must be at least as long as tm1_playerid. A repeated id
            // within one team overwrites the earlier entry.
            for (int i = 0; i < fixture.tm1_playerid.Length; i++) {
                int homePlayerID = fixture.tm1_playerid[i];
                int homePerformance = fixture.tm1_performance[i];
                int homeTimeStarted = fixture.tm1_timestarted[i];
                int homeTimeFinished = fixture.tm1_timefinished[i];

                int awayPlayerID = fixture.tm2_playerid[i];
                int awayPerformance = fixture.tm2_performance[i];
                int awayTimeStarted = fixture.tm2_timestarted[i];
                int awayTimeFinished = fixture.tm2_timefinished[i];
                
                homePlayers[homePlayerID] = new MatchReportPlayer(){
                    playerID = homePlayerID,
                    performance = homePerformance,
                    timeStarted = homeTimeStarted,
                    timeFinished = homeTimeFinished,
                };
                awayPlayers[awayPlayerID] = new MatchReportPlayer(){
                    playerID = awayPlayerID,
                    performance = awayPerformance,
                    timeStarted = awayTimeStarted,
                    timeFinished = awayTimeFinished,
                };
            }

            // The index stored with each event lets the drawing methods fetch the full record from
            // the fixture list later.
            for (int i = 0; i < fixture.goal.Count; i++) {
                matchEvents.Add(new[] {fixture.goal[i].time, (int)MatchEventType.Goal, i});
                
                int goalPlayerID = fixture.goal[i].playerid;

                // An id missing from homePlayers is looked up in awayPlayers, which throws if the
                // player is in neither squad; the same rule holds for every event list below.
                if (homePlayers.ContainsKey(goalPlayerID)) {
                    homePlayers[goalPlayerID].goals.Add(fixture.goal[i]);
                } else {
                    awayPlayers[goalPlayerID].goals.Add(fixture.goal[i]);
                }
            }

            for (int i = 0; i < fixture.assist.Count; i++) {
                matchEvents.Add(new[] {fixture.assist[i].time, (int)MatchEventType.Assist, i});

                int assistPlayerID = fixture.assist[i].playerid;
                if (homePlayers.ContainsKey(assistPlayerID)) {
                    homePlayers[assistPlayerID].assists.Add(fixture.assist[i]);
                } else {
                    awayPlayers[assistPlayerID].assists.Add(fixture.assist[i]);
                }
            }
            
            for (int i = 0; i < fixture.injury.Count; i++) {
                matchEvents.Add(new[] {fixture.injury[i].time, (int)MatchEventType.Injury, i});


                int injuryPlayerID= fixture.injury[i].playerid;
                if (homePlayers.ContainsKey(injuryPlayerID)) {
                    homePlayers[injuryPlayerID].injuries.Add(fixture.injury[i]);
                } else {
                    awayPlayers[injuryPlayerID].injuries.Add(fixture.injury[i]);
                }
            }
           
            for (int i = 0; i < fixture.yellow.Count; i++) {
                matchEvents.Add(new[] {fixture.yellow[i].time, (int)MatchEventType.YellowCard, i});

                int ycPlayerID = fixture.yellow[i].playerid;
                if (homePlayers.ContainsKey(ycPlayerID)) {
                    homePlayers[ycPlayerID].yellow.Add(fixture.yellow[i]);
                } else {
                    awayPlayers[ycPlayerID].yellow.Add(fixture.yellow[i]);
                }
            }
            
            for (int i = 0; i < fixture.red.Count; i++) {
                matchEvents.Add(new[] {fixture.red[i].time, (int)MatchEventType.RedCard, i});

                int rcPlayerID = fixture.red[i].playerid;
                if (homePlayers.ContainsKey(rcPlayerID)) {
                    homePlayers[rcPlayerID].red.Add(fixture.red[i]);
                } else {
                    awayPlayers[rcPlayerID].red.Add(fixture.red[i]);
                }
            }
            
            for (int i = 0; i < fixture.sub.Count; i++) {
                matchEvents.Add(new[] {fixture.sub[i].time, (int)MatchEventType.Sub, i});

                int subOnID = fixture.sub[i].playeronid;
                int subOffID = fixture.sub[i].playeroffid;
                // A sub is added to both the player coming on and the player going off. Both are
                // looked up on the side of the player coming on, which lets DrawLineup show an on
                // minute and an off minute.
                if (homePlayers.ContainsKey(subOnID)) {
                    homePlayers[subOnID].sub.Add(fixture.sub[i]);
                    homePlayers[subOffID].sub.Add(fixture.sub[i]);
                } else {
                    awayPlayers[subOnID].sub.Add(fixture.sub[i]);
                    awayPlayers[subOffID].sub.Add(fixture.sub[i]);
                }
            }
            
            // Sorts the latest minute first, and at equal minutes puts the higher type value
            // first. Example: a card at 70, plus a goal (0), its assist (1) and a sub (5) all at
            // 30, sort as card 70, sub 30, assist 30, goal 30.
            matchEvents.Sort((a, b) => {
                if (b[0] < a[0]) {
                    return -1;

                }

                if (b[0] > a[0]) {
                    return 1;
                }

                return b[1] - a[1];
            });
            

        } 

        /// <summary>
        /// 1 shows MatchStats, 2 shows awayTeamStats and 3 shows homeTeamStats, each by an equality
        /// test, so any other number hides all three panels.
        /// </summary>
        void ShowMatchReportTab(int TabToShow)
        {
            MatchStats.SetActive(TabToShow == 1);
            awayTeamStats.SetActive(TabToShow == 2);
            homeTeamStats.SetActive(TabToShow == 3);
        }
    }
}
