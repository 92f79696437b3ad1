/*
 * Models one footballer in the match simulation. initState turns the raw fixture ratings into 0..1
 * attributes and a starting freshness, and maxAccel and maxSpeed combine those with freshness into
 * movement limits. The interception routines use these limits for a kinematic reach test:
 * interceptPointGen steps a ball trajectory into the ball's shared position buffer and asks each
 * player's interceptPoint which side gets there first and who contests it. Form, work done and
 * fatigue build up over the match, and prepareNextState, saveState and loadState roll the player's
 * run between simulation states. Call initState before anything that reads attributes, because
 * until then they hold a freshly constructed SePlayerInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	public partial class cPlayer
	{
		/// <summary>
		/// teamPos starts equal to playerNum, and formSuccess 1.5 over formTries 2.5 gives a base
		/// form of exactly 6, the neutral value getForm starts from. walkRange and jogRange are the
		/// speed gaps walk-to-jog and jog-to-sprint taken from the shared movement table.
		/// </summary>
		public cPlayer(cTeam team, SeFixtureInfo.SeFixtureInfoTeamData teamInfo, int playerNum, cSoccerEngine soccerEngine)
		{
			this.soccerEngine = soccerEngine;
			this.match = soccerEngine.match;
			this.freshness = 1.0f;
		    this.workDone = 0.0f; 
			this.teamInfo = teamInfo;
			this.playerSetup = teamInfo.players[playerNum];
			this.attributes = new SeFixtureInfo.SePlayerInfo();
		    this.team = team; 
		    this.playerNum = playerNum; 
		    this.teamPos = playerNum;
		    this.deadTime = 0f; 
			// Stationary run at the origin until a real run is assigned.
			this.run = new cRun(new v3d(0, 0, 0), new v3d(0, 0, 0), 0, null);
			this.oldRun = null;
			this.runFromFormation = false;
			this.startPosition = new v3d(0, 0, 0);
		    this.playerMoved = false; 
		    this.walkSpeed = cMatchSetup.movements["walk"]; 
		    this.jogSpeed = cMatchSetup.movements["jog"]; 
		    this.sprintSpeed = cMatchSetup.movements["sprint"]; 
		    this.walkRange = this.jogSpeed - this.walkSpeed; 
		    this.jogRange = this.sprintSpeed - this.jogSpeed; 
		    this.startTime = 0f; 
		    this.formSuccess = 1.5f; 
		    this.formTries = 2.5f; 
		    this.formAddons = 0;
		    this.effort = 0;
		}

        /// <summary>
        /// Read-only view of standOff, which only loadState sets.
        /// </summary>
        public bool StandOff { get { return standOff; } }

		/// <summary>
		/// Resets the run, then records the current match time as startTime, the origin of
		/// getForm's ramp. It skews every rating into the attributes with exponent 1.5, derives
		/// freshness from fitness and reports the resulting fitness to matchStats. For a rating of
		/// 20 the skew gives 1, and for 10 it gives 0.5^1.5 ≈ 0.354.
		/// </summary>
		public void initState()
		{
			this.run = new cRun(new v3d(0, 0, 0), new v3d(0, 0, 0), 0, null);
			this.startPosition = new v3d(0, 0, 0);
			this.startVelocity = new v3d(0, 0, 0);
		    this.playerMoved = false; 
			this.startTime = this.soccerEngine.match.time;

			SeFixtureInfo.SePlayerInfo p = this.playerSetup;
		    float skew = 1.5f;
		    this.attributes.aerialAbility = this.skewAttribute(p.aerialAbility, skew); 
		    this.attributes.pace = this.skewAttribute(p.pace, skew); 
		    this.attributes.strength = this.skewAttribute(p.strength, skew); 
		    this.attributes.aggression = this.skewAttribute(p.aggression, skew); 
		    this.attributes.composure = this.skewAttribute(p.composure, skew); 
		    this.attributes.concentration = this.skewAttribute(p.concentration, skew); 
		    this.attributes.creativity = this.skewAttribute(p.creativity, skew); 
		    this.attributes.leadership = this.skewAttribute(p.leadership, skew); 
		    this.attributes.movement = this.skewAttribute(p.movement, skew); 
		    this.attributes.positioning = this.skewAttribute(p.positioning, skew); 
		    this.attributes.workRate = this.skewAttribute(p.workRate, skew); 
		    this.attributes.commandOfArea = this.skewAttribute(p.commandOfArea, skew); 
		    this.attributes.distribution = this.skewAttribute(p.distribution, skew); 
		    this.attributes.handling = this.skewAttribute(p.handling, skew); 
		    this.attributes.oneOnOnes = this.skewAttribute(p.oneOnOnes, skew); 
		    this.attributes.shotStopping = this.skewAttribute(p.shotStopping, skew); 
		    this.attributes.flair = this.skewAttribute(p.flair, skew); 
		    this.attributes.marking = this.skewAttribute(p.marking, skew); 
		    this.attributes.tackling = this.skewAttribute(p.tackling, skew); 
		    this.attributes.finishing = this.skewAttribute(p.finishing, skew); 
		    this.attributes.dribbling = this.skewAttribute(p.dribbling, skew); 
		    this.attributes.longshots = this.skewAttribute(p.longshots, skew); 
		    this.attributes.crossing = this.skewAttribute(p.crossing, skew); 
		    this.attributes.control = this.skewAttribute(p.control, skew); 
		    this.attributes.longPassing = this.skewAttribute(p.longPassing, skew); 
		    this.attributes.passing = this.skewAttribute(p.passing, skew); 
		    this.attributes.corners = this.skewAttribute(p.corners, skew); 
		    this.attributes.freekicks = this.skewAttribute(p.freekicks, skew); 
		    this.attributes.penalties = this.skewAttribute(p.penalties, skew); 
		    this.attributes.stamina = this.skewAttribute(p.stamina, skew); 
		    this.attributes.volleying = this.skewAttribute(p.volleying, skew); 
		    this.attributes.savingPenalties = this.skewAttribute(p.savingPenalties, skew); 
			// Fitness is copied raw on the 0..100 scale, not skewed, and the height (metres) as it is.
			this.attributes.fitness = p.fitness;
			this.attributes.height = p.height;
		    // Freshness must be set here, because maxSpeed, maxAccel and the dribble helpers all
		    // scale by it.
		    this.freshness = this.fitnessToFreshness(this.attributes.fitness);

			this.soccerEngine.matchStats.updateFitness(this.team.homeAway, this.playerNum, this.getFitness());
		}

		/// <summary>
		/// Pulls a 0..1 value toward 0.5 by the factor bias: attr 0.9 with bias 0.5 gives 0.5 +
		/// 0.4*0.5 = 0.7.
		/// </summary>
		public float equalise(float attr, float bias = 0.5f, float origin = 0.5f)
		{
		    float equalised = 0.5f + (attr - 0.5f) * bias;
			return equalised;
		}

		/// <summary>
		/// teamPos is a 1-based slot in the team's formation, and the slot's x in metres picks the
		/// category: slot 1 is 1, x below 20 is 2, x below 80 is 3, anything further is 4. A slot
		/// past the end of formationMetres returns 3 before the keeper test, so that case applies
		/// even to slot 1. prepareNextState stores the result in type, which updateForm compares
		/// against.
		/// </summary>
		public int getPlayerType()
		{
		    if (this.teamPos - 1 >= this.team.formationMetres.Length)
		    {
                return 3;
            }

			float x = this.team.formationMetres[(this.teamPos - 1)].x;
			int playerType = 4;
			if (this.teamPos == 1)	// keeper
			{
				playerType = 1;
			}
			else if (x < 20)
			{
				playerType = 2;
			}
			else if (x < 80)
			{
				playerType = 3;
			}
			return playerType;
		}

		/// <summary>
		/// Form begins at 6 and blends toward formSuccess/formTries*10 as time passes since
		/// startTime. The weight is elapsed*0.02/60, capped at 1, so it reaches full weight after
		/// 3000 time units. With success 3 and tries 4 the base is 7.5, and after 1500 units form
		/// is 6 + 1.5*0.5 = 6.75. formAddons is added after the blend and the total is clamped to
		/// 3..10.
		/// </summary>
		public float getForm(float time)
		{
			float currForm = 6;
			if (this.formTries > 0)
			{
				float baseForm = this.formSuccess / this.formTries * 10;
				float fraction = Math.Min((time - this.startTime) * 0.02f / 60, 1);
				currForm = 6 + (baseForm - 6) * fraction;
			}
			currForm = Math.Max(Math.Min(currForm + this.formAddons, 10), 3);

			return currForm;
		}

		/// <summary>
		/// Only events whose type matches the player's current type change the ratio. A success
		/// adds wonAdj to tries and wonScore to success, while a failure adds only to tries, which
		/// lowers the ratio. The form line is printed whether or not anything changed.
		/// </summary>
		public void updateForm(int type, bool success = true, float lostAdj = 1, float wonAdj = 1, float wonScore = 1)
		{
			if (this.type == type)
			{
				if (success)
				{
					this.formTries += wonAdj;
					this.formSuccess += wonScore;
				}
				else
				{
					this.formTries += lostAdj;
				}
			}

			cMatch.instance.print(this.team.homeAway + " " + this.playerNum + " " + this.getForm(cMatch.instance.time));

		}

		public int getPlayerNum()
		{
			return this.playerNum;
		}

        /// <summary>
        /// Type 1 always raises formAddons by one. Types 2 to 5 lower it only when the random draw
        /// exceeds the threshold for that type, and any other type leaves it alone. formAddons has
        /// no bound here, but getForm clamps the result.
        /// </summary>
        public void updateFormAddons(int type)
        {
            if (type == 1)
            {
                this.formAddons += 1;
            }
            else if (type == 2)
            {
                if (this.soccerEngine.rand.Float() > 0.8f)
                {
                    this.formAddons -= 1;
                }
            }
            else if (type == 3)
            {
                if (this.soccerEngine.rand.Float() > 0.5f)
                {
                    this.formAddons -= 1;
                }
            }
            else if (type == 4)
            {
                if (this.soccerEngine.rand.Float() > 0.9f)
                {
                    this.formAddons -= 2;
                }
            }
            else if (type == 5)
            {
                if (this.soccerEngine.rand.Float() > 0.9f)
                {
                    this.formAddons -= 2;
                }
            }
        }

		/// <summary>
		/// Walks the sample steps in idxList, each an index j into posList at time j*timeStep, and
		/// returns the idxList position i of the first ball point the player can reach on the
		/// ground plane. It returns -1000 when an independent run is still busy at the last sample.
		/// If no point is reachable it returns the negated distance to the last point checked.
		/// </summary>
		public float interceptPointList(List<int> idxList, v3d[] posList, int last, float timeStep, float tolerance, float speed = 0f)
		{
			float pa = this.maxAccel();
			v3d pp = this.getPosition(0);
			v3d pv = cRun.vel(run, 0);
			float dist = 0;

			int startIdx = 0;
			if (this.independent)
			{
				// An independent player is committed until run.stop, so the search starts from
				// where and how fast the player is at that moment, and each t is measured from
				// there.
				if (this.run.stop >= last * timeStep)
				{
					return -1000;
				}
				pp = this.getPosition(this.run.stop);
				pv = this.getVelocity(this.run.stop);
				startIdx = (int)(this.run.stop / timeStep);
			}
			// A speed of 0 means use the player's own maxSpeed.
			float p = speed;
			if (p == 0)
			{
				p = this.maxSpeed();
			}
			for (int i = startIdx; i <= last; i++)
			{
				int j = idxList[i];
				v3d bp = v3d.sub(posList[j], pp, true);
				bp.vz = 0;
				dist = v3d.length(bp);
				if (dist == 0)
				{
					return i;
				}
				// Skips the kinematic test when even constant top speed for time t cannot cover
				// the gap.
				float t = j * timeStep - (this.independent ? this.run.stop : 0);
				if (p * t >= dist)
				{
					float mind = 0, maxd = 0;
					// vo is the current speed toward the ball point, capped at top speed. t2 is
					// how long it takes to accelerate from vo to top speed, and maxd is the
					// farthest the player can get in time t. With vo 0, top speed 8, acceleration
					// 8 and t 2: t2 is 1 and maxd = 4 + 1*8 = 12.
					var vo = v3d.dot(bp, pv) / dist;
					if (vo > p)
						vo = p;
					var t2 = (p - vo) / pa;
					if (t2 >= t)
					{
						maxd = vo * t + 0.5f * pa * t * t;
					}
					else
					{
						maxd = vo * t2 + 0.5f * pa * t2 * t2 + (t - t2) * (vo + pa * t2);
					}
					// The tolerance grows with the sample index j, so later points get a wider
					// margin.
					if (maxd + tolerance * j > dist)
					{
						// mind is only computed when the player is moving away from the point.
						// Otherwise it stays 0, and any positive distance passes.
						if (vo < 0)
						{
							t2 = (p + vo) / pa;
							if (t2 >= t)
							{
								mind = vo * t - 0.5f * pa * t * t;
							}
							else
							{
								mind = vo * t2 - 0.5f * pa * t2 * t2 + (t - t2) * (vo - pa * t2);
							}
						}
						if (dist > mind)
							return i;
					}
				}
			}
			return -dist;
		}

	    /// <summary>
	    /// Compares the player's planned run position with the ball at the first first+1 listed
	    /// samples. It returns a sliding-tackle intercept at the first sample closer than
	    /// tolerance, or null if there is none.
	    /// </summary>
	    public cPlayResult sliderInterceptPointList(List<int> idxList, v3d[] posList, int first, float timeStep, float tolerance, float speed = 0f)
	    {
            for (int i = 0; i <= first; i++)
            {
                int j = idxList[i];
                float t = j * timeStep;
                v3d playerPos = this.getPosition(t);
                float d = v3d.dist(playerPos, posList[j]);
                if (d < tolerance)
                {
                    return new cPlayResult { t = t, engineState = engineStates.SLIDING_TACKLE, engineStateInfo = null, teamInPlay = this.team.homeAway, action = (int)cSoccerEngine.actions.INTERCEPT_DRIBBLE, playerOnBall = this.playerNum };
                }
            }

            return null;
	    }

		/// <summary>
		/// True when the ball point, measured on the ground plane, lies between the least and the
		/// most distance the player can cover in time t, each widened by tolerance. A point exactly
		/// at the player's position is always reachable. An independent player is judged from the
		/// end of the committed run, with that time taken off t.
		/// </summary>
		public bool interceptPoint(v3d ballPos, float t, float tolerance)
		{
			float pa = this.maxAccel();
			float pm = this.maxSpeed();
			v3d pp = this.getPosition(0);
			v3d pv = this.run.vel(0);
			if (this.independent)
			{
				if (this.run.stop >= t)
				{
					return false;
				}
				pp = this.getPosition(this.run.stop);
				pv = this.getVelocity(this.run.stop);
				t -= this.run.stop;
			}
			v3d des = v3d.sub(ballPos, pp, true);
			des.vz = 0;
			float dist = v3d.length(des);
			if (dist == 0)
			{
				return true;
			}
			if (pm * t >= dist)
			{
				float mind = 0, maxd = 0;
				var vo = v3d.dot(des, pv) / dist;
				if (vo > pm)
					vo = pm;
				var t2 = (pm - vo) / pa;
				if (t2 >= t)
				{
					maxd = vo * t + 0.5f * pa * t * t;
				}
				else
				{
					maxd = vo * t2 + 0.5f * pa * t2 * t2 + (t - t2) * (vo + pa * t2);
				}
				if (maxd + tolerance > dist)
				{
					// Moving toward the point, the player cannot avoid covering mind even while
					// braking at full rate. t2 here is the time to swing from +vo to -pm. With vo
					// 6, pa 8, pm 8 and t 0.5, t2 is 1.75, so mind = 3 - 1 = 2. A ball 1.5 m away
					// with tolerance 0.2 then fails the test, because the player overshoots it.
					if (vo > 0)
					{
						t2 = (pm + vo) / pa;
						if (t2 >= t)
						{
							mind = vo * t - 0.5f * pa * t * t;
						}
						else
						{
							mind = vo * t2 - 0.5f * pa * t2 * t2 + (t - t2) * (vo - pa * t2);
						}
					}
					if (mind - tolerance < dist)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same reach window as interceptPoint, but the least distance is always computed and the
		/// result is numeric. It returns 0 when the ball is at the player and -1 when the ball is
		/// out of reach. Otherwise it returns the gap between the ball and the middle of the
		/// reachable window, per unit of time. It does not allow for independent runs.
		/// </summary>
		public float interceptPointDive(v3d ballPos, float t, float tolerance)
		{
			float pa = this.maxAccel();
			float pm = this.maxSpeed();
			v3d pp = this.getPosition(0);
			v3d pv = this.run.vel(0);
		    v3d des = v3d.sub(ballPos, pp, true);
		    des.vz = 0;
			float dist = v3d.length(des);
			if (dist == 0)
			{
				return 0;
			}

			float mind = 0, maxd = 0;
			var vo = v3d.dot(des, pv) / dist;
			if (vo > pm)
				vo = pm;
			var t2 = (pm - vo) / pa;
			if (t2 >= t)
			{
				maxd = vo * t + 0.5f * pa * t * t;
			}
			else
			{
				maxd = vo * t2 + 0.5f * pa * t2 * t2 + (t - t2) * (vo + pa * t2);
			}
			if (maxd + tolerance > dist)
			{
				t2 = (pm + vo) / pa;
				if (t2 >= t)
				{
					mind = vo * t - 0.5f * pa * t * t;
				}
				else
				{
					mind = vo * t2 - 0.5f * pa * t2 * t2 + (t - t2) * (vo - pa * t2);
				}
				if (mind - tolerance < dist)
					return (dist - (maxd + mind) / 2) / t;
			}
			return -1;
		}

        /// <summary>
        /// Steps the projectile one timeStep at a time and writes each position into
        /// match.ball.posList, so the returned ballPoints is that shared buffer, and it must hold
        /// entries 0 to 598. The loop ends in one of four ways: after 598 steps with no player,
        /// when the ball first crosses the pitch boundary and collidePoints reports a hit, when an
        /// opponent is found contesting the first interceptor (player0), or when player0 drops out
        /// of reach or 400 steps pass.
        /// </summary>
        public cInterceptPointGenResult interceptPointGen(p3d projectile, List<cPlayer> players, float timeStep, float tolerance, bool[] canHeader, string pruneUp = "")
		{
		    cMatch match = this.soccerEngine.match;
		    List<int> idxList = new List<int>();
		    v3d vRelPos = v3d.clone(projectile.vInitPosition);
		    v3d[] posList = match.ball.posList;
		    v3d.copy(vRelPos, posList[0]);

            cInterceptPointGenResult resultRet = new cInterceptPointGenResult();

            cPlayer player0 = null;
            int index0 = 0;
            cPlayer player1 = null;
            bool playerInTimeRange0 = false;
            int pidx = players.Count;

            float XMAX = cSoccerEngine.pitchHalfLength;
            float YMAX = cSoccerEngine.pitchHalfWidth;
            // Only points below the player's height plus 0.5 m are recorded in idxList and tested.
            float HOL = meConst.GetPlayerHeight(currentVisual) + 0.50f;
            bool wasOut = false;
            // A ball that starts off the pitch is not treated as leaving it on the first step.
            // wasOut is cleared after every step, so only that first sample is exempt.
            if (Math.Abs(vRelPos.vx) > XMAX || Math.Abs(vRelPos.vy) > YMAX)
            {
                wasOut = true;
            }

            int i = 1;
            float t = timeStep;
            while (true)
            {
                playerInTimeRange0 = false;
                
                vRelPos = projectile.position(t, vRelPos);
                if (i > 598)
                {
                    resultRet.player0 = null;
                    resultRet.collInfo = null;
                    resultRet.idxList = idxList;
                    resultRet.ballPoints = posList;
                    return resultRet;
                }
                v3d.copy(vRelPos, posList[i]);
                // pruneUp names a team whose players, or "both" for everyone, are ignored while
                // the ball is still rising. It is cleared once vertical velocity is zero or
                // falling.
                if (pruneUp != string.Empty)
                {
                    v3d Vrel = projectile.velocity(t);
                    if (Vrel.vz <= 0)
                    {
                        pruneUp = string.Empty;
                    }
                }

                if (Math.Abs(vRelPos.vx) > XMAX || Math.Abs(vRelPos.vy) > YMAX)
                {
                    if (!wasOut)
                    {
                        v3d[] points = new v3d[] { posList[i - 1], vRelPos };
                        cCollisionInfo collInfo = p3d.collidePoints(points, match.ball, 2, true, timeStep, t - timeStep);
                        if (collInfo != null)
                        {
                            // If someone was already due to take the ball before it went out, that
                            // result wins over the boundary collision.
                            if (player0 != null)
                            {
                                resultRet.player0 = player0;
                                resultRet.player1 = player1;
                                resultRet.index0 = index0;
                                resultRet.index1 = i;
                                resultRet.idxList = idxList;
                                resultRet.ballPoints = posList;
                            }
                            else
                            {
                                resultRet.player0 = null;
                                resultRet.collInfo = collInfo;
                                resultRet.idxList = idxList;
                                resultRet.ballPoints = posList;
                            }

                            return resultRet;
                        }
                    }
                }

                wasOut = false;
                // Index into the jump-height table, clamped to its last entry so long flights
                // reuse the final height.
                int vx = (int)((float)i / timeStep * 0.0333333f);
                if (vx > meConst.JUMP_HEIGHT_LIST.Length - 1)
                {
                    vx = meConst.JUMP_HEIGHT_LIST.Length - 1;
                }
                // Reach per team, by team index: standing height, plus jump height when that team
                // can head the ball. Points above a team's reach skip all its players.
                float[] headerMod = new float[] { meConst.GetPlayerHeight(currentVisual), meConst.GetPlayerHeight(currentVisual) };
                if (canHeader[0])
                {
                    headerMod[0] += meConst.JUMP_HEIGHT_LIST[vx];
                }
                if (canHeader[1])
                {
                    headerMod[1] += meConst.JUMP_HEIGHT_LIST[vx];
                }
                if (vRelPos.vz < HOL && pruneUp != "both")
                {
                    idxList.Add(i);

                    for (int j = 0; j < pidx; j++)
                    {
                        cPlayer player = players[j];
                        // Once player0 is known, only player0 and the other side's players are
                        // checked: player0 to confirm it is still in reach, opponents to find a
                        // contest.
                        if (player0 != null)
                        {
                            if (player != player0 && player0.team == player.team)
                                continue;
                        }
                        if (player.team.homeAway == pruneUp)
                            continue;
                        if (vRelPos.vz > headerMod[player.team.index])
                            continue;

                        if (player.interceptPoint(vRelPos, t, tolerance * i))
                        {
                            // A goalkeeper counts only inside their own penalty area
                            // (goalDirection negated). The exception is a MODERN_KEEPER, before
                            // any interceptor is chosen, within 20 m of the centre of their own
                            // goal line at x = -XMAX*goalDirection.
                            if (player.teamPos != 1 || soccerEngine.inPenaltyArea(vRelPos, -player.team.goalDirection) || player.GetPlayerRole() == Tactics.PlayerRoles.MODERN_KEEPER && player0 == null && v3d.dist(vRelPos, new v3d(-XMAX * player.team.goalDirection, 0, 0)) < 20)
                            {
                                // For the first player who can reach, the rest of the list is
                                // scanned. The closest teammate who can also reach replaces
                                // player0, and the closest reaching opponent becomes player1. A
                                // keeper's distance is shortened by 3 m, so a keeper wins
                                // near-ties.
                                if (player0 == null)
                                {
                                    index0 = i;
                                    playerInTimeRange0 = true;
                                    player0 = player;
                                    float d0 = v3d.dist(vRelPos, player.getPosition());
                                    if (player.teamPos == 1)
                                    {
                                        d0 -= 3;
                                    }
                                    float d1 = 10000;
                                    for (int k = j + 1; k < pidx; k++)
                                    {
                                        cPlayer player_k = players[k];
                                        if (player_k.team.homeAway == pruneUp || vRelPos.vz > headerMod[player_k.team.index])
                                            continue;
                                        if (player_k.teamPos == 1 && !soccerEngine.inPenaltyArea(vRelPos, -player_k.team.goalDirection) && !(player_k.GetPlayerRole() == Tactics.PlayerRoles.MODERN_KEEPER && player_k.team == player0.team && v3d.dist(vRelPos, new v3d(-XMAX * player_k.team.goalDirection, 0, 0)) < 20))
                                            continue;
                                        float dk = v3d.dist(vRelPos, player_k.getPosition());
                                        if (player0.team == player_k.team)
                                        {
                                            if (dk < d0 && player_k.interceptPoint(vRelPos, t, tolerance * i))
                                            {
                                                d0 = dk;
                                                player0 = player_k;
                                            }
                                        }
                                        else if (dk < d1 && player_k.interceptPoint(vRelPos, t, tolerance * i))
                                        {
                                            d1 = dk;
                                            player1 = player_k;
                                        }
                                    }
                                    // An opponent reaching the same step settles the contest, so
                                    // scanning stops.
                                    if (player1 != null)
                                    {
                                        break;
                                    }
                                }
                                else if (player == player0)
                                {
                                    playerInTimeRange0 = true;
                                }
                                else
                                {
                                    player1 = player;
                                    break;
                                }
                            }
                        }
                    }
                }
                // An opponent kept at this point survives only if found at the same step as
                // player0. One found at a later step is cleared, leaving player0 uncontested.
                // index1 records the step where the search stopped.
                if (player1 != null || player0 != null && (!playerInTimeRange0 || i > 400))
                {
                    if (i > index0)
                    {
                        player1 = null;
                    }
                    resultRet.player0 = player0;
                    resultRet.player1 = player1;
                    resultRet.index0 = index0;
                    resultRet.index1 = i;
                    resultRet.idxList = idxList;
                    resultRet.ballPoints = posList;
                    return resultRet;
                }
                t += timeStep;
                i++;
            }
		}

        /// <summary>
        /// Single-player form of interceptPointGen. It rewrites the ball's buffer from index 0,
        /// with posListLength counting stored points. It returns a true result at the first
        /// reachable low point and a false result the first time the ball leaves the pitch. It
        /// returns null once 598 steps pass. Unlike the multi-player version, wasOut is cleared
        /// only while the ball is inside the pitch.
        /// </summary>
        public cInterceptPointGenSingleResult interceptPointGenSingle(p3d projectile, float timeStep, float tolerance = 0, bool pruneUp = false)
		{
		    cBall ball = this.match.ball;

		    List<int> idxList = new List<int>();
			v3d vRelPos = v3d.clone(projectile.vInitPosition);
		    v3d[] posList = ball.posList;
		    v3d.copy(vRelPos, posList[0]);
		    ball.posListLength = 1;

            float XMAX = cSoccerEngine.pitchHalfLength;
            float YMAX = cSoccerEngine.pitchHalfWidth;
            float HOL = meConst.GetPlayerHeight(currentVisual) + 0.50f;
		    bool wasOut = false;
		    if (Math.Abs(vRelPos.vx) > XMAX || Math.Abs(vRelPos.vy) > YMAX)
		    {
		        wasOut = true;
		    }

		    int i = 1;
            float t = timeStep;
		    while (true) {
				if (i > 598)
				    return null;
				vRelPos = projectile.position(t, vRelPos);
				v3d.copy(vRelPos, posList[i]);
				ball.posListLength++;
                // While pruneUp is set, rising points are skipped. Once the ball starts to fall,
                // every low point is tested.
                if (pruneUp)
                {
                    v3d Vrel = projectile.velocity(t);
                    if (Vrel.vz <= 0) {
                        pruneUp = false;
                    }
				}

                if (Math.Abs(vRelPos.vx) > XMAX || Math.Abs(vRelPos.vy) > YMAX)
                {
                    if (!wasOut)
                    {
                        return new cInterceptPointGenSingleResult(false, posList, idxList);
                    }
                }
                else
                {
                    wasOut = false;
                }

                if (vRelPos.vz < HOL && !pruneUp) {
                    idxList.Add(i);

                    if (this.interceptPoint(vRelPos, t, tolerance * i)) {
		                return new cInterceptPointGenSingleResult(true, posList, idxList);
		            }
	            }
				t += timeStep;
				i++;
            }
		}

		/// <summary>
		/// Straight-line time to reach a point. The player accelerates, or brakes if already faster
		/// than top speed, until reaching top speed, then cruises the rest of the way. With start
		/// speed 0, top speed 8, acceleration 8 and distance 10: the speed-up takes 1 and covers 4,
		/// and the remaining 6 at 8 gives T = 1.75. The distance here includes height, unlike the
		/// intercept checks.
		/// </summary>
		public float getInterceptPointTime(v3d vPoint)
		{
			float pa = this.maxAccel();
			float pm = this.maxSpeed();
			v3d des = v3d.sub(vPoint, this.getPosition(0), true);
			float dist = v3d.length(des);
			if (dist == 0)
			{
				return 0;
			}
			v3d.scale(des, 1.0f / dist, false);
			float vp = v3d.dot(this.getVelocity(0), des);
			float t = (pm - vp) / pa;
			if (t < 0)
			{
				t *= -1;
				pa *= -1;
			}
			float d1 = t * vp + 0.5f * pa * t * t;
			float T = 0;
			if (d1 < dist)
			{
				T = t + (dist - d1) / pm;
			}
			else
			{
				T = (-vp + (float)Math.Sqrt(vp * vp + 2 * pa * dist)) / pa;
			}
			return T;
		}

		/// <summary>
		/// Three fixed-point passes, each taking the player's position on the current run at the
		/// latest time estimate. The pass speed rises linearly from minSpeed by distance, reaching
		/// maxSpeed at 60 m and exceeding it beyond. Time comes from linear drag with K =
		/// 0.06/mass, solving d = speed/K*(1 - e^(-Kt)). Clamping vc at 0.1 caps the time at
		/// ln(10)/K when drag would stop the ball short.
		/// </summary>
		public float receiveBallTime(v3d ballPos, float minSpeed, float maxSpeed)
		{
		    float time = 0;

		    v3d pos = null; 
		    for (int i = 0; i < 3; i++) {
		        pos = cRun.position(this.run, time);
                v3d relPos = v3d.sub(ballPos, pos, true);
                float d = v3d.getLengthXY(relPos); 
		        float speed = minSpeed + d / 60 * (maxSpeed - minSpeed);
		        float dragConstant = 0.06f;
                float K = dragConstant / this.soccerEngine.match.ball.movement.mass;
		        float vc = 1 - d * K / speed;
		        if (vc <= 0.1f) {
		            vc = 0.1f;
		        }      
		        time = (float)-Math.Log(vc) / K;
            }
			return time;
		}

		/// <summary>
		/// Where the player's current run places them when the pass arrives.
		/// </summary>
		public v3d receiveBallPos(v3d ballPos, float minSpeed, float maxSpeed)
		{
			float time = this.receiveBallTime(ballPos, minSpeed, maxSpeed);
			return this.getPosition(time);
		}

		/// <summary>
		/// Indices in the shared table are checked first, so 0 resolves there even though the
		/// outfield table also lists it. The keeper and outfield tables reuse indices 10 to 16 for
		/// different names. An unknown index gives an empty string.
		/// </summary>
		public string indexToName(int index, bool isKeeper)
		{
			Dictionary<int, string> arr0 = new Dictionary<int, string>(){{0, "aggression"}, {1, "composure"}, {2, "concentration"}, {4, "pace"}, {5, "strength"}, {6, "aerialAbility"}, {8, "leadership"}};
		    Dictionary<int, string> arr1 = new Dictionary<int, string>(){{0, "aggression"}, {7, "flair"}, {10, "marking"}, {11, "tackling"}, {12, "positioning"}, {13, "creativity"}, {14, "movement"}, {15, "finishing"}, {16, "dribbling"}, {17, "longshots"}, {18, "crossing"}, {19, "control"}, {20, "longPassing"}, {21, "passing"}, {22, "corners"}, {23, "freekicks"}, {24, "penalties"}, {25, "stamina"}, {27, "workrate"}};
		    Dictionary<int, string> arr2 = new Dictionary<int, string>(){{10, "commandOfArea"}, {11, "distribution"}, {12, "handling"}, {13, "oneOnOnes"}, {14, "shotStopping"}, {15, "positioning"}, {16, "savingPenalties"}};
			if (arr0.ContainsKey(index))
		    {
		        return arr0[index];
		    }

		    var arr = arr1;
		    if (isKeeper)
		    {
		        arr = arr2;
		    }
		    if (arr.ContainsKey(index))
		    {
		        return arr[index];
		    }

		    return string.Empty;
		}

		/// <summary>
		/// Ratings on a 0..20 scale map to 0..1 before the power, so a skew above 1 pulls mid
		/// ratings down: 15 becomes 0.75^1.5 ≈ 0.65.
		/// </summary>
		public float skewAttribute(float attr, float skew)
		{
			attr = attr / 20;
			attr = (float)Math.Pow(attr, skew);
			return attr;
		}

		/// <summary>
		/// wr rises from 0.82 toward 0.85 with skewed stamina, and keepers use 0.96. Freshness is
		/// fitness/100 less (1 - wr)*workDone, floored at 0.2. Fitness 90, stamina 1 and workDone
		/// 0.5 give 0.9 - 0.15*0.5 = 0.825. The clamp stores workDone back at 1, so extra work
		/// beyond that is lost.
		/// </summary>
		public void calcFreshness()
		{
		    float wr = 0.82f + 0.030000031f * this.attributes.stamina;
		    if (this.teamPos == 1) {
			    wr = 0.96f;
		    }
			if (this.workDone > 1)
			{
				this.workDone = 1;
			}
		this.freshness = this.attributes.fitness / 100 - (1 - wr) * this.workDone;

		    if (this.freshness < 0.2f) {
		        this.freshness = 0.2f;
		    }
			this.soccerEngine.matchStats.updateFitness(this.team.homeAway, this.playerNum, this.getFitness());
		}

		public void updateWorkdone(float timeTaken)
		{
			float workDoneBase = 5000f;
			// Work grows with effort to the fourth power: full effort for 10 time units adds
			// 10/5000 = 0.002.
			this.workDone += timeTaken / workDoneBase * (float)Math.Pow(this.effort, 4);
			float minEffortAsFatigue = 0.7f;
			// Only effort above 0.7 builds fatigue, rescaled to 0..1. Full effort for 10 units
			// adds 0.1 before decay.
			if (this.effort > minEffortAsFatigue)
			{
				float trueEffort = (this.effort - minEffortAsFatigue) / (1 - minEffortAsFatigue);
				this.fatigue += (float)Math.Pow(trueEffort, 4) * timeTaken * 0.01f;
			}
			float fatigueDecayBase = 10;
			// Fatigue decays exponentially with a time constant of 10, and is then clamped to
			// 0..1. Effort is zeroed afterwards, so callers must set it again before each
			// interval.
			this.fatigue = this.fatigue * (float)Math.Pow((float)Math.Exp(1), -timeTaken / fatigueDecayBase);

			this.fatigue = Math.Min(1, Math.Max(0, this.fatigue));
			this.effort = 0;
		}

		/// <summary>
		/// Dividing by (1 - wr) makes calcFreshness subtract exactly amount from freshness, until
		/// workDone hits its cap of 1. Freshness itself changes only at the next calcFreshness.
		/// </summary>
		public void injuryFreshness(float amount)
		{
		    float wr = 0.82f + 0.030000031f * this.attributes.stamina;

		    this.workDone += amount / (1 - wr);
		}

		public float fitnessToFreshness(float fitness)
		{
			// Fitness and freshness pairs (0,0), (78.5,0.85), (85,0.92) and (100,1). getFitness
			// holds the same pairs with the roles swapped.
			float[] arr = new float[] {0f, 0f, 78.50f, 0.85f, 85f, 0.92f, 100f, 1f};
			float fr = cGameutil.scoreFromArray(fitness, arr);
			return fr;
		}

		public float getFitness()
		{
			float[] arr = new float[] {0f, 0f, 0.85f, 78.50f, 0.92f, 85f, 1f, 100f};
			float fr = cGameutil.scoreFromArray(this.freshness, arr);
			return fr;
		}

		/// <summary>
		/// Base acceleration runs from 8 to 10, driven by an equal mix of pace and strength. It is
		/// scaled by 0.4 + 0.6*freshness. Pace 1 with strength 0 gives 9, and at freshness 0.5 that
		/// drops to 9*0.7 = 6.3.
		/// </summary>
		public float maxAccel()
		{
			int min = 8;
			int max = 10;
			float accelBiasLinear = 0.5f;
			float accelBias = 0.4f;
			float pa = min + (max - min) * (this.attributes.pace * accelBiasLinear + this.attributes.strength * (1 - accelBiasLinear));
			pa *= accelBias + (1 - accelBias) * this.freshness;
			return pa;
		}

		/// <summary>
		/// Top speed runs from 8.5 to 11 with pace and is scaled by 0.6 + 0.4*freshness. Pace 0.5
		/// gives 9.75, and freshness 0.8 brings it to 8.97. The debug flag cuts outfield players of
		/// team index 1 to a fifth of their speed.
		/// </summary>
		public float maxSpeed()
		{
			float minSpeedBase = 8.5f;
			int maxSpeed = 11;
			float speedBias = 0.6f;
		    float maxVelocity = minSpeedBase + (maxSpeed - minSpeedBase) * this.attributes.pace;
			maxVelocity *= speedBias + (1 - speedBias) * this.freshness;

		    if (this.soccerEngine.seController.debugKnobbleBots && team.index == 1 && teamPos != 1)
		    {
		        maxVelocity *= 0.2f;
		    }

			return maxVelocity;
		}

	    /// <summary>
	    /// Freshness counts twice here, once inside maxSpeed and once in the final product. The
	    /// debug flag lowers the dribbling-dependent fraction from 0.9..0.95 to 0.6..0.7.
	    /// </summary>
	    public float getSlowDribbleSpeed()
	    {
	        float minS = 0.9f;
	        float maxS = 0.95f;
            if (this.soccerEngine.match.seController.debugDribbleVelocity)
            {
				minS = 0.6f;
				maxS = 0.7f;
            }

			float speed = this.maxSpeed() * (minS + (maxS - minS) * this.attributes.dribbling) * this.freshness;
	        return speed;
        }

        /// <summary>
        /// Touch length falls from 2 to 0.5 as dribbling times freshness goes from 0 to 1. A
        /// product of 0.5 gives 1.25.
        /// </summary>
        public float dribbleKickLength()
        {
            float minKick = 0.5f;
            float maxKick = 2;
            float kickLength = maxKick - (maxKick-minKick) * this.attributes.dribbling * this.freshness;
            return kickLength;
        }

        /// <summary>
        /// Error falls linearly from 3.0 to 1.2 with the dribbling and freshness product.
        /// </summary>
        public float dribbleError()
        {
            float minError = 1.2f;
            float maxError = 3.0f;
            float error = maxError - (maxError - minError) * this.attributes.dribbling * this.freshness;
            return error;
        }

		/// <summary>
		/// Reuses oldState and its existing run object when one is given, so callers can recycle
		/// snapshots. Fatigue, effort, type and the independent-run fields are not part of the
		/// snapshot.
		/// </summary>
		public cPlayerState saveState(cPlayerState oldState)
		{
		    cPlayerState resultVar = oldState;
            if(resultVar == null)
            {
                resultVar = new cPlayerState();
            }
			resultVar.playerNum = this.playerNum;
			resultVar.teamPos = this.teamPos;
			if (oldState != null)
			{
				resultVar.run = cRun.copy(this.run, resultVar.run);
			}
			else
			{
				resultVar.run = cRun.copy(this.run, null);
			}
			resultVar.deadTime = this.deadTime;
			resultVar.freshness = this.freshness;
			resultVar.startTime = this.startTime;
			resultVar.formSuccess = this.formSuccess;
			resultVar.formTries = this.formTries;
		    resultVar.formAddons = this.formAddons;
			resultVar.workDone = this.workDone;
		    resultVar.blockerNum = this.blockerNum;
		    resultVar.debugMarkee = this.debugMarkee;
		    resultVar.debugMarkSort = this.debugMarkSort;
		    resultVar.paceScale = this.paceScale;
		    resultVar.paceTime = this.paceTime;
		    resultVar.standingOff = standOff;
            return resultVar;
		}

		/// <summary>
		/// Copies the run out of the snapshot and rebuilds start position and velocity from it at
		/// time 0.
		/// </summary>
		public void loadState(cPlayerState state)
		{
			this.playerNum = state.playerNum;
			this.teamPos = state.teamPos;
			this.run = cRun.copy(state.run, null);
			this.startPosition = cRun.position(this.run, 0);
            this.startVelocity = cRun.velocity(this.run, 0, false);
			this.deadTime = state.deadTime;
			this.freshness = state.freshness;
			this.playerMoved = false;
			this.startTime = state.startTime;
			this.formSuccess = state.formSuccess;
			this.formTries = state.formTries;
		    this.formAddons = state.formAddons;
			this.workDone = state.workDone;
		    this.blockerNum = state.blockerNum;
		    this.debugMarkee = state.debugMarkee;
		    this.debugMarkSort = state.debugMarkSort;
		    this.paceScale = state.paceScale;
		    this.paceTime = state.paceTime;
		    this.standOff = state.standingOff;
		}

	    /// <summary>
	    /// Moves the player to the start of the next state. Start position and velocity are sampled
	    /// at nextStateInterval, per-state marking data is cleared, and type is recomputed after
	    /// teamPos is set, since getPlayerType reads it.
	    /// </summary>
	    public void prepareNextState(float nextStateInterval, int teamPos)
	    {
	        this.startPosition = cRun.position(this.run, nextStateInterval);
	        this.startVelocity = cRun.vel(this.run, nextStateInterval);
	        this.playerMoved = false;
	        this.debugMarkSort = 0;
	        this.debugMarkee = 0;
	        this.blockerNum = 0;
	        this.teamPos = teamPos;
            this.type = this.getPlayerType();

	        // Tutorial and cursor players stop dead at the new start. Other independent runs are
	        // trimmed by the interval and stay independent only if chop succeeds, in which case
	        // indyTime takes the new stop time.
	        if (this.independent)
	        {
	            if (this.indyType == indyTypes.TUTORIAL)
	            {
	                this.startVelocity = new v3d(0, 0, 0);
	                this.run = new cRun(this.startPosition, this.startVelocity, 0, null);
                }
	            else if (this.indyType == indyTypes.CURSOR)
	            {
	                this.startVelocity = new v3d(0, 0, 0);
	                this.run = new cRun(this.startPosition, this.startVelocity, 0, null);
	            }
	            else
	            {
                    this.purifyIndependent();
					if (!cRun.chop(this.run, nextStateInterval))
					{
						this.clearIndependent(false, false);
                    }
                    else
	                {
	                    this.indyTime = this.run.stop;
	                }
	            }
	            this.playerMoved = true;
	        }
            // Also covers a player just cleared from independence above. Velocity is resampled
            // from the current run, and a fresh run starts at the new position with its stop set
            // to the interval.
            if (!this.independent)
            {
				this.playerMoved = false;
	            this.startVelocity = cRun.vel(this.run, nextStateInterval);
				this.run = new cRun(this.startPosition, this.startVelocity, 0, null);
				this.run.stop = nextStateInterval;
			}
		}

		public v3d getPosition(float interval = 0)
		{
			return cRun.position(this.run, interval);
		}

		public v3d getStartPosition()
		{
			return this.startPosition;
		}

		public v3d getVelocity(float interval = 0)
		{
			return cRun.vel(this.run, interval);
		}

		public void setStartPosition(v3d vStart)
		{
			this.startPosition = vStart;
		}

		/// <summary>
		/// Scaling and timing values carried through saveState and loadState.
		/// </summary>
		public float paceScale = 1.0f;
		public float fatigue;
		public cTravel travel;
		/// <summary>
		/// Category from getPlayerType, refreshed each state and matched by updateForm.
		/// </summary>
		public int type = 2;
		public float distance;
		public float freshness = 1.0f;
		public float paceTime;
	    public bool frozen;
	    public int frozenRefCount;
		/// <summary>
		/// While set, the player's run is their own beyond the state interval, and intercept checks
		/// begin at run.stop.
		/// </summary>
		public bool independent;
		public bool runFromFormation;
        public indyTypes indyType;
		public float indyTime;
	    /// <summary>
	    /// Their ratio times 10 is the base form, 6 at these starting values.
	    /// </summary>
	    public float formSuccess = 1.5f;
	    public float formTries = 2.5f;
		public int debugMarkee;
		public int debugMarkSort;
	    public int blockerNum;
	    /// <summary>
	    /// Accumulated exertion. calcFreshness caps it at 1.
	    /// </summary>
	    public float workDone = 0;
	    public float lastRot;
		public SeFixtureInfo.SeFixtureInfoTeamData teamInfo;
		public cTeam team;
		public int playerNum;
	    public v3d passPos = new v3d(0, 0, 0);
	    public v3d savePos = new v3d(0, 0, 0);
	    public v3d currentPitchPos = new v3d(0, 0, 0);
		/// <summary>
		/// 1-based formation slot, with 1 meaning the goalkeeper.
		/// </summary>
		public int teamPos;
		public float deadTime;
		public cRun run;
		public cRun oldRun;
		public v3d startPosition;
		public v3d startVelocity;
		public bool playerMoved;
		public float walkSpeed;
		public float jogSpeed;
		public float sprintSpeed;
		public float walkRange;
		public float jogRange;
		public float startTime;

		public float formAddons;
		/// <summary>
		/// Exertion for the current interval, zeroed by updateWorkdone.
		/// </summary>
		public float effort;
		public bool showNameOverride;

        public bool subStarted;

		public SeFixtureInfo.SePlayerInfo playerSetup;
		/// <summary>
		/// Skewed 0..1 copy of the raw fixture ratings held in playerSetup. Fitness and height are
		/// copied unchanged.
		/// </summary>
		public SeFixtureInfo.SePlayerInfo attributes;
		public cSoccerEngine soccerEngine;
		private cMatch match;

	    public SeController.PlayerVisuals currentVisual;
	    public bool isCelebrating;
		public bool isUpset;
		public bool isClapping;
		public bool isFouled;
		public bool isInjured;
		public bool isHoldingBall;
		public bool isPassing;
		public bool isReleasingBall;
		public bool isSentOff;
	    public bool isReadyToAct;
		public bool isDiving;
		public bool hitGroundAfterDive;
		public float keeperLockAngle = 0.0f;

		public float speedThisFrame = 0.0f;
		public cPlayer closestOpposition = null;
		public float distanceToClosestOppositon = 0.0f;
		private float playerSpeed;
		private float playerVelocity;
		private float playerRotationThisFrame;
		private float playerRotation;
		private float playerRotationChange;
		private float strafeValue = 0.0f;
		private float turnVelocity = 0.0f;
		private float rotationFromVelThisFrame = 0.0f;
		private float rotationToBallThisFrame = 0.0f;
		private float rotationDiff = 0.0f;
	    private Vector3 posLastFrame = new Vector3(0f, -100, 0);
	    private Vector3 posThisFrame = new Vector3(0f, -100, 0);
	    private float smoothAmountRotation = 0.015f;
	    private float smoothAmountSpeed = 0.015f;
		public cPlayerAnimation lastAnimPlayed;
		public float animAmountToSkip = 0;
		public bool isSetActive = true;
		public bool onPitch = false;
	    private Vector3 localRot = new Vector3(0f, 0f, 0f);
	    private bool standOff = false;
	    private bool gotRotationFromVel = false;
		private float turnAmount = 0f;
		private float turnAmountNormalised = 0f;
		private bool turnRight = false;
	    private bool turningToFacePassTarget = false;

		/// <summary>
		/// Flat lists of alternating x,y pairs, laid out like the fitness tables.
		/// </summary>
		public float[] passDistShort = new[] { 0f, -1f, 3f, 0f, 10f, 1f, 15f, 1f, 25f, 0f, 100f, 0f};
		public float[] passDistMixed = new[] { 0f, -1f, 3f, 0f, 10f, 1f, 20f, 1f, 30f, 0f, 100f, 0f};
		public float[] passDistDirect = new[] { 0f, -1f, 5f, 0f, 15f, 1f, 40f, 1f, 100f, 0f};
		public float[] passSideBothFlanks = new[] { 0f, 1f, 0.25f, 0.5f, 0.35f, 0f, 0.65f, 0f, 0.75f, 0.5f, 100f, 1f};
		public float[] passSideMiddle = new[] { 0f, 0f, 0.25f, 0f, 0.35f, 1f, 0.65f, 1f, 0.75f, 0f, 100f, 0f};
		public float[] passSideRightFlank = new[] { 0f, 0f, 0.6f, 0f, 0.7f, 1f, 100f, 1f};
		public float[] passSideLeftFlank = new[] { 0f, 1f, 0.3f, 1f, 0.4f, 0f, 100f, 0f};
		public float[] upfieldShort = new[] { 0f, 2f, 0.25f, 1f, 1f, 1f};
		public float[] downfieldShort = new[] { 0f, -2f, 0.35f, 0f, 0.8f, 0f, 1f, -1f};
		public float[] upfieldMixed = new[] { 0f, 2f, 0.25f, 1f, 1f, 1f};
		public float[] downfieldMixed = new[] { 0f, -2f, 0.35f, 0f, 0.8f, 0f, 1f, -1f};
		private float[] backpassDist = new[] { 0f, -1f, 5f, 0f, 10f, 1f, 100f, 1f};

	    private Vector3 currPivotPos = new Vector3(0f, 0f, 0f);
	    private Vector2 ball2DPos = new Vector2();
	    private float verticalOffset = 0;

	    private Vector3 lastPivotPos = new Vector3(0f, -100f, 0f);

	    private float goalkeeperPressure = 0f;

	    private AnimatorStateInfo stateInfoBase;
	    private AnimatorStateInfo stateInfoPass1;
	    private AnimatorStateInfo stateInfoPass2;
	    private AnimatorStateInfo stateInfoThrow;
	    private AnimatorStateInfo stateInfoLowerBody;
	    private float speedNow;
	}
}
