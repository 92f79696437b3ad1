using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace cyberio
{
	public partial class cPlayer
	{
		/// <summary>
		/// Options read here are goalDirection, forceMiss, specialType, ignorePlayers and shootout;
		/// each is optional and is cast directly, so a present key must hold the matching type
		/// (int, bool, int, List&lt;int&gt;, bool) or the cast throws.
		/// </summary>
		public cPlayResult shoot(System.Collections.Generic.Dictionary<string, object> options)
		{
			cPlayResult info = new cPlayResult();

			cMatch match = this.soccerEngine.match;

			// The team's direction is the default; an explicit goalDirection option lets the
			// caller aim at the other end.
			int goalDirection = this.team.goalDirection;

			if (options.ContainsKey("goalDirection"))
			{
				goalDirection = (int)options["goalDirection"];
			}

			bool forceMiss = false;

			if (options.ContainsKey("forceMiss"))
			{
				forceMiss = (bool)options["forceMiss"];
			}

			cBall ball = match.ball;
			v3d ballPos = ball.getPosition(0);
			v3d ballVel = ball.getVelocity(0);

			// stateInfo becomes the returned result's engineStateInfo, while engineStateInfo is
			// stored on match.engineStateInfo with the aim point and shot type before the ball is
			// kicked.
			Dictionary<string, object> stateInfo = new Dictionary<string, object>()
			{
				{ "type", "shot" }
			};
			Dictionary<string, object> engineStateInfo = new Dictionary<string, object>()
			{
				{ "type", "shot" }
			};
			cPlaces places = this.soccerEngine.places;
			cMatchSetup.cDimensions dim = this.soccerEngine.matchSetup.dimensions;
			
			bool onTarget = false;
			bool countAsShot = true;
			string otherTeam = this.soccerEngine.otherTeam(this.team.homeAway);
			cTeam keeperTeam = this.soccerEngine.match.teams[otherTeam];
			// Whoever holds position 1 in the defending team is treated as the keeper for
			// interceptions, dives and the keeper branch below.
			cPlayer keeper = keeperTeam.teamPos[1];
            SeFixtureInfo.SePlayerInfo keeperAttributes = keeper.getCurrentAttributes();

            int action = (int)cSoccerEngine.actions.SHOOT;
			int engineState = 0;
			float shootT = 0f;
			int specialType = (int)cSoccerEngine.specialShotTypes.OPEN_PLAY;
			
			if (options.ContainsKey("specialType"))
			{
				specialType = (int)options["specialType"];
			}
			
			// penalty is true only when the specialType key is present and equals SHOT_PENALTY; it
			// is passed to checkDive to switch it to its penalty logic.
			bool penalty = options.ContainsKey("specialType") && (int)options["specialType"] == cPlayer.SHOT_PENALTY;
			
			float goalLineX = cSoccerEngine.GOAL_X;

			v3d go = new v3d(goalLineX * goalDirection, 0f, 0f);
			
			// tar runs from the ball to the centre of the goal line, and its length distToGoal
			// drives the spin rule and the aim selection.
			v3d tar = v3d.sub(go, ballPos, true);
			
			float distToGoal = v3d.length(tar);

			List<int> ignorePlayers = new List<int>();

			if (options.ContainsKey("ignorePlayers"))
			{
				ignorePlayers = (List<int>)options["ignorePlayers"];
			}

            bool shootout = false;

            if (options.ContainsKey("shootout"))
            {
                shootout = (bool)options["shootout"];
            }

            // This first shot type only feeds selectShotAim; the value actually used afterwards
            // comes back in selres.shotType.
            int shotType = this.selectShotType();
            float finishing = attributes.finishing;
            
            cPlayer.cShotAimRes selres = null;
            v3d pos = null;

            // For anything but a free kick, the final target is the ideal aimPos plus a scaled
            // share of the offset from aimPos to the erroneous pos, so more time before pressure
            // means a more accurate shot.
            if (specialType != cPlayer.SHOT_FREEKICK)
			{
                selres = this.selectShotAim(goalDirection, tar, distToGoal, shotType, specialType, shootout);
                v3d off = v3d.sub(selres.pos, selres.aimPos, true);
                cClosestPlayer closest = keeperTeam.firstToPoint(ballPos, new System.Collections.Generic.List<int>() { keeperTeam.teamPos[1].playerNum });
                // t is the smaller of the nearest non-keeper's arrival time and three times the
                // keeper's intercept time at the ball.
                float ipt = keeperTeam.teamPos[1].getInterceptPointTime(ballPos) * 3f;
                float t = System.Math.Min(closest.time, ipt);
                // t is clamped to 0.2..0.8 and mapped to a weight from 1 down to 0.2; for example
                // t = 0.5 gives perc 0.5 and w = 1 - 0.4 = 0.6, so 60% of the aim error remains.
                float min = System.Math.Min(0.8f, System.Math.Max(0.2f, t));
                float perc = (min - 0.2f) / 0.6f;
                float w = 1f - perc * 0.8f;

                // After a control, dribble, standoff or hold-ball action the weight is fixed at
                // 0.3, whatever the pressure.
                if ((match.prevAction == (int)cSoccerEngine.actions.CONTROL) || (match.prevAction == (int)cSoccerEngine.actions.DRIBBLE) || (match.prevAction == (int)cSoccerEngine.actions.STANDOFF) || (match.prevAction == (int)cSoccerEngine.actions.HOLD_BALL))
                {
                    w = 0.3f;
                }

                v3d.scale(off, w, false);
                pos = v3d.add(selres.aimPos, off, true);
                
                // Targets wider than 15 in y are pulled back to a random 7..15 on the same side,
                // and targets higher than 8 to a random 4..8.
                if (System.Math.Abs(pos.vy) > 15f)
                {
                    pos.vy = (7f + soccerEngine.rand.Float() * 8f) * System.Math.Sign(pos.vy);
                }

                if (pos.vz > 8f)
                {
                    pos.vz = 4f + soccerEngine.rand.Float() * 4f;
                }
            }
			else
            {
                selres = this.selectFreekickAim(ballPos, goalDirection);
                pos = selres.pos;
            }

            // With the debug flag set, the aim error is dropped entirely and the ball goes to
            // aimPos.
            if (match.seController.debugNoShotError)
            {
                pos = selres.aimPos;
            }
		
			// A forced miss targets x at the pitch end: either the aimed y with height 2.52..3.02,
			// or y 3.8..4.3 with height 0..3.
			if (forceMiss)
			{
				if (soccerEngine.rand.Float() > 0.5f)
				{
					pos = new v3d(cSoccerEngine.pitchHalfLength * goalDirection, pos.vy, 2.52f + soccerEngine.rand.Float() * 0.5f);
				}
				else
				{
					pos = new v3d(cSoccerEngine.pitchHalfLength * goalDirection, 3.8f + soccerEngine.rand.Float() * 0.5f, soccerEngine.rand.Float() * 3f);
				}

				// This sign flip applies to whichever forced-miss target was chosen above.
				if (soccerEngine.rand.Float() > 0.5f)
				{
					pos.vy *= -1f;
				}
			}

			// The speed and shot type chosen by the aim selection override the earlier
			// selectShotType result.
			float shotSpeed = selres.speed;
            shotType = selres.shotType;
			engineStateInfo["aimPos"] = selres.aimPos;
			engineStateInfo["shotType"] = shotType;
			match.engineStateInfo = engineStateInfo;
			v3d dir = v3d.sub(pos, ballPos, true);

			float angle = this.getShotAngle(distToGoal, dir);

			v3d spin = new v3d(0f, 0f, 0f);

			// Spin is only added for non-volleys from beyond 18 and when the curl debug flag is
			// off; otherwise the spin vector stays zero.
			if ((shotType != cPlayer.SHOT_VOLLEY) && ((double)distToGoal > 18) && (!match.seController.debugNoShotCurl))
			{
                if (specialType == cPlayer.SHOT_FREEKICK)
				{
					// Free-kick spin starts at -0.6 times the sign of the ball's y relative to
					// goal direction and adds up to 0.6 times finishing; for example y sign +1,
					// finishing 0.5 and a draw of 0.5 give (-0.6 + 0.15)·15 = -6.75.
					spin = new v3d((((float)System.Math.Sign((double)(ballPos.vy * (float)goalDirection)) * -0.6f) + 0.6f * finishing * soccerEngine.rand.Float()) * 15f, 0f, 0f);
				}
				else
				{
					float sgn = 0;

					// Angle in degrees between the ball-to-goal line and the x axis; below 70 the
					// curl side follows the target's y, steeper angles follow the ball's side
					// times the team's goal direction.
					float currDirAngle = (float)System.Math.Atan2(System.Math.Abs(tar.vy), System.Math.Abs(tar.vx)) / Mathf.PI * 180f;
					
					if (currDirAngle < 70f)
					{
						sgn = System.Math.Sign(pos.vy);
					}
					else
					{
						sgn = (float)System.Math.Sign(ballPos.vy) * team.goalDirection;
					}

					// For example finishing 0.5 and a draw of 0.5 give (0.2 + 0.15)·5 = 1.75 times
					// the chosen sign.
					spin = new v3d((0.2f + 0.6f * finishing * soccerEngine.rand.Float()) * sgn * 5f, 0f, 0f);
				}
			}

			string type = "team";
			
			// A range with equal ends fixes the kick speed to the aim's speed.
			p3d ballInfo = calcKick(pos, new cRange(shotSpeed, shotSpeed), angle, spin, 0.1f);
			
			ball.kick(ballInfo, false, false);
			
			// Six seconds of the kicked path are sampled at 1/30 s; these points feed the
			// collision test, the interception check and the interception times below.
			v3d[] ballPosList = ballInfo.genPoints(ball, 6f, 1f / 30f, false);
			
			cCollisionInfo collInfo = p3d.collidePoints(ballPosList, ball, ball.posListLength, true, 1f / 30f, 0f);

			if (collInfo != null)
			{
				// A collision whose first boundary entry is DEAD counts as on target.
				if (collInfo.hitBoundary && (collInfo.boundaryInfo[0] == cBoundary.DEAD))
				{
					onTarget = true;
				}
				
				// A post hit counts as on target only when the ball is still moving toward the
				// goal: for post index 2 it must be falling, for the others its y velocity must
				// point against its y position, toward y = 0.
				if ((collInfo.postIndex > -1) && ((collInfo.pVel.vx * (float)goalDirection) > 0f))
				{
					if (collInfo.postIndex == 2)
					{
						if (collInfo.pVel.vz < 0f)
						{
							onTarget = true;
						}
					}
					else if ((collInfo.pVel.vy * collInfo.pPos.vy) < 0f)
					{
						onTarget = true;
					}
				}
			}

			engineState = cPlayState.BALL_IN_PLAY;

			int playerOnBall = this.playerNum;
			string teamInPlay = this.team.homeAway;

			// The shooter's form is updated with onTarget as the success flag.
			this.updateForm(FORM_SHOOT, onTarget, 0.5f, 2f, 2f);
			
			// idxList holds indices into ballPosList, so an interception index is mapped back
			// through idxList before being used as a time or point.
			List<int> idxList = p3d.prunePoints(ballPosList, ball.posListLength, false);
			
			cInterception intercept = null;
			
			if (type == "team")
			{
				intercept = keeperTeam.checkInterception(ballPosList, idxList, 1f / 30f, idxList.Count - 1, 0f, ignorePlayers);
			}
			else if (type == "keeper")
			{
				float keeperIPT = keeper.interceptPointList(idxList, ballPosList, idxList.Count - 1, 1f / 30f, 0.1f, keeper.maxSpeed());
				
				if (keeperIPT >= 0)
				{
					intercept = new cInterception(keeper, (int)keeperIPT);
				}
			}

			// Hitting a non-DEAD boundary means any interception found below is ignored and the
			// collision decides the outcome.
			bool hitGoalPost = collInfo != null && collInfo.hitBoundary && collInfo.boundaryInfo[0] != cBoundary.DEAD;
            
			// The shooting animation is queued for every outcome, including early returns.
			cPlayerAnimation playerAnimation = new cPlayerAnimation(this, PlayerAnimation.SHOOT, match.time);
			playerAnimation.power = 1f;
			playerAnimation.targetPos = v3d.clone(pos);
			match.AddPlayerAnimation(playerAnimation);

			// An interception at pruned index 0 is not taken; any later index hands the ball to
			// the interceptor.
			if ((intercept.index > 0) && (type != string.Empty) && !hitGoalPost)
			{
				if (team.homeAway == "home")
				{
					match.debugCepts[0]++;
				}
				else
				{
					match.debugCepts[1]++;
				}

				cPlayer cept = intercept.player;
				
				int iPosIndex = idxList[intercept.index];

				// A block within 7 samples (about 0.23 s), or within 11 samples when the ball
				// started more than 23 from the goal line, does not count as a shot; for example a
				// shot from 30 out blocked at sample 9 is not counted.
				if (iPosIndex < 7 || (goalLineX - ballPos.vx * goalDirection > 23f && iPosIndex < 11))
				{
					countAsShot = false;
				}
				
				// Interception time is the sample index times 1/30 s.
				shootT = iPosIndex * (1f / 30f);
				
				cept.removeRun();
				// The interceptor's current run is dropped and replaced by a straight move that
				// reaches the point exactly at shootT.
				cept.move(ballPosList[iPosIndex], MODE_LINEAR, cept.maxSpeed(), shootT, 0f, 1f);
				
				playerOnBall = cept.playerNum;
				teamInPlay = keeperTeam.homeAway;
				
				if (cept == keeper)
				{
                    engineState = cPlayState.KEEPER_BALL_GAINED;
					// The current and previous ball holders are read from match before this result
					// is applied, so they describe the play leading to the save.
					cPlayerID[] players = new cPlayerID[]{new cPlayerID(match.playerOnBall, match.teamInPlay), new cPlayerID(match.prevPlayerOnBall, match.prevTeamInPlay)};
                    
                    stateInfo.Add("players", players);

					if (ball.getPosition(shootT).vy > 0.5f)
					{
						CalculateKeeperDiveAnimation(keeper, ballPosList[iPosIndex], match.time, match.time + shootT);
					}
					else
					{
						CalculateKeeperDiveAnimation(keeper, ballPosList[iPosIndex], match.time, match.time + shootT);
					}
				}
				else
				{
                    // An outfield interception leaves the ball loose, recorded as a tackle with
                    // zero intercept velocity.
                    engineState = cPlayState.LOOSE_BALL;
					stateInfo["type"] = "tackle";
					stateInfo["interceptVel"] = new v3d(0f, 0f, 0f);
				}
			}
			else
			{
				// Without an interception, the keeper gets a dive check; it needs a collision
				// because checkDive reads collInfo.pPos, and on success it has already filled
				// info, so only the shot flags and action are added here.
				if ((collInfo != null) && keeper.checkDive(collInfo, info, goalDirection, idxList, 1f / 30f, penalty, onTarget))
				{
					// Every penalty outcome stores SHOT_INFO_OFF_TARGET under shotInfo in
					// whichever dictionary is returned.
					if (specialType == cPlayer.SHOT_PENALTY)
					{
						info.engineStateInfo["shotInfo"] = cMatch.SHOT_INFO_OFF_TARGET;
					}

					info.engineStateInfo.Add("shotOnTarget", onTarget);
					info.engineStateInfo.Add("countAsShot", true);
					info.action = action;
					return info;
				}

				if (collInfo != null)
				{
					// The result time becomes the moment the ball hits the boundary.
					shootT = collInfo.t;

					// A ball that started more than 22 from the goal line and ended more than 8
					// wide of centre is not counted as a shot.
					if ((goalLineX - (ballPos.vx * goalDirection)) > 22f && System.Math.Abs(collInfo.pPos.vy) > 8f)
					{
						countAsShot = false;
					}

					// The dead-ball helper returns both the next engine state and the nested state
					// dictionary, which replaces stateInfo.
					engineStateInfo = createDeadBallEngineStateInfo(collInfo);

					engineState = (int)engineStateInfo["engineState"];

					stateInfo = (Dictionary<string, object>)engineStateInfo["engineStateInfo"];

					if (engineState == cPlayState.CONCEDE_GOAL)
					{
						match.AddPlayerAnimation(this, PlayerAnimation.GET_UPSET, match.time + shootT);
					}
				}
				else
				{
					// With no interception and no collision the ball is treated as free, and
					// interceptFreeBallNew decides who reaches it.
					info = interceptFreeBallNew(ballInfo, 1f / 30f);

					if (specialType == cPlayer.SHOT_PENALTY)
					{
						info.engineStateInfo["shotInfo"] = cMatch.SHOT_INFO_OFF_TARGET;
					}

					info.engineStateInfo.Add("shotOnTarget", onTarget);
					info.engineStateInfo.Add("countAsShot", countAsShot);
					info.action = action;
					return info;
				}
			}

			if (specialType == cPlayer.SHOT_PENALTY)
			{
				stateInfo["shotInfo"] = cMatch.SHOT_INFO_OFF_TARGET;
			}

			// Dictionary.Add throws on an existing key, so the dead-ball dictionary must not
			// already hold shotOnTarget or countAsShot.
			stateInfo.Add("shotOnTarget", onTarget);
			stateInfo.Add("countAsShot", countAsShot);
			
			// Defaults survive here unless a branch above changed them: BALL_IN_PLAY, the shooter
			// as player on ball and time 0.
			info.t = shootT;
			info.engineState = engineState;
			info.engineStateInfo = stateInfo;
			info.teamInPlay = teamInPlay;
			info.action = action;
			info.playerOnBall = playerOnBall;

			return info;
		}


		/// <summary>
		/// Runs on the keeper and returns true when the keeper reaches the shot, filling result
		/// with KEEPER_BALL_GAINED; in every case where the ball fits the goal and a dive point is
		/// found it also starts a dive, marks the keeper independent and queues a get-up animation.
		/// </summary>
		public bool checkDive(cCollisionInfo collInfo, cPlayResult result, int goalDirection, List<int> idxList = null, float timeStep = 0.0333333f, bool penalty = false, bool shotOnTarget = true)
		{
			float penaltySaveProbMin = 0.1f;
			float penaltySaveProbMax = 0.7f;
			float diveMin = 1f;
			float diveMax = 4f;
			cMatchSetup.cDimensions dim = this.soccerEngine.matchSetup.dimensions;
			cPlaces places = this.soccerEngine.places;
			cMatch match = this.soccerEngine.match;
			float goalWidthX = cSoccerEngine.GOAL_X;

			// Later writes use both the indexer and Add, so the dictionary must exist first.
			if (result.engineStateInfo == null)
			{
				result.engineStateInfo = new Dictionary<string, object>();
			}

			bool success = false;
			SeFixtureInfo.SePlayerInfo attrib = this.getCurrentAttributes();
			// The sample points are read straight from the ball, at 1/30 s spacing.
			v3d[] ballPosList = match.ball.posList;
			float postLengthZ = dim.goal.vz;
			v3d pos = collInfo.pPos;
			int iP = 0;

			// The collision's x sign selects which pair of posts (index 0 or 1) is tested.
			if (pos.vx > 0f)
			{
				iP = 1;
			}

			v3d frontP = places.frontPost[iP];
			v3d backP = places.backPost[iP];
			float padding = 0.5f;
			// The collision's y and z are tested against a rectangle from back-post y plus 0.5 to
			// front-post y minus 0.5, up to the post height plus 0.5.
			bool fitsBetweenPosts = cGameutil.inVerticalRectX(new v3d(pos.vy, 0, pos.vz), new cRect(new v3d(backP.vy + padding, 0f, 0f), new v3d(frontP.vy - padding, 0f, postLengthZ + padding)));
			
			if (fitsBetweenPosts)
			{
				float bestT = 10000f;
				int bestIndex = -1;
				// idxList must not be null when the ball fits the goal, since its Count is read
				// here.
				int maxIndex = idxList.Count;

				if (penalty)
				{
					// On a penalty the dive point is the last pruned sample, or none when idxList
					// is empty.
					bestIndex = maxIndex > 0 ? idxList[maxIndex - 1] : -1;
				}
				else
				{
					maxIndex = match.ball.posListLength - 1;

					// Open-play dives scan samples 1 to posListLength - 2 and keep the one the
					// keeper can reach soonest.
					for (int i = 1; i < maxIndex; i++)
					{
						float t = i * (1f / 30f);

						// Only samples below height 3 are considered for a dive.
						if (ballPosList[i].vz < 3f)
						{
							float tDive = this.interceptPointDive(ballPosList[i], t, 6f);

							if (tDive >= 0f)
							{
								if (tDive < bestT)
								{
									bestT = tDive;
									bestIndex = i;
								}
							}
						}
					}
				}
				
				if (bestIndex >= 0)
				{
					v3d diveCheckPos = v3d.clone(ballPosList[bestIndex]);
					
					// For an off-target shot the dive is aimed no wider than 3.7 from centre.
					if (!shotOnTarget && System.Math.Abs(diveCheckPos.vy) > 3.7f)
					{
						diveCheckPos.vy = 3.7f * System.Math.Sign(diveCheckPos.vy);
					}

					if (penalty)
					{
						diveCheckPos.vx = goalWidthX * goalDirection;
						float penaltySaving = attrib.savingPenalties;
						// The save chance maps (penalties - savingPenalties + 1)·0.5 into
						// 0.1..0.7; for example both at 0.5 give 0.5, then 0.5·0.6 + 0.1 = 0.4.
						float penaltyProb = (attributes.penalties - penaltySaving + 1f) * 0.5f;
						penaltyProb = penaltyProb * (penaltySaveProbMax - penaltySaveProbMin) + penaltySaveProbMin;

						// A successful draw mirrors the dive point to the other side and flags
						// wrongWay.
						if (penaltyProb > soccerEngine.rand.Float())
						{
							diveCheckPos.vy *= -1f;
							result.engineStateInfo["wrongWay"] = true;
						}
						
						// Every penalty dive point is then shifted by 1 to 4 in y, more for a
						// lower savingPenalties; 0.5 gives +2.5.
						diveCheckPos.vy += diveMin + (diveMax - diveMin) * (1f - penaltySaving);
					}

					float t = bestIndex * (1f / 30f);
					// keeperDive sets the keeper's run; its stop time schedules the get-up
					// animation on the next lines.
					float diveTime = this.keeperDive(match.ball.getPosition(0f), diveCheckPos, t, this.team.goalDirection, penalty);
					CalculateKeeperDiveAnimation(this, ballPosList[bestIndex], match.time, match.time + diveTime);
					match.AddPlayerAnimation(this, PlayerAnimation.GET_UP_KEEPER, match.time + this.run.stop);
					this.setIndependent(indyTypes.DIVING);
					
					float keeperReachMin = 0.1f;
					float keeperReachMax = 1.1f;
					v3d pos2 = this.getPosition(t);

					v3d.sub(pos2, ballPosList[bestIndex], false);
					pos2.vz = 0f;

					float dist = v3d.length(pos2);
					// Reach grows with positioning from 0.1 to 1.1; for example positioning 0.6
					// gives 0.7, and only the horizontal distance at time t is compared.
					float reach = keeperReachMin + (keeperReachMax - keeperReachMin) * this.attributes.positioning;
					
					if (dist <= reach)
					{
						result.playerOnBall = this.playerNum;
						result.teamInPlay = this.team.homeAway;
						result.t = t;
                        result.engineState = cPlayState.KEEPER_BALL_GAINED;
						// These are the holders before the save, as in shoot's keeper branch.
						cPlayerID[] players = new cPlayerID[]{new cPlayerID(match.playerOnBall, match.teamInPlay), new cPlayerID(match.prevPlayerOnBall, match.prevTeamInPlay)};
						result.engineStateInfo["type"] = "tackle";
						result.engineStateInfo.Add("players", players);
						result.engineStateInfo.Add("saveMethod", 3);
						success = true;
					}
				}
			}
			else
			{
				// When the ball misses the goal frame, the keeper still animates toward the middle
				// sample, with zero dive time and a get-up 1 s later, and the method returns
				// false.
				int idx = Mathf.RoundToInt((ballPosList.Length - 1f) / 2f);

				if (idx < 0)
				{
					idx = 0;
				}

				CalculateKeeperDiveAnimation(this, ballPosList[idx], match.time, match.time);
				match.AddPlayerAnimation(this, PlayerAnimation.GET_UP_KEEPER, match.time + 1f);
			}

			return success;
		}
		
		/// <summary>
		/// Info must hold "action" and "direction" (a v3d or null); a "standoff" key, whatever its
		/// value, switches to a fixed speed-4 change of direction.
		/// </summary>
		public cPlayResult dribble(Dictionary<string, object> info)
		{
			cPlayResult result = new cPlayResult();
			Dictionary<string, object> engineStateInfo = new Dictionary<string, object>();
			float speed = 0f;
            bool changedDir = false;

            // Standoff sets the player's standOff field as well as the local flags.
            if (info.ContainsKey("standoff"))
			{
				standOff = true;
                changedDir = true;
				speed = 4.0f;
			}
			
			int action = (int)info["action"];

			v3d dir = (v3d)info["direction"];
			
			cMatch match = this.soccerEngine.match;

            cTeam otherTeam = this.team.getOtherTeam();

            float goalLineX = cSoccerEngine.GOAL_X;
			
			cBall ball = match.ball;
			
			int state = cPlayState.BALL_IN_PLAY;

			int goalDirection = this.team.goalDirection;
			float error = 0f;
			float slowIntensity = 0;
			float oldT = 0.0666666f;
			v3d pos = this.getPosition(0f);
			v3d goalTar = null;
			v3d goPos = new v3d(goalLineX * goalDirection, 0f, 0f);
			
			// With no direction given the dribble heads straight down the pitch, or at the goal
			// centre once x·goalDirection exceeds 24.
			if (dir == null)
			{
				goalTar = new v3d(goalDirection, 0f, 0f);

				if ((pos.vx * goalDirection) > 24)
				{
					v3d diff = v3d.sub(goPos, pos, false);
                    goalTar = v3d.normalize(diff, false);
				}
			}
			else
			{
				goalTar = dir;
			}

			v3d runVel = cRun.vel(run, 0f);

			// inDir is the run velocity's component along the target direction; a negative value
			// means the player is running away from it.
			float inDir = v3d.dot(runVel, goalTar);

			v3d dribeKick = null;
			

			// When running away, the direction becomes the normalised sum of the run direction and
			// the target, a turn halfway, with a short 0.5 push and 0.5 error.
			if (inDir < 0f)
			{
				v3d.normalize(runVel, false);
				v3d sum = v3d.add(runVel, goalTar, false);
                goalTar = v3d.normalize(sum, true);

				dribeKick = v3d.scale(goalTar, 0.5f, true);
				error = 0.5f;
			}
			else
			{
				// A standoff push is 1 to 2 long with no error.
				if (changedDir)
				{
					float error2 = 1f + soccerEngine.rand.Float();
					dribeKick = v3d.scale(goalTar, error2, true);
					error = 0;
				}
				else
				{
					// A normal push is the forward speed plus dribbleKickLength(), cut to 60%
					// within 20 of the goal centre; its error never exceeds the push length.
					float dist = inDir + dribbleKickLength();
					
					if ((double)v3d.dist(goPos, pos) < 20)
					{
						dist *= 0.6f;
					}

					dribeKick = v3d.scale(goalTar, dist, true);
					error = System.Math.Min(dist, dribbleError());
				}
			}

			v3d newPos = v3d.add(dribeKick, getPosition(0f), false);
			// onPitch becomes true only when the target was outside the pitch by the 1 margin and
			// had to be clamped; a completed tackle then turns into a long ball below.
			bool onPitch = false;

			if (!soccerEngine.isOnPitch(newPos, 1f))
			{
				onPitch = true;
				match.clampToPitch(newPos, 1f);
			}

			// The push target is scattered in x and y by a random distance up to error.
			v3d shift = soccerEngine.rand.randXY(soccerEngine.rand.Float() * error);

			v3d.add(newPos, shift, false);

			// Standoff keeps its speed of 4; other dribbles use the slow dribble speed.
			if (!changedDir)
			{
				speed = getSlowDribbleSpeed();

				if (soccerEngine.seController.debugDribbleVelocity)
				{
					speed += (this.maxSpeed() - speed) * slowIntensity;
				}
			}

            move(newPos, 1, speed, 0f, 0f, 1f);

            v3d ballCurrPos = ball.getPosition(0f);
			// A ball above 0.05 gets half the control size, which also halves distPerSec used in
			// the rate below.
			float ballControlSize = 0.2f;
			float ballControlX = 0f;
			
			if (ballCurrPos.vz > 0.05f)
			{
				ballControlSize = 0.1f;
			}
			
			float distPerSec = ballControlSize / match.ball.movement.mass;
			// This is the ball's rolling distance over run.stop with decay rate k, (1 - e^(-k·T))
			// / k. kickSpeed is the speed that covers distRunToStop in that time. For example, k =
			// 0.2 and T = 1 give about 0.906, so a 2-unit gap needs a speed of about 2.21. T has stopTime's floor
			// of 0.01 (below): a dribble on the spot has a run of 0, and 0 / 0 kicked the ball to NaN.
			float dRate = 2f * (1f - (float)System.Math.Pow((double)(float)System.Math.Exp(1d), -distPerSec * System.Math.Max(run.stop, 0.01f))) / (2f * distPerSec);
			v3d diffP = v3d.sub(newPos, ballCurrPos, true);
			diffP.vz = 0f;
			float distRunToStop = v3d.length(diffP);
			// kickSpeed is the gap from ball to target divided by the rolling factor; for example
			// a gap of 2 with dRate 0.906 gives about 2.21.
			float kickSpeed = (distRunToStop / dRate);
			p3d ballInfo = null;

			if (kickSpeed < 0.1f)
			{
				kickSpeed = 0.1f;
			}
			
			ballInfo = calcKick(newPos, new cRange(kickSpeed, kickSpeed), ballControlX, null, ballControlSize, ballControlSize, true);
			
			// Same 0.01 floor as in dRate, so the sampled path below is never zero-length.
			float stopTime = run.stop;

			if (stopTime < 0.01f)
			{
				stopTime = 0.01f;
			}
			
			int playerOnBall = this.playerNum;
			string teamInPlay = this.team.homeAway;

			ball.kick(ballInfo, false, false);
            // countNoShots is set only by debug flags and only when the opponents are the away
            // team; it disables tackles and interceptions.
            bool countNoShots = otherTeam.homeAway == TEAM_AWAY && (match.seController.debugNoBotTackle || match.seController.debugKnobbleBots);

            // Standoffs skip the tackle and interception checks 70% of the time, leaving the ball
            // in play with the dribbler.
            if (!changedDir || soccerEngine.rand.Float() < 0.3f)
			{
				// Samples here are 1/15 s apart, and every interception time below uses oldT.
				v3d[] ballPosList = ballInfo.genPoints(ball, stopTime, oldT, false);

				List<int> idxList = p3d.prunePoints(ballPosList, ball.posListLength, false);
				
				cPlayResult tackle = otherTeam.sliderCheckInterception(ballPosList, idxList, oldT, idxList.Count - 1);
				// Opponents busy with independent actions or with paceScale below 1 cannot
				// intercept.
				List<int> ignorePlayers = otherTeam.getIndependent(false);

				foreach (KeyValuePair<int, cPlayer> item in otherTeam.teamPos)
				{
					cPlayer player = item.Value;

					if (player.paceScale < 1f)
					{
						ignorePlayers.Add(player.playerNum);
					}
				}

				cInterception teamIPT = otherTeam.checkInterception(ballPosList, idxList, oldT, idxList.Count - 1, 0.05f, ignorePlayers);
				
				if (tackle != null && !countNoShots)
				{
					// A slide tackle wins when no one intercepts or when it happens no later than
					// the interception.
					if (teamIPT.index == -1 || tackle.t <= (idxList[teamIPT.index] * oldT))
					{
                            engineStateInfo.Add("tackleLoser", this);
                            engineStateInfo.Add("tackleType", this);
                            engineStateInfo["type"] = "tackle";
                            // createFoulCheck writes tackleType with the indexer, so the value
                            // added just above is replaced by SLIDE rather than raising a
                            // duplicate-key exception.
                            createFoulCheck(this, match.teams[tackle.teamInPlay].players[tackle.playerOnBall], tackleTypes.SLIDE, engineStateInfo);
                            tackle.engineStateInfo = engineStateInfo;
                            return tackle;
					}
				}

				cPlayer interceptPlayer = null;

				if (teamIPT.index >= 0 && !countNoShots)
				{
					int interceptIPT = idxList[teamIPT.index];
					v3d interceptTargetPos = ballPosList[interceptIPT];
					interceptPlayer = teamIPT.player;
					// stopTime becomes the interception time, so the result's t reflects it even
					// when the duel below fails.
					stopTime = interceptIPT * oldT;
					interceptPlayer.move(interceptTargetPos, MODE_LINEAR, interceptPlayer.maxSpeed(), stopTime, 0f, 1f);

					// A duel is only rolled when the dribbler will be within 2 of the interception
					// point then; otherwise the interception always succeeds.
					v3d afterInterceptPositionEstimation = this.getPosition(stopTime);

					float d = v3d.dist(interceptTargetPos, afterInterceptPositionEstimation);
					bool tackleCompleted = true;

					if (d < 2f)
					{
						// Indexed by tacklingstyle, so it must be 0..5; the dribbler's team style
						// sets press, the interceptor's team style sets tackling.
						float[] tacklingValues = new float[] { 0f, -0.13f, -0.07f, 0f, 0.07f, 0.13f };
						cTactics tactics = this.soccerEngine.match.getTeamTactics(this.team.homeAway, true);
						cInstructions instructions = tactics.inst;
						int tacklingstyle = instructions.tacklingstyle;
						float press = tacklingValues[tacklingstyle];

						tactics = this.soccerEngine.match.getTeamTactics(interceptPlayer.team.homeAway, true);
						instructions = tactics.inst;
						tacklingstyle = instructions.tacklingstyle;

						// An interceptor with any yellow card has their style lowered by 2, but
						// not below 1.
						List<float> ycs = interceptPlayer.team.squad.getYCs(interceptPlayer.playerNum - 1);
						if (ycs.Count > 0)
							tacklingstyle = System.Math.Max(1, tacklingstyle - 2);

						float tackling = tacklingValues[tacklingstyle];
                        press += attributes.dribbling;

						// A keeper at position 1 duels with 0.2 plus oneOnOnes and scales the
						// dribbler's press by 0.2.
						if (interceptPlayer.teamPos != 1)
						{
							tackling += interceptPlayer.attributes.tackling;
						}
						else
						{
							tackling = 0.2f + interceptPlayer.attributes.oneOnOnes;
							press *= 0.2f;
						}

						// The difference is mapped to 0..1 and raised to 0.25; for example
						// tackling 0.6 and press 0.7 give 0.45, then about 0.82 chance the tackle
						// holds.
						float intensity = tackling - press;
						intensity = (intensity + 1f) * 0.5f;
						intensity = (float)System.Math.Pow(intensity, 0.25);

						if (soccerEngine.rand.Float() > intensity)
						{
							tackleCompleted = false;
						}
					}
					
					// A failed duel changes nothing else: the interceptor keeps the move ordered
					// above and the state stays BALL_IN_PLAY.
					if (tackleCompleted)
					{
						if (onPitch)
						{
							v3d dirDirection = this.getPosition(0f);
							v3d targetPassPos = null;

                            // Near the own goal line the ball goes to x = 51 toward the own end
                            // and 20 further out; near the far goal line to x = 49 and 20 back
                            // toward centre; otherwise 15 along x and to y = 37 on the player's
                            // side.
                            if ((dirDirection.vx * goalDirection) < -goalLineX + 1.5f)
							{
								targetPassPos = new v3d(51f * -goalDirection, dirDirection.vy + 20f * System.Math.Sign(dirDirection.vy), 0f);
							}
							else if ((dirDirection.vx * goalDirection) > goalLineX - 1.5f)
							{
								targetPassPos = new v3d(49f * goalDirection, dirDirection.vy - 20f * System.Math.Sign(dirDirection.vy), 0f);
							}
							else
							{
								targetPassPos = new v3d(dirDirection.vx + 15f, 37f * System.Math.Sign(dirDirection.vy), 0f);
							}

							Dictionary<string, object> options = new Dictionary<string, object>(){ { "action", cPlayState.LONG_PASS}, { "passPos", targetPassPos}, { "angle", -1f}, { "radius", 5f }};

                            result = longBall(options);

							return result;
						}
						
						// A completed tackle gives the ball to the interceptor's team as a loose
						// ball with action TACKLE.
						playerOnBall = interceptPlayer.playerNum;
						teamInPlay = otherTeam.homeAway;
						state = cPlayState.LOOSE_BALL;
						action = cPlayState.TACKLE;

                        engineStateInfo = new Dictionary<string, object>();
                        engineStateInfo.Add("type", "tackle");
                        engineStateInfo.Add("interceptVel", new v3d(0f, 0f, 0f));

                        createFoulCheck(this, interceptPlayer, tackleTypes.TACKLE, engineStateInfo);

                        match.AddPlayerAnimation(interceptPlayer, PlayerAnimation.TACKLE, match.time + stopTime);
					}
				}
				else
				{
					// getOtherTeam is used here as elsewhere, so blockers are opponents within 3
					// of the push target; the first one only gets a form update.
					cTeam myTeam = this.team.getOtherTeam();
                    List<int> blockerList = myTeam.getPlayersInCircle(newPos, 3f);

					if (blockerList.Count > 0)
					{
						interceptPlayer = myTeam.players[blockerList[0]];
					}

					otherTeam.block(this, 0f);
					
					// A push target off the pitch (zero margin) with a sampled collision turns
					// into the matching dead-ball state at the collision time.
					if (!soccerEngine.isOnPitch(newPos, 0f))
					{
						cCollisionInfo collInfo = p3d.collidePoints(ballPosList, ball, ball.posListLength, true, oldT, 0f);

						if (collInfo != null)
						{
							Dictionary<string, object> stateInfo = createDeadBallEngineStateInfo(collInfo);
							state = (int)stateInfo["engineState"];
							engineStateInfo = (Dictionary<string, object>)stateInfo["engineStateInfo"];
							stopTime = collInfo.t;
						}
					}
				}

				// The interceptor or blocker's form counts as a success only when the ball became
				// loose.
				if (interceptPlayer != null)
				{
					interceptPlayer.updateForm(FORM_TACKLE, state == cPlayState.LOOSE_BALL, 0.5f, 0.8f, 0.8f);
				}
			}
			
			// Without an interception or dead ball, the dribbler keeps the ball and t is the end
			// of the run.
			result.t = stopTime;
			result.engineState = state;
			result.engineStateInfo = engineStateInfo;
			result.teamInPlay = teamInPlay;
			result.action = action;
			result.playerOnBall = playerOnBall;
			return result;
		}


		/// <summary>
		/// Marks engineStateInfo for a foul check; player is the one tackled and interceptPlayer
		/// the tackler, and the dictionary must not already hold checkFoul, foulTackled, fouledTeam
		/// or foulTackler, since Add throws on duplicates.
		/// </summary>
		public void createFoulCheck(cPlayer player, cPlayer interceptPlayer, tackleTypes type, Dictionary<string, object> engineStateInfo)
		{
			
			engineStateInfo.Add("checkFoul", true);
            engineStateInfo.Add("foulTackled", player.playerNum);
            engineStateInfo.Add("fouledTeam", player.team.homeAway);
			engineStateInfo.Add("foulTackler", interceptPlayer.playerNum);
			// The indexer lets this overwrite a tackleType already present.
			engineStateInfo["tackleType"] = type;
		}


		/// <summary>
		/// Returns null when the ball is controlled cleanly, or a CONTROL action with the deflected
		/// "velocity" that control() then plays; goPos here is the own goal, the end opposite
		/// goalDirection.
		/// </summary>
		public Dictionary<string, object> checkBallControl()
		{
			float errorK = 0.5f;
			cMatch match = this.soccerEngine.match;
			cBall ball = match.ball;
			v3d vel = null;
			int goalDirection = this.team.goalDirection;
			float goalLineX = cSoccerEngine.GOAL_X;

			float halfPitchWidth = cSoccerEngine.pitchHalfWidth;
			v3d goPos = new v3d(goalLineX * -goalDirection, 0f, 0f);
			v3d tPos = ball.getPosition(0f);

			Dictionary<string, object> engineInfo = null;

			// Only receptions after a shot, long ball, interception or pass can go wrong; anything
			// else returns null.
			bool shouldTryRandomDirectionWhenOffside = match.prevAction == (int)cSoccerEngine.actions.SHOOT || match.prevAction == (int)cSoccerEngine.actions.LONG_BALL || match.prevAction == (int)cSoccerEngine.actions.INTERCEPT || match.prevAction == (int)cSoccerEngine.actions.PASS;
			
			if (!shouldTryRandomDirectionWhenOffside)
			{
				return null;
			}

			Dictionary<string, object> engineStateInfo = match.engineStateInfo;

			// A pending foul check replaces the normal error: if the fouled player is within 2,
			// the ball pops off in a random direction at 8 to 23 horizontally and up to 8
			// vertically; otherwise null.
			if (engineStateInfo != null && engineStateInfo.ContainsKey("checkFoul"))
			{
				string tackledTeam = (string)engineStateInfo["fouledTeam"];
                int tackledPlayer = (int)engineStateInfo["foulTackled"];
				cPlayer tackled = match.teams[tackledTeam].players[tackledPlayer];

				if (tackled != null)
				{
					v3d tackledPosition = tackled.getPosition(0f);
					float tackledDist = v3d.dist(getPosition(0f), tackledPosition);

					if (tackledDist < 2f)
					{
						vel = this.soccerEngine.rand.randXY(8f + this.soccerEngine.rand.Float() * 15f);
						vel.vz = this.soccerEngine.rand.Float() * 8f;

						// Within 10 of the own goal line, a pop-off heading toward the own goal
						// has its x reversed.
						if (goalLineX - (tPos.vx * -goalDirection) < 10f && (vel.vx * -goalDirection) > 0f)
						{
							vel.vx *= -1f;
						}

						engineInfo = new System.Collections.Generic.Dictionary<string, object>(){ { "action", cPlayState.CONTROL }, { "velocity", vel }};

						return engineInfo;
					}
				}
				
				return null;
			}
			else if ((match.prevEngineState == cPlayState.TACKLED) && ((tPos.vx * goalDirection) < 45))
			{
				// After a tackle, a ball short of x·goalDirection 45 is always controlled.
				return null;
			}
			
			float distToGoal = v3d.dist(tPos, goPos);

			// No control error within 16 of the own goal.
			if (distToGoal < 16.0)
			{
				return null;
			}
			
			distToGoal = v3d.dist(tPos, new v3d(goalLineX * goalDirection, 0f, 0f));

			// Within 14 of the attacking goal, composure^2.5 is the chance to control cleanly; for
			// example composure 0.8 gives about 0.57.
			if (distToGoal < 14)
			{
				double jamSlotScore = (double)attributes.composure;
				float jamProb = (float)System.Math.Pow(jamSlotScore, 2.5);

				if (jamProb > this.soccerEngine.rand.Float())
				{
					return null;
				}
			}

			v3d ballVel = ball.getVelocity(0f);
			v3d shootVel = getVelocity(0f);
			v3d velDiff = v3d.sub(ballVel, shootVel, true);

			float diffLength = v3d.length(velDiff);
			// Relative speed between ball and player, as a fraction of 20 and capped at 1.
			float speedPercent = diffLength / 20f;

			if (speedPercent > 1f)
			{
				speedPercent = 1f;
			}

			// skill rises as control falls, so weaker players make larger errors.
			float skill = 1f - attributes.control;

			// t is the time since the last state, capped at 1, and forced to 1 after action PASS, so
			// quick touches raise the error.
			float t = match.time - match.prevStateTime;

			if (match.prevAction == (int)cSoccerEngine.actions.PASS)
			{
				t = 1f;
			}

			if (t > 1f)
			{
				t = 1f;
			}
			
			if (tPos.vz < 0.9f)
			{
				// For example, relative speed 20 (percent 1), t = 0.5 and control 0.5 give
				// 1·1·1.25 - 0.2 = 1.05, which is capped to 0.1. Because of that cap, the branch
				// test below depends only on how close |y| is to halfPitchWidth.
				float errorProb = (speedPercent * (1.5f - t)) * (1f + skill * errorK) - 0.2f;

				// Slow or late touches give a non-positive value and a clean control.
				if (errorProb <= 0f)
				{
					return null;
				}
				
				if (errorProb > 0.1f)
				{
					errorProb = 0.1f;
				}

				float error = errorProb;

				// More than 10 from the touchline the ball goes in the findBestControl direction
				// with jitter, scaled by relative speed·error·3 (10·0.1·3 = 3 for relative speed
				// 10 at the cap), plus the player's velocity.
				if (errorProb < 0.3f && (halfPitchWidth - System.Math.Abs(tPos.vy)) > 10f)
				{
					vel = this.findBestControl();
					
					v3d.add(vel, this.soccerEngine.rand.randXY(this.soccerEngine.rand.Float() * errorProb), false);
					
					vel = v3d.scale(vel, diffLength * error * 3f, false);

					v3d.add(vel, shootVel, false);
					
				}
				else
				{
					// Near the touchline the ball is pushed against the horizontal relative
					// velocity, scaled by that speed times error, plus the player's velocity.
					v3d opp = new v3d(-velDiff.vx, -velDiff.vy, 0f);
					
					v3d.normalize(opp, false);

					float dot = v3d.dot(opp, velDiff);
					
					vel = v3d.scale(opp, -dot * error, false);

					v3d.add(vel, shootVel, false);
				}
			}
			else if (teamPos == 1)
			{
				// A keeper at position 1 never miscontrols a ball at or above 0.9.
				return null;
			}
			else
			{
				// Headers use 2 - t instead of 1.5 - t and a fixed 0.5 skill factor, clamped to
				// 0..1; error then lies between 0.2 and 0.4.
				float headerErrorProb = speedPercent * (2f - t) * (1f + skill * 0.5f) - 0.2f;

				headerErrorProb = System.Math.Max(System.Math.Min(headerErrorProb, 1f), 0f);

				float error = 0.2f + headerErrorProb * 0.2f;

				if (error > 0.5f)
				{
					error = 0.5f;
				}

				if (headerErrorProb < 0.3f && (halfPitchWidth - System.Math.Abs(tPos.vy)) > 10f)
				{
					vel = this.findBestControl();
					v3d.add(vel, this.soccerEngine.rand.randXY(this.soccerEngine.rand.Float() * headerErrorProb), false);
					// Note the negative scale: in this header branch the findBestControl direction
					// is reversed.
					vel = v3d.scale(vel, -diffLength * error, false);
					v3d.add(vel, shootVel, false);
				}
				else
				{
					// The touchline header adds up to 0.5 of random sideways jitter before
					// renormalising.
					v3d opp = new v3d(-velDiff.vx, -velDiff.vy, 0f);
					v3d.normalize(opp, false);
					v3d.add(opp, soccerEngine.rand.randXY(soccerEngine.rand.Float() * 0.5f), false);
					v3d.normalize(opp, false);
					float dot = v3d.dot(opp, velDiff);
					vel = v3d.scale(opp, -dot * error, false);
					v3d.add(vel, shootVel, false);
				}
			}
			
			// distToGoal now holds the distance to the attacking goal (set above), so this applies
			// within 25 of it.
			if (distToGoal < 25f)
			{
				v3d targetGoal = new v3d(-goalLineX * goalDirection, -4.5f * goalDirection, 0f);
				v3d ballToTarget = v3d.sub(targetGoal, tPos, true);

				// The 2D cross product tests which side of the target point the velocity passes;
				// if positive, the point's y is mirrored and retested, and a negative result flips
				// the velocity's x.
				if (vel.vx * ballToTarget.vy - vel.vy * ballToTarget.vx > 0f)
				{
					targetGoal.vy *= -1f;
					ballToTarget = v3d.sub(targetGoal, tPos, true);

					if (vel.vx * ballToTarget.vy - vel.vy * ballToTarget.vx < 0f)
					{
						vel.vx *= -1f;
					}
				}
			}
			
			engineInfo = new System.Collections.Generic.Dictionary<string, object>(){ { "action", cPlayState.CONTROL }, { "velocity", vel }};

			return engineInfo;
		}
		
		public cPlayResult control(Dictionary<string, object> info)
		{
			// Expects the dictionary built by checkBallControl, using only its "velocity".
			p3d ballInfo = calcFreeBall((v3d)info["velocity"], cSoccerEngine.gravity, null);
			soccerEngine.match.ball.kick(ballInfo, false, false);
			
			// Free-ball interception samples every 1/15 s, as in dribble.
			cPlayResult result = interceptFreeBallNew(ballInfo, 0.0666666f);
			result.action = cPlayState.CONTROL;
			
			// If the opponents would win the ball and this player started in their own half, the
			// top pass option is played instead, when one exists.
			if (result.teamInPlay != team.homeAway && (startPosition.vx * team.goalDirection) < 0f)
			{
				System.Collections.Generic.List<cDecisionScore> passOptions = new System.Collections.Generic.List<cDecisionScore>();
                getBestPassScore(passOptions, new float[1]);

                if (passOptions.Count > 0)
                {
                    result = this.pass(passOptions[0].options);
                }
            }
			
			// The own team's offside check runs first, then the opponents'; the first non-null
			// result replaces the control outcome.
			cPlayResult offsideCheck = team.checkOffsideNew(this, result.playerOnBall, result.teamInPlay, result.t);

			if (offsideCheck != null)
			{
				return offsideCheck;
			}
			
			offsideCheck = team.getOtherTeam().checkOffsideNew(this, result.playerOnBall, result.teamInPlay, result.t);
			
			if (offsideCheck != null)
			{
				return offsideCheck;
			}
			
			return result;
		}
    }
}
