/*
 * Builds and switches the match-screen overlay panels of the partial SeController class. The Init
 * methods run as setup. They fill the top score panel, intro logos, stats tabs and player rows
 * from a SeFixtureInfo, and they attach button listeners. The listeners later call ChangeOverView,
 * pause and unpause the game, and confirm or cancel tactics. ChangeView chooses which main screen
 * is visible and records the choice in currentView, lastView and the "MatchView" PlayerPrefs key.
 * UpdatePlayerStats refreshes the player rows made by InitPlayerStatsView, using the live match
 * statistics held in sm.match, and it relies on those rows staying in the order they were created.
 */
namespace cyberio {
  using System;
  using UnityEngine;
  using UnityEngine.UI;
  using UnityEngine.EventSystems;

  public partial class SeController : MonoBehaviour {

    /// <summary>
    /// Shows exactly one of the four stats-panel children and moves the tab highlight to the
    /// matching button. Each call looks the objects up again by path, so it depends on the
    /// OverlayCanvasMatch hierarchy being present and named as written here.
    /// </summary>
    private void ChangeOverView(StatsView statsView) {
      // With live scores disabled the other tabs are hidden by InitMatchStatsView, so nothing
      // changes and the Statistics view stays up.
      if (!Constants.LIVE_SCORES_ENABLED) {
        return;
      }
      GameObject canvas = GameObject.Find("OverlayCanvasMatch");

      GameObject overviewMode = canvas.transform.Find("OverviewMode").gameObject;

      GameObject statsViewGameObject = overviewMode.transform.Find("statsPanel/Stats").gameObject;
      GameObject tableViewGameObject = overviewMode.transform.Find("statsPanel/Table").gameObject;
      GameObject liveScoresViewGameObject = overviewMode.transform.Find("statsPanel/LatestScores").gameObject;
      GameObject otherGamesViewGameObject = overviewMode.transform.Find("statsPanel/AllGames").gameObject;

      Transform panel = overviewMode.transform.Find("statsPanel/Panel");
      TabsBlue panelTabs = panel.GetComponent<TabsBlue>();

      // Each case sets all four children explicitly rather than relying on earlier state, so
      // switching works from any previous tab.
      switch (statsView) {
        case StatsView.Statistics:
          statsViewGameObject.SetActive(true);
          tableViewGameObject.SetActive(false);
          liveScoresViewGameObject.SetActive(false);
          otherGamesViewGameObject.SetActive(false);
          panelTabs.TabSelected(panel.Find("StatsBtn").gameObject);
          break;
        case StatsView.LiveScores:
          liveScoresViewGameObject.SetActive(true);
          statsViewGameObject.SetActive(false);
          tableViewGameObject.SetActive(false);
          otherGamesViewGameObject.SetActive(false);
          panelTabs.TabSelected(panel.Find("LiveScoresBtn").gameObject);
          break;
        case StatsView.LiveTable:
          tableViewGameObject.SetActive(true);
          statsViewGameObject.SetActive(false);
          liveScoresViewGameObject.SetActive(false);
          otherGamesViewGameObject.SetActive(false);
          panelTabs.TabSelected(panel.Find("LiveTableBtn").gameObject);
          break;
        case StatsView.OtherGames:
          tableViewGameObject.SetActive(false);
          statsViewGameObject.SetActive(false);
          liveScoresViewGameObject.SetActive(false);
          otherGamesViewGameObject.SetActive(true);
          panelTabs.TabSelected(panel.Find("AllGamesBtn").gameObject);
          break;
        // Any StatsView value not listed falls back to the Statistics layout, the same as the
        // first case.
        default:
          statsViewGameObject.SetActive(true);
          tableViewGameObject.SetActive(false);
          liveScoresViewGameObject.SetActive(false);
          otherGamesViewGameObject.SetActive(false);
          panelTabs.TabSelected(panel.Find("StatsBtn").gameObject);
          break;
      }
    }

    /// <summary>
    /// Switches the main match screen. All five toggled screens and controls are switched off
    /// first, and then the chosen case turns back on only what it needs. A MatchView value with no
    /// case therefore leaves all five hidden. The manuallyChanged flag matters only for Pitch.
    /// </summary>
    private void ChangeView(MatchView matchView, Boolean manuallyChanged = false) {
      GameObject canvas = GameObject.Find("OverlayCanvasMatch");
      Transform menu = canvas.transform.Find("MatchOverlay/SideBarMatch/Menu/Panel");
      TabsBlue sidebarMenu = menu.GetComponent<TabsBlue>();

      // Hiding everything up front gives a known starting state, so no case has to turn off what
      // another case left on.
      playerStatsScreen.SetActive(false);
      overviewScreen.SetActive(false);
      tacticsGameObject.SetActive(false);
      tacticsControls.SetActive(false);
      matchControlButtons.SetActive(false);

      switch (matchView) {
        // The pitch needs no extra panel, because hiding the overlays above exposes it. Only a
        // manual switch saves Pitch as the preferred view and moves the sidebar highlight.
        // Otherwise currentView and the saved preference keep their previous value while lastView
        // still becomes Pitch.
        case MatchView.Pitch:
          if (manuallyChanged) {
            currentView = matchView;
            PlayerPrefs.SetInt("MatchView", (int)currentView);
            sidebarMenu.TabSelected(menu.Find("2DPitch").gameObject);
          }
          lastView = matchView;
          matchControlButtons.SetActive(true);
          break;
        // Overview and PlayerStats always save themselves as the current and preferred view,
        // whoever triggered them.
        case MatchView.Overview:
          overviewScreen.SetActive(true);
          matchControlButtons.SetActive(true);
          currentView = matchView;
          PlayerPrefs.SetInt("MatchView", (int)currentView);
          lastView = matchView;
          sidebarMenu.TabSelected(menu.Find("Overview").gameObject);
          break;
        // Tactics opens only once the match has started and the engine is not in a sub-state. If
        // either check fails, only the control buttons come back, and currentView, lastView and
        // the saved preference stay unchanged. Tactics is never written to currentView or
        // PlayerPrefs here.
        case MatchView.Tactics:
          if (!sm.match.isSubState(sm.match.engineState) && matchStarted) {
            tacticsGameObject.SetActive(true);
            tacticsControls.SetActive(true);
            // The screen reads player stats for the side selected by homeAway, and it must have
            // them before DrawTacticsScreen renders.
            tacticsScreen.matchPlayerStats = sm.match.matchStats.teams[homeAway].playerStats;
            tacticsScreen.DrawTacticsScreen();
            // The match is paused while tactics are edited. The pause is released elsewhere, for
            // example by the confirm and cancel handlers wired in InitMatchOverlay.
            PauseGame();

            GameObject panel = topPanel;
            // At any tactics break the running clock text is hidden, so the break label set below
            // shows in its place.
            if (halfTimeTacticsShown || extraTimeTacticsShown || extraHalfTimeTacticsShown) {
              if (panel.transform.Find("ScorePanel/Time").gameObject.activeSelf) {
                panel.transform.Find("ScorePanel/Time").gameObject.SetActive(false);
              }
            }
            if (halfTimeTacticsShown) {
              panel.transform.Find("ScorePanel/HalfTimeString").gameObject.SetActive(true);
              // At half time of a second leg the aggregate score line is hidden as well.
              // InitMatchOverlay switches it on for second legs.
              if (seFixInfo.fixtureInfo.isLeg2) {
                panel.transform.Find("ScorePanel/agg").gameObject.SetActive(false);
              }
            }
            if (extraTimeTacticsShown) {
              panel.transform.Find("ScorePanel/ExtraTimeString").gameObject.SetActive(true);
            }
            if (extraHalfTimeTacticsShown) {
              panel.transform.Find("ScorePanel/ExtraHalfTimeString").gameObject.SetActive(true);
            }
            // Keeps a copy of the instructions as they were when the screen opened, before the
            // user changes anything. tacticsOpen marks the screen as active.
            tacticsScreen.originalInst.copy(tacticsScreen.tacticsMatch.inst);
            tacticsOpen = true;
          } else {
              matchControlButtons.SetActive(true);
          }
          break;
        case MatchView.PlayerStats:
          matchControlButtons.SetActive(true);
          playerStatsScreen.SetActive(true);
          currentView = matchView;
          PlayerPrefs.SetInt("MatchView", (int)currentView);
          lastView = matchView;
          sidebarMenu.TabSelected(menu.Find("PlayerStats").gameObject);
          break;
      }
    }

    /// <summary>
    /// Sets up the top score panel, intro screen and overview badges for a fixture, and it wires
    /// the match-control and tactics buttons. AddListener appends handlers rather than replacing
    /// them, so each extra call adds another handler to the same buttons.
    /// </summary>
    private void InitMatchOverlay(SeFixtureInfo fixInfo) {
      short homeClubID = fixInfo.fixtureInfo.home.clubDataID;
      short awayClubID = fixInfo.fixtureInfo.away.clubDataID;

      
      GameObject panel = topPanel;
      
      // The top panel shows upper-cased short names here. InitOverview writes full names into the
      // same Text objects, so whichever of the two runs later decides what is shown.
      panel.transform.Find("HomeTeam/HomeName").GetComponent<Text>().text = Club.GetShortName(homeClubID).ToUpper();
      panel.transform.Find("AwayTeam/AwayName").GetComponent<Text>().text = Club.GetShortName(awayClubID).ToUpper();

      // Play toggles the pause state. Resuming also closes the match-controls panel if it is open,
      // so play never continues behind that panel.
      panel.transform.Find("MatchControls/Play").GetComponent<Button>().onClick.AddListener(delegate() {
        if (matchPaused) {
          UnPauseGame();
          if (matchControlsShown) {
            SetMatchControlsVisible(false);
          }
        }
        else {
          PauseGame();
        }
      });

      // Controls opens the controls panel while paused and closes it while resuming. Its state is
      // read from matchControlsShown and not from matchPaused.
      panel.transform.Find("MatchControls/Controls").GetComponent<Button>().onClick.AddListener(delegate() {
        if (matchControlsShown) {
          UnPauseGame();
          SetMatchControlsVisible(false);
        }
        else {
          PauseGame();
          SetMatchControlsVisible(true);
        }
      });

      Transform introScreen = GameObject.Find("OverlayCanvasMatch/MatchOverlay/IntroLogos").transform;

      // Without a Game instance the method stops here. The badges, intro names, tactics buttons,
      // possession colours and aggregate line are then left unset, although the two control
      // buttons above are already wired.
      if (Game.instance == null) {
        return;
      }

      string homeClubLogoFilename = this.HomeLogoFilename;
      string awayClubLogoFilename = this.AwayLogoFilename;

      // The six coroutines load the same two logo files into three places each: the top panel, the
      // intro screen and the overview goalscorer header. They all share
      // Game.instance.cachedClubImages and the same cache key, so repeated files can be served
      // from that cache.
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(homeClubLogoFilename), homeClubLogoFilename, panel.transform.Find("HomeTeam/HomeBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(awayClubLogoFilename), awayClubLogoFilename, panel.transform.Find("AwayTeam/AwayBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));

      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(homeClubLogoFilename), homeClubLogoFilename, introScreen.Find("HomeIntroBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(awayClubLogoFilename), awayClubLogoFilename, introScreen.Find("AwayIntroBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));

      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(homeClubLogoFilename), homeClubLogoFilename, overviewScreen.transform.Find("Goalscorers/Score/HomeTeam/HomeBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));
      StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(awayClubLogoFilename), awayClubLogoFilename, overviewScreen.transform.Find("Goalscorers/Score/AwayTeam/AwayBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));

      introScreen.Find("HomeIntroBadge/HomeIntroName").GetComponent<Text>().text = Club.GetName(homeClubID);
      introScreen.Find("AwayIntroBadge/AwayIntroName").GetComponent<Text>().text = Club.GetName(awayClubID);

      // The lambda captures homeClubID, so confirming always passes the home club's ID whichever
      // side is being managed.
      tacticsControls.transform.Find("ConfirmBtn").GetComponent<Button>().onClick.AddListener(delegate () {
        ConfirmTacticChanges(homeClubID);
      });

      tacticsControls.transform.Find("CancelBtn").GetComponent<Button>().onClick.AddListener(CancelTacticsChanges);

      // Colours the recent-possession bar with each side's primary kit colour. GameObject.Find
      // returns only an active object, so this panel must be active at this point.
      GameObject last5Panel = GameObject.Find("Last5Possesion");
      last5Panel.transform.Find("Home").GetComponent<Image>().color = fixtureKitHelper.homeColour1;
      last5Panel.transform.Find("Away").GetComponent<Image>().color = fixtureKitHelper.awayColour1;
      last5Panel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("last-5-poss");

      // For a second leg the aggregate adds this match's home score to leg one's away score,
      // because the sides swapped venues. Example: leg one ended 2-1 and this match stands at 1-0.
      // Then 1 + 1 = 2 and 2 + 0 = 2, which gives "( 2 - 2 )". The text is written once here,
      // using the score at the time of the call.
      if (fixInfo.fixtureInfo.isLeg2) {
        panel.transform.Find("ScorePanel/agg").gameObject.SetActive(true);
        panel.transform.Find("ScorePanel/agg/aggregatescore").GetComponent<Text>().text = "( " + (fixInfo.fixtureInfo.leg1AwayScore + sm.match.matchStats.teams["home"].score).ToString() + " - " + (fixInfo.fixtureInfo.leg1HomeScore + sm.match.matchStats.teams["away"].score).ToString() + " )";
      } else {
        panel.transform.Find("ScorePanel/agg").gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Prepares the overview stats panel. It sets the tab labels and, when live scores are enabled,
    /// the tab listeners and league-table headers. It opens on the match-statistics view and
    /// colours the stat bars. It also stores the LatestScores, Table and AllGames objects in the
    /// liveScores, liveTable and allGames fields.
    /// </summary>
    private void InitMatchStatsView(SeFixtureInfo fixInfo) {
      GameObject canvas = GameObject.Find("OverlayCanvasMatch");

      GameObject overviewMode = canvas.transform.Find("OverviewMode").gameObject;

      GameObject statsPanelGameObject = overviewMode.transform.Find("statsPanel").gameObject;
      GameObject panelSettingGameObject = overviewMode.transform.Find("statsPanel/Panel").gameObject;
      GameObject getStatsGameObject = overviewMode.transform.Find("statsPanel/Stats").gameObject;
      GameObject btnGameObject = panelSettingGameObject.transform.Find("StatsBtn").gameObject;
      GameObject tableBtnGameObject = panelSettingGameObject.transform.Find("LiveTableBtn").gameObject;
      GameObject liveScoreBtnGameObject = panelSettingGameObject.transform.Find("LiveScoresBtn").gameObject;
      GameObject otherGamesBtnGameObject = panelSettingGameObject.transform.Find("AllGamesBtn").gameObject;
      liveScores = statsPanelGameObject.transform.Find("LatestScores").gameObject;
      liveTable = statsPanelGameObject.transform.Find("Table").gameObject;
      allGames = statsPanelGameObject.transform.Find("AllGames").gameObject;

      overviewMode.transform.Find("statsPanel/Panel/StatsBtn/Text").GetComponent<Text>().text = Translation.GetText("match-statistics");
      overviewMode.transform.Find("statsPanel/Panel/LiveTableBtn/Text").GetComponent<Text>().text = Translation.GetText("league-table-title");
      overviewMode.transform.Find("statsPanel/Panel/LiveScoresBtn/Text").GetComponent<Text>().text = Translation.GetText("string-live-scores");
      otherGamesBtnGameObject.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("live-games");

      // The four tab listeners each route to ChangeOverView. Like the buttons in InitMatchOverlay,
      // they are appended on each call.
      if (Constants.LIVE_SCORES_ENABLED) {
        panelSettingGameObject.transform.Find("StatsBtn").GetComponent<Button>().onClick.AddListener(delegate () {
          ChangeOverView(StatsView.Statistics);          
        });

        panelSettingGameObject.transform.Find("LiveTableBtn").GetComponent<Button>().onClick.AddListener(delegate () {
          ChangeOverView(StatsView.LiveTable);          
        });

        panelSettingGameObject.transform.Find("LiveScoresBtn").GetComponent<Button>().onClick.AddListener(delegate () {
          ChangeOverView(StatsView.LiveScores);          
        });

        otherGamesBtnGameObject.GetComponent<Button>().onClick.AddListener(delegate () {
          ChangeOverView(StatsView.OtherGames);
        });

        Transform panel = canvas.transform.Find("OverviewMode/statsPanel/Panel");
        TabsBlue panelTabs = panel.GetComponent<TabsBlue>();
        panelTabs.TabSelected(panel.Find("StatsBtn").gameObject);

        GameObject leagueTableHelperRow = liveTable.transform.Find("LeagueTablePanel/LeaguePanel/HelperRow").gameObject;
        leagueTableHelperRow.transform.Find("Pos").GetComponent<Text>().text = Translation.GetText("Squad-Position");
        leagueTableHelperRow.transform.Find("ClubName").GetComponent<Text>().text = Translation.GetText("team");
        leagueTableHelperRow.transform.Find("Played").GetComponent<Text>().text = Translation.GetText("p");
        leagueTableHelperRow.transform.Find("GoalDiff").GetComponent<Text>().text = Translation.GetText("gd");
        leagueTableHelperRow.transform.Find("Points").GetComponent<Text>().text = Translation.GetText("pts");
      } else {
        btnGameObject.GetComponent<Image>().color = Color.clear;    
        tableBtnGameObject.SetActive(false);
        liveScoreBtnGameObject.SetActive(false);
        otherGamesBtnGameObject.SetActive(false);
      }

      // The Statistics child is shown and the other three are hidden in both branches, so the
      // panel always opens on match statistics.
      getStatsGameObject.SetActive(true);
      liveTable.SetActive(false);
      liveScores.SetActive(false);
      allGames.SetActive(false);

      // Labels the six stat rows by fixed child names Stat1 to Stat6, so the hierarchy must
      // contain those rows under these names.
      getStatsGameObject.transform.Find("Stat1/StatName").GetComponent<Text>().text = Translation.GetText("possession");
      getStatsGameObject.transform.Find("Stat2/StatName").GetComponent<Text>().text = Translation.GetText("shots");
      getStatsGameObject.transform.Find("Stat3/StatName").GetComponent<Text>().text = Translation.GetText("shots-on-target");
      getStatsGameObject.transform.Find("Stat4/StatName").GetComponent<Text>().text = Translation.GetText("attr-corners");
      getStatsGameObject.transform.Find("Stat5/StatName").GetComponent<Text>().text = Translation.GetText("yellow-cards");
      getStatsGameObject.transform.Find("Stat6/StatName").GetComponent<Text>().text = Translation.GetText("red-cards");
      
      panelSettingGameObject.transform.Find("StatsBtn/Text").GetComponent<Text>().text = Translation.GetText("match-statistics");

      Color homeColour1 = fixtureKitHelper.homeColour1;
      Color homeColour2 = fixtureKitHelper.homeColour2;
      Color awayColour1 = fixtureKitHelper.awayColour1;
      Color awayColour2 = fixtureKitHelper.awayColour2;

      // Every direct child of the Stats object is treated as a stat row. Each child must have
      // StatBars/StatBarHome and StatBars/StatBarAway, or Find returns null and GetComponent
      // fails.
      foreach (Transform stat in getStatsGameObject.transform) {
        stat.Find("StatBars/StatBarHome").GetComponent<Image>().color = homeColour1;
        stat.Find("StatBars/StatBarAway").GetComponent<Image>().color = awayColour1;
      }
    }

    /// <summary>
    /// Sets full club names and badges on the top panel. Club sides get logos loaded through the
    /// image cache. International sides get flags from CountryData.GetCode, where the club data ID
    /// is passed as the country key.
    /// </summary>
    private void InitOverview(SeFixtureInfo fixInfo) {
      GameObject panel = topPanel;

      short homeClubID = fixInfo.fixtureInfo.home.clubDataID;
      short awayClubID = fixInfo.fixtureInfo.away.clubDataID;
      
      panel.transform.Find("HomeTeam/HomeName").GetComponent<Text>().text = Club.GetName(homeClubID);
      panel.transform.Find("AwayTeam/AwayName").GetComponent<Text>().text = Club.GetName(awayClubID);

      // The Game.instance check only guards the logo path. The international branch uses static
      // lookups and needs no instance.
      if (!Game.isInternational) {
        if (Game.instance == null) {
          return;
        }

        string clubLogoFilename = this.HomeLogoFilename;
        string awayClubLogoFilename = this.AwayLogoFilename;

        StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(clubLogoFilename), clubLogoFilename, panel.transform.Find("HomeTeam/HomeBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));
        StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(awayClubLogoFilename), awayClubLogoFilename, panel.transform.Find("AwayTeam/AwayBadge").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://logos.example/images/logos/clubs/"));
      } else {
        panel.transform.Find("HomeTeam/HomeBadge").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(homeClubID));
        panel.transform.Find("AwayTeam/AwayBadge").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(awayClubID));
      }
    }

    /// <summary>
    /// True for both the preparation state and the in-play state of a shootout, so callers treat
    /// the whole shootout as one phase.
    /// </summary>
    private Boolean CheckForShootout(Int32 state) {
      return state == engineStates.SHOOTOUT_PREPARE || state == engineStates.SHOOTOUT_IN_PLAY;
    }

    /// <summary>
    /// Builds one row per fixture player by cloning template rows. Indexes start at 1, so element 0
    /// of each players array is never shown. Indexes 1 to 11 use the starter template and later
    /// indexes use the substitute template. The displayed number is the array index and not a value
    /// read from the player.
    /// </summary>
    private void InitPlayerStatsView(SeFixtureInfo fixInfo) {
      GameObject canvas = GameObject.Find("OverlayCanvasMatch");
      
      GameObject panel = canvas.transform.Find("PlayerStatsScreen/playerStatsPanel/Stats").gameObject;
      GameObject homePanel = panel.transform.Find("HomePlayers").gameObject;
      GameObject awayPanel = panel.transform.Find("AwayPlayers").gameObject;
      GameObject templatePlayer = homePanel.transform.Find("HomePlayer").gameObject;
      GameObject templatePlayerSub = homePanel.transform.Find("HomePlayerSub").gameObject;
      GameObject templatePlayerAway = awayPanel.transform.Find("AwayPlayer").gameObject;
      GameObject templateSubAway = awayPanel.transform.Find("AwayPlayerSub").gameObject;
      canvas.transform.Find("PlayerStatsScreen/playerStatsPanel/Panel/Text").GetComponent<Text>().text = Translation.GetText("player-statistics");

      GameObject playerPanelObject;
      SeFixtureInfo.SePlayerInfo[] fixturePlayersHome = fixInfo.fixtureInfo.home.players;
      SeFixtureInfo.SePlayerInfo[] fixturePlayerAway = fixInfo.fixtureInfo.away.players;

      for (Int32 i = 1; i < fixturePlayersHome.Length; i++) {
        if (i <= 11) {
          playerPanelObject = GameObject.Instantiate(templatePlayer, homePanel.transform, false);
          // Starters get a placeholder rating before any live stats exist: the remainder of
          // GetRand modulo 5, plus 6. For a non-negative GetRand this falls between 6 and 10.
          // Substitutes show "-" until they play.
          playerPanelObject.transform.Find("Rating").GetComponentInChildren<Text>().text = (Random.GetRand() % 5 + 6).ToString();
        } else {
          playerPanelObject = GameObject.Instantiate(templatePlayerSub, homePanel.transform, false);
          playerPanelObject.transform.Find("Rating").GetComponentInChildren<Text>().text = "-";
        }
        // Naming clones "Player i" and zeroing their anchored position leaves placement to the
        // parent layout. The templates keep their own names and stay under the same parent.
        playerPanelObject.transform.name = "Player " + i;
        playerPanelObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        playerPanelObject.transform.Find("Number").GetComponent<Text>().text = i.ToString();
        playerPanelObject.transform.Find("Name").GetComponent<Text>().text = Player.GetShortName(fixturePlayersHome[i].id);
        playerPanelObject.transform.Find("Fitness").GetComponent<Text>().text = fixturePlayersHome[i].fitness + "%";
        playerPanelObject.SetActive(true);
      }

      // Same as the home loop, using the away templates and the away players array.
      for (Int32 i = 1; i < fixturePlayerAway.Length; i++) {
        if (i <= 11) {
          playerPanelObject = GameObject.Instantiate(templatePlayerAway, awayPanel.transform, false);
          playerPanelObject.transform.Find("Rating").GetComponentInChildren<Text>().text = (Random.GetRand() % 5 + 6).ToString();
        } else {
          playerPanelObject = GameObject.Instantiate(templateSubAway, awayPanel.transform, false);
          playerPanelObject.transform.Find("Rating").GetComponentInChildren<Text>().text = "-";
        }
        playerPanelObject.transform.name = "Player " + i;
        playerPanelObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        playerPanelObject.transform.Find("Number").GetComponent<Text>().text = i.ToString();
        playerPanelObject.transform.Find("Name").GetComponent<Text>().text = Player.GetShortName(fixturePlayerAway[i].id);
        playerPanelObject.transform.Find("Fitness").GetComponent<Text>().text = fixturePlayerAway[i].fitness + "%";
        playerPanelObject.SetActive(true);
      }
    }

    /// <summary>
    /// Refreshes the rows made by InitPlayerStatsView from the live matchStats, reading ratings,
    /// fitness and substitution times. It also stores the home and away playerStats arrays in the
    /// homePlayers and awayPlayers fields. Like the builder, it skips index 0 and treats indexes 1
    /// to 11 as starters.
    /// </summary>
    private void UpdatePlayerStats() {
      homePlayers = sm.match.matchStats.teams["home"].playerStats;
      awayPlayers = sm.match.matchStats.teams["away"].playerStats;

      GameObject playerPanel;

      for (Int32 i = 1; i < homePlayers.Length; i++) {
        // Substitution records refer to players by the same index i used for the rows. subOff and
        // subOn mark whether this player left or entered the match.
        Boolean subOff = sm.match.matchStats.teams["home"].sub.Exists(x => x.playerOff == i);
        Boolean subOn = sm.match.matchStats.teams["home"].sub.Exists(x => x.playerOn == i);

        // Rows are found by position: player i maps to child 1 + i, so player 1 is child 2. This
        // relies on the panel's children keeping the order in which the rows were created, with
        // two children in front of them.
        playerPanel = homePlayersPanel.transform.GetChild(1+i).gameObject;
        // Starters always show their performance value, coloured by getColourForText. A substitute
        // shows a coloured value only after coming on; otherwise it shows "-" in white.
        if (i <= 11) {
          playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().text = homePlayers[i].perf.ToString();
          playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(homePlayers[i].perf);
        } else {
          playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().text = subOn ? homePlayers[i].perf.ToString() : "-";
          if (subOn) {
            playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(homePlayers[i].perf);
          } else {
            playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().color = Color.white;
          }
          
        }

        // The time is divided by 60 and rounded up. Example: a time of 3601 gives 60.02, which is
        // shown as 61.
        if (subOff) {
          Int32 subTime = (Int32)Mathf.Ceil(sm.match.matchStats.teams["home"].sub.Find(x => x.playerOff == i).time / 60.0f); 
          // The sub markers are only switched on here and never off, so once shown they stay
          // visible for the rest of the match.
          playerPanel.transform.Find("SubOff").gameObject.SetActive(subOff);
          playerPanel.transform.Find("SubOff/Text").GetComponent<Text>().text = subTime.ToString();
        }

        if (subOn) {
          Int32 subTime = (Int32)Mathf.Ceil(sm.match.matchStats.teams["home"].sub.Find(x => x.playerOn == i).time / 60.0f); 
          playerPanel.transform.Find("SubOn").gameObject.SetActive(subOn);
          playerPanel.transform.Find("SubOn/Text").GetComponent<Text>().text = subTime.ToString();
        }
        playerPanel.transform.Find("Fitness").GetComponent<Text>().text = homePlayers[i].fitness + "%";
      }

      // Same steps as the home loop, for the away side and awayPlayersPanel.
      for (Int32 i = 1; i < awayPlayers.Length; i++) {
        Boolean subOff = sm.match.matchStats.teams["away"].sub.Exists(x => x.playerOff == i);
        Boolean subOn = sm.match.matchStats.teams["away"].sub.Exists(x => x.playerOn == i);

        playerPanel = awayPlayersPanel.transform.GetChild(1 + i).gameObject;
        if (i <= 11) {
          playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().text = awayPlayers[i].perf.ToString();
          playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(awayPlayers[i].perf);
        } else {
          playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().text = subOn ? awayPlayers[i].perf.ToString() : "-";
          if (subOn) {
            playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().color = Game.instance.getColourForText(awayPlayers[i].perf);
          } else {
            playerPanel.transform.Find("Rating").GetComponentInChildren<Text>().color = Color.white;
          }
        }
        if (subOff) {
          Int32 subTime = (Int32)Mathf.Ceil(sm.match.matchStats.teams["away"].sub.Find(x => x.playerOff == i).time / 60.0f);
          playerPanel.transform.Find("SubOff").gameObject.SetActive(subOff);
          playerPanel.transform.Find("SubOff/Text").GetComponent<Text>().text = subTime.ToString();
        }

        if (subOn) {
          Int32 subTime = (Int32)Mathf.Ceil(sm.match.matchStats.teams["away"].sub.Find(x => x.playerOn == i).time / 60.0f);
          playerPanel.transform.Find("SubOn").gameObject.SetActive(subOn);
          playerPanel.transform.Find("SubOn/Text").GetComponent<Text>().text = subTime.ToString();
        }

        playerPanel.transform.Find("Fitness").GetComponent<Text>().text = awayPlayers[i].fitness + "%";
      }

      // The templates are hidden after each refresh so they never appear as extra rows. The
      // activeSelf checks avoid calling SetActive when a template is already hidden.
      if (homePlayerTemplate.activeSelf) {
        homePlayerTemplate.SetActive(false);
      }
      if (homePlayerSubTemplate.activeSelf) {
        homePlayerSubTemplate.SetActive(false);
      }

      if (awayPlayerTemplate.activeSelf) {
        awayPlayerTemplate.SetActive(false);
      }
      if (awayPlayerSubTemplate.activeSelf) {
        awayPlayerSubTemplate.SetActive(false);
      }
    }
  }
}
