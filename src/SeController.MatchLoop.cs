using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	public partial class SeController : MonoBehaviour
	{
		public static SeController instance;

		// Match scene placement, taken from this transform in Start
		public static Vector3 localPos;
		public static Vector3 localScale;
		public Vector3 localEuler;
		public float zPos;

		// Engine
		public cSoccerEngine sm;
		public cMatch match;
		public cPlayer player;
		public RNG Random;
		public int seed;
		public float time;
		public float TimeScale;
		public v3d ballPos;
		public bool matchStarted;
		public bool matchRunning;
		public bool matchPaused;
		public bool HasFinishedMatch;
		public bool swappedEnds;

		// Fixture
		public SeFixtureInfo seFixInfo;
		public Fixture g_matchday_nextfix;
		public List<LiveScoresOutput> seLiveScores;
		public List<LiveTableOutput> seLiveTable;
		public List<LiveScoresOutput> seAllGames;
		public TacticInfo seTacticInfo;
		public TacticAction seTacticAction;
		public short managedClubID;
		public bool IsHome;
		public string homeAway;
		public FormationPosData[] homeFormation;
		public FormationPosData[] awayFormation;
		public string HomeColour1;
		public string HomeColour2;
		public string AwayHomeColour1;
		public string AwayHomeColour2;
		public string AwayColour1;
		public string AwayColour2;
		public ClubKitStyle homeKitStyle;
		public ClubKitStyle awayHomeKitStyle;
		public ClubKitStyle awayKitStyle;
		public string HomeLogoFilename;
		public string AwayLogoFilename;
		public FixtureKitHelper fixtureKitHelper;
		public bool nightMatch;

		// Pitch objects
		public GameObject ballPrefab;
		public GameObject ball;
		public GameObject ballAhead;
		public Transform ballVisual;
		public Transform ballLookTarget;
		public Quaternion ballRot;
		public GameObject medicPrefab;
		public GameObject medic;
		public GameObject refereeCardPrefab;
		public GameObject refereeCardInstance;
		public Material refereeCardMaterial;
		public GameObject playerDetailsPrefab;
		public GameObject pitchPrefab;
		public GameObject tvTarget;
		public GameObject transformHelper;
		public Cloth homeGoalNetting;
		public Cloth awayGoalNetting;
		public PlayerModelGenerator playerGen;
		public PlayerVisuals[] team1Players;
		public PlayerVisuals[] team2Players;
		public PlayerVisuals refereeVisual;
		public PlayerVisuals physioVisual;
		public bool refereeVisible;
		public Dictionary<string, float> animationDelays = new Dictionary<string, float>();
		public Dictionary<string, float> animationSpeeds = new Dictionary<string, float>();
		public MatchTimeOfDay weatherController;
		public ExampleClass test;

		// Cameras
		public Camera[] cameras;
		public int currentCam;
		public float cameraSmoothness;
		public float fogDensity;

		// Sound
		public AudioClip[] clips;
		public AudioSource[] sounds;
		public bool soundOn;
		public Sprite soundOnIcon;
		public Sprite soundOffIcon;

		// Overlay
		public GameObject matchCanvas;
		public GameObject matchOverlay;
		public GameObject overviewScreen;
		public GameObject playerStatsScreen;
		public GameObject tacticsGameObject;
		public GameObject matchControls;
		public GameObject matchControlButtons;
		public GameObject tacticsControls;
		public GameObject topPanel;
		public GameObject statistics;
		public GameObject statsPanel;
		public GameObject liveScores;
		public GameObject liveTable;
		public GameObject allGames;
		public GameObject homePlayersPanel;
		public GameObject awayPlayersPanel;
		public GameObject homePlayerTemplate;
		public GameObject homePlayerSubTemplate;
		public GameObject awayPlayerTemplate;
		public GameObject awayPlayerSubTemplate;
		public cPlayerStats[] homePlayers;
		public cPlayerStats[] awayPlayers;
		public Text homeScoreText;
		public Text awayScoreText;
		public Text homeScoreOverviewText;
		public Text awayScoreOverviewText;
		public CanvasGroup[] scoreboard;
		public CanvasGroup commentaryBar;
		public Sprite goalIcon;
		public Sprite yellowCard;
		public Sprite secondYellow;
		public Sprite redCard;
		public int liveScoresCounter;
		public bool isUltraThinScreen;
		public bool narrowScreen;
		public float screenMargin;
		public bool desktopResizeStarted;
		public int desktopScreenWidth;
		public int desktopScreenHeight;

		// Match controls and views
		private MatchView currentView;
		private MatchView lastView;
		public MatchViewType currentMatchView;
		public MatchViewType currentHighlightView;
		public int highlightMode;
		public int speedLevel;
		public float[] matchSpeeds;
		public bool matchControlsShown;

		// Tactics
		public TacticsScreen tacticsScreen;
		public bool tacticsOpen;
		public bool halfTimeTacticsShown;
		public bool extraTimeTacticsShown;
		public bool extraHalfTimeTacticsShown;
		public bool injuredPlayer;
		public bool playerSentOff;

		// Tutorial
		public GameObject tutorial;
		public Tutorial tutorialObject;
		public bool tutorialShown;
		public bool introDelay;

		// Debug tallies
		public cDebugInfo debugInfo = new cDebugInfo();
		public cDebugStats debugStats = new cDebugStats();
		public int[] debugThrows = new int[2];
		public int[] debugCatches = new int[2];
		public int[] debugSaves = new int[2];
		public int[] debugPost = new int[2];
		public int[] debugCepts = new int[2];
		public float[][] debugForm = { new float[11], new float[11] };
		public float debugDeadball;

		// Debug options panel
		public GameObject debugOptions;
		public bool debugOptionsVisible;
		public bool generatedSettings;
		public bool showDebugMarkings;
		public int numElements;
		public Transform debugScrollArea;
		public Transform debugVarsArea;
		public GameObject debugSliderRow;
		public GameObject debugBoolRow;
		public GameObject debugDividerRow;
		public GameObject debugPrintRow;
		public GameObject debugPrintMultiline;
		public GameObject debugDropdownRow;
		public GameObject debugButtonRow;
		public Dictionary<int, Slider> sliders = new Dictionary<int, Slider>();
		public Dictionary<int, Toggle> toggles = new Dictionary<int, Toggle>();
		public Dictionary<int, Dropdown> dropdowns = new Dictionary<int, Dropdown>();
		public Dictionary<int, Text> vars = new Dictionary<int, Text>();

		// Debug settings
		public bool debugUseAheadTime;
		public float debugGameSpeed = 1f;
		public float debugTimeScale = 1f;
		public bool debugKnobbleBots;
		public bool debugSpotHome;
		public int debugSpotType;
		public bool debugSpeedThrough;
		public bool debugForcePenalty;
		public bool debugSpotSide;
		public int[] debugForceFouls = new int[2];
		public int debugForceInjuries;
		public bool debugDeadballSpeedup;
		public bool debugManyMatches;
		public bool debugDribbleVelocity;
		public bool debugTriggerShootout;
		public bool debugNoOffsides;
		public bool debugNoBotTackle;
		public bool debugNoBotSlide;
		public bool debugNoBotPass;
		public bool debugNoPassError;
		public bool debugNoSpaceballError;
		public bool debugNoCrossError;
		public bool debugNoLongballError;
		public bool debugNoCornerError;
		public bool debugNoShotError;
		public bool debugNoShotCurl;
		public bool debugShowPlayerNames;

		// Debug replay and input
		public bool debugReplayMatch;
		public bool oldDebugReplayMatch;
		public bool debugReplayInput;
		public bool olddebugReplayInput;
		public bool debugReplayPause;
		public float debugReplayTime;
		public float debugReplayBaseTime;
		public float debugReplayDelta;
		public Slider debugReplayTimeSlider;
		public Toggle debugReplayToggle;
		public Toggle debugInputToggle;
		public Toggle debugTeamToggle;
		public bool debugReplayMouseHeld;
		public float debugReplayMouseXpos;
		public bool debugJoystickHeld;
		public Vector3 debugJoystick;
		public Vector3 debugJoystickBase;

		void Awake()
		{
			instance = this;
		}

		public bool IsFreeBall()
		{
			// nobody has the ball: it is loose (FREE_BALL) or held by no player in open play
			return match != null && (match.engineState == engineStates.FREE_BALL || (match.ball.player == null && match.engineState == engineStates.PLAYER_IN_CONTROL && CurrentTimeThisState() > 0 && match.action == (int)cSoccerEngine.actions.NONE));
		}

		public void soundPause()
		{
			foreach (AudioSource source in sounds)
				if (source != null)
					source.Pause();
		}

		public void soundUnPause()
		{
			foreach (AudioSource source in sounds)
				if (source != null)
					source.UnPause();
		}

		public string debugHomeAwayStr(string label, int[] values)
		{
			return label + " " + values[0] + " - " + values[1];
		}

		// The events shown so far: the red cards of each side, and the goals and bookings of each player
		// (keyed by side, event and slot).
		int[] shownReds = new int[2];
		Dictionary<string, int> shownEvents = new Dictionary<string, int>();

		/// <summary>
		/// Each frame the match clock moves on by the frame's time at the chosen speed (none while
		/// paused or in the tactics screen); the engine plays each state as the clock reaches it,
		/// the pitch shows where everyone is in the current state, and the scores, events and
		/// statistics follow. At full time the result goes back to the game.
		/// </summary>
		void Update()
		{
			if (sm == null || HasFinishedMatch)
				return;
			match = sm.match;
			matchStarted = true;

			TimeScale = (matchSpeeds != null && matchSpeeds.Length > 0 ? matchSpeeds[Mathf.Clamp(speedLevel, 0, matchSpeeds.Length - 1)] : 1f) * debugGameSpeed;
			float dt = Time.deltaTime;
			float timeScale = debugReplay(TimeScale, dt);
			if (matchPaused || tacticsOpen)
				timeScale = 0;
			time += dt * timeScale;

			// A speed-through plays the rest of the match at once.
			if (debugSpeedThrough && !tacticsOpen)
			{
				while (!match.finished && match.isTacticsChangeSuggested() == string.Empty)
					match.runState();
				time = match.time + match.timeTaken;
			}
			while (!match.finished && time >= match.time + match.timeTaken && match.isTacticsChangeSuggested() == string.Empty)
				match.runState();
			// Highlights: the play that is not shown (away from the goals in open play) is played
			// at once; key highlights (1) show it near the goals, extended ones (2) from further out.
			if (highlightMode == 1 || highlightMode == 2)
			{
				while (!match.finished && match.isTacticsChangeSuggested() == string.Empty && !IsHighlight(highlightMode == 1 ? 30f : 15f))
				{
					match.runState();
					time = match.time;
				}
			}
			if (time > match.time + match.timeTaken)
				time = match.time + match.timeTaken;

			float liveTime = time - match.time;
			ballPos = match.ball.getPosition(liveTime);
			match.ball.currentPos = ballPos;
			foreach (cTeam team in match.teams.Values)
				foreach (cPlayer p in team.players.Values)
					p.currentPitchPos = p.getPosition(liveTime);

			ShowScoreAndEvents();
			CheckForcedTactics();
			debugPrint();

			if (match.finished)
			{
				HasFinishedMatch = true;
				matchRunning = false;
				// The billboards' advert session ends with the match.
				MatchBillboardController.instance.MatchEnded();
				LoadBackToMainMenu();
			}
		}

		// A state worth showing: a dead ball, a goal, a card or an injury, or open play with the
		// ball within minX of a goal line's distance from halfway.
		bool IsHighlight(float minX)
		{
			int state = match.engineState;
			bool openPlay = state == engineStates.PLAYER_IN_CONTROL || state == engineStates.FREE_BALL || state == engineStates.INTERCEPT || state == engineStates.SLIDING_TACKLE || state == engineStates.KEEPER_MAKING_SAVE;
			return !openPlay || Mathf.Abs(match.ball.getPosition(0).vx) >= minX;
		}

		void ShowScoreAndEvents()
		{
			cMatchStats stats = sm.matchStats;
			homeScoreText.text = stats.teams["home"].score.ToString();
			awayScoreText.text = stats.teams["away"].score.ToString();
			homeScoreOverviewText.text = homeScoreText.text;
			awayScoreOverviewText.text = awayScoreText.text;
			// The running clock (hidden for the half-time and extra-time breaks), minutes and seconds.
			TimeSpan clock = TimeSpan.FromSeconds(sm.match.simTimeToMatchTime(time));
			topPanel.transform.Find("ScorePanel/Time").GetComponent<Text>().text = ((int)clock.TotalMinutes).ToString("00") + ":" + clock.Seconds.ToString("00");
			string[] sides = { "home", "away" };
			for (int i = 0; i < 2; i++)
			{
				cTeamStats ts = stats.teams[sides[i]];
				// The goals and bookings are listed by player: a player's new ones follow those shown.
				int shown;
				foreach (int id in ts.scorerIDs)
				{
					shownEvents.TryGetValue(sides[i] + "goal" + id, out shown);
					for (int k = shown; k < ts.scorerInfo[id].Count; k++)
						CreateMatchEventUI(sides[i], id, engineStates.GOAL, ts.scorerInfo[id][k].goalType);
					shownEvents[sides[i] + "goal" + id] = ts.scorerInfo[id].Count;
				}
				foreach (int id in ts.ycIDs)
				{
					shownEvents.TryGetValue(sides[i] + "yellow" + id, out shown);
					for (int k = shown; k < ts.ycInfo[id].Count; k++)
					{
						if (k == 0)
							CreateMatchEventUI(sides[i], id, engineStates.YELLOW_CARD);
						else
							UpdateMatchEvents(sides[i], id, "yellow");
					}
					shownEvents[sides[i] + "yellow" + id] = ts.ycInfo[id].Count;
				}
				for (int k = shownReds[i]; k < ts.rcIDs.Count; k++)
				{
					CreateMatchEventUI(sides[i], ts.rcIDs[k], engineStates.RED_CARD);
					shownReds[i] = k + 1;
				}
			}
			updateMatchStats();
			// The players' ratings and fitness, while the Players view shows them.
			if (playerStatsScreen.activeInHierarchy)
				UpdatePlayerStats();
		}
	}
}
