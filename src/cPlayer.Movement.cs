/*
 * Movement and on-ball decision making for a player, split across this part of cPlayer. Every move
 * goes through setRun, where the playerMoved flag acts as a lock: the first run set after
 * removeRun wins and later ones are ignored. move builds that run from startPosition, and when the
 * path would cross a goal it detours through avoidGoal. selectAction and selectKeeperAction
 * collect scored options into a list, sort them and pick one. freeKick dispatches a chosen action
 * to pass, longBall or shoot. findBestDribble and findBestControl look for the widest angular gap
 * between nearby players, and calcKick, calcKickFromAngle and calcFreeBall build the p3d flight of
 * a kicked ball.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio {

    public partial class cPlayer {
        /// <summary>
        /// A teamPos of 1 changes selectAction: that player skips the ball-control check, may
        /// always pass and also gets catch-ball scoring.
        /// </summary>
        public void setTeamPos(int teamPos) {
            this.teamPos = teamPos;
        }

        /// <summary>
        /// Only takes effect while playerMoved is false, so the first run set after a reset wins
        /// and later calls are ignored. The run it replaces is kept in oldRun so removeRun can
        /// restore it.
        /// </summary>
        public void setRun(cRun run) {
            if (playerMoved == false) {
                oldRun = this.run;
                this.run = run;
                playerMoved = true;
                runFromFormation = false;
            }
        }
        /// <summary>
        /// Restores the run saved by setRun and reopens the lock. When oldRun is null nothing
        /// changes, so playerMoved keeps its current value and setRun stays blocked if it was set.
        /// </summary>
        public void removeRun() {
            if (oldRun != null) {
                run = oldRun;
                playerMoved = false;
                runFromFormation = false;
            }
        }
        public bool hasRun() {
            return playerMoved;
        }
        /// <summary>
        /// Independent players extend their current run, offset by the time past its stop, and the
        /// method then returns 0. This path reads run.stop, so run must already exist. Other
        /// players drop the lock and get a fresh run from move, with no stop-at-end and unscaled
        /// acceleration, and the method returns that run's duration.
        /// </summary>
        public float appendRun(v3d v, int transition = 0, float exactSpeed = 9f, float time = 0, float stopAtEnd = 0, float accelMul = 1) {
            float ret = 0;
            if (independent) {
                run = cMovement.append(this, v, exactSpeed, 10, transition, time - run.stop);
            } else {
                removeRun();
                ret = move(v, transition, exactSpeed, time, 0, 1);
            }
            return ret;
        }
        /// <summary>
        /// Builds a run that keeps out of the goal frame. Start and end are cloned so the caller's
        /// vectors are not changed, and the speed argument is replaced by a fixed 4. run is cleared
        /// so the cMovement.append calls below start from nothing, or from the emerge leg when the
        /// start is inside the goal.
        /// </summary>
        public cRun avoidGoal(cGoal goal, v3d start, v3d end, float speed) {
            v3d s = v3d.clone(start);
            v3d e = v3d.clone(end);
            int smallSafe = 0;
            cMatch match = cMatch.instance;
            speed = 4f;

            run = null;
            bool startInside = cRun.pointInsideAABB(s, goal.goalAABB);
            bool endInside = cRun.pointInsideAABB(e, goal.goalAABB);
            // With both ends inside the goal box there is nothing to go around, so a single
            // straight run is returned.
            if (startInside && endInside) {
                return cMovement.moveBySpeed(s, e, speed, startVelocity, maxAccel());
            } else if (startInside && !endInside) {
                // When starting inside the goal and ending outside, the first leg goes to the goal
                // line at the same y. The detour below then starts from that point.
                v3d emerge = new v3d(cSoccerEngine.pitchHalfLength * goal.sign, s.vy, 0);
                run = cMovement.moveBySpeed(s, emerge, speed, startVelocity, maxAccel());
                s = emerge;
            }
            if (endInside == false) {
                v2d[] aroundGoal = goal.goalAABBwhole;

                // side is taken after the start is pushed out of the box but before the end is, so
                // it reflects the original end point.
                s = cRun.projectPointOutOfAABB(s, aroundGoal);
                float side = cRun.getAABBSide(s, e, aroundGoal);
                e = cRun.projectPointOutOfAABB(e, aroundGoal);
                // Each pass hops to a box edge on the chosen side and appends a leg, until the
                // straight segment to the end is clear. smallSafe caps this at 20 hops.
                while (smallSafe++ < 20 && cRun.lineSegVAABB(s, e, aroundGoal)) {
                    v2d edge = cRun.getAABBEdge(s, e, aroundGoal, side);

                    s.vx = edge.x;
                    s.vy = edge.y;

                    run = cMovement.append(this, s, speed, 10, 1);
                }
                run = cMovement.append(this, e, speed, 10, 1);
            }
            else {
                v2d result = null;
                // side follows whichever point lies further from the centre line. For example,
                // s.vy = 2 and e.vy = -3 give side -1.
                float side = Math.Sign(s.vy);
                if (Math.Abs(e.vy) > Math.Abs(s.vy)) { 
                    side = Math.Sign(e.vy);
                }
                // Keeps the target 0.1 inside the back and side walls, so the last leg ends inside
                // the net rather than on a wall.
                if (goal.sign > 0) {
                    if (e.vx > goal.goalAABBback[1].x - 0.1f)
                        e.vx = goal.goalAABBback[1].x - 0.1f;
                } else {
                    if (e.vx < goal.goalAABBback[0].x + 0.1f)
                        e.vx = goal.goalAABBback[0].x + 0.1f;
                }
                if (e.vy < goal.goalAABBside1[0].y + 0.1f)
                    e.vy = goal.goalAABBside1[0].y + 0.1f;
                if (e.vy > goal.goalAABBside0[1].y - 0.1f)
                    e.vy = goal.goalAABBside0[1].y - 0.1f;

                // The back wall only counts while the start is beyond the goal line. A side wall
                // only counts on the side of the start's y.
                while (smallSafe++ < 20 && ((s.vx * goal.sign > cSoccerEngine.pitchHalfLength && cRun.lineSegVAABB(s, e, goal.goalAABBback)) ||
                    (s.vy > 0 && cRun.lineSegVAABB(s, e, goal.goalAABBside0)) ||
                    (s.vy < 0 && cRun.lineSegVAABB(s, e, goal.goalAABBside1)))) {
                    // While still in front of the goal line the route goes round the side box.
                    // Past the line it uses the side box when further out than half of 7.32 (the
                    // goal width), and the back box otherwise.
                    if ((goal.sign > 0 && s.vx < cSoccerEngine.pitchHalfLength) || (goal.sign < 0 && s.vx > -cSoccerEngine.pitchHalfLength)) {
                        if (s.vy > 0) {
                            result = cRun.getAABBEdge(s, e, goal.goalAABBside0, -goal.sign);
                        } else {
                            result = cRun.getAABBEdge(s, e, goal.goalAABBside1, goal.sign);
                        }
                    } else if (Math.Abs(s.vy) > 7.32f / 2f) {
                        if (s.vy > 0) {
                            result = cRun.getAABBEdge(s, e, goal.goalAABBside0, -goal.sign);
                        } else {
                            result = cRun.getAABBEdge(s, e, goal.goalAABBside1, goal.sign);
                        }
                    } else {
                        result = cRun.getAABBEdge(s, e, goal.goalAABBback, -side);
                    }
                    run = cMovement.append(this, new v3d(result.x, result.y, 0), speed, 10, 1);
                    s.vx = result.x;
                    s.vy = result.y;
                }
                run = cMovement.append(this, e, speed, 10, 1);
            }
            return run;
        }

        /// <summary>
        /// Returns the run's duration in seconds, or 0 when the player is already locked by an
        /// earlier run. transition 0 teleports, 1 moves at exactSpeed and anything higher fits the
        /// run to time. Start and target are flattened to the ground.
        /// </summary>
        public float move(v3d v, int transition = 0, float exactSpeed = 9f, float time = 0f, float stopAtEnd = 0f, float accelMul = 1f) {
            float halfPitchLength = cSoccerEngine.pitchLength / 2f;
            v3d s = v3d.flattenZ(startPosition);
            v3d e = v3d.flattenZ(v, true);
            float ret = time;
            cRun r = null;
            if (playerMoved == false) {
                if (transition > 0) {
                    if (transition == 1) {
                        // Goal avoidance applies only when either end lies past the goal line at
                        // that end (goals[1] for positive x) and the segment meets that goal's
                        // whole box.
                        if ((s.vx > halfPitchLength || e.vx > halfPitchLength) && cRun.lineSegVAABB(s, e, cMatch.instance.goals[1].goalAABBwhole)) {
                            r = avoidGoal(cMatch.instance.goals[1], s, e, exactSpeed);
                        } else if ((s.vx < -halfPitchLength || e.vx < -halfPitchLength) && cRun.lineSegVAABB(s, e, cMatch.instance.goals[0].goalAABBwhole)) {
                            r = avoidGoal(cMatch.instance.goals[0], s, e, exactSpeed);
                        } else {
                            r = cMovement.moveBySpeed(s, e, exactSpeed, startVelocity, maxAccel() * accelMul);
                        }
                    } else {
                        if ((s.vx > halfPitchLength || e.vx > halfPitchLength) && cRun.lineSegVAABB(s, e, cMatch.instance.goals[1].goalAABBwhole)) {
                            r = avoidGoal(cMatch.instance.goals[1], s, e, exactSpeed);
                            // avoidGoal always builds at its own speed, so the detour is scaled to
                            // last exactly time.
                            cRun.scale(r, time / r.stop);
                        } else if ((s.vx < -halfPitchLength || e.vx < -halfPitchLength) && cRun.lineSegVAABB(s, e, cMatch.instance.goals[0].goalAABBwhole)) {
                            r = avoidGoal(cMatch.instance.goals[0], s, e, exactSpeed);
                            cRun.scale(r, time / r.stop);
                        } else {
                            r = cMovement.moveByTime(s, e, time, startVelocity, maxAccel() * accelMul);
                        }
                        // For timed moves the effective speed is the final section's velocity, so
                        // effort reflects how fast the timed run ends.
                        exactSpeed = v3d.length(r.sections[r.numSections - 1].vel);
                    }
                    // effort is a 0–1 share of top speed. For example, exactSpeed 9 with maxSpeed
                    // 8 gives 1.125, which is capped to 1.
                    effort = exactSpeed / maxSpeed();
                    if (effort > 1f) {
                        effort = 1f;
                    }
                } else {
                    // Teleport: startPosition is overwritten in place and the player gets a
                    // zero-velocity run at the target.
                    v3d.set(startPosition, v.vx, v.vy, 0);
                    r = new cRun(startPosition, new v3d(0, 0, 0), 0, null);
                }
                setRun(r);
                if (stopAtEnd > 0) {
                    // Applied to run after setRun, which here holds r because the lock was open.
                    cRun.stopAtEnd(run, stopAtEnd);
                }
                ret = r.stop;
                // A zero-length run still reports 0.1, so callers waiting on the returned time
                // always see a positive value.
                if (ret == 0) {
                    ret = 0.1f;
                }
                return ret;
            }
            return 0;
		}
        
		/// <summary>
		/// Keeps a speed-based move from being shorter than minTime. For example, a 2 s run with
		/// minTime 3 is scaled by 1.5 and 3 is returned. A 0 from a locked move is returned
		/// unchanged.
		/// </summary>
		public float moveScaled(v3d v, float exactSpeed, float minTime) {
			float t = move (v, 1, exactSpeed);
			if (t > 0 && t < minTime) {
				cRun.scale(run, minTime/t);
				t = minTime;
			}
			return t;
		}
        /// <summary>
        /// Gives 0 when the player has no run.
        /// </summary>
        public float getRunEndTime() {
            float ret = 0;
            if (run != null) {
                ret = run.stop;
            }
            return ret;
        }
        /// <summary>
        /// Always reports 0.1 s, even when setRun ignores the new run because the player is already
        /// locked.
        /// </summary>
        public float standStill() {
            float stopTime = 0.1f;
            cRun r = cMovement.standStill(startPosition, stopTime);
            setRun(r);
            return stopTime;
        }

        /// <summary>
        /// The exit point depends on type, with bench and subEntrance chosen per team by dirIndex.
        /// The player jogs there with a speed-based move, and the move's duration is returned.
        /// </summary>
        public float leavePitch(string type) {
            float timeToLeave = 0f; ;
            v3d exitPosition = null;
            int teamDirIndex = team.dirIndex;
            float speed = jogSpeed;

            if (type == "tunnel") {
                exitPosition = soccerEngine.places.tunnel;
            } else if (type == "bench") {
                exitPosition = soccerEngine.places.bench[teamDirIndex];
            } else if (type == "subEntrance") {
                exitPosition = soccerEngine.places.subEntrance[teamDirIndex];
            }

            timeToLeave = move(exitPosition, 1, speed);

            return timeToLeave;
        }
        /// <summary>
        /// Only "aerial" computes a value; every other role returns 0.5.
        /// </summary>
        public float ratePlayerForRole(string role) {
            float rating = 0.5f;

            switch (role) {
                case "aerial":
                    // Weights are aerial ability 2, strength 1 and height 4, over 7. With ability
                    // and strength at 0.5 and height mapped to 0.5, this gives (1.5 + 2) / 7 =
                    // 0.5.
                    rating = attributes.aerialAbility * 2f + attributes.strength;
                    rating = (rating + cGameutil.limitRange(attributes.height, 1.50f, 2.00f, 0f, 1f) * 4f) / 7f;
                    break;
                case "pacePullAway":
                    break;
                case "winGroundChallenge":
                    break;
                case "resistGroundChallenge":
                    break;
            }

            return rating;
        }
        public void followMovement(cRun run) {
            // The leader's run goes through cRun.copy instead of being shared, and it is still
            // subject to the setRun lock.
            cRun followRun = cRun.copy(run);

            setRun(followRun);
        }

        /// <summary>
        /// Returns null for a type it does not recognise. options may carry an "ignorePlayers" list
        /// of ints.
        /// </summary>
        public cPlayResult freeKick(string type, Dictionary<string, object> options = null) {
            cPlayResult result = null;

            if (options == null) {
                options = new Dictionary<string, object>();
            }

            List<int> ignorePlayers = null;

            if (options.ContainsKey("ignorePlayers")) {
                ignorePlayers = (List<int>)options["ignorePlayers"];
            }

            // A direct or wide kick becomes indirect when the ball is more than 20 from the long
            // axis, or less than 26 past halfway toward the target goal. For example, x = 30 with
            // goalDirection -1 gives -30, which is indirect.
            if (Math.Abs(match.ball.startPosition.vy) > 20 || (match.ball.startPosition.vx * team.goalDirection) < 26) {
                type = "freeKickIndirect";
            }

            Dictionary<string, object> actionOptions = null;

            if (type == "freeKickIndirect") {
                actionOptions = selectAction(cPlayer.SHOT_FREEKICK, ignorePlayers);

                // Dictionary.Add throws if the key already exists, so the chosen options must not
                // already hold "freeKick".
                actionOptions.Add("freeKick", true);

                // it should be a pass or a long ball
                if ((int)actionOptions["action"] == 1) {
                    result = pass(actionOptions);
                } else if ((int)actionOptions["action"] == 11) {
                    result = longBall(actionOptions);
                } else {
                    // When selectAction gives neither a pass nor a long ball, the fallback is a
                    // placed ground pass to the closest teammate, excluding the kicker.
                    v3d position = getPosition(0);
                    int p = team.getClosePlayer(position, 0, new List<int> { playerNum });
                    var player = team.players[p];

                    actionOptions = new Dictionary<string, object> {
                        { "action", (int)cSoccerEngine.actions.PASS },
                        { "kickReceiver", player },
                        { "kickType", soccerEngine.matchSetup.kick.place },
                        { "alongGround", true },
                        { "minVelocity", false },
                        { "success", true }
                    };
                    result = pass(actionOptions);
                }
            } else if (type == "freeKickWide") {
                // crossBall returns null when it finds no wide target, which leads to the same
                // short-pass fallback.
                actionOptions = crossBall(13f);

                if (actionOptions != null) {
                    actionOptions.Add("freeKick", true);

                    result = longBall(actionOptions);
                } else {
                    // we couldn't find a wide free kick, do a pass instead
                    v3d position = getPosition(0);
                    int p = team.getClosePlayer(position, 0, new List<int> { playerNum });
                    var player = team.players[p];

                    actionOptions = new Dictionary<string, object> {
                        { "action", (int)cSoccerEngine.actions.PASS },
                        { "kickReceiver", player },
                        { "kickType", soccerEngine.matchSetup.kick.place },
                        { "alongGround", true },
                        { "minVelocity", false },
                        { "success", true }
                    };
                    result = pass(actionOptions);
                }
            } else if (type == "freeKickDirect") {
                actionOptions = new Dictionary<string, object> {
                    { "specialType", cPlayer.SHOT_FREEKICK },
                    { "ignorePlayers", ignorePlayers }
                };
                result = shoot(actionOptions);
            }

            return result;
        }

        /// <summary>
        /// Vector from the ball to the centre of the goal line this team attacks, at x =
        /// pitchHalfLength * goalDirection.
        /// </summary>
        public v3d getVecToGoal() {
            cTeam team = this.team;
            int goalDirection = team.goalDirection;

            float pitchX = cSoccerEngine.pitchHalfLength;
            v3d node = new v3d(pitchX * goalDirection, 0, 0);

            v3d ball = soccerEngine.match.ball.getPosition(0);
            v3d vecToGoal = v3d.sub(node, ball, true);

            return vecToGoal;
        }

        /// <summary>
        /// Returns an options dictionary whose "action" key names the chosen action. Ball control
        /// and the debug spot return early. Otherwise each scoring helper adds cDecisionScore
        /// entries to scores, and the winner is picked with noise that shrinks as concentration
        /// rises.
        /// </summary>
        public Dictionary<string, object> selectAction(int specialShotType, List<int> ignore = null) {
            cMatch match = soccerEngine.match;

            v3d vecToGoal = getVecToGoal();

            v3d ball = match.ball.getPosition(0);

            bool standOff = false;

            cTeam oTeam = team.getOtherTeam();

            List<cDecisionScore> scores = new List<cDecisionScore>();

            // A one-element array, so every scoring helper shares the same value and sees changes
            // made by the others.
            float[] maxScore = new float[1] {0};

            cTactics teamTactics = soccerEngine.match.getTeamTactics(match.teamInPlay, true);

            if (match.debugSpot) {
                // debugSpot is a one-shot flag: it is cleared here, so only the next decision
                // becomes the forced long ball.
                match.debugSpot = false;

                match.debugSpotHomeAway = "home";

                int dir = match.teams["home"].goalDirection;

                if (!match.seController.debugSpotHome) {
                    match.debugSpotHomeAway = "away";
                    dir *= -1;
                }

                v3d pos = new v3d(0);

                // Spot types: 1 is level with the ball at y = -45, 0 and 2 are at x = ±65 relative
                // to the home/away direction, and 3 is the nearest opponent's position. Any other
                // type keeps new v3d(0).
                if (match.seController.debugSpotType == 1) {
                    pos = new v3d(ball.vx, -45f, 0);
                } else if (match.seController.debugSpotType == 2) {
                    pos = new v3d(-65f * dir, -0.5f, 0);
                } else if( match.seController.debugSpotType == 0) {
                    pos = new v3d(65f * dir, -0.5f, 0);
                } else if (match.seController.debugSpotType == 3) {
                    int closePlayer = oTeam.getClosePlayer(getPosition(0f), 0, null);
                    pos = oTeam.players[closePlayer].getPosition(0f);
                    match.debugSpotHomeAway = string.Empty;
                }

                if (match.seController.debugSpotSide) {
                    pos.vy *= -1;
                }

                return new Dictionary<string, object> {
                    { "action", (int)cSoccerEngine.actions.LONG_BALL },    // long ball action
                    { "passPos", pos },
                    { "pruneUp",  "both" },
                    { "ability", 0 },
                    { "radius", 0f }
                };
            }
            // Ball control is tried first, except for free kicks and for the teamPos 1 player, and
            // any result it gives is returned at once.
            if (specialShotType != cPlayer.SHOT_FREEKICK && teamPos != 1) {
                var control = checkBallControl();

                if (control != null) {
                    return control;
                }
            }

            // special case for less rest period on free kick
            if (specialShotType == cPlayer.SHOT_FREEKICK) {
                // Short and back passes are scored only when the ball is less than 5 into the
                // attacking half, or on a 20% roll.
                if (ball.vx * team.goalDirection < 5f || soccerEngine.rand.Float() < 0.2f) {
                    getBackPassScore(scores, maxScore);
                    getBestPassScore(scores, maxScore);
                }

                // At kick-off the long ball is scored only when no pass was scored.
                if (match.engineState != engineStates.KICK_OFF || scores.Count == 0) {
                    getLongBallScore(scores, specialShotType, maxScore);
                }
            } else {
                // should come first, right after the control and the special case
                if (!standOff && !getHoldBallScore(scores, maxScore)) {
                    // Home players and the teamPos 1 player may always pass. Away players may pass
                    // only when neither debug switch is on.
                    bool canDoPass = team.homeAway == "home" || teamPos == 1
                        || (match.seController.debugNoBotPass == false && match.seController.debugKnobbleBots == false);
                    bool kickshot = inShootingRange(ball, vecToGoal);

                    if (canDoPass) {
                        getBestPassScore(scores, maxScore);
                        // Passes and long balls need the ball below 1.25 in height.
                        if (ball.vz < 1.25) {
                            getLongBallScore(scores, specialShotType, maxScore);
                        }
                    }
                    
                    bool hadDribble = getDribbleScore(scores, kickshot, vecToGoal, maxScore);

                    cPlayer keeper = oTeam.teamPos[1];

                    v3d goalPos = keeper.getPosition(0f);

                    float dist = v3d.dist(ball, goalPos);

                    float direct = 15;

                    // Shots are scored whenever there was no dribble option, or the goal is within
                    // direct (15, or 20 for attforwards 3, or on a coin flip for 1), or the ball
                    // is within 10 of the opposing keeper.
                    if (teamTactics.inst.attforwards == 3 || (teamTactics.inst.attforwards == 1 && soccerEngine.rand.Float() > 0.5f)) {
                        direct = 20;
                    }
                    if (!hadDribble || v3d.length(vecToGoal) < direct || dist < 10) {
                        getShotScore(scores, kickshot, specialShotType, maxScore);
                    }

                    if (standOff == false) {
                        getStandoffScore(scores, maxScore);
                    }

                    if (teamPos == 1) {
                        getCatchBallScore(scores);
                    }

                    // This sort exists only so scores[0] can be read as the current leader. It
                    // requires at least one score to have been added.
                    scores.Sort(delegate(cDecisionScore x, cDecisionScore y) {
                        return y.score.CompareTo(x.score);
                    });
                    if ((int)scores[0].options["action"] != 6 && canDoPass && ball.vz < 1.25f && match.prevTeamInPlay == team.homeAway) {
                        getSpaceBallScore(scores, maxScore);
                    }

                    if ((int)scores[0].options["action"] != 12 && canDoPass) {
                        getBackPassScore(scores, maxScore);
                    }
                }
            }

            // extra pass is the back pass so lets stick with highest
            // but with some randomness as well so lets sort first
            scores.Sort(delegate(cDecisionScore x, cDecisionScore y) {
                return y.score.CompareTo(x.score);
            });

            float minConcentrationFactor = 0f;
            float maxConcentrationFactor = 3f;

            // Noise ranges from 3 at zero concentration down to 0 at full concentration. For
            // example, concentration 0.8 gives 3 - 3 * 0.8 = 0.6.
            float concentrationFactor = maxConcentrationFactor - (maxConcentrationFactor - minConcentrationFactor) * attributes.concentration;
 
            int scoreCount = scores.Count;
            float highestScore = 0;

            int highestIndex = -1;
            // Only positive scores take part. Each gets rand.Float() times concentrationFactor
            // added, and the largest noisy value wins, so a lower raw score can beat a higher one
            // by up to the factor.
            for (int i = 0; i < scoreCount; i++) {
                float value = scores[i].score;
                if (value > 0) {
                    value += soccerEngine.rand.Float() * concentrationFactor;
                    if (value > highestScore) {
                        highestScore = value;
                        highestIndex = i;
                    }
                }
            }

            if (highestScore > 0) {
                Dictionary<string, object> options = scores[highestIndex].options;
                if (options != null ) {
                    return options;
                }
            } else {
                // If no option scored above zero, the player dribbles toward findBestDribble's
                // direction.
                v3d direction = findBestDribble(false);
                return new Dictionary<string, object> {
                    { "action", (int)cSoccerEngine.actions.DRIBBLE },    // dribble action
                    { "direction", direction }
                };
            }

            return null;
        }

        /// <summary>
        /// Considers only a long ball (special type 1) and a space ball, and takes the top score
        /// with no randomness. Any other action leaves the result null.
        /// </summary>
        public cPlayResult selectKeeperAction() {
            cMatch match = soccerEngine.match;

            cPlayResult actionResult = null;

            List<cDecisionScore> scores = new List<cDecisionScore>();

            float[] maxScore = new float[1] { 0 };

            getLongBallScore(scores, 1, maxScore);
            getSpaceBallScore(scores, maxScore);

            scores.Sort(delegate (cDecisionScore x, cDecisionScore y) {
                return y.score.CompareTo(x.score);
            });

            // With no long-ball or space-ball option scored there is no action, as with any other
            // action: null.
            if (scores.Count == 0)
                return null;
            Dictionary<string, object> options = scores[0].options;

            int action = (int)options["action"];
            if (action == (int)cSoccerEngine.actions.LONG_BALL) {
                match.debugAction = "LONG_BALL";
                // Long balls are pruned for both teams, while space balls are pruned by the
                // kicking team's homeAway. Add throws if "pruneUp" is already present.
                options["pruneUp"] = "both";
                actionResult = longBall(options);
            } else if (action == (int)cSoccerEngine.actions.SPACE_BALL) {
                match.debugAction = "SPACE_BALL";
                options.Add("pruneUp", team.homeAway);
                // we need to add home and away pruning, for which we will add the home/away value to the options
                if ((bool)options["alongGround"] == true) {
                    actionResult = spaceBallAlongGround(options);
                } else {
                    actionResult = longBall(options);
                }
            }

            return actionResult;
        }

        // creativity finds the most open direction amongst all friendly players nearby as well (player does nutmeg/ lets the player go by)
        public v3d findBestDribble(bool creativity = false) {
            cMatch match = soccerEngine.match;
            float pitchLength = cSoccerEngine.pitchLength;
            float pitchWidth = cSoccerEngine.pitchWidth;
            float pitchX = pitchLength * 0.5f;
            float pitchY = pitchWidth * 0.5f;
            int goalDirection = team.goalDirection;
            // Works in pitchPos coordinates for the team's goal direction, and converts the result
            // back at the end.
            v3d pos = v3d.pitchPos(goalDirection, getPosition(0f));
            // The scan radius is 15, widened to 20 with creativity, or cut to 5 within 18 of the
            // goal line when creativity is off.
            float dis = 15;
            float safeDirectionRange = (float)Math.PI * 0.333333f;
            if (creativity) {
                dis = 20;
            } else if (pitchX - pos.vx < 18) {
                dis = 5;
            }
            v3d dribbleDir = new v3d(1, 0, 0);
            v3d bestDir = dribbleDir;
            v3d dribbleDir1 = v3d.rotateXY(dribbleDir, (float)Math.PI * 0.5f);
            v3d dribbleDir2 = v3d.rotateXY(dribbleDir, (float)Math.PI * -0.5f);
            // Compares pos.vx with half the pitch width minus 15; past that the default aims at
            // the centre of the goal instead of straight ahead.
            if (pos.vx > pitchY - 15) {
                bestDir = v3d.normalize(v3d.sub(new v3d(pitchX, 0), pos));
            }
            cTeam oTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
            List<int> allAvoids = oTeam.getPlayersInCircle(getPosition(0f), dis, new List<int>());
            List<cOpponent> avoids = new List<cOpponent>();
            int count = allAvoids.Count;
            for (int i = 0; i < count; i++) {
                int avoidIndex = allAvoids[i];
                v3d avoidPos = v3d.pitchPos(goalDirection, oTeam.players[avoidIndex].getPosition(0f));

                // Only players level with or ahead of the dribbler count. avoidDir points from the
                // player back to the dribbler, and its angle is measured from dribbleDir1.
                if (avoidPos.vx >= pos.vx) {

                    v3d avoidDir = v3d.sub(pos, avoidPos);
                    // One standing on the very spot has no direction (angleTo would divide by 0).
                    if (v3d.length(avoidDir) > 0 && v3d.xyDirectionTo(dribbleDir1, avoidDir) >= 0 && v3d.xyDirectionTo(dribbleDir2, avoidDir) <= 0) {
                        avoids.Add(new cOpponent(avoidDir, v3d.angleTo(dribbleDir1, avoidDir), avoidIndex));
                    }
                }
            }
            if (creativity) {
                allAvoids = team.getPlayersInCircle(getPosition(0f), dis, new List<int> { playerNum });

                count = allAvoids.Count;
                for (int i = 0; i < count; i++) {
                    int avoidIndex = allAvoids[i];
                    v3d avoidPos = v3d.pitchPos(goalDirection, team.players[avoidIndex].getPosition(0f));

                    if (avoidPos.vx >= pos.vx) {

                        v3d avoidDir = v3d.sub(pos, avoidPos);
                        if (v3d.length(avoidDir) > 0 && v3d.xyDirectionTo(dribbleDir1, avoidDir) >= 0 && v3d.xyDirectionTo(dribbleDir2, avoidDir) <= 0) {
                            avoids.Add(new cOpponent(avoidDir, v3d.angleTo(dribbleDir1, avoidDir), avoidIndex));
                        }
                    }
                }
            }
            // After sorting by angle, the gaps between neighbours are measured, starting from 0
            // (dribbleDir1), and the gap from the last player to dribbleDir2 is added. maxAngle
            // records where the widest gap starts.
            if (avoids.Count > 0) {
                float maxDif = 0;
                float maxAngle = 0;
                float lastAngle = 0;

                avoids.Sort(delegate(cOpponent x, cOpponent y) {
                    return x.angle.CompareTo(y.angle);
                });
                float dif = 0;
                float first = avoids[0].angle;
                for (int i = 0; i < avoids.Count; i++) {
                    dif = avoids[i].angle - lastAngle;

                    if (dif > maxDif) {
                        maxDif = dif;
                        maxAngle = lastAngle;
                    }
                    lastAngle = avoids[i].angle;
                }
                dif = v3d.angleTo(avoids[avoids.Count - 1].pos, dribbleDir2);
                float last = dif;
                if (dif > maxDif) {
                    maxDif = dif;
                    maxAngle = avoids[avoids.Count - 1].angle;
                }

                // A gap of at least 2 * 60° (about 2.094 rad) counts as open, and the dribble aims
                // at its middle. For example, players at 0.5 and 2.5 rad leave a 2.0 gap, which is
                // too narrow, unless the gap to dribbleDir2 is wider.
                if (maxDif >= safeDirectionRange * 2) {
                    float bestAngle = maxAngle + maxDif / 2f;
                    bestDir = v3d.rotateXY(dribbleDir1, ((float)Math.PI * 2) - bestAngle);
                    bestDir.vy = -bestDir.vy;
                } else {
                    // With no open gap, the player goes sideways toward the perpendicular whose
                    // edge gap is larger, and the y sign is flipped.
                    if (last > first) {
                        bestDir = dribbleDir2;
                    } else {
                        bestDir = dribbleDir1;
                    }
                    bestDir.vy *= -1;
                }
            }
            bestDir = v3d.pitchPos(goalDirection, bestDir);
            return bestDir;
        }

        /// <summary>
        /// Like findBestDribble, but it looks all around within 11 (5 near the goal line) and
        /// defaults to facing the goal centre.
        /// </summary>
        public v3d findBestControl() {
            cMatch match = soccerEngine.match;
            float pitchLength = cSoccerEngine.pitchLength;
            float pitchX = pitchLength / 2;
            int goalDirection = team.goalDirection;
            v3d pos = v3d.pitchPos(goalDirection, getPosition(0f));
            float dis = 11;
            if (pitchX - pos.vx < 18) {
                dis = 5;
            }
            v3d bestDir = v3d.normalize(v3d.sub(new v3d(pitchX, 0), pos));
            cTeam oTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
            List<int> avoids = oTeam.getPlayersInCircle(getPosition(0f), dis, new List<int>());
            List<float> angles = new List<float>();
            int count = avoids.Count;
            for (int i = 0; i < count; i++) {
                int avoidIndex = avoids[i];
                v3d avoidPos = v3d.pitchPos(goalDirection, oTeam.players[avoidIndex].getPosition(0f));

                v3d avoidDir = v3d.sub(pos, avoidPos);
                // Adding π flips avoidDir, so each angle, in the range 0 to 2π, points from the
                // player toward the opponent.
                angles.Add((float)Math.Atan2(avoidDir.vy, avoidDir.vx) + (float)Math.PI);


            }
            if (angles.Count > 0) {
                float maxDif = 0;
                float maxAngle = 0;
                float lastAngle = 0;

                angles.Sort(delegate(float x, float y) {
                    return x.CompareTo(y);
                });
                float dif = 0;
                float first = angles[0];
                for (int i = 0; i < angles.Count; i++) {
                    dif = angles[i] - lastAngle;

                    if (dif > maxDif) {
                        maxDif = dif;
                        maxAngle = lastAngle;
                    }
                    lastAngle = angles[i];
                }
                // The wrap-around gap closes the circle from the last angle back to the first. For
                // example, opponents at 1 and 4 rad give gaps of 1, 3 and 2π - 4 + 1 ≈ 3.28, so
                // the best angle is 4 + 1.64 ≈ 5.64.
                dif = ((float)Math.PI * 2) - angles[angles.Count - 1] + first;
                if (dif > maxDif) {
                    maxDif = dif;
                    maxAngle = angles[angles.Count - 1];
                }

                float bestAngle = maxAngle + maxDif / 2f;
                bestDir = new v3d((float)Math.Cos(bestAngle), (float)Math.Sin(bestAngle));
            }
            bestDir = v3d.pitchPos(goalDirection, bestDir);
            return bestDir;
        }

        public float getMaxPassSpeed() {
            return soccerEngine.matchSetup.kick.place.max;
        }

        /// <summary>
        /// Builds a p3d whose horizontal travel, under air drag, ends at vPoint, and whose height
        /// there matches vPoint.vz. A held ball is released first, from the holder's position at
        /// playerZPos0.
        /// </summary>
        public p3d calcKick(v3d vPoint, cRange speedRange, float launchAngle = (float)(Math.PI / 6.0), v3d curl = null, float friction = 0, float airFriction = 0, bool stayFlat = false) {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;

            if (ball.player != null) {
                v3d ballpos = ball.player.getPosition(0);
                ballpos.vz = ball.playerZPos0;
                ball.move(ballpos);
                ball.player = null;
            }

            v3d ballPos = ball.getPosition(0);

            // A target on the ball's spot would give a zero kick direction, so it is nudged by
            // 0.01 on each axis.
            if (Math.Abs(vPoint.vx - ballPos.vx) < 0.001f && Math.Abs(vPoint.vy - ballPos.vy) < 0.001f) {
                vPoint.vx += 0.01f;
                vPoint.vy += 0.01f;
            }

            v3d dest = new v3d(vPoint.vx, vPoint.vy, 0);
            v3d start = v3d.clone(ball.getPosition(0));

            v3d kickDir = v3d.sub(dest, start);
            kickDir.vz = 0;
            float distance = v3d.length(kickDir);

            // Speed grows linearly with distance over 60. For example, a 10–30 range at 30 gives
            // 20; beyond 60 it exceeds the range's max.
            float speed = speedRange.min + (distance / 60f) * (speedRange.max - speedRange.min);

            v3d.normalize(kickDir);

            v3d.scale(kickDir, speed);

            if (launchAngle > 0) {
                v3d.rotateZ(kickDir, launchAngle);
            }

            p3d pf = new p3d(start, kickDir);
            if (friction > 0) {
                pf.setFriction(friction);
            }
            if (airFriction > 0) {
                pf.setAirFriction(airFriction);
            }

            v3d velocity = null;

            float dei = v3d.dist(new v3d(ballPos.vx, ballPos.vy, 0), dest);

            kickDir.vz = 0;
            float fhzss = v3d.length(kickDir);
            // With drag, horizontal distance is v * k * (1 - e^(-t/k)), where k = mass /
            // airFriction. Solving for t gives t = -k * ln(1 - d/(v*k)). For example, d = 20, v =
            // 20 and k = 4 give dorw 0.75 and t ≈ 1.15 s.
            float ke = pf.mass / pf.airFriction;
            speed = (float)Math.Sqrt(kickDir.vx * kickDir.vx + kickDir.vy * kickDir.vy);
            float dorw = 1f - (dei / (speed * ke));
            // When dorw is not positive the ball cannot cover the distance under drag, so vertical
            // velocity and curl are left unset.
            if (dorw > 0 ) {
                float t = -ke * (float)Math.Log(dorw);
                if (!(stayFlat == true && vPoint.vz == 0f)) {
                    // The vertical speed is chosen so the height reaches vPoint.vz at time t,
                    // taking pf.vForce.vz as a constant vertical acceleration. When stayFlat is
                    // set and the target height is 0, the launch-angle value is kept.
                    pf.vInitVelocity.vz = (vPoint.vz - ballPos.vz - 0.5f * pf.vForce.vz * t * t) / t;
                }
                if (curl != null && v3d.length(curl) > 0) {
                    v3d force = new v3d(-curl.vx, 0, curl.vz);
                    float dir = (float)Math.Atan2(kickDir.vx, kickDir.vy);
                    float ang = dir * 180 / (float)Math.PI;
                    force = v3d.rotateXY(force, -dir);

                    // Math.Pow(Math.Exp(1), x) is e^x, so tee is the same drag-weighted time as
                    // the distance formula. The curl's sideways push is added to the initial
                    // velocity, and pull, the opposite force of the same direction, bends the ball
                    // back.
                    float tee = ke * (1 - (float)Math.Pow(Math.Exp(1), -t / ke));
                    v3d pull = v3d.scale(force, -2f / tee, true);
                    float powAm = v3d.length(pull);
                    // The pull is capped at 120. Force and pull are scaled by the same factor, so
                    // their ratio is kept.
                    if (powAm > 120) {
                        v3d.scale(pull, 120 / powAm);
                        v3d.scale(force, 120 / powAm);
                    }
                    v3d.add(pf.vInitVelocity, force);
                    pf.addForce(pull);
                }
            }
            pf.preCalcSections();

                    
            return pf;
        }

        /// <summary>
        /// Uses the drag-free range formula R = v² * sin(2θ) / g to get the launch speed, then
        /// raises the horizontal speed so that drag 0.25 still covers the distance. Needs distance
        /// &gt; 0 and an angle strictly between 0 and π/2.
        /// </summary>
        public p3d calcKickFromAngle(float angle, v3d start, v3d end, float gravity=9.81f, v3d curl = null) {

            v3d direction = v3d.sub(end, start);
            direction.vz = 0;
            float distance = v3d.length(direction);
            float sine = (float)Math.Sin(angle);
            float cosine = (float)Math.Cos(angle);
            // For example, 45° over 40 gives v = sqrt(4.905 * 40 / 0.5) ≈ 19.81, vz ≈ 14.0 and t ≈
            // 2.86 s.
            float velocity = (float)Math.Sqrt(4.905f * distance / (sine * cosine));
            float vz = velocity * sine;
            float t = (vz * 2) / 9.81f;

            float airFriction = 0.25f;
            // This is the integral of e^(-0.25 s) over the flight. In the example it is about
            // 2.04, so nVelocity = 40 / 2.04 ≈ 19.6.
            float intDist = (1-(float)Math.Pow(Math.Exp(1), -airFriction*t)) / airFriction;

            float nVelocity = distance / intDist;

            v3d velo = v3d.scale(direction, nVelocity / distance);
            velo.vz = vz;

            return calcFreeBall(velo, 9.81f, curl);
        }

        /// <summary>
        /// Starts from the ball's position under constant downward gravity, and detaches the ball
        /// from any holder once built.
        /// </summary>
        public p3d calcFreeBall(v3d velocity, float gravity = 9.81f, v3d curl = null) {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;
            v3d start = v3d.clone(ball.getPosition(0));

            p3d pf = new p3d(start, velocity);
            pf.setForce(new v3d(0, 0, -gravity));
            // If we want to curl
            if (curl != null && v3d.length(curl) > 0) {
                float accel = -gravity;
                float initVelo = velocity.vz;
                float z = start.vz;
                if (z < 0) {
                    z = 0;
                }
                // With accel = -gravity, t works out to (v0 + sqrt(v0² + 2*g*z)) / g, the time to
                // land from height z. For example, v0 = 10 and z = 0 give about 2.04 s. A negative
                // z is treated as 0.
                float raiseTime = (float)Math.Sqrt(initVelo * initVelo - 2 * accel * z) / accel;
                float t = -initVelo / accel - raiseTime;
                v3d force = new v3d(-curl.vx, 0, curl.vz);
                float dir = (float)Math.Atan2(velocity.vx, velocity.vy);
                float ang = dir * 180 / (float)Math.PI;
                force = v3d.rotateXY(force, -dir);
                // Same curl scheme as calcKick, but spread over the landing time, with the pull
                // capped at 120.
                v3d pull = v3d.scale(force, -2f / t, true);
                float powAm = v3d.length(pull);
                if (powAm > 120) {
                    v3d.scale(pull, 120 / powAm);
                    v3d.scale(force, 120 / powAm);
                }
                v3d.add(pf.vInitVelocity, force);
                pf.addForce(pull);
            }
            pf.preCalcSections();

            ball.player = null;

            return pf;
        }
    }
}
