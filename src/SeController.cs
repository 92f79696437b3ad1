/*
 * Prepares a match-day scene and connects it to the soccer engine. Start pulls fixture, club and
 * kit data from the game instance through SetMatchProperties, then builds the desktop or mobile UI
 * and widens the canvas on screens wider than 16:9. It then restores the saved view settings,
 * creates the cSoccerEngine from the fixture seed, generates models for both squads, the referee
 * and the physio, and links each engine player to its visual. The order matters: the seed, colours
 * and squads must be loaded before the engine, kit helper and models are built. LoadBackToMainMenu
 * saves the result and turns the main scene's camera back on before loading scene 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using cyberio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace cyberio
{
	public partial class SeController : MonoBehaviour {


		// Use this for initialization
		void Start ()
		{
			// Captures the controller's starting transform; localScale is used later to scale the
			// ball prefab to match this object.
			localPos = transform.position;
			localEuler = transform.eulerAngles;
			localScale = transform.localScale;

			// Lock the frame rate to 30 FPS and prevent the device from sleeping
			Application.targetFrameRate = 30;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			// NUM_PLAYERS sizes both team arrays and bounds the model loop below, so each fixture
			// squad must hold at least NUM_PLAYERS players after index 0.
			NUM_PLAYERS = Game.isInternational ? 23 : 18;

			team1Players = new PlayerVisuals[NUM_PLAYERS];
			team2Players = new PlayerVisuals[NUM_PLAYERS];

			float targetAspectRatio = 9f / 16f;
			float nonPortraitTargetRatio = 3f / 4f;
			float origScreenHeight = 0;

			// origScreenHeight is 0, so currScreenHeight equals the screen height.
			float currScreenHeight = UnityEngine.Screen.height + origScreenHeight;
			float currScreenWidth = UnityEngine.Screen.width;
			// ownAspect is height over width, so it falls as the screen gets wider. For 1920x1080,
			// 1080/1920 = 0.5625, which matches targetAspectRatio and gives targetAspect = 1.
			float ownAspect = currScreenHeight / currScreenWidth;
			float targetAspect = ownAspect / targetAspectRatio;

			// Setup canvases
			if (Game.isDesktop)
			{
				// The scene's mobile canvas is looked up first so its world camera can be handed
				// to the desktop canvas before the mobile one is removed.
				matchCanvas = GameObject.Find ("OverlayCanvasMatch");
				GameObject canvas = Instantiate (Resources.Load<GameObject> ("UI/Desktop/OverlayCanvasMatch_Desktop"));

				// Set back to mobile camera
				canvas.GetComponent<Canvas> ().worldCamera = matchCanvas.GetComponent<Canvas> ().worldCamera;

				// Destroy mobile version and rename
				matchCanvas.name = "OverlayCanvasMatch_Mobile";
				// The mobile canvas is renamed before Destroy because Unity only destroys it at
				// the end of the frame. Without the rename, later Find calls on
				// "OverlayCanvasMatch/..." in this same Start could still hit the old canvas.
				GameObject.Destroy (GameObject.Find ("OverlayCanvasMatch_Mobile"));
				matchCanvas = canvas;
				// The desktop canvas takes over the original name, so every later path lookup
				// under "OverlayCanvasMatch" resolves to it.
				matchCanvas.name = "OverlayCanvasMatch";

				overviewScreen = Instantiate (Resources.Load<GameObject> ("UI/Desktop/OverviewMode_Desktop"), matchCanvas.transform, false);
				playerStatsScreen = Instantiate (Resources.Load<GameObject> ("UI/Desktop/PlayerStatsScreen_Desktop"), matchCanvas.transform, false);
				matchOverlay = Instantiate (Resources.Load<GameObject> ("UI/Desktop/MatchOverlay_Desktop"), matchCanvas.transform, false);
				matchControls = Instantiate (Resources.Load<GameObject> ("UI/MatchControls"), matchCanvas.transform, false);

				// An exact 3:4 height-to-width ratio (for example 768/1024 = 0.75) picks the
				// mobile tactics layout on desktop.
				if (ownAspect == nonPortraitTargetRatio)
				{

					//Use a different layout for standard non 16:9 aspect
					tacticsGameObject = Instantiate (Resources.Load<GameObject> ("Screens/TacticsScreenMobile"), matchCanvas.transform, false);

				}
				else
				{

					//16:9 and all others should use the 16:9 layout
					tacticsGameObject = Instantiate (Resources.Load<GameObject> ("Screens/TacticsScreen_Desktop"), matchCanvas.transform, false);

				}

				debugOptions = Instantiate (Resources.Load<GameObject> ("DebugOptions"), matchCanvas.transform, false);
			}
			else
			{
				matchCanvas = GameObject.Find ("OverlayCanvasMatch");
				overviewScreen = Instantiate (Resources.Load<GameObject> ("UI/OverviewMode"), matchCanvas.transform, false);
				playerStatsScreen = Instantiate (Resources.Load<GameObject> ("UI/PlayerStatsScreen"), matchCanvas.transform, false);
				matchOverlay = Instantiate (Resources.Load<GameObject> ("UI/MatchOverlay"), matchCanvas.transform, false);
				matchControls = Instantiate (Resources.Load<GameObject> ("UI/MatchControls"), matchCanvas.transform, false);
				tacticsGameObject = Instantiate (Resources.Load<GameObject> ("Screens/TacticsScreenMobile"), matchCanvas.transform, false);
				debugOptions = Instantiate (Resources.Load<GameObject> ("DebugOptions"), matchCanvas.transform, false);
			}

			//Default aspect ratio is 16:9 like this:
			if (ownAspect < targetAspectRatio)
			{
				isUltraThinScreen = true;
				screenMargin = (((1920f / targetAspect) - 1920f) / 2f);
				CanvasScaler scaler = matchCanvas.GetComponent<CanvasScaler>();
				scaler.referenceResolution = new Vector2((1920f / targetAspect), scaler.referenceResolution.y);

				// Only the direct children of the canvas are inset; deeper elements move with
				// their parents.
				for (int i = 0; i < matchCanvas.transform.childCount; i++)
				{
					RectTransform rectTrans = matchCanvas.transform.GetChild(i).GetComponent<RectTransform>();
					rectTrans.offsetMin = new Vector2(screenMargin, rectTrans.offsetMin.y);
					rectTrans.offsetMax = new Vector2(-screenMargin, rectTrans.offsetMax.y);
				}

			}

			UI.GetInstance().AddButtonClickSounds (overviewScreen);
			UI.GetInstance().AddButtonClickSounds (playerStatsScreen);
			UI.GetInstance().AddButtonClickSounds (matchOverlay);
			UI.GetInstance().AddButtonClickSounds (tacticsGameObject);
			UI.GetInstance().AddButtonClickSounds (debugOptions);

			// Fixed names are set here because the Find paths used below and elsewhere
			// ("OverviewMode", "PlayerStatsScreen", "MatchOverlay/...") depend on them.
			overviewScreen.name = "OverviewMode";
			playerStatsScreen.name = "PlayerStatsScreen";
			matchOverlay.name = "MatchOverlay";
			tacticsGameObject.name = "TacticsScreen";
			matchControls.name = "MatchControls";

			// The overview, tactics and player-stats screens start hidden. The match overlay and
			// controls stay visible.
			overviewScreen.SetActive (false);
			tacticsGameObject.SetActive (false);
			playerStatsScreen.SetActive (false);

			topPanel = matchOverlay.transform.Find ("MatchDayTopPanel").gameObject;

			//Tactics Controls
			tacticsControls = topPanel.transform.Find ("TacticsControls").gameObject;
			matchControlButtons = topPanel.transform.Find ("MatchControls").gameObject;

			//Match Overview
			liveTable = overviewScreen.transform.Find ("statsPanel/Table").gameObject;
			statistics = overviewScreen.transform.Find ("statsPanel/Stats").gameObject;
			liveScores = overviewScreen.transform.Find ("statsPanel/LatestScores").gameObject;
			allGames = overviewScreen.transform.Find ("statsPanel/AllGames").gameObject;

			tacticsGameObject.GetComponent<Canvas> ().sortingLayerID = SortingLayer.NameToID ("MatchOverview");

			//Setup UI materials and stencil masks etc.
			UI.GetInstance().SetupUIMatch ();

			RectTransform tacticsRect = tacticsGameObject.GetComponent<RectTransform> ();
			// Halves the tactics screen's left inset and mirrors it on the right. A left offset of
			// 209.3 from the wide-screen step becomes 104.65 on the left and −104.65 on the right.
			Vector2 min = new Vector2 (tacticsRect.offsetMin.x / 2.0f, tacticsRect.offsetMin.y);
			Vector2 max = new Vector2 (-tacticsRect.offsetMin.x / 2.0f, tacticsRect.offsetMax.y);
			tacticsRect.offsetMin = min;
			tacticsRect.offsetMax = max;

			// Sorts out the last5Possesion display for the Desktop Build.
			if (Game.isDesktop)
			{
				StartCoroutine (AdjustLast5PossesionForDesktop ());
			}

			//Tactics Controls
			tacticsControls = matchOverlay.transform.Find ("MatchDayTopPanel/TacticsControls").gameObject;
			matchControlButtons = matchOverlay.transform.Find ("MatchDayTopPanel/MatchControls").gameObject;

			//Player Stat Screen
			statsPanel = matchCanvas.transform.Find ("PlayerStatsScreen/playerStatsPanel/Stats").gameObject;

			// This placeholder is replaced by the game instance's fixture in SetMatchProperties.
			// That call must run before anything reads the fixture, the seed or the colours.
			seFixInfo = new SeFixtureInfo ();

			SetMatchProperties ();

			if (Game.instance != null && Constants.LIVE_SCORES_ENABLED)
			{
				// The lookup relies on the "OverviewMode" name assigned above.
				GameObject overviewScreen = matchCanvas.transform.Find ("OverviewMode").gameObject;
				GameObject returnToCompetitionBtn = overviewScreen.transform.Find ("statsPanel/Panel/LiveTableBtn").gameObject;

				// Hide by default, brings it back below if we're viewing a competition with a League Table.
				returnToCompetitionBtn.SetActive (false);

				// Competition type 2 always adds draw points and draws the tables with false. Type
				// 4 does so with true, and only while that continental competition is in its group
				// stage. Other types leave the table button hidden.
				if (g_matchday_nextfix.competitiontype == 2)
				{
					AddStartGameDrawPoints ();
					DrawLeagueTablesTesting (false);
					returnToCompetitionBtn.SetActive (true);
				}
                // Only add draw points to teams whose competition stage is the Group Stage.
                else if (g_matchday_nextfix.competitiontype == 4)
                {
                    ContinentalComp comp = Game.instance.g_continentalCompetitions [g_matchday_nextfix.competitionid];

                    if (comp.Status == ContinentalCompStatus.GroupStage)
                    {
                        AddStartGameDrawPoints ();
                        DrawLeagueTablesTesting (true);
                        returnToCompetitionBtn.SetActive (true);
                    }
                }

				DrawAllCurrentGamesPlayed ();
			}

			//Player stat screen panels
			statsPanel = matchCanvas.transform.Find ("PlayerStatsScreen/playerStatsPanel/Stats").gameObject;
			homePlayersPanel = statsPanel.transform.Find ("HomePlayers").gameObject;
			awayPlayersPanel = statsPanel.transform.Find ("AwayPlayers").gameObject;
			homePlayerTemplate = homePlayersPanel.transform.Find ("HomePlayer").gameObject;
			homePlayerSubTemplate = homePlayersPanel.transform.Find ("HomePlayerSub").gameObject;
			awayPlayerTemplate = awayPlayersPanel.transform.Find ("AwayPlayer").gameObject;
			awayPlayerSubTemplate = awayPlayersPanel.transform.Find ("AwayPlayerSub").gameObject;

			tacticsControls.transform.Find ("CancelBtn/Text").GetComponent<Text> ().text = Translation.GetText ("cancel");
			tacticsControls.transform.Find ("ConfirmBtn/Text").GetComponent<Text> ().text = Translation.GetText ("confirm");

			// The home club id picks the time of day and the stadium, and it is compared with
			// managedClubID to decide which side the user controls.
			short homeClubId = seFixInfo.fixtureInfo.home.clubDataID;
			short awayClubId = seFixInfo.fixtureInfo.away.clubDataID;

			weatherController = GameObject.Find ("PitchExtras/Sun").GetComponent<MatchTimeOfDay> ();
			weatherController.RandomiseTimeOfDay (homeClubId);

			//Caching the score object transforms for better performance
			Transform scoreBoard = topPanel.transform;
			// The three scoreboard canvas groups are cached in a fixed order: index 0 home, 1
			// away, 2 score panel.
			scoreboard = new CanvasGroup[3];
			scoreboard[0] = scoreBoard.Find ("HomeTeam").GetComponent<CanvasGroup>();
			scoreboard[1] = scoreBoard.Find ("AwayTeam").GetComponent<CanvasGroup>();
			scoreboard[2] = scoreBoard.Find ("ScorePanel").GetComponent<CanvasGroup>();
			commentaryBar = GameObject.Find ("OverlayCanvasMatch/MatchOverlay/CommentryBox").GetComponent<CanvasGroup>();

			//Highlight Mode
			if (!PlayerPrefs.HasKey ("HighlightMode_1.0.5"))
			{
				PlayerPrefs.SetInt ("HighlightMode_1.0.5", highlightMode);
			}
			else
			{
				highlightMode = PlayerPrefs.GetInt ("HighlightMode_1.0.5");
			}

			//SpeedLevel
			if (!PlayerPrefs.HasKey ("MatchSpeed"))
			{
				PlayerPrefs.SetInt ("MatchSpeed", speedLevel);
			}
			else
			{
				speedLevel = PlayerPrefs.GetInt ("MatchSpeed");
			}

			//Match View
			if (!PlayerPrefs.HasKey ("MatchViewSetting"))
			{
				PlayerPrefs.SetInt ("MatchViewSetting", (int)currentMatchView);
			}
			else
			{
				currentMatchView = (MatchViewType)PlayerPrefs.GetInt ("MatchViewSetting");
			}

			//Highlight View
			if (!PlayerPrefs.HasKey ("HighlightViewSetting"))
			{
				PlayerPrefs.SetInt ("HighlightViewSetting", (int)currentHighlightView);
			}
			else
			{
				currentHighlightView = (MatchViewType)PlayerPrefs.GetInt ("HighlightViewSetting");
			}

			SetupMatchControls ();

			test = gameObject.AddComponent<ExampleClass> ();

			// The sounds array must be at least as long as clips, because one AudioSource is added
			// per clip.
			for (int i = 0; i < clips.Length; i++)
			{
				sounds[i] = gameObject.AddComponent<AudioSource> ();
				sounds[i].clip = clips[i];
			}

			// The engine is seeded with the fixture seed loaded by SetMatchProperties, so the same
			// fixture data gives the engine the same seed.
			sm = new cSoccerEngine (seed, this);

			sm.match.setController (this);
			ballRot = Quaternion.identity;
			print (gameObject.name);

			// homeAway is "home" when the managed club is the home side, otherwise "away". It
			// selects which team's tactics and stats the tactics screen edits.
			homeAway = homeClubId == managedClubID ? "home" : "away";

			debugScrollArea = debugOptions.transform.Find ("Scroll View/Viewport/Content");
			debugVarsArea = debugOptions.transform.Find ("VariableWatch/Viewport/Content");

			cTactics tactics = sm.match.getTeamTactics(homeAway, true);

			tacticsScreen = tacticsGameObject.GetComponent<TacticsScreen>();
			tacticsScreen.isMatch = true;
			tacticsScreen.tacticsMatch = tactics;
			// The tactics instructions are copied into originalInst before InitTacticsScreen runs,
			// so the screen has a snapshot from before any in-match changes.
			tacticsScreen.originalInst.copy(tacticsScreen.tacticsMatch.inst);
			tacticsScreen.matchPlayerStats = sm.match.matchStats.teams[homeAway].playerStats;
			tacticsScreen.InitTacticsScreen ();

			fixtureKitHelper = new FixtureKitHelper ();
			// The away club passes both its home and away colours and kit styles; FixtureKitHelper
			// uses them to choose the away kit.
			fixtureKitHelper.SetFixtureKits (HomeColour1, HomeColour2, AwayHomeColour1, AwayHomeColour2, AwayColour1, AwayColour2);
			fixtureKitHelper.SetKitStyle (homeKitStyle, awayHomeKitStyle, awayKitStyle);

			ball = Instantiate (ballPrefab);
			ball.name = "BallSprite";
			// The ball's scale is multiplied per axis by this controller's starting scale, so a
			// controller at scale 0.5 halves the ball on every axis.
			ball.transform.localScale = new Vector3 (ball.transform.localScale.x * localScale.x, ball.transform.localScale.y * localScale.y, ball.transform.localScale.z * localScale.z);
			ballVisual = ball.transform.Find ("BallVisual");
			ballLookTarget = ball.transform.Find ("BallLookTarget");

			// Load in team models
			string t1Name = seFixInfo.fixtureInfo.home.name;
			string t2Name = seFixInfo.fixtureInfo.away.name;
			playerGen = GameObject.Find ("PlayerGenerator").GetComponent<PlayerModelGenerator> ();
			playerGen.kitHelper = fixtureKitHelper;

			PitchPlayerType type;
			int prefPosition = 0;
			bool isGoalkeeper = true;

			// Squad lists are read from index 1, so slot i in the team arrays holds squad entry
			// i+1. A player counts as a goalkeeper when their preferred position has the
			// goalkeeper mask bit set; that choice sets the model type and kit colour.
			for (int i = 0; i < NUM_PLAYERS; i++)
			{
				//Separate goalkeepers from outfield players
				prefPosition = PlayerData.GetPreferredPosition (seFixInfo.fixtureInfo.home.players [i + 1].id);
				isGoalkeeper = (prefPosition & Constants.CONST_POSITION_MASK_GK) != 0;

				type = isGoalkeeper ? PitchPlayerType.HOME_GOALKEEPER : PitchPlayerType.HOME_PLAYER;

				GeneratePlayerModel (ref team1Players [i], seFixInfo.fixtureInfo.home.players [i + 1], type);
				team1Players [i].playerObject.name = "PlayerModelHome" + i;

				prefPosition = PlayerData.GetPreferredPosition (seFixInfo.fixtureInfo.away.players [i + 1].id);
				isGoalkeeper = (prefPosition & Constants.CONST_POSITION_MASK_GK) != 0;

				type = isGoalkeeper ? PitchPlayerType.AWAY_GOALKEEPER : PitchPlayerType.AWAY_PLAYER;

				GeneratePlayerModel (ref team2Players [i], seFixInfo.fixtureInfo.away.players [i + 1], type);
				team2Players [i].playerObject.name = "PlayerModelAway" + i;
			}

			// Caching this for billboard & stadium generation.
			GameObject pitchextras = GameObject.Find ("PitchExtras");

			// Prepare Stadium
			pitchextras.GetComponentInChildren<StadiumGenerator> (true).GenerateStadium (homeClubId, true, false);

			// Generates the stadium billboards
			MatchBillboardController.instance.SetupBillboards ();

			// Hide stand roof
			pitchextras.GetComponentInChildren<StadiumGenerator> ().HideStandLowerLevelRoof ();

			transformHelper = new GameObject ("TransformHelper");
			transformHelper.transform.SetParent (transform);

			// The referee and the physio use fixed appearance values. A height of 180 is clamped
			// to 2 in GeneratePlayerModel, which gives a height factor of 0.
			SeFixtureInfo.SePlayerInfo reffInfo = new SeFixtureInfo.SePlayerInfo ();
			reffInfo.height = 180;
			reffInfo.weight = 80;
			reffInfo.hairStyle = 1;
			reffInfo.hairColour = 2;
			reffInfo.skinColour = 1;

			GeneratePlayerModel (ref refereeVisual, reffInfo, PitchPlayerType.REFEREE);
			refereeVisual.playerObject.name = "RefereeModel";
			// The card is attached to the referee's right-hand bone. Its material is cloned and
			// assigned back, so changes to this card's material leave the shared prefab material
			// untouched.
			refereeCardInstance = Instantiate (refereeCardPrefab, refereeVisual.playerAnimObject.transform.Find("Root/Hips/Spine/Spine1/RightShoulder/RightArm/RightForeArm/RightHand/CardHolder"), false);
			refereeCardMaterial = new Material (refereeCardInstance.GetComponent<MeshRenderer> ().sharedMaterial);
			refereeCardInstance.GetComponent<MeshRenderer> ().sharedMaterial = refereeCardMaterial;

			SeFixtureInfo.SePlayerInfo physioInfo = new SeFixtureInfo.SePlayerInfo ();
			physioInfo.height = 180;
			physioInfo.weight = 80;
			physioInfo.hairStyle = 1;
			physioInfo.hairColour = 2;
			physioInfo.skinColour = 1;
			GeneratePlayerModel (ref physioVisual, physioInfo, PitchPlayerType.PHYSIO);
			physioVisual.playerObject.name = "PhysioModel";

			medic = Instantiate (medicPrefab);
			medic.name = "MedicSprite";
			medic.transform.SetParent (transform, false);
			// After parenting without keeping its world position, the medic is moved one unit left
			// and rotated −90° about z. The night shadow is shown only for night matches.
			medic.transform.Translate (Vector2.left);
			medic.transform.localRotation = Quaternion.Euler (0, 0, -90);
			medic.transform.Find ("NightShadow").gameObject.SetActive (nightMatch ? true: false);

			// A second ball instance is created and kept inactive.
			ballAhead = Instantiate (ballPrefab);
			ballAhead.SetActive (false);

			tvTarget = GameObject.Find ("MatchCameras/TVCamera/DirectionTarget");

			// Cloth nets setup
			ClothSphereColliderPair[] colliders =
			{
				new ClothSphereColliderPair ( ballVisual.GetComponent<SphereCollider> ())
			};

			// The home net is found through the goal opposite the away side, and the away net
			// through the goal opposite the home side.
			homeGoalNetting = GetOppositionGoalTransform ("away", false).GetComponentInChildren<Cloth> ();
			awayGoalNetting = GetOppositionGoalTransform ("home", false).GetComponentInChildren<Cloth> ();

			homeGoalNetting.sphereColliders = colliders;
			awayGoalNetting.sphereColliders = colliders;

			homeGoalNetting.enabled = false;
			awayGoalNetting.enabled = false;

			// Gives the players their visuals and the ball the visuals
			cMatch match = sm.match;
			cPlayer player;
			string[] teamSides = { "home", "away" };
			// Each engine player is linked to the visual at teamPos − 1, so teamPos must run from
			// 1 to NUM_PLAYERS. The IK controller gets its player reference before
			// SetupIKController is called.
			foreach (string side in teamSides)
			{
				cTeam team = match.teams[side];
				foreach (KeyValuePair<int, cPlayer> pair in team.playerCache)
				{
					player = pair.Value;
					if (side == "home")
					{
						player.currentVisual = team1Players[player.teamPos - 1];
						player.currentVisual.playerIK.SetPlayerReference (player);
						player.currentVisual.playerIK.SetupIKController ();
					}
					else
					{
						player.currentVisual = team2Players[player.teamPos - 1];
						player.currentVisual.playerIK.SetPlayerReference (player);
						player.currentVisual.playerIK.SetupIKController ();
					}
				}
			}

			match.referee.currentVisual = refereeVisual;
			match.physio.currentVisual = physioVisual;

            // The overlay and stats views are built only after every engine player has its visual,
            // the referee and physio visuals are set, and the match is initialised.
            initMatch (seFixInfo);
			InitMatchOverlay (seFixInfo);
			SetUpSideBar ();
			InitMatchStatsView (seFixInfo);
			InitPlayerStatsView (seFixInfo);

			// A particular application identifier loads an alternative tutorial prefab; every
			// other build loads the standard one.
			if (Application.identifier.Contains ("com.jallevik.sm2018"))
			{
				tutorial = Instantiate(Resources.Load<GameObject>("UI/ChinaTutorial"), matchCanvas.transform, false);
				tutorial.name = "ChinaTutorial";
			}
			else
			{
				tutorial = Instantiate(Resources.Load<GameObject>("UI/Tutorial"), matchCanvas.transform, false);
				tutorial.name = "Tutorial";
			}

			tutorialObject = tutorial.GetComponent<Tutorial>();
			tutorialObject.InitTutorial ();

			if (tutorialObject.getEnableTutorial() && tutorialObject.isMatchDayTutorial())
			{
				tutorialObject.GotoNextStage();
				tutorialShown = true;
			}
			else
			{
				tutorial.SetActive(false);
			}

			sm.match.commentary.SetupHomeAwayColours (fixtureKitHelper.homeColour1, fixtureKitHelper.awayColour1);

			GameObject.Find ("AudioController").GetComponent<AudioController> ().LoadBackgroundMusic (AudioController.SoundToPlay.MATCH_BACKGROUND);

			// An SFX value of 0 means sound on. GetInt returns 0 when the key is missing, so sound
			// defaults to on.
			if (PlayerPrefs.GetInt ("SFX") == 0)
			{
				soundOn = true;
			}
			else
			{
				soundOn = false;
			}

			homeScoreText = topPanel.transform.Find ("ScorePanel/HomeScore").GetComponent<Text> ();
			awayScoreText = topPanel.transform.Find ("ScorePanel/AwayScore").GetComponent<Text> ();

			homeScoreOverviewText = overviewScreen.transform.Find ("Goalscorers/Score/ScorePanel/HomeScore").GetComponent<Text> ();
			awayScoreOverviewText = overviewScreen.transform.Find ("Goalscorers/Score/ScorePanel/AwayScore").GetComponent<Text> ();

			topPanel.transform.Find ("ScorePanel/HalfTimeString").GetComponent<Text> ().text = Translation.GetText ("mrbar-ht");
			topPanel.transform.Find ("ScorePanel/FullTimeString").GetComponent<Text> ().text = Translation.GetText ("mrbar-ft");
			topPanel.transform.Find ("ScorePanel/ExtraTimeString").GetComponent<Text> ().text = Translation.GetText ("et");
			topPanel.transform.Find ("ScorePanel/ExtraHalfTimeString").GetComponent<Text> ().text = Translation.GetText ("mrbar-ht");

			// The main scene's camera and audio listener are switched off for the match.
			// LoadBackToMainMenu turns them back on before returning.
			GameObject.Find ("SceneManager/CameraAnchor/GameCamera").GetComponent<Camera> ().enabled = false;
			GameObject.Find ("SceneManager/CameraAnchor/GameCamera").GetComponent<AudioListener> ().enabled = false;

			CalculatePlayerAnimationDelays ();
		}

		/// <summary>
		/// Builds one model and its details circle. Players, referee and physio all pass through
		/// here, and the type decides whether IK, goalkeeper or physio extras are added.
		/// </summary>
		private void GeneratePlayerModel (ref PlayerVisuals visual, SeFixtureInfo.SePlayerInfo player, PitchPlayerType type)
		{
			//Create our player visual object
			visual = new PlayerVisuals ();

			//Set player heights, 2 is the biggest and 1.7 is the smallest, we need a custom value for lerping between height models though
			float v = Mathf.Min (player.height, 2f);
			v = Mathf.Max (v, 1.7f);
			// Height is clamped to [1.7, 2] and mapped to a factor from 0 at 2 to 1 at 1.7. For
			// example, 1.85 gives (2 − 1.85)/0.3 = 0.5.
			visual.playerHeightFactor = (2f - v) / 0.3f;

			visual.playerObject			= playerGen.GeneratePlayer (player, type, visual);
			//Get main components
			visual.playerPivot			= visual.playerObject.transform.GetChild (0).gameObject;
			visual.playerAnimObject		= visual.playerPivot.transform.GetChild (0).gameObject;
			visual.playerAnimator		= visual.playerAnimObject.GetComponent<Animator> ();
			visual.playerMesh			= visual.playerAnimObject.transform.GetChild (0).GetComponent<SkinnedMeshRenderer> ();

			//Create inverse kinematics controller for player body
			if (type != PitchPlayerType.PHYSIO && type != PitchPlayerType.REFEREE && type != PitchPlayerType.MEDIC)
			{
				visual.playerIK = visual.playerAnimObject.gameObject.AddComponent<IKControl> ();
			}
			else
			{
				visual.playerAnimator.SetLayerWeight (1, 0.0f);
				visual.playerAnimator.SetLayerWeight (2, 0.0f);
				visual.playerAnimator.SetLayerWeight (3, 0.0f);
				visual.playerAnimator.SetLayerWeight (6, 0.0f);
			}

			//Set position off screen
			visual.playerObject.transform.position = new Vector3 (0f, -100, 0f);

			//Player details panel
			GameObject details	= Instantiate (playerDetailsPrefab);
			visual.playerDetails = details;
			visual.playerCircle = details.GetComponentInChildren<PlayerDetailsCircleController> ();
			visual.playerCircle.SetName (player.surName);
			//Set colours, kit 0 is the main kit
			visual.playerCircle.Set2DColour (playerGen.kitHelper.GetColourUsingPlayerType (type) [0]);

			if (showDebugMarkings)
			{
				visual.playerCircle.transform.Find ("DebugPos").GetComponent<SpriteRenderer> ().enabled = true;
			}

			//If we are a goalkeeper we should add goalkeeper components
			if (type == PitchPlayerType.HOME_GOALKEEPER || type == PitchPlayerType.AWAY_GOALKEEPER)
			{
				// The goalkeeper branch can use playerIK safely because goalkeeper types always
				// pass the IK branch above. It also enables the model's second child.
				visual.playerAnimator.SetBool ("IsGoalkeeper", true);
				visual.playerAnimObject.transform.GetChild (1).gameObject.SetActive (true);
				visual.playerIK.isGoalkeeper = true;
			}

			if (type == PitchPlayerType.PHYSIO)
			{
				visual.playerAnimObject.transform.GetChild (2).gameObject.SetActive (true);
			}

			// The details panel is parented without keeping world position and then zeroed, so it
			// sits at the model's origin.
			details.transform.SetParent (visual.playerObject.transform, false);
			details.transform.localPosition = new Vector3 (0, 0, 0);

			// Night matches swap the normal foot shadow for the night version.
			if (nightMatch)
			{
				visual.playerCircle.transform.Find ("FootShadow").gameObject.SetActive (false);
				visual.playerCircle.transform.Find ("NightFootShadow").gameObject.SetActive (true);
            }
        }

		/// <summary>
		/// Sets the match variables from the ones held in the game instance
		/// </summary>
		public void SetMatchProperties() {
			// Reads everything from Game.instance without a null check, so the game instance must
			// exist when Start runs.
			seFixInfo = Game.instance.g_fixInfo;
			seed = seFixInfo.fixtureInfo.seed;
			seLiveScores = Game.instance.g_LiveScores;
			seLiveTable = Game.instance.g_LiveTable;
			seAllGames = Game.instance.g_allGames;

			g_matchday_nextfix = Game.instance.g_matchday_nextfix;
			// The managed club id comes from the current user's entry. IsHome below uses the same
			// comparison that Start uses for homeAway.
			managedClubID = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;

			HomeColour1 = Game.instance.g_ClubData[seFixInfo.fixtureInfo.home.clubDataID].HomeColour1;
			HomeColour2 = Game.instance.g_ClubData[seFixInfo.fixtureInfo.home.clubDataID].HomeColour2;
			AwayHomeColour1 = Game.instance.g_ClubData[seFixInfo.fixtureInfo.away.clubDataID].HomeColour1;
			AwayHomeColour2 = Game.instance.g_ClubData[seFixInfo.fixtureInfo.away.clubDataID].HomeColour2;
			AwayColour1 = Game.instance.g_ClubData[seFixInfo.fixtureInfo.away.clubDataID].AwayColour1;
			AwayColour2 = Game.instance.g_ClubData[seFixInfo.fixtureInfo.away.clubDataID].AwayColour2;

			// The away club's home kit style and away kit style are both kept, matching the colour
			// pairs above.
			homeKitStyle = Club.GetKitStyle(Game.instance.g_ClubData[seFixInfo.fixtureInfo.home.clubDataID].KitID);
			awayHomeKitStyle = Club.GetKitStyle(Game.instance.g_ClubData[seFixInfo.fixtureInfo.away.clubDataID].KitID);
			awayKitStyle = Club.GetKitStyle(Game.instance.g_ClubData[seFixInfo.fixtureInfo.away.clubDataID].AwayKitID);

			Random = Game.instance.Random;
			seTacticInfo = Game.instance.g_tacticinfo;
			seTacticAction = Game.instance.g_tacticaction;

			HomeLogoFilename = Game.instance.g_ClubData[seFixInfo.fixtureInfo.home.clubDataID].LogoFilename;
			AwayLogoFilename = Game.instance.g_ClubData[seFixInfo.fixtureInfo.away.clubDataID].LogoFilename;

			IsHome = seFixInfo.fixtureInfo.home.clubDataID == managedClubID;
		}

		/// <summary>
		/// Loads the back to main menu.
		/// </summary>
		public void LoadBackToMainMenu() {

			// The loading spinner is shown at full alpha before the fixture is saved and the scene
			// starts loading.
			GameObject loadSpinner = GameObject.Find ("OverlayCanvasMatch/LoadSpinner");
			loadSpinner.transform.Find ("LoadingPanel/Text").GetComponent<Text> ().text = Translation.GetText ("loading");
			loadSpinner.transform.Find ("LoadingPanel/Logo").gameObject.SetActive (true);
			loadSpinner.GetComponent<CanvasGroup> ().alpha = 1;

			// The fixture result is written back from the engine's stats and setup only for
			// non-international games.
			if (!(Game.isInternational))
				Game.SaveFixtureFromSE(ref g_matchday_nextfix, sm.matchStats, sm.matchSetup);

			GameObject.Find ("SceneManager/CameraAnchor/GameCamera").GetComponent<Camera> ().enabled = true;
			GameObject.Find ("SceneManager/CameraAnchor/GameCamera").GetComponent<AudioListener> ().enabled = true;
			StartCoroutine (LoadBackToMainScene ());
		}

		/// <summary>
		/// enumerable function that loads back to the main scene
		/// </summary>
		/// <returns>IEnumerator</returns>
		IEnumerator LoadBackToMainScene() {
			// Loads scene build index 1 asynchronously. The coroutine finishes when the load
			// completes.
			AsyncOperation async = SceneManager.LoadSceneAsync (1);

			yield return async;
		}

		/// <summary>
		/// Initialize the match property to make the game ready to start.
		/// </summary>
		/// <param name="fixInfo">Fix info.</param>
		public void initMatch(SeFixtureInfo fixInfo) {

			// Both formations are looked up by id in the global formation table, so each id must
			// be a valid index there.
			homeFormation = FormationData.g_formations[fixInfo.fixtureInfo.home.formationID];
			awayFormation = FormationData.g_formations[fixInfo.fixtureInfo.away.formationID];

			changeHomeFormation (fixInfo.fixtureInfo.home.formationID);
			changeAwayFormation (fixInfo.fixtureInfo.away.formationID);

		}

		public void changeHomeFormation(int formationIndex) {
		}

		public void changeAwayFormation(int formationIndex) {
		}

	}
}
