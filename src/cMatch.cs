using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// The match state machine: the ball, both teams, referee and physio, the current, previous and
	/// next engine state (engineStates codes) with their info, who is on the ball, statistics,
	/// tactics and the debug counters. (cMatch.cs holds the small classes beside it.)
	/// </summary>
	public class cMatch
	{
		public static cMatch instance;

		public const int SHOT_INFO_OFF_TARGET = 1;	// engineStateInfo["shotInfo"] of a shot off target

		public SeController seController;
		public SeFixtureInfo.SeFixtureInfoData fixtureInfo;
		public cBall ball;
		public Dictionary<string, cTeam> teams;
		public cGoal[] goals;							// [0] the goal at negative x, [1] at positive x
		public cReferee referee;
		public cPhysio physio;
		public cMatchStats matchStats;
		public cCommentary commentary;

		public float time;
		public float timeTaken;
		public float prevStateTime;

		public int engineState;
		public Dictionary<string, object> engineStateInfo;
		public int prevEngineState;
		public Dictionary<string, object> prevEngineStateInfo;
		public int nextEngineState;
		public Dictionary<string, object> nextEngineStateInfo;

		public string teamInPlay;
		public int playerOnBall;
		public string prevTeamInPlay;
		public int prevPlayerOnBall;
		public string nextTeamInPlay;
		public int nextPlayerOnBall;
		public int action;
		public int prevAction;
		public v3d prevBallPos;

		public int afterGoalmouthDeadball;				// end of the goal-mouth restart (+1/-1), 0 for none
		public bool afterDirectFreekick;
		public int freeKickSidekick;

		public string tacticsChangeSuggested;			// the side asked to change tactics
		public bool forceSub;
		public bool rollback;

		public string debugAction;
		public bool debugSpot;
		public string debugSpotHomeAway;
		public List<string> debugPrint = new List<string>();
		// Debug counters, [0] home and [1] away.
		public int[] debugPens = new int[2];
		public int[] debugPensOT = new int[2];
		public int[] debugOwnGoals = new int[2];
		public int[] debugThrows = new int[2];
		public int[] debugCatches = new int[2];
		public int[] debugSaves = new int[2];
		public int[] debugPost = new int[2];
		public int[] debugCepts = new int[2];

		/// <summary>
		/// Codes used beside the engineStates codes: states named by an older scheme, and the
		/// outcomes of a tackle (cReferee.checkForFoul). The states of that scheme that this
		/// engine has take its engineStates codes (open play, the set pieces and the goal
		/// celebration); the others (7xx) have no counterpart and never occur.
		/// </summary>
		public static class enums
		{
			public static class engineState
			{
				public const int PLAY = engineStates.PLAYER_IN_CONTROL;
				public const int TAKE_FREEKICK = engineStates.FREE_KICK;
				public const int TAKE_DROP = 703;
				public const int TAKE_CORNER = engineStates.CORNER;
				public const int TAKE_GOALKICK = engineStates.GOAL_KICK;
				public const int TAKE_PC = engineStates.PENALTY;
				public const int CLEAR_PENALTY = 707;
				public const int FREEKICK_ADVANCE = 708;
				public const int GOAL_CELEB = engineStates.GOAL_CELEBRATION;
				public const int PC_CELEB = 710;
				public const int CORNER_CELEB = 711;
				public const int FREEKICK_CELEB = 712;
				public const int DIVE_CELEB = 713;
				public const int HEADER_CELEB = 714;
				public const int PENALTY_CELEB = 715;
				public const int OWNGOAL_CELEB = 716;
			}

			public static class tackleOutcome
			{
				public const int FOUL = 1;
				public const int YC = 2;
				public const int YC_RC = 3;
				public const int RC = 4;
			}
		}

		public cSoccerEngine soccerEngine;
		public int period;								// 0 first half, 1 second half, 2 and 3 the halves of extra time
		public float periodStart;						// sim time the current period kicked off
		public bool finished;							// full time has been reached
		public string kickOffTeam;						// the side that kicked off the match
		public const float HALF_LENGTH = 45 * 60;		// seconds of play a half
		public const float ET_HALF_LENGTH = 15 * 60;	// seconds of play a half of extra time
		const int SHOOTOUT_GOAL = 1;					// the shoot-out's kicks are taken at the goal at +x
		public List<cPlayerAnimation> playerAnimations = new List<cPlayerAnimation>();
		// Per side: the tactics in force, and changes made since (not yet carried out).
		Dictionary<string, List<cTactics>> tactics = new Dictionary<string, List<cTactics>>();

		public void init(cMatchSetup matchSetup, cSoccerEngine soccerEngine)
		{
			instance = this;
			this.soccerEngine = soccerEngine;
			seed = soccerEngine.rand.getSeed();
			seController = soccerEngine.seController;
			fixtureInfo = seController.seFixInfo.fixtureInfo;
			matchStats = soccerEngine.matchStats;
			time = 0;
			ball = new cBall(soccerEngine);

			goals = new cGoal[] { makeGoal(-1), makeGoal(1) };

			// The home side starts attacking +x.
			teams = new Dictionary<string, cTeam>();
			teams["home"] = new cTeam(soccerEngine, "home", fixtureInfo.home, 0, 1, matchSetup.playerSetup.starting);
			teams["away"] = new cTeam(soccerEngine, "away", fixtureInfo.away, 1, -1, matchSetup.playerSetup.starting);
			foreach (cTeam team in teams.Values)
			{
				int[] lineUp = new int[team.totalPlayers];
				for (int i = 0; i < lineUp.Length; i++)
					lineUp[i] = i;
				cInstructions inst = new cInstructions();
				inst.copy(team.inst);
				tactics[team.homeAway] = new List<cTactics> { new cTactics(0, inst, lineUp, false) };
				cTeamStats ts = matchStats.teams[team.homeAway];
				ts.playerStats = new cPlayerStats[team.teamInfo.players.Length];
				foreach (cPlayer p in team.players.Values)
					ts.playerStats[p.playerNum] = new cPlayerStats { fitness = p.playerSetup.fitness, perf = -1 };
			}

			referee = new cReferee(soccerEngine);
			soccerEngine.referee = referee;
			physio = new cPhysio(soccerEngine);
			commentary = new cCommentary(this);

			referee.initState();
			physio.initState();
			foreach (cTeam team in teams.Values)
				foreach (cPlayer p in team.players.Values)
					p.initState();

			// The away side kicks off first (and the home side after half time).
			kickOffTeam = "away";
			setKickOff(kickOffTeam);
			engineState = engineStates.KICK_OFF_PREPARE;
			engineStateInfo = new Dictionary<string, object>();
			prevEngineState = engineState;
			nextEngineState = engineState;
			timeTaken = 0;
			prevBallPos = ball.getPosition(0);
		}

		cGoal makeGoal(int sign)
		{
			// Boxes round the frame at x = 52 * sign: the mouth (goalAABB), the whole frame with a
			// margin, the back net and the two side nets.
			float gx = cSoccerEngine.pitchHalfLength * sign;
			float depth = cSoccerEngine.goalDepth;
			float hw = cSoccerEngine.goalY / 2;
			float inner = Math.Min(gx, gx + depth * sign), outer = Math.Max(gx, gx + depth * sign);
			cGoal g = new cGoal();
			g.sign = sign;
			g.goalAABB = new v2d[] { new v2d(inner, -hw), new v2d(outer, hw) };
			g.goalAABBwhole = new v2d[] { new v2d(inner - 0.5f, -hw - 0.5f), new v2d(outer + 0.5f, hw + 0.5f) };
			float backX = gx + depth * sign;
			g.goalAABBback = new v2d[] { new v2d(Math.Min(backX, backX + 0.2f * sign), -hw), new v2d(Math.Max(backX, backX + 0.2f * sign), hw) };
			g.goalAABBside0 = new v2d[] { new v2d(inner, hw), new v2d(outer, hw + 0.2f) };
			g.goalAABBside1 = new v2d[] { new v2d(inner, -hw - 0.2f), new v2d(outer, -hw) };
			return g;
		}

		void setKickOff(string side)
		{
			cTeam team = teams[side];
			teamInPlay = side;
			playerOnBall = kickOffTaker(team).playerNum;
			nextTeamInPlay = side;
			nextPlayerOnBall = playerOnBall;
		}

		// The last place of the line-up still on the pitch (a player sent off leaves his place empty).
		cPlayer kickOffTaker(cTeam team)
		{
			int pos = team.numStarting;
			while (pos > 1 && !team.teamPos.ContainsKey(pos))
				pos--;
			return team.teamPos[pos];
		}

		public void setController(SeController seController)
		{
			this.seController = seController;
		}

		public void print(string text)
		{
			debugPrint.Add(text);
		}

		public double simTimeToMatchTime(float simTime)
		{
			// Seconds on the match clock: the periods played before (45 minutes each, 15 in extra
			// time), then the time into this one with its stoppage time.
			return Math.Min(period, 2) * HALF_LENGTH + Math.Max(0, period - 2) * ET_HALF_LENGTH + Math.Max(0, simTime - periodStart);
		}

		public bool isSubState(int state)
		{
			// the tactics and substitution states (500s)
			return state >= engineStates.TACTICS_START && state <= engineStates.INST_END;
		}

		public void AddPlayerAnimation(cPlayerAnimation animation)
		{
			playerAnimations.Add(animation);
		}

		public void AddPlayerAnimation(cPlayer player, PlayerAnimation animation, float time)
		{
			playerAnimations.Add(new cPlayerAnimation(player, animation, time));
		}

		public void adjustRunSpeeds(float timeTaken)
		{
			foreach (cTeam team in teams.Values)
				team.adjustRunSpeeds(timeTaken);
		}

		public v3d clampToPitch(v3d pos, float delta = 0f)
		{
			// in place (callers keep using pos), and returned
			float hx = cSoccerEngine.pitchHalfLength - delta, hy = cSoccerEngine.pitchHalfWidth - delta;
			pos.vx = Math.Max(-hx, Math.Min(hx, pos.vx));
			pos.vy = Math.Max(-hy, Math.Min(hy, pos.vy));
			return pos;
		}

		public v3d clampInsideWalls(v3d pos)
		{
			// The walls stand dimensions.wall beyond the lines.
			return clampToPitch(v3d.clone(pos), -soccerEngine.matchSetup.dimensions.wall);
		}

		/// <summary>
		/// Names the pitch quarter of pos, such as "topRight" or "bottomLeft".
		/// </summary>
		public string getCorner(v3d pos)
		{
			return (pos.vy < 0 ? "top" : "bottom") + (pos.vx < 0 ? "Left" : "Right");
		}

		public cTactics getTeamTactics(string homeAway, bool latest = false)
		{
			// The tactics in force, or with latest the newest change still to be carried out; a
			// copy, which the tactics screen edits and hands back to setTeamTactics.
			List<cTactics> list = tactics[homeAway];
			cTactics t = list[0];
			if (latest)
				t = list[list.Count - 1];
			else
				for (int i = list.Count - 1; i >= 0; i--)
					if (!list[i].pending)
					{
						t = list[i];
						break;
					}
			cInstructions inst = new cInstructions();
			inst.copy(t.inst);
			return new cTactics(t.time, inst, (int[])t.lineUp.Clone(), t.pending);
		}

		public void setTeamTactics(cTactics tactics, string homeAway)
		{
			// A copy is queued; it is carried out at the next stoppage (applyPendingTactics).
			cInstructions inst = new cInstructions();
			inst.copy(tactics.inst);
			this.tactics[homeAway].Add(new cTactics(time, inst, (int[])tactics.lineUp.Clone(), true));
			cInstructions copy = new cInstructions();
			copy.copy(inst);
			debugHistory.Add(new cDebugEvent { time = time, side = homeAway, inst = copy, lineUp = (int[])tactics.lineUp.Clone() });
		}

		public void clearPendingTactics(string homeAway)
		{
			// The tactics screen is left with no change of this opening (Continue or Cancel). Its
			// edits are made on a copy and queued only when confirmed, so nothing of this opening is
			// queued: the changes confirmed at earlier openings stay, to be carried out at the next
			// stoppage. The call is kept in the debug history.
			debugHistory.Add(new cDebugEvent { time = time, side = homeAway });
		}

		/// <summary>
		/// The side asked to change tactics, or an empty string.
		/// </summary>
		public string isTacticsChangeSuggested()
		{
			return tacticsChangeSuggested ?? string.Empty;
		}

		public void clearSuggestedTacticsChange()
		{
			tacticsChangeSuggested = string.Empty;
		}

		// suggests a change to the user's side (SeController.CheckForcedTactics opens tactics)
		void suggestTactics(string side, string reason)
		{
			if (seController != null && side == seController.homeAway && !teams[side].teamInfo.isAI)
				tacticsChangeSuggested = reason;
		}

		// The debug tools' engine states (SeController.debugReplay; debugMatch's Load, Save, Del
		// and Back). The engine plays the same match again from the same seed, so a state is the
		// seed, the match time and the tactics changes handed in up to then (debugHistory); it is
		// restored by playing the match from kick-off in a new engine, which takes over the scene.
		int seed;										// the engine's random seed at kick-off
		List<cDebugEvent> debugHistory = new List<cDebugEvent>();
		const string DEBUG_STATE_FILE = "debugMatchState.txt";

		public void loadStateFromDebugHistory(float time)
		{
			loadState(seed, time, debugHistory);
		}

		public void chopDebugHistory(float time)
		{
			// the changes after time belong to the play that was rolled back
			debugHistory.RemoveAll(e => e.time > time);
			seController.sm.match.debugHistory.RemoveAll(e => e.time > time);
		}

		public void debugBack(float seconds)
		{
			float to = Math.Max(0, seController.time - seconds);
			loadStateFromDebugHistory(to);
			chopDebugHistory(to);
		}

		public void saveStatetoDisc()
		{
			ES2.Save(seed, DEBUG_STATE_FILE + "?tag=seed");
			ES2.Save(seController.time, DEBUG_STATE_FILE + "?tag=time");
			ES2.Save(debugHistory, DEBUG_STATE_FILE + "?tag=history");
		}

		public void loadStateFromDisc()
		{
			if (!ES2.Exists(DEBUG_STATE_FILE))
				return;
			loadState(ES2.Load<int>(DEBUG_STATE_FILE + "?tag=seed"), ES2.Load<float>(DEBUG_STATE_FILE + "?tag=time"), ES2.Load<List<cDebugEvent>>(DEBUG_STATE_FILE + "?tag=history"));
		}

		public void deleteLoadFile()
		{
			if (ES2.Exists(DEBUG_STATE_FILE))
				ES2.Delete(DEBUG_STATE_FILE);
		}

		// Plays the match from kick-off in a new engine to the state that holds time, handing in
		// the tactics changes of history as they were made; the match scene goes on from there.
		void loadState(int seed, float time, List<cDebugEvent> history)
		{
			cSoccerEngine engine = new cSoccerEngine(seed, seController);
			cMatch match = engine.match;
			match.setController(seController);
			// the pitch's models by place, as for a new engine of the scene (SeController.debugMatchEnd)
			foreach (cTeam team in match.teams.Values)
				foreach (cPlayer player in team.playerCache.Values)
					player.currentVisual = (team.homeAway == "home" ? seController.team1Players : seController.team2Players)[player.teamPos - 1];
			match.referee.currentVisual = seController.refereeVisual;
			match.physio.currentVisual = seController.physioVisual;
			int next = 0;
			while (!match.finished)
			{
				for (; next < history.Count && history[next].time <= match.time; next++)
				{
					cDebugEvent e = history[next];
					if (e.inst == null)
						match.clearPendingTactics(e.side);
					else
						match.setTeamTactics(new cTactics(e.time, e.inst, e.lineUp, true), e.side);
				}
				if (match.time + match.timeTaken > time)
					break;
				match.runState();
				match.clearSuggestedTacticsChange();
			}
			seController.sm = engine;
			seController.match = match;
			seController.time = Math.Min(time, match.time + match.timeTaken);
		}

		//***************************************************
		// THE STATE MACHINE
		//***************************************************

		/// <summary>
		/// Plays the current state: works out what happens and how long it takes (timeTaken),
		/// then moves everything on to the start of the next state.
		/// </summary>
		public void runState()
		{
			// The state whose play was shown until now ends: everything moves on to the next.
			if (pendingResult != null)
			{
				cPlayResult done = pendingResult;
				pendingResult = null;
				advance(done);
			}
			if (finished)
				return;
			cPlayResult res = playState();
			if (res == null)
				res = holdState(1f);
			if (res.t <= 0)
				res.t = 0.1f;

			// Off-ball players take up their positions while play goes on.
			if (isOpenPlay(res.engineState) && isOpenPlay(engineState))
			{
				nextTeamInPlay = res.teamInPlay;
				teams["home"].formationsToBallPos(res.t, ball.getPosition(res.t));
				teams["home"].updateBrains(res.t);
				teams["away"].updateBrains(res.t);
			}
			countPossession(res.t);
			timeTaken = res.t;
			pendingResult = res;
		}

		// the outcome of the state being played, carried out when its time is up
		cPlayResult pendingResult;

		bool isOpenPlay(int state)
		{
			return state < 100 && state != engineStates.GOAL && state != engineStates.KICK_OFF && state != engineStates.THROW_IN
				&& state != engineStates.GOAL_KICK && state != engineStates.CORNER && state != engineStates.FREE_KICK && state != engineStates.PENALTY
				&& (state < engineStates.MATCH_END || state > engineStates.PENALTIES_END);
		}

		// the ends of the periods, the breaks between them and the shoot-out, where the clock does not run out
		bool isBreak(int state)
		{
			return state >= engineStates.MATCH_END && state <= engineStates.PENALTIES_END || state >= engineStates.HALF_TIME && state <= engineStates.PRE_PENALTIES
				|| state >= engineStates.SHOOTOUT_PREPARE && state <= engineStates.SHOOTOUT_CELEBRATE;
		}

		// The end of the period played: half time, or full time unless a tie still level (over
		// both legs) goes on to extra time, to its half time, or to the shoot-out.
		int periodEnd()
		{
			if (period == 0)
				return engineStates.FIRST_HALF_END;
			if (period == 2)
				return engineStates.ET_FIRST_HALF_END;
			if (matchStats.teams["home"].score + fixtureInfo.leg1AwayScore != matchStats.teams["away"].score + fixtureInfo.leg1HomeScore)
				return engineStates.MATCH_END;
			if (period == 1 && (fixtureInfo.extraTime || fixtureInfo.penalties))
				return engineStates.SECOND_HALF_END;
			return fixtureInfo.penalties ? engineStates.ET_SECOND_HALF_END : engineStates.MATCH_END;
		}

		// a state where nothing moves on its own for t seconds, then the next state as queued
		cPlayResult holdState(float t)
		{
			return new cPlayResult { t = t, engineState = nextEngineState, engineStateInfo = nextEngineStateInfo ?? new Dictionary<string, object>(), teamInPlay = nextTeamInPlay ?? teamInPlay, playerOnBall = nextPlayerOnBall, action = (int)cSoccerEngine.actions.NONE };
		}

		cPlayResult next(float t, int state, Dictionary<string, object> info, string side, int player)
		{
			return new cPlayResult { t = t, engineState = state, engineStateInfo = info ?? new Dictionary<string, object>(), teamInPlay = side, playerOnBall = player, action = (int)cSoccerEngine.actions.NONE };
		}

		cPlayer onBall()
		{
			return teams[teamInPlay].players[playerOnBall];
		}

		cPlayResult playState()
		{
			Dictionary<string, object> info = engineStateInfo ?? new Dictionary<string, object>();
			if (pendingRebound != null)
			{
				cPlayResult rebound = pendingRebound;
				pendingRebound = null;
				return rebound;
			}
			switch (engineState)
			{
				case engineStates.KICK_OFF_PREPARE:
					return prepareKickOff();
				case engineStates.KICK_OFF:
					return onBall().freeKick("freeKickIndirect");
				case engineStates.FREE_KICK_PLAYER_SELECT:
					return prepareFreeKick(info);
				case engineStates.FREE_KICK:
				{
					cPlayer taker = onBall();
					string type = (string)info["kickType"];
					afterDirectFreekick = type == "freeKickDirect";
					return taker.freeKick(type);
				}
				case engineStates.PENALTY_PREPARE:
					return preparePenalty(info);
				case engineStates.PENALTY:
					return onBall().shoot(new Dictionary<string, object> { { "specialType", (int)cSoccerEngine.specialShotTypes.PEN } });
				case engineStates.THROW_IN_PREPARE:
					return prepareThrowIn(info);
				case engineStates.THROW_IN:
				{
					cPlayer thrower = onBall();
					cPlayerPos to = thrower.getBestThrowScore();
					ball.player = null;
					if (to == null)
						return thrower.freeKick("freeKickIndirect");
					return thrower.pass(new Dictionary<string, object> { { "action", (int)cSoccerEngine.actions.PASS }, { "kickReceiver", to.player }, { "kickType", soccerEngine.matchSetup.kick.place }, { "success", true } });
				}
				case engineStates.GOAL_KICK_PREPARE:
					return prepareGoalKick(info);
				case engineStates.GOAL_KICK:
					afterGoalmouthDeadball = teams[teamInPlay].goalDirection * -1;
					return onBall().freeKick("freeKickIndirect");
				case engineStates.CORNER_PREPARE:
					return prepareCorner(info);
				case engineStates.CORNER:
					return onBall().freeKick("freeKickWide");
				case engineStates.GOAL:
					return goalScored(info);
				case engineStates.GOAL_CELEBRATION:
					return holdState(1f);
				case engineStates.CARD_DECISION:
					return cardDecision(info);
				case engineStates.INJURY_ASSESS:
					return injury(info);
				case engineStates.FIRST_HALF_END:
					return halfTime();
				case engineStates.HALF_TIME:
					return secondHalf();
				case engineStates.SECOND_HALF_END:
					return fullTimeLevel();
				case engineStates.PRE_ET:
					return extraTimeHalf(kickOffTeam);
				case engineStates.ET_FIRST_HALF_END:
					foreach (cTeam team in teams.Values)
						team.changeEnds();
					suggestTactics(seController == null ? "home" : seController.homeAway, "extraHalfTime");
					return next(1f, engineStates.ET_HALF_TIME, null, teamInPlay, playerOnBall);
				case engineStates.ET_HALF_TIME:
					return extraTimeHalf(soccerEngine.otherTeam(kickOffTeam));
				case engineStates.ET_SECOND_HALF_END:
					return next(1f, engineStates.PRE_PENALTIES, null, teamInPlay, playerOnBall);
				case engineStates.PRE_PENALTIES:
					return prepareShootout();
				case engineStates.SHOOTOUT_PREPARE:
					return prepareShootoutKick();
				case engineStates.SHOOTOUT_PENALTY:
					return shootoutKick();
				case engineStates.SHOOTOUT_IN_PLAY:
					return shootoutKickTaken(info);
				case engineStates.MATCH_END:
				case engineStates.PENALTIES_END:
					finished = true;
					return holdState(1f);
				case engineStates.SUB_START:
					return holdState(1f);
				case cResultType.posTracking:
					// the keeper has walked out with the ball he caught (keeperCatchBall): he puts it back in
					// play, or holds it a second longer while there is no one to kick it to
					return onBall().selectKeeperAction() ?? next(1f, cResultType.posTracking, null, teamInPlay, playerOnBall);
			}
			// Open play: the player on the ball decides (fouls and offsides called on the way).
			return onBall().orchestrate();
		}

		// Moves everything on to the start of the state in res.
		void advance(cPlayResult res)
		{
			float t = res.t;
			prevBallPos = ball.getPosition(0);
			ball.prepareNextState(t);
			foreach (cTeam team in teams.Values)
			{
				team.updatePace(t);
				foreach (KeyValuePair<int, cPlayer> kv in team.teamPos)
					kv.Value.prepareNextState(t, kv.Key);
				foreach (cPlayer p in team.players.Values)
					if (!team.teamPos.ContainsValue(p))
						p.prepareNextState(t, p.teamPos);
			}
			referee.prepareNextState(t);
			physio.prepareNextState(t);

			prevStateTime = time;
			time += t;
			prevEngineState = engineState;
			prevEngineStateInfo = engineStateInfo;
			prevTeamInPlay = teamInPlay;
			prevPlayerOnBall = playerOnBall;
			prevAction = action;

			engineState = res.engineState;
			engineStateInfo = res.engineStateInfo ?? new Dictionary<string, object>();
			if (res.teamInPlay != null)
				teamInPlay = res.teamInPlay;
			playerOnBall = res.playerOnBall;
			action = res.action;
			nextTeamInPlay = teamInPlay;
			nextPlayerOnBall = playerOnBall;

			countShot(engineStateInfo);
			classifyDeadBall();

			// The teams' fitness, and the ratings of those on the pitch: their form, a whole number.
			foreach (cTeam team in teams.Values)
				foreach (cPlayer p in team.teamPos.Values)
				{
					p.calcFreshness();
					matchStats.teams[team.homeAway].playerStats[p.playerNum].perf = (float)Math.Round(p.getForm(time));
				}

			// Tactics changes are carried out at a stoppage; the halves end at one, too.
			if (!isOpenPlay(engineState))
				applyPendingTactics();
			if (!isBreak(engineState)
				&& engineState != engineStates.GOAL && engineState != engineStates.GOAL_CELEBRATION && engineState != engineStates.KICK_OFF_PREPARE
				&& time - periodStart >= (period < 2 ? HALF_LENGTH : ET_HALF_LENGTH) + referee.getStoppageTime(time, period))
			{
				nextEngineState = engineState;
				nextEngineStateInfo = engineStateInfo;
				engineState = periodEnd();
				engineStateInfo = new Dictionary<string, object>();
			}
			referee.runState();
			physio.runState();
		}

		void countPossession(float t)
		{
			if (teamInPlay != null)
				matchStats.teams[teamInPlay].poss += t;
		}

		void countShot(Dictionary<string, object> info)
		{
			if (info.ContainsKey("countAsShot") && (bool)info["countAsShot"])
			{
				cTeamStats ts = matchStats.teams[prevTeamInPlay];
				ts.shot++;
				if (info.ContainsKey("shotOnTarget") && (bool)info["shotOnTarget"])
					ts.shotot++;
			}
		}

		// The side that last touched the ball before it went dead.
		string lastTouch(Dictionary<string, object> info)
		{
			if (info.ContainsKey("players"))
			{
				cPlayerID[] players = (cPlayerID[])info["players"];
				if (players.Length > 0 && players[0].team != null)
					return players[0].team;
			}
			return prevTeamInPlay;
		}

		// A ball that went dead (over a line, into the goal or off a post) decides the restart.
		void classifyDeadBall()
		{
			if (!engineStateInfo.ContainsKey("type") || !(engineStateInfo["type"] is string) || (string)engineStateInfo["type"] != "deadBall")
				return;
			Dictionary<string, object> info = engineStateInfo;
			int[] boundary = (int[])info["boundaryInfo"];
			v3d pos = (v3d)info["pPos"];
			string touched = lastTouch(info);
			if (boundary == null || (int)info["post"] > -1 && !(boundary[0] == 2))
			{
				// Off the post: the ball flies on and whoever gets to it first has it.
				p3d p = new p3d(pos, (v3d)info["pVel"]);
				cPlayer shooter = teams[touched].players.ContainsKey(prevPlayerOnBall) && prevTeamInPlay == touched ? teams[touched].players[prevPlayerOnBall] : teams[touched].teamPos[1];
				ball.kick(p, true, true);
				debugPost[touched == "home" ? 0 : 1]++;
				nextEngineState = engineStates.FREE_BALL;
				cPlayResult res = shooter.interceptFreeBallNew(p, 1f / 30f);
				engineState = engineStates.PLAYER_IN_CONTROL;
				engineStateInfo = new Dictionary<string, object>();
				// the rebound is played out as its own state
				if (res != null)
				{
					pendingRebound = res;
					engineState = engineStates.FREE_BALL;
				}
				return;
			}
			// the end of the pitch it went out at, as a goal direction
			int end = pos.vx > 0 ? 1 : -1;
			string defending = teams["home"].goalDirection == end ? "away" : "home";
			string attacking = soccerEngine.otherTeam(defending);
			if (boundary[0] == 2)
			{
				engineState = engineStates.GOAL;
				engineStateInfo = new Dictionary<string, object> { { "scoringTeam", attacking }, { "players", info.ContainsKey("players") ? info["players"] : null }, { "penalty", prevEngineState == engineStates.PENALTY } };
				teamInPlay = attacking;
			}
			else if (boundary[0] == 0)
			{
				if (touched == attacking)
				{
					engineState = engineStates.GOAL_KICK_PREPARE;
					teamInPlay = defending;
				}
				else
				{
					engineState = engineStates.CORNER_PREPARE;
					teamInPlay = attacking;
					matchStats.teams[attacking].corner++;
				}
				engineStateInfo = new Dictionary<string, object> { { "pos", pos } };
			}
			else
			{
				engineState = engineStates.THROW_IN_PREPARE;
				teamInPlay = soccerEngine.otherTeam(touched);
				engineStateInfo = new Dictionary<string, object> { { "pos", pos } };
			}
			ball.player = null;
		}

		cPlayResult pendingRebound;

		// the nearest of the side's players on the pitch to pos, keeper left out unless asked
		cPlayer nearest(string side, v3d pos, bool keeper = false)
		{
			cTeam team = teams[side];
			List<int> ignore = keeper ? null : new List<int> { team.teamPos[1].playerNum };
			return team.players[team.getClosePlayer(pos, 0, ignore)];
		}

		// the player of the side whose slot the instruction names (a line-up index), if he is on
		cPlayer taker(string side, int lineupIndex, v3d pos)
		{
			cTeam team = teams[side];
			foreach (cPlayer p in team.teamPos.Values)
				if (p.playerNum == lineupIndex + 1 && p.teamPos != 1)
					return p;
			return nearest(side, pos);
		}

		// The ball is set down at pos, the taker comes to it and the rest take up positions.
		float setPiece(cPlayer taker, v3d pos, cFormationOptions options)
		{
			ball.player = null;
			ball.move(pos);
			float t = taker.move(pos, 1, taker.jogSpeed, 0, 0, 1);
			teamInPlay = taker.team.homeAway;
			playerOnBall = taker.playerNum;
			nextTeamInPlay = teamInPlay;
			nextPlayerOnBall = playerOnBall;
			if (options == null)
				options = new cFormationOptions();
			options.maxTime = Math.Max(2f, t);
			float t2 = taker.team.scaleFormations(pos, teamInPlay, options, options, options.maxTime);
			return Math.Min(8f, Math.Max(2f, Math.Max(t, t2)));
		}

		cPlayResult prepareKickOff()
		{
			ball.player = null;
			ball.move(new v3d(0, 0, 0));
			float t = 2f;
			foreach (cTeam team in teams.Values)
			{
				team.formation = team.formationToOwnHalf(team.formationMetres);
				t = Math.Max(t, team.moveToFormation(team.formation));
			}
			cPlayer kicker = teams[teamInPlay].players[playerOnBall];
			kicker.removeRun();
			t = Math.Max(t, kicker.move(new v3d(-0.5f * kicker.team.goalDirection, 0, 0), 1, kicker.jogSpeed, 0, 0, 1));
			adjustRunSpeeds(t);
			return next(Math.Min(t, 8f), engineStates.KICK_OFF, null, teamInPlay, playerOnBall);
		}

		cPlayResult prepareFreeKick(Dictionary<string, object> info)
		{
			bool offside = info.ContainsKey("type") && (string)info["type"] == "offside";
			v3d pos = clampToPitch((v3d)(offside ? info["pos"] : info["foulPos"]), 1);
			string side = teamInPlay;
			cPlayer p = taker(side, pos.vy * teams[side].goalDirection > 0 ? teams[side].inst.deadballtakerleft : teams[side].inst.deadballtakerright, pos);
			float t = setPiece(p, pos, null);
			string type = offside ? "freeKickIndirect" : "freeKickDirect";
			return next(t, engineStates.FREE_KICK, new Dictionary<string, object> { { "kickType", type }, { "pos", pos } }, side, p.playerNum);
		}

		cPlayResult preparePenalty(Dictionary<string, object> info)
		{
			string side = teamInPlay;
			cTeam team = teams[side];
			v3d spot = soccerEngine.places.penaltySpot[team.goalDirection > 0 ? 1 : 0];
			cPlayer p = taker(side, team.inst.penaltytaker, spot);
			float t = setPiece(p, spot, null);
			cPlayer keeper = team.getOtherTeam().teamPos[1];
			keeper.removeRun();
			keeper.move(new v3d(cSoccerEngine.pitchHalfLength * team.goalDirection, 0, 0), 1, keeper.jogSpeed, 0, 0, 1);
			debugPens[team.index]++;
			cPlayerID[] players = new cPlayerID[] { new cPlayerID(p.playerNum, side), new cPlayerID(p.playerNum, side) };
			return next(t, engineStates.PENALTY, new Dictionary<string, object> { { "players", players } }, side, p.playerNum);
		}

		cPlayResult prepareThrowIn(Dictionary<string, object> info)
		{
			v3d pos = (v3d)info["pos"];
			pos = new v3d(Math.Max(-51, Math.Min(51, pos.vx)), pos.vy > 0 ? cSoccerEngine.pitchHalfWidth : -cSoccerEngine.pitchHalfWidth, 0);
			string side = teamInPlay;
			cPlayer p = nearest(side, pos);
			ball.player = null;
			ball.move(pos);
			float t = p.move(pos, 1, p.jogSpeed, 0, 0, 1);
			playerOnBall = p.playerNum;
			nextTeamInPlay = side;
			nextPlayerOnBall = playerOnBall;
			t = teams[side].scaleThrowFormations(pos, side, p.playerNum, Math.Max(2f, t), true);
			debugThrows[teams[side].index]++;
			return next(Math.Min(8f, Math.Max(2f, t)), engineStates.THROW_IN, null, side, p.playerNum);
		}

		cPlayResult prepareGoalKick(Dictionary<string, object> info)
		{
			string side = teamInPlay;
			cTeam team = teams[side];
			v3d pos = new v3d(-(cSoccerEngine.pitchHalfLength - 5.5f) * team.goalDirection, ((v3d)info["pos"]).vy > 0 ? 5.5f : -5.5f, 0);
			float t = setPiece(team.teamPos[1], pos, null);
			return next(t, engineStates.GOAL_KICK, null, side, team.teamPos[1].playerNum);
		}

		cPlayResult prepareCorner(Dictionary<string, object> info)
		{
			string side = teamInPlay;
			cTeam team = teams[side];
			v3d pos = (v3d)info["pos"];
			v3d flag = new v3d(cSoccerEngine.pitchHalfLength * team.goalDirection, pos.vy > 0 ? cSoccerEngine.pitchHalfWidth : -cSoccerEngine.pitchHalfWidth, 0);
			cPlayer p = taker(side, flag.vy * team.goalDirection > 0 ? team.inst.cornertakerleft : team.inst.cornertakerright, flag);
			ball.player = null;
			ball.move(flag);
			float t = p.move(flag, 1, p.jogSpeed, 0, 0, 1);
			playerOnBall = p.playerNum;
			nextTeamInPlay = side;
			nextPlayerOnBall = playerOnBall;
			cFormationOptions options = new cFormationOptions();
			options.maxTime = Math.Max(3f, t);
			team.getOtherTeam().markPlayers(options.maxTime, true);
			t = Math.Max(t, team.formationToCornerBallPos(flag, side, options));
			t = Math.Max(t, team.getOtherTeam().formationToCornerBallPos(flag, side, options));
			adjustRunSpeeds(t);
			afterGoalmouthDeadball = team.goalDirection;
			// the taker, as for a penalty: a corner that goes dead carries him over (createDeadBallEngineStateInfo)
			cPlayerID[] players = new cPlayerID[] { new cPlayerID(p.playerNum, side), new cPlayerID(p.playerNum, side) };
			return next(Math.Min(8f, Math.Max(3f, t)), engineStates.CORNER, new Dictionary<string, object> { { "players", players } }, side, p.playerNum);
		}

		cPlayResult goalScored(Dictionary<string, object> info)
		{
			string scoring = (string)info["scoringTeam"];
			cTeamStats ts = matchStats.teams[scoring];
			ts.score++;
			// The scorer is the last to touch the ball; one of the other side scores an own goal.
			int goalType = (int)cSoccerEngine.goalTypes.OPEN_PLAY;
			int scorer = 0, assister = 0;
			cPlayerID[] players = info["players"] as cPlayerID[];
			if (players != null && players.Length > 0 && players[0].team != null)
			{
				if (players[0].team == scoring)
				{
					scorer = players[0].playerNum;
					if (players.Length > 1 && players[1].team == scoring && players[1].playerNum != scorer)
						assister = players[1].playerNum;
				}
				else
				{
					// credited in the scoring side's list, with the opponent's slot (Game.SaveFixtureFromSE)
					goalType = (int)cSoccerEngine.goalTypes.OWN_GOAL;
					scorer = players[0].playerNum;
					debugOwnGoals[teams[scoring].index]++;
				}
			}
			if ((bool)info["penalty"])
			{
				goalType = (int)cSoccerEngine.goalTypes.PENALTY;
				debugPensOT[teams[scoring].index]++;
			}
			if (scorer == 0)
				scorer = kickOffTaker(teams[scoring]).playerNum;
			if (!ts.scorerIDs.Contains(scorer))
			{
				ts.scorerIDs.Add(scorer);
				ts.scorerInfo[scorer] = new List<cScorerInfo>();
			}
			ts.scorerInfo[scorer].Add(new cScorerInfo { time = (float)simTimeToMatchTime(time), goalType = goalType, assister = assister });
			referee.recordStoppage(time, 30, period);
			// The side that conceded kicks off.
			string conceding = soccerEngine.otherTeam(scoring);
			// The scorer's form: a goal lifts it, an own goal may lower it.
			teams[goalType == (int)cSoccerEngine.goalTypes.OWN_GOAL ? conceding : scoring].players[scorer].updateFormAddons(
				(int)(goalType == (int)cSoccerEngine.goalTypes.OWN_GOAL ? cSoccerEngine.formAddonTypes.OWN_GOAL : cSoccerEngine.formAddonTypes.GOAL));
			afterGoalmouthDeadball = 0;
			nextEngineState = engineStates.KICK_OFF_PREPARE;
			nextEngineStateInfo = new Dictionary<string, object>();
			nextTeamInPlay = conceding;
			nextPlayerOnBall = kickOffTaker(teams[conceding]).playerNum;
			return next(5f, engineStates.GOAL_CELEBRATION, new Dictionary<string, object> { { "team", scoring }, { "playerNum", scorer }, { "goalType", goalType } }, conceding, nextPlayerOnBall);
		}

		cPlayResult cardDecision(Dictionary<string, object> info)
		{
			string side = (string)info["team"];
			int playerNum = (int)info["playerNum"];
			int cardState = (int)info["cardState"];
			cTeam team = teams[side];
			cTeamStats ts = matchStats.teams[side];
			float clock = (float)simTimeToMatchTime(time);
			cSquadPlayer sp = team.squad.players[playerNum - 1];
			bool yellow = cardState == enums.tackleOutcome.YC || cardState == enums.tackleOutcome.YC_RC;
			bool red = cardState == enums.tackleOutcome.RC || cardState == enums.tackleOutcome.YC_RC;
			if (yellow)
			{
				sp.ycTimes.Add(time);
				if (!ts.ycIDs.Contains(playerNum))
				{
					ts.ycIDs.Add(playerNum);
					ts.ycInfo[playerNum] = new List<float>();
				}
				ts.ycInfo[playerNum].Add(clock);
				ts.yc++;
				// a second booking is a sending off
				if (sp.ycTimes.Count >= 2)
					red = true;
			}
			else if (cardState == enums.tackleOutcome.FOUL)
			{
				sp.warningTimes.Add(time);
			}
			if (red && sp.sentOffTime < 0)
			{
				sp.sentOffTime = time;
				ts.rcIDs.Add(playerNum);
				ts.rcInfo[playerNum] = clock;
				ts.rc++;
				team.sendOff(team.players[playerNum]);
				suggestTactics(side, "sendingOff");
			}
			referee.recordStoppage(time, 20, period);
			Dictionary<string, object> foul = new Dictionary<string, object> { { "type", "foul" }, { "foulPos", info["foulPos"] } };
			string fouled = soccerEngine.otherTeam(side);
			return next(3f, (int)info["kickState"], foul, fouled, teams[fouled].teamPos[1].playerNum);
		}

		cPlayResult injury(Dictionary<string, object> info)
		{
			string side = (string)info["team"];
			int playerNum = (int)info["playerNum"];
			cTeam team = teams[side];
			cTeamStats ts = matchStats.teams[side];
			cSquadPlayer sp = team.squad.players[playerNum - 1];
			sp.injuries.Add(new cInjuryData { t = time, inj = (int)info["injID"], injLen = (int)info["injLen"] });
			if (!ts.injIDs.Contains(playerNum))
			{
				ts.injIDs.Add(playerNum);
				ts.injInfo[playerNum] = new List<cInjInfo>();
			}
			ts.injInfo[playerNum].Add(new cInjInfo { time = (float)simTimeToMatchTime(time), injType = (int)info["injID"], injLen = (int)info["injLen"] });
			float t = physio.runToFoulPos((v3d)info["foulPos"], 0) + 5f;
			referee.recordStoppage(time, 60, period);
			// The computer's side takes him off at once; the user is asked.
			if (team.teamInfo.isAI || seController == null || side != seController.homeAway)
			{
				if (!team.squad.usedAllSubs())
					team.autoSub(team.players[playerNum], time);
			}
			else
				suggestTactics(side, "injury");
			int foulEs = (int)info["foulEs"];
			Dictionary<string, object> foulEsi = (Dictionary<string, object>)info["foulEsi"];
			string fouled = side;
			return next(t, foulEs, foulEsi, foulEsi.ContainsKey("type") && (string)foulEsi["type"] == "card" ? fouled : fouled, team.teamPos[1].playerNum);
		}

		cPlayResult halfTime()
		{
			// Ends change and the other side kicks off; the user may change tactics.
			period = 1;
			foreach (cTeam team in teams.Values)
				team.changeEnds();
			suggestTactics(seController == null ? "home" : seController.homeAway, "halfTime");
			return next(1f, engineStates.HALF_TIME, null, teamInPlay, playerOnBall);
		}

		cPlayResult secondHalf()
		{
			periodStart = time;
			setKickOff(soccerEngine.otherTeam(kickOffTeam));
			return next(1f, engineStates.KICK_OFF_PREPARE, null, teamInPlay, playerOnBall);
		}

		// Full time in a tie still level: the ends change and the user may change tactics before
		// extra time; with no extra time the shoot-out follows.
		cPlayResult fullTimeLevel()
		{
			foreach (cTeam team in teams.Values)
				team.changeEnds();
			if (!fixtureInfo.extraTime)
				return next(1f, engineStates.PRE_PENALTIES, null, teamInPlay, playerOnBall);
			suggestTactics(seController == null ? "home" : seController.homeAway, "extraTime");
			return next(1f, engineStates.PRE_ET, null, teamInPlay, playerOnBall);
		}

		// A half of extra time kicks off: the side that kicked off the match the first, the other
		// the second.
		cPlayResult extraTimeHalf(string side)
		{
			period++;
			periodStart = time;
			setKickOff(side);
			return next(1f, engineStates.KICK_OFF_PREPARE, null, teamInPlay, playerOnBall);
		}

		// The shoot-out's takers by side, in the order they kick: the penalty taker, the others
		// on the pitch by their penalties, the keeper last; then round again.
		Dictionary<string, List<cPlayer>> shootoutTakers = new Dictionary<string, List<cPlayer>>();
		int[] shootoutKicks = new int[2];				// kicks taken, [0] home and [1] away

		// The players gather on the halfway line, each side's takers in order.
		cPlayResult prepareShootout()
		{
			ball.player = null;
			ball.move(new v3d(0, 0, 0));
			float t = 2f;
			foreach (cTeam team in teams.Values)
			{
				cPlayer keeper = team.teamPos[1];
				List<cPlayer> order = team.teamPos.Values.Where(p => p != keeper)
					.OrderByDescending(p => p.playerNum == team.inst.penaltytaker + 1).ThenByDescending(p => p.attributes.penalties).ToList();
				order.Add(keeper);
				shootoutTakers[team.homeAway] = order;
				for (int i = 0; i < order.Count; i++)
				{
					order[i].removeRun();
					t = Math.Max(t, order[i].move(new v3d(team.index == 0 ? -1 : 1, (i + 1) * 1.5f * (team.index == 0 ? -1 : 1), 0), 1, order[i].jogSpeed, 0, 0, 1));
				}
			}
			adjustRunSpeeds(t);
			return next(Math.Min(t, 8f), engineStates.SHOOTOUT_PREPARE, null, "home", shootoutTakers["home"][0].playerNum);
		}

		// The next kick, home first, at the goal at +x: the taker comes to the spot, the other
		// side's keeper to his line and the taker's own keeper steps aside.
		cPlayResult prepareShootoutKick()
		{
			string side = shootoutKicks[0] <= shootoutKicks[1] ? "home" : "away";
			cTeam team = teams[side];
			List<cPlayer> order = shootoutTakers[side];
			cPlayer kicker = order[shootoutKicks[team.index] % order.Count];
			cPlayer keeper = team.getOtherTeam().teamPos[1];
			cPlayer ownKeeper = team.teamPos[1];
			v3d spot = soccerEngine.places.penaltySpot[SHOOTOUT_GOAL > 0 ? 1 : 0];
			ball.player = null;
			ball.move(spot);
			kicker.removeRun();
			float t = kicker.move(spot, 1, kicker.jogSpeed, 0, 0, 1);
			keeper.removeRun();
			t = Math.Max(t, keeper.move(new v3d(cSoccerEngine.pitchHalfLength * SHOOTOUT_GOAL, 0, 0), 1, keeper.jogSpeed, 0, 0, 1));
			if (ownKeeper != kicker)
			{
				ownKeeper.removeRun();
				ownKeeper.move(new v3d((cSoccerEngine.pitchHalfLength - 16) * SHOOTOUT_GOAL, cSoccerEngine.pitchHalfWidth / 2, 0), 1, ownKeeper.jogSpeed, 0, 0, 1);
			}
			return next(Math.Min(8f, Math.Max(2f, t)), engineStates.SHOOTOUT_PENALTY, null, side, kicker.playerNum);
		}

		// The kick: in when the ball goes dead in the goal (as classifyDeadBall counts a goal).
		cPlayResult shootoutKick()
		{
			cPlayResult res = onBall().shoot(new Dictionary<string, object> { { "specialType", (int)cSoccerEngine.specialShotTypes.PEN }, { "shootout", true }, { "goalDirection", SHOOTOUT_GOAL } });
			Dictionary<string, object> info = res.engineStateInfo ?? new Dictionary<string, object>();
			int[] boundary = info.ContainsKey("type") && info["type"] as string == "deadBall" ? (int[])info["boundaryInfo"] : null;
			bool scored = boundary != null && boundary[0] == 2;
			return next(res.t, engineStates.SHOOTOUT_IN_PLAY, new Dictionary<string, object> { { "scored", scored } }, teamInPlay, playerOnBall);
		}

		// The kick is counted; the shoot-out is over once one side cannot be caught in the five
		// kicks each, or after a round of sudden death that one side won.
		cPlayResult shootoutKickTaken(Dictionary<string, object> info)
		{
			cTeam team = teams[teamInPlay];
			shootoutKicks[team.index]++;
			if ((bool)info["scored"])
				matchStats.teams[teamInPlay].shootout++;
			int home = matchStats.teams["home"].shootout, away = matchStats.teams["away"].shootout;
			bool decided = shootoutKicks[0] >= 5 && shootoutKicks[1] >= 5 ? shootoutKicks[0] == shootoutKicks[1] && home != away
				: home > away + 5 - shootoutKicks[1] || away > home + 5 - shootoutKicks[0];
			return next(2f, decided ? engineStates.PENALTIES_END : engineStates.SHOOTOUT_PREPARE, null, teamInPlay, playerOnBall);
		}

		// A tactics change queued by setTeamTactics is carried out: the instructions and the
		// line-up, bringing on the players moved from the bench in place of those they replace.
		void applyPendingTactics()
		{
			foreach (cTeam team in teams.Values)
			{
				List<cTactics> list = tactics[team.homeAway];
				cTactics pending = list.FindLast(t => t.pending);
				if (pending == null)
					continue;
				cTactics current = list.FindLast(t => !t.pending);
				for (int i = 0; i < team.numStarting && i < pending.lineUp.Length; i++)
				{
					int onSlot = pending.lineUp[i];
					if (Array.IndexOf(current.lineUp, onSlot) < team.numStarting)
						continue;
					// onSlot comes on in place of the player who was at position i
					int offSlot = current.lineUp[i];
					if (team.squad.usedAllSubs())
						break;
					team.substitute(team.players[offSlot + 1], team.players[onSlot + 1], time);
				}
				team.inst.copy(pending.inst);
				list.RemoveAll(t => t.pending);
				list.Add(new cTactics(time, pending.inst, pending.lineUp, false));
			}
			forceSub = false;
		}
	}
}
