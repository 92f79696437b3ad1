/*
 * Resolves goalkeeper saves, plans dives, scores shooting chances and sets how each player faces
 * and animates every frame. processKeeperMakingSave picks catch or deflection, and
 * keeperDeflectBall reflects the ball, kicks it and returns who reaches it next. keeperDive
 * rewrites the player's run with a reaction delay, a lunge, a braking stop and a rest. getRotation
 * picks a facing rule from the engine state, and its helpers also store the angle in lastRot.
 * UpdateSpeedAndRotation reads the animator, turns screen movement into a speed, and feeds speed,
 * strafe and layer weights back to the animator.
 */
namespace cyberio
{
    using UnityEngine;
    
    public partial class cPlayer
    {
        /// <summary>
        /// Works in the frame given by v3d.pitchPos for the goal direction; the goal-line test
        /// below places the defended line at x = -pitchHalfLength there. A goalDir of 0 means the
        /// team's own goal direction.
        /// </summary>
        public cPlayResult keeperDeflectBall(float controlTotal, int goalDir = 0)
        {
            cMatch match  = this.soccerEngine.match;
            cBall  ball   = match.ball;
            int    goalDirection;

            goalDirection = goalDir; if (goalDir == 0) goalDirection = team.goalDirection;

            // target is the ball's velocity and shotVelPitch the keeper's velocity, both in that
            // frame; their difference is the ball's velocity as the keeper sees it.
            v3d target = v3d.pitchPos(goalDirection, ball.getVelocity(0.0f));

            v3d shotVelPitch = v3d.pitchPos(goalDirection, this.getVelocity(0.0f));;
            v3d relativeShotVelocity = v3d.sub(target, shotVelPitch, true);
            
            // Restitution of the bounce, capped at 0.5: controlTotal 1.5 gives 0.3, and 3.0 or
            // more gives 0.5.
            float stiffness = controlTotal * 0.2f;
            if (stiffness > 0.5f)
            {
                stiffness = 0.5f;
            }
            // The hand's surface normal points back against the incoming horizontal direction,
            // with a random tilt of up to 0.7 added before normalising again.
            v3d wantedVel = new v3d(-relativeShotVelocity.vx, -relativeShotVelocity.vy, 0f);
            v3d.normalize(wantedVel, false);
            v3d.add(wantedVel, this.soccerEngine.rand.randXY(this.soccerEngine.rand.Float() * 0.7f), false);
            v3d.normalize(wantedVel, false);
            float dot = v3d.dot(wantedVel, relativeShotVelocity);
            // Reflects the relative velocity off that normal, scaled by 1 + stiffness, then adds
            // the ball velocity back. With no tilt and a still keeper, ball (-20,0,0) and
            // stiffness 0.3 give dot -20, a push of 26 along +x, and a result of (6,0,0).
            v3d retVel = v3d.scale(wantedVel, -dot * (1f + stiffness), false);
            v3d.add(retVel, target, false);
            // The part of the keeper's velocity across the ball's line of flight is added at 1.2
            // times, so a keeper moving sideways carries the ball with him.
            v3d forwards = v3d.normalize(target, true);
            float dot2 = v3d.dot(forwards, shotVelPitch);
            v3d across = v3d.sub(shotVelPitch, v3d.scale(forwards, dot2, false), true);
            v3d.add(retVel, v3d.scale(across, 1.2f, false), false);
            v3d pitchPos;
            // Only a ball still heading toward the goal line is checked for whether its new path
            // would still cross near the goal.
            if (retVel.vx < 0f)
            {
                pitchPos = v3d.pitchPos(goalDirection, ball.getPosition(0.0f));
                // Projects the straight-line path onto x = -pitchHalfLength; py + pitchPos.vy is
                // the crossing point's distance from the centre line.
                float py = (-cSoccerEngine.pitchHalfLength - pitchPos.vx) * retVel.vy / retVel.vx;
                float diff = System.Math.Abs(py + pitchPos.vy);
                // A crossing within 3.8 of the centre is steered away: over the bar when the ball
                // is above 1, and otherwise around the post.
                if (diff < 3.8f)
                {
	                if (pitchPos.vz > 1f)
	                {
	                    if (retVel.vz < 0f)
	                    {
	                        retVel.vz = 0f;
	                    }
	                    retVel.vz += 8f;
	                } else {
	                    // A low ball gets 15 of sideways speed in the direction it already drifts,
	                    // and its speed toward the line is halved.
	                    if (retVel.vy > 0f)
	                    {
	                        retVel.vy += 15f;
	                    } else {
	                        retVel.vy += -15f;
	                    }
	                    retVel.vx *= 0.5f;
	                }
                }
            }
            // Maps the velocity back through the same goal-direction call before the ball path is
            // built.
            retVel = v3d.pitchPos(goalDirection, retVel);
            // The path uses gravity 9.81 and starts the ball's new flight. The interception search
            // steps every 1/30 of a second.
            p3d clippedShotPath = this.calcFreeBall(retVel, 9.81f, null);
            match.ball.kick(clippedShotPath);
            this.updateForm((int)cSoccerEngine.formPlayerTypes.keeper);
            cPlayResult result = this.interceptFreeBallNew(clippedShotPath, 0.0333333f, string.Empty, true, true, null, false, false, false);
            return result;
        }
        

        /// <summary>
        /// Returns null unless the keeper's team is in play or this is a shootout. Both branches
        /// bump per-side debug counters, with index 0 for home and 1 for away.
        /// </summary>
        public cPlayResult processKeeperMakingSave(bool shootout, int goalDir = 0)
        {
            float handMod = 1.5f;
            cMatch match = soccerEngine.match;
            cBall  ball  = match.ball;
            System.Collections.Generic.Dictionary<string, object>  engineStateInfo = match.engineStateInfo;
            int goalDirection;

            goalDirection = goalDir; if (goalDir == 0) goalDirection = team.goalDirection;

            cPlayResult result = null;

            if (team.homeAway == "home")
            {
                match.debugSaves[0]++;
            }
            else
            {
                match.debugSaves[1]++;
            }

            if (match.teamInPlay == team.homeAway || shootout)
            {
                v3d pitchPos = v3d.pitchPos(goalDirection, ball.getVelocity(0.0f));
                v3d v        = v3d.pitchPos(goalDirection, this.getVelocity(0.0f));
                v3d deltaV   = v3d.sub(pitchPos, v, true);
                // Relative speed between ball and keeper, scaled so that 30 or more counts as 1.
                float distAvg = v3d.length(deltaV) / 30f;
                if (distAvg > 1f)
                {
                    distAvg = 1f;
                }
                float handlingWeakness = 1f - attributes.handling;
                // Time since the ball's flight began, capped at 0.5, so a late save is easier to
                // hold.
                float ballTimeElapsed = match.time - ball.getStartTime();
                if (ballTimeElapsed > 0.5f)
                {
	                ballTimeElapsed = 0.5f;
                }
                // A score of 0 or below means a catch. For example, relative speed 24 gives 0.8;
                // elapsed 0.2 gives 0.8 × 1.3 = 1.04; handling 0.8 gives × 1.1 = 1.144. After
                // subtracting 0.6, a catch needs rand × 1.5 ≥ 0.544, that is a draw of at least
                // 0.363.
                float staminaTotal = distAvg * (1.5f - ballTimeElapsed);
                staminaTotal *= 0.8f + handlingWeakness * handMod;
                staminaTotal -= this.soccerEngine.rand.Float() * 1.5f + 0.6f;
                if (staminaTotal <= 0f)
                {
                    result = this.keeperCatchBall(goalDirection, true);
                    if (team.homeAway == "home")
                    {
                        match.debugCatches[0]++;
                    }
                    else
                    {
                        match.debugCatches[1]++;
                    }
                }
                else
                {
                    // A positive score becomes the deflection's controlTotal, so worse saves
                    // bounce off harder.
                    result = this.keeperDeflectBall(staminaTotal, goalDir);
                }
                // Outside a shootout the rest of the players move toward where the ball will be at
                // result.t.
                if (!shootout)
                {
                    cFormationOptions options = new cFormationOptions();
                    options.maxTime = result.t;
                    this.formationsToPos(match.ball.getPosition(result.t), result.teamInPlay, options);
                }

                if (result.engineStateInfo == null)
                {
                    result.engineStateInfo = new System.Collections.Generic.Dictionary<string, object>();
                }

	            System.Collections.Generic.Dictionary<string, object> engineStateInfo2 = result.engineStateInfo;
	            // An existing shotInfo in the result is replaced by the match's one, so
	            // match.engineStateInfo must hold shotInfo in that case or the indexer throws.
	            if (engineStateInfo2.ContainsKey("shotInfo"))
	            {
	                engineStateInfo2["shotInfo"] = match.engineStateInfo["shotInfo"];
	            }
	            if (engineStateInfo.ContainsKey("saveMethod"))
	            {
	                engineStateInfo2["saveMethod"] = engineStateInfo["saveMethod"];
	            }
	            result.engineStateInfo = engineStateInfo2;
	            // Records the player at team position 1 of the saving side under "keeper" in the
	            // match state.
	            engineStateInfo["keeper"] = match.teams[team.homeAway].teamPos[1].playerNum;
	            return result;
            }

            return null;
        }
        
        /// <summary>
        /// Returns the time the dive section starts. It mutates target by zeroing its height, and
        /// the caller sees that change. The run is cut after a reaction delay, re-aimed at target,
        /// and then given a lunge, a braking phase and a rest.
        /// </summary>
        public float keeperDive(v3d startPos, v3d target, float time, int goalDirection, bool penalty = false)
        {
            float maxDiveAccel = 20f;
            float dforce = 3f;
            float dtime = 0.25f;
            v3d keeperPos    = this.getPosition(0f);
            target.vz = 0f;
            v3d fromKeeper      = v3d.sub(startPos, keeperPos, true);
            v3d fromKeeperNorm  = v3d.normalize(fromKeeper, true);
            v3d toWantedPos      = v3d.sub(target, keeperPos, true);
            v3d toWantedPosNorm  = v3d.normalize(toWantedPos, true);
            v3d crossZ          = v3d.cross(fromKeeperNorm, toWantedPos);
            float maxSpeedValue = this.maxSpeed();
            float maxAccelPower = maxSpeedValue * dforce;
            // Reaction delay: 0.01 for penalties, otherwise 0.05 to 0.1 falling with shotStopping;
            // shotStopping 0.6 gives 0.07.
            float dtime2 = 0.01f;
            if (!penalty)
            {
                dtime2 = 0.05f + 0.05f * (1f - attributes.shotStopping);
            }
            cRun.chopEnd(this.run, dtime2);
            cMovement.append(this, target, this.maxSpeed(), this.maxAccel(), 1);
            // the target speed when we arrive at the target...
            v3d targetV = null;

            // The lunge begins 0.25 before the requested time, but never before the reaction delay
            // ends; timeB is when the lunge ends.
            float timeMax = time - dtime;
 	        if (timeMax < dtime2) timeMax = dtime2;
	        float timeB = timeMax + dtime;

 	        run.stop = 10f;
            v3d pos = this.getPosition(timeMax);
            v3d velocity = cRun.vel(run, timeMax);
            v3d toKick = v3d.sub(target, pos, true);
            float lengthToKick = v3d.length(toKick);
            // With the keeper already at the target no lunge is added, and braking starts at
            // run.stop, which was just set to 10.
            if (lengthToKick > 0f)
            {
                v3d toKickDir = v3d.normalize(toKick, true);
                // Speed needed to cover the gap in 0.25, clamped to three times the player's top
                // speed.
                float neededSpeed = lengthToKick / dtime;
                neededSpeed = System.Math.Max(0f, System.Math.Min(maxAccelPower, neededSpeed));
                v3d neededVel = v3d.scale(toKickDir, neededSpeed, false);
                // Acceleration that turns the current velocity into the needed one over 0.25,
                // capped in length at 20. A 2 gap needs 8; moving at 3 the same way leaves 5, and
                // 5 / 0.25 = 20, which is exactly the cap.
                targetV = v3d.sub(neededVel, velocity, true);
                targetV = v3d.scale(targetV, 1f / dtime, false);
                float targetVLength = v3d.length(targetV);
                if (targetVLength > maxDiveAccel)
                {
                    targetV = v3d.scale(targetV, maxDiveAccel / targetVLength, false);
                }
                // double check that we are still a valid run...
                while (timeMax < run.sections[run.numSections - 1].t)
                {
                    run.sections.RemoveAt(run.sections.Count - 1);
                    run.numSections--;
                }
                // The loop before this drops every section starting after timeMax, so the lunge
                // section is the last one and keeps the sections in time order.
                cRun.addSection(run, timeMax, pos, velocity, targetV);
                run.stop = 10;
            } else {
                timeB = run.stop;
            }
            v3d pos2 = this.getPosition(timeB);
            velocity = cRun.vel(run, timeB);
            // An acceleration of -velocity / 0.3 brings the keeper to rest in 0.3, where a
            // zero-velocity section ends the motion.
            targetV = v3d.scale(velocity, -3.3333333f, true);
            cRun.addSection(this.run, timeB, pos2, velocity, targetV);
            pos2 = this.getPosition(timeB + 0.3f);
            cRun.addSection(this.run, timeB + 0.3f, pos2, new v3d(0f, 0f, 0f), null);
            // The run stays live for 1 after braking and never ends before time 1.
            this.run.stop = timeB + 1f;
            if (this.run.stop < 1f)
            {
                this.run.stop = 1f;
            }
            return timeMax;
        }

        /// <summary>
        /// Returns 0 for "don't shoot", otherwise a weight that grows with the goal's visible size
        /// and nearness. The shot is only weighted when a simulated kick is not intercepted by the
        /// other team.
        /// </summary>
        public float checkShoot(int specialType)
        {
            cMatch match   = this.soccerEngine.match;
            cBall  ball    = match.ball;
            cPlaces places = this.soccerEngine.places;
            cTactics tactics = this.soccerEngine.match.getTeamTactics(match.teamInPlay);
            float bestScore = 0f;
            string awayHome = this.soccerEngine.otherTeam(this.team.homeAway);
            cTeam otherTeam = this.soccerEngine.match.teams[awayHome];
            v3d ballPos     = ball.getPosition(0f);
            v3d ballVel     = ball.getVelocity(0f);
            float goalDirection = team.goalDirection;
            v3d pitchPos = places.goal[otherTeam.dirIndex];
            v3d toGoal = v3d.sub(pitchPos, ballPos, true);
            float distToGoal = v3d.length(toGoal);
            
            int shotType = this.selectShotType();

            // Shot type 4 is only allowed within 15 of the goal.
            if (distToGoal > 15f && shotType == 4)
            {
                return 0f;
            }
            
            float[] curve = null;
            // && binds tighter than ||, so attforwards 3 always uses the long-range curve, and
            // attforwards 1 uses it on half the draws.
            if (tactics.inst.attforwards == 3 || tactics.inst.attforwards == 1 && this.soccerEngine.rand.Float() > 0.5f)
            {
                curve = new float[8] { 0f,1f,  15f,1f,  25f,.7f,  35f,0f };
            } else {
                curve = new float[8] { 0f,1f,  15f,1f,  25f,.25f,  35f,0f };
            }
            // Curve pairs are distance and score: full chance up to 15, then 0.7 or 0.25 at 25,
            // then nothing at 35.
            float shotScore = cGameutil.scoreFromArray(distToGoal, curve);

            if (this.soccerEngine.rand.Float() > shotScore)
            {
                return 0f;
            }
            float goalWidth = 7.32f;
            float goalHeight = 2.44f;
            // Post positions are built from this team's goalDirection at the goal line, 7.32 wide
            // and 2.44 high.
            v3d vectorToLeftPost   = v3d.sub(new v3d(cSoccerEngine.pitchHalfLength * goalDirection, goalWidth / 2 * goalDirection, 0f), ballPos, false);
            v3d vectorToRightPost  = v3d.sub(new v3d(cSoccerEngine.pitchHalfLength * goalDirection, goalWidth / (-2f) * goalDirection, 0f), ballPos, false);
            // Atan2 takes x first here, so both angles are measured from the y axis and their
            // difference is the angular width of the mouth seen from the ball.
            float angleToRight = (float)System.Math.Atan2(vectorToRightPost.vx, vectorToRightPost.vy);
            float angleToLeft  = (float)System.Math.Atan2(vectorToLeftPost.vx , vectorToLeftPost.vy);
            float postAngleSpread = angleToRight - angleToLeft;
            // xx combines the horizontal width of the mouth with the angle up to the crossbar.
            float heightAngle = (float)System.Math.Atan2(goalHeight, distToGoal);
            float xx = postAngleSpread * heightAngle * 20f;

            cPlayer.cShotAimRes aimInfo = this.getShotAim(team.goalDirection, toGoal, distToGoal, shotType);
            v3d pitchTarget = aimInfo.aimPos;
            float speed = aimInfo.speed;
            v3d v2 = v3d.sub(pitchTarget, ballPos, true);
            float angle = this.getShotAngle(distToGoal, v2);
            
            // The speed range is pinned to the single aimed speed, and the kick angle comes from
            // getShotAngle.
            p3d p3 = this.calcKick(pitchTarget, new cRange(speed, speed), angle, null, 0.2f);
            float timeInterval = 0.0666666f;
            // Samples 6 of ball flight every 1/15, then prunes the points before the interception
            // test.
            v3d[] points = p3.genPoints(ball, 6f, timeInterval, false);
            System.Collections.Generic.List<int> indices = p3d.prunePoints(points, ball.posListLength);
            float time = 0.15f;
            // Only the opposing team is tested, with a reaction time of 0.15 and a list holding
            // just the player at their team position 1.
            cInterception inter = otherTeam.checkInterception(points, indices, timeInterval, indices.Count - 1, time, new System.Collections.Generic.List<int> { otherTeam.teamPos[1].playerNum });
            if (inter.index < 0)
            {
                bestScore = 1f;
                // Past 15 the score falls linearly to 0 at 30; at 20 it is multiplied by 0.667.
                if (distToGoal > 15f)
                {
                    float denom = 15f;
                    float overDist = (distToGoal - 15f) / denom;
                    if (overDist > 1f)
                    {
                        overDist = 1f;
                    }
                    bestScore *= 1f - overDist;
                }
                bestScore *= xx * 550f;
                // Shots from inside 12 get four times the weight.
                if (distToGoal < 12f)
                {
                    bestScore *= 4f;
                }
            }

            return bestScore;
        }
  
        /// <summary>
        /// Returns the launch angle in radians.
        /// </summary>
        public float getShotAngle(float distToGoal, v3d shotVec)
        {
	        float angle;
            if (distToGoal < 15f)
            {
                // Close in, the angle is the elevation of the aim vector, kept in the range 0.01
                // to 0.55.
                angle = (float)System.Math.Atan2(shotVec.vz, System.Math.Sqrt(shotVec.vx * shotVec.vx + shotVec.vy * shotVec.vy));
                if (angle > 0.55f)
                {
	                angle = 0.55f;
                } else if (angle <= 0f) {
	                angle = 0.01f;
                }
            } else {
	            // Farther out the angle grows with distance past 15, capped at π/6. At 25 with an
	            // aim height of 2: 10 / 40 × π/6 ≈ 0.131.
	            float diff = 45f - shotVec.vz * 2.5f;
	            angle = (distToGoal - 15f) / diff * 3.1415927f / 6f;
	            if (angle > 0.5235988f)
	            {
	                angle = 0.5235988f;
	            }
            }
            return angle;
        }
        
        /// <summary>
        /// Tries facing rules in order and the first match wins, so moving a branch changes who
        /// faces what.
        /// </summary>
        public float getRotation(float time, bool flip = false, bool overrideToFaceGoal = false)
        {
            // Cleared here and set by getRotationFromVel, so UpdateSpeedAndRotation can tell
            // whether the chosen rule was velocity-based.
            this.gotRotationFromVel = false;
            float result = 0f;

            // During kickoff lineup the player faces the nearest opponent to its current position.
            if (this.match.engineState == engineStates.KICKOFF_LINEUP_PAUSE)
            {
                string otherSide = this.team.homeAway == "home" ? "away" : "home";
                cTeam otherTeam = this.match.teams[otherSide];
                int playerNum = otherTeam.getClosestPlayers(this.currentPitchPos)[0];
                result = this.getRotationToFacePlayer(otherTeam.players[playerNum], time, flip);
            }
            else if (this.match.engineState == engineStates.KICK_OFF_PREPARE)
            {
                result = this.getRotationToFaceBall(time, flip);
            }
            else if (this.isInjured)
            {
                result = this.getRotationFromVel(time, flip);
            }
            else if (this.teamPos == 1 && this.match.engineState >= engineStates.SHOOTOUT_PREPARE && this.startPosition.vx < 35f)
            {
                result = this.getRotationFromVel(time, flip);
            }
            else if (this.isHoldingBall)
            {
                // A player holding the ball faces the centre spot during the keeper-kick run-down,
                // run-up or pause states. Otherwise they face their direction of travel.
                if (this.match.engineState == engineStates.KEEPER_KICK_RUN_DOWN || this.match.engineState == engineStates.KEEPER_KICK_RUN_UP || (this.match.engineState == engineStates.KEEPER_KICK_PAUSE && this.teamPos == 1))
                {
                    result = this.getRotationToFacePoint(SeController.centerSpotPos, time, flip);
                } else {
                    result = this.getRotationFromVel(time, flip);
                }
            }
            else if (this.match.engineState == engineStates.GOAL_KICK_RUN_UP && this.teamPos == 1)
            {
                result = this.getRotationToFaceBall(time, flip);
            }
            else if (this.teamPos == 1 && this.match.engineState != engineStates.SHOOTOUT_IN_PLAY && this.match.engineState != engineStates.SHOOTOUT_PREPARE && this.match.engineState != engineStates.SHOOTOUT_BALL_RETURN && this.match.engineState != engineStates.SHOOTOUT_LOOP && this.match.engineState != engineStates.SHOOTOUT_RUN_DOWN)
            {
                result = this.getRotationToFaceBall(time, flip);
            }
            else if (this.match.engineState == engineStates.SHOOTOUT_RUN_DOWN)
            {
                result = this.getRotationToFaceBall(time, flip);
            }
            else if (this.match.engineState == engineStates.GOAL)
            {
                // Needs "players" in the engine state info. The scorer's teammates face the
                // scorer, while the scorer and the other side face their direction of travel.
                cPlayerID[] goalPlayers = (cPlayerID[])this.match.engineStateInfo["players"];
                if (goalPlayers[0].team == this.team.homeAway)
                {
                    if (goalPlayers[0].playerNum == this.playerNum)
                    {
                        result = this.getRotationFromVel(time, flip);
                    } else {
                        result = this.getRotationToFacePlayer(this.match.teams[goalPlayers[0].team].players[goalPlayers[0].playerNum], time, flip);
                    }
                } else {
                    result = this.getRotationFromVel(time, flip);
                }
            }
            else if (this.match.engineState == engineStates.FREE_KICK_RUN_UP || this.match.engineState == engineStates.FREE_KICK_PREPARE || this.match.engineState == engineStates.FREE_KICK_RUN_DOWN || this.match.engineState == engineStates.PENALTY_RUN_UP || this.match.engineState == engineStates.PENALTY_RUN_DOWN || this.match.engineState == engineStates.CORNER_RUN_UP || this.match.engineState == engineStates.CORNER_RUN_DOWN)
            {
                result = this.getRotationToFaceBall(time, flip);
            }
            else if (this.match.engineState == engineStates.SUB_START)
            {
                result = this.getRotationFromVel(time, flip);
            }
            else if (this.match.engineState == engineStates.HALF_END_DEPART || this.match.engineState == engineStates.HALF_END_DEPART)
            {
                result = this.getRotationFromVel(time, flip);
            }
            else if ((this.match.engineState == engineStates.CARD_DECISION || this.match.engineState == engineStates.YELLOW_CARD || this.match.engineState == engineStates.RED_CARD || this.match.engineState == engineStates.SECOND_YELLOW_CARD || this.match.engineState == engineStates.NO_CARD) && !this.isFouled)
            {
                result = this.getRotationToFaceReferee(time, flip);
            }
            else if (this.verticalOffset > 0f)
            {
                result = this.getRotationToFaceBall(time, flip);
            }
            else if (this.isSentOff || this.isUpset)
            {
                result = this.getRotationFromVel(time, flip);
            }
            else if (this.playerNum == this.match.playerOnBall && this.team.homeAway == this.match.teamInPlay)
            {
                result = this.getRotationFromVel(time, flip);
            }
            else if (this.playerNum == this.match.nextPlayerOnBall && this.team.homeAway == this.match.nextTeamInPlay && v3d.dist(this.currentPitchPos, this.match.ball.currentPos) < 3f)
            {
                result = this.getRotationToFaceBall(time, flip);
            }
            else if (this.speedThisFrame < 4f)
            {
                // A player moving under 4 this frame faces the ball rather than their direction of
                // travel.
                result = this.getRotationToFaceBall(time, flip);
            }
            else
            {
                result = this.getRotationFromVel(time, flip);
            }

            return result;
        }
        
        /// <summary>
        /// Gives the yaw of the velocity plus π/2 when flip is set. A velocity with no horizontal
        /// part keeps the previous lastRot, so a standing player does not snap to angle 0.
        /// </summary>
        public float getRotationFromVel(float time, bool flip = false)
        {
	        float addition = 0f;
            this.gotRotationFromVel = true;
            if (flip)
            {
	            addition = 1.5707964f;
            }
            v3d velocity = this.getVelocity(time);
            if (velocity.vx != 0f || velocity.vy != 0f)
            {
                this.lastRot = (float)System.Math.Atan2((double)velocity.vy, (double)velocity.vx);
            }
            return this.lastRot + addition;
        }
        
        /// <summary>
        /// Normally faces the ball from currentPitchPos and ball.currentPos, without using time.
        /// For the player on the ball, two states return early and leave lastRot unchanged.
        /// </summary>
        public float getRotationToFaceBall(float time, bool flip = false)
        {
            cMatch match = this.soccerEngine.match;
            cBall ball  = match.ball;
            v3d v;
            if (match.playerOnBall == this.playerNum && match.teamInPlay == this.team.homeAway)
            {
                // In the keeper-kick run-down the player faces from its start position toward x =
                // -pitchHalfLength × goalDirection on the centre line. No flip offset is added.
                if (match.engineState == engineStates.KEEPER_KICK_RUN_DOWN)
                {
                    v = new v3d(-cSoccerEngine.pitchHalfLength * this.team.goalDirection, 0f, 0f);
                    v3d v2 = v3d.sub(v, this.startPosition, false);
                    return (float)System.Math.Atan2(v2.vy, v2.vx);
                }
                if (match.engineState == engineStates.THROW_IN)
                {
                    // For a throw-in this is +π/2 or -π/2 depending on the sign of
                    // startPosition.vy, and 0 when that is 0.
                    return (float)System.Math.Atan2(this.startPosition.vy, 0.0);
                }
            }
            float addition = 0f;
            if (flip)
            {
	            addition = 1.5707964f;
            }
            v3d currentPitchPos = this.currentPitchPos;
            v = v3d.clone(ball.currentPos);
            currentPitchPos = v3d.sub(v, currentPitchPos, false);
            this.lastRot = (float)System.Math.Atan2(currentPitchPos.vy, currentPitchPos.vx);
            return this.lastRot + addition;
        }
        
        /// <summary>
        /// Gives the yaw from this player to the other player, both sampled at time, and stores it
        /// in lastRot.
        /// </summary>
        public float getRotationToFacePlayer(cPlayer player, float time, bool flip = false)
        {
            cMatch match = this.soccerEngine.match;
            cBall ball  = match.ball;
            float addition = 0f;
            if (flip)
            {
	            addition = 1.5707964f;
            }
            v3d position = this.getPosition(time);
            v3d position2;
            position2 = player.getPosition(time);
            position = v3d.sub(position2, position, false);
            this.lastRot = (float)System.Math.Atan2(position.vy, position.vx);
            return this.lastRot + addition;
        }
        
        public float getRotationToFaceReferee(float time, bool flip = false)
        {
            cMatch match = this.soccerEngine.match;
            float addition = 0f;
            if (flip)
            {
	            addition = 1.5707964f;
            }
            v3d position = this.getPosition(time);
            v3d position2;
            position2 = match.referee.getPosition(time);
            position = v3d.sub(position2, position, false);
            this.lastRot = (float)System.Math.Atan2(position.vy, position.vx);
            return this.lastRot + addition;
        }
        
        /// <summary>
        /// Measured from startPosition rather than the current position, and lastRot is not
        /// updated. yourGoal picks this team's goalDirection, otherwise the opponent's.
        /// </summary>
        public float getRotationToFaceGoal(bool yourGoal, bool flip = false)
        {
            cMatch match = this.soccerEngine.match;
            float addition = 0f;
            if (flip)
            {
	            addition = 1.5707964f;
            }
            float goalX = cSoccerEngine.pitchHalfLength * (yourGoal ? this.team.goalDirection : match.teams[this.team.homeAway == "home" ? "away" : "home"].goalDirection);
            v3d v = new v3d(goalX, 0f, 0f);
            v3d v2 = v3d.sub(v, this.startPosition, false);
            float angle = (float)System.Math.Atan2(v2.vy, v2.vx);
            return angle + addition;
        }
 
        /// <summary>
        /// Gives the yaw from the player's position at time to the point, and stores it in lastRot.
        /// </summary>
        public float getRotationToFacePoint(v3d pointToFace, float time, bool flip = false)
        {
            cMatch match = this.soccerEngine.match;
            cBall ball  = match.ball;
            float addition = 0f;
            if (flip)
            {
	            addition = 1.5707964f;
            }
            v3d pos = this.getPosition(time);
            pos = v3d.sub(pointToFace, pos, true);
            this.lastRot = (float)System.Math.Atan2(pos.vy, pos.vx);
            return this.lastRot + addition;
        }

        /// <summary>
        /// Runs once per rendered frame. Order matters: the previous screen position must be saved
        /// before the new one is written, because the speed is derived from the two.
        /// </summary>
        public void UpdateSpeedAndRotation(float liveTime)
        {
            currentPitchPos = SeController.instance.GetPlayerPosition(this, liveTime);
            // Positions are kept inside the walls except in engine states 211 to 216.
            if (match.engineState <= 210 || match.engineState >= 217)
            {
                currentPitchPos = match.clampInsideWalls(currentPitchPos);
            }

            // Position and movement...

            posLastFrame.x = posThisFrame.x;
            posLastFrame.y = posThisFrame.y;
            posLastFrame.z = posThisFrame.z;

            // posLastFrame has just taken the old components, and posThisFrame now gets the new
            // screen position.
            posThisFrame       = SeController.pitchToScreen(currentPitchPos);
            // At match time 0 the player is drawn 100 lower on screen y.
            if (match.time == 0f)
                posThisFrame += new Vector3(0f, -100f, 0f);

            verticalOffset = currentVisual.playerAnimator.GetFloat("VerticalOffset");

            // The animator's VerticalOffset lifts the pivot by 0.3 per unit. The transform is only
            // written when the value changes.
            currPivotPos.y = verticalOffset * 0.3f;
            if (lastPivotPos.y != currPivotPos.y)
            {
	            currentVisual.playerPivot.transform.localPosition = currPivotPos;
	            lastPivotPos.y = currPivotPos.y;
            }
            
            currentVisual.playerObject.transform.position = posThisFrame;

            // Speed is divided by TimeScale to give it in unscaled time; at TimeScale 0 the raw
            // value is kept to avoid dividing by zero.
            if (SeController.instance.TimeScale == 0f)
            {
                speedThisFrame = this.GetPlayerCurrentSpeed();
            } else {
                speedThisFrame = this.GetPlayerCurrentSpeed() / SeController.instance.TimeScale;
            }

            playerRotationThisFrame = this.getRotation(liveTime, true);
            // When the chosen facing is not velocity-based, the velocity heading is computed
            // separately. That call can also overwrite lastRot.
            if (this.gotRotationFromVel)
            {
                rotationFromVelThisFrame = playerRotationThisFrame;
            } else {
                rotationFromVelThisFrame = this.getRotationFromVel(liveTime, true);
            }

            this.turningToFacePassTarget = false;

            // For the player on the ball, animator layers override facing in order: Pass and Shoot
            // face passPos, Sliding follows the velocity, and ThrowIn faces passPos last.
            if (playerNum == match.playerOnBall && team.homeAway == match.teamInPlay)
            {
                stateInfoLowerBody = currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(2);
                stateInfoBase      = currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(0);

                if (stateInfoLowerBody.IsTag("Pass"))
                {
                    playerRotationThisFrame = this.getRotationToFacePoint(this.passPos, liveTime, true);
                    this.turningToFacePassTarget = true;
                }
                if (stateInfoBase.IsTag("Shoot"))
                {
	                playerRotationThisFrame = this.getRotationToFacePoint(this.passPos, liveTime, true);
                    this.turningToFacePassTarget = true;
                }
                if (stateInfoBase.IsTag("Sliding"))
                {
                    playerRotationThisFrame = rotationFromVelThisFrame;
                }

                stateInfoThrow = currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(3);
                if (stateInfoThrow.IsTag("ThrowIn"))
                {
	                playerRotationThisFrame = this.getRotationToFacePoint(this.passPos, liveTime, true);
                }
            }

            // The next receiver turns to the ball while a Control animation plays on layer 1 or 2.
            if (playerNum == match.nextPlayerOnBall && team.homeAway == match.nextTeamInPlay)
            {
                stateInfoPass1 = currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(1);
                stateInfoPass2 = currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(2);

                if (stateInfoPass1.IsTag("Control") || stateInfoPass2.IsTag("Control"))
                {
                    playerRotationThisFrame = this.getRotationToFaceBall(liveTime, true);
                }
            }

            // A dive ends in two stages: first the animation must reach OnGround or GettingUp.
            // Then, once none of Save, OnGround or GettingUp is playing, diving clears and the
            // lock angle resets.
            if (this.isDiving)
            {
	            stateInfoBase = this.currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(0);
	            if (!this.hitGroundAfterDive)
	            {
		            if (stateInfoBase.IsTag("OnGround") || stateInfoBase.IsTag("GettingUp"))
		            {
		                this.hitGroundAfterDive = true;
		            }
	            } else {
	                if (!stateInfoBase.IsTag("Save") && !stateInfoBase.IsTag("OnGround") && !stateInfoBase.IsTag("GettingUp"))
	                {
	                    this.isDiving = false;
	                    this.keeperLockAngle = 0f;
	                }
	            }
            }

            // A layer tagged Off gets weight 0; otherwise layers 1 and 3 get 1 and the lower-body
            // layer 2 gets 0.85.
            currentVisual.playerAnimator.SetLayerWeight(1, currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(1).IsTag("Off") ? 0f : 1f);
            currentVisual.playerAnimator.SetLayerWeight(2, currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(2).IsTag("Off") ? 0f : 0.85f);
            currentVisual.playerAnimator.SetLayerWeight(3, currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(3).IsTag("Off") ? 0f : 1f);
            
            if (currentVisual.playerIK.isGoalkeeper)
            {
                goalkeeperPressure = 0f;

                // Pressure applies when the keeper's side is not the next team and the keeper is
                // not the next player, or when the ball is free.
                if ((team.homeAway != this.match.nextTeamInPlay && playerNum != this.match.nextPlayerOnBall) || SeController.instance.IsFreeBall())
                {
                    ball2DPos.x = Mathf.Abs(match.ball.currentPos.vx);
                    ball2DPos.y = Mathf.Abs(match.ball.currentPos.vy);
                    if (ball2DPos.x < cSoccerEngine.pitchHalfLength && ball2DPos.y < cSoccerEngine.pitchHalfWidth)
                    {
                        // Higher near either goal line and near the centre line: a ball at 80% of
                        // the half-length and 25% of the half-width gives 0.8 × 0.75 = 0.6.
                        goalkeeperPressure = ball2DPos.x / cSoccerEngine.pitchHalfLength * (1f - ball2DPos.y / cSoccerEngine.pitchHalfWidth);
                    }
                }

                currentVisual.playerAnimator.SetLayerWeight(6, currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(6).IsTag("Off") ? 0f : goalkeeperPressure);
            }
            else
            {
                currentVisual.playerAnimator.SetLayerWeight(6, currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(6).IsTag("Off") ? 0f : 0f);
            }

            // Direction... clockwise turn value
            
            playerRotationThisFrame *= Mathf.Rad2Deg;
            // Both angles are now in degrees. turnAmount is the signed gap from facing to movement
            // heading.
            rotationFromVelThisFrame *= Mathf.Rad2Deg;
            int i = playerNum - 1;

            turnAmount = Mathf.DeltaAngle(playerRotationThisFrame, rotationFromVelThisFrame);
            // A gap over 90 means moving backward relative to facing, so the smoothed speed turns
            // negative for backpedalling.
            if (Mathf.Abs(turnAmount) > 90f)
            {
                rotationDiff = -1f;
            } else {
                rotationDiff = 1f;
            }
            // Smoothing uses scaled delta time, with a maximum rate of change of 30.
            playerSpeed = Mathf.SmoothDamp(playerSpeed, speedThisFrame * rotationDiff, ref playerVelocity, smoothAmountSpeed, 30f, SeController.UnityDeltaTime * SeController.instance.TimeScale);
            turnRight = (turnAmount < 0f);
            turnAmount = Mathf.Abs(turnAmount);
            // Maps the gap to 0 for straight ahead or back and 1 for sideways: 45 and 135 both
            // give 0.5. turnAmountNormalised is the reverse.
            if (turnAmount > 90f)
            {
                turnAmount = 1f - (turnAmount / 90f - 1f);
            } else {
                turnAmount = turnAmount / 90f;
            }
            // Strafe target is speed times the sideways fraction, clamped to 5, and negative when
            // turning right. A gap of -45 at speed 6 gives -3.
            turnAmountNormalised = 1f - turnAmount;
            turnAmount = Mathf.Abs(playerSpeed) * turnAmount;
            turnAmount = Mathf.Min(5f, turnAmount);
            turnAmount = Mathf.Max(-5f, turnAmount);
            if (turnRight)
            {
                turnAmount *= -1f;
            }
            // While diving the pivot rotation is frozen. keeperLockAngle records the facing once,
            // with 0 meaning not yet set.
            if (!this.isDiving)
            {
	            playerRotation = Mathf.SmoothDampAngle(playerRotation, playerRotationThisFrame, ref playerRotationChange, smoothAmountRotation, 1080f * (this.turningToFacePassTarget ? 3f : 1f), SeController.UnityDeltaTime * SeController.instance.TimeScale);
	            if (float.IsNaN(playerRotation))
	            {
	                playerRotation = 0f;
	            }
            } else if (keeperLockAngle == 0f) {
	            keeperLockAngle = playerRotationThisFrame;
            }

            currentVisual.playerAnimator.speed = SeController.instance.TimeScale;

            // Speeds the animator for one frame so it covers the skipped time too: a skip of 0.1
            // with delta 0.02 multiplies speed by 6, advancing 0.12 at TimeScale 1.
            if (animAmountToSkip > 0f)
            {
	            currentVisual.playerAnimator.speed *= 1f + animAmountToSkip / SeController.UnityDeltaTime;
	            animAmountToSkip = 0f;
            }
            localRot.y = playerRotation;
            currentVisual.playerPivot.transform.eulerAngles = localRot;
            
            strafeValue = Mathf.SmoothDamp(strafeValue, turnAmount, ref turnVelocity, smoothAmountRotation, float.PositiveInfinity, SeController.UnityDeltaTime * SeController.instance.TimeScale);
            strafeValue = Mathf.Min(5f, strafeValue);
            strafeValue = Mathf.Max(-5f, strafeValue);

            // When nearly stopped, strafe comes from how fast the rotation is changing, so turning
            // on the spot still animates.
            if (Mathf.Abs(playerSpeed) < 0.2f)
            {
	            strafeValue = playerRotationChange / 45f;
	            strafeValue = Mathf.Min(5f, strafeValue);
	            strafeValue = Mathf.Max(-5f, strafeValue);
            }
            
            // Forward speed is scaled down as the movement turns sideways to facing.
            currentVisual.playerAnimator.SetFloat("Speed", playerSpeed * turnAmountNormalised);
            currentVisual.playerAnimator.SetFloat("Strafe", strafeValue);
        }

        /// <summary>
        /// Screen distance moved since the last frame, times a fixed factor. The result is also
        /// kept in speedNow.
        /// </summary>
        private float GetPlayerCurrentSpeed()
        {
	        speedNow = Vector3.Distance(posThisFrame, posLastFrame);
	        speedNow *= 46.087f;
        	
	        return speedNow;
        }

        /// <summary>
        /// Aims at the goal line at a y set from Toss and a height between 1.5 and 2.44, with a
        /// speed drawn inside the kick's drive range.
        /// </summary>
        public cPlayer.cShotAimRes selectFreekickAim(v3d ballPos, float goalDirection)
        {
            float handling = 1.5f, min = 0.7f;
            cMatchSetup.cKick kick = this.soccerEngine.matchSetup.kick;
            float y = 3.51f * this.soccerEngine.rand.Toss(0.5f);
            float min2 = 1.5f;
            float z = min2 + this.soccerEngine.rand.Float() * (2.44f - min2);
            v3d pitchTargetFrom = new v3d(cSoccerEngine.pitchHalfLength * goalDirection, y, z);
            // t is bellCurve(4) + 0.5, used to interpolate from drive.min toward drive.max.
            float t = this.soccerEngine.rand.bellCurve(4) + 0.5f;
            float driveSpeed = kick.drive.min + t * (kick.drive.max - kick.drive.min);
            float amount = min + (handling - min) * this.attributes.freekicks;
            // A random offset moves the aim sideways (its x) and up (its y). pos gets the moved
            // point and aimPos the unmoved one, and errorH and errorV record the offset.
            v3d random = this.soccerEngine.rand.randXY(this.soccerEngine.rand.Float());
            v3d v4 = v3d.clone(pitchTargetFrom);
            v4.vy += random.vx;
            v4.vz += random.vy;
            return new cPlayer.cShotAimRes
            {
                pos = v4,
                speed = driveSpeed,
                shotType = 3,
                aimPos = pitchTargetFrom,
                errorH = random.vx,
                errorV = random.vy
            };
        }
    }
}
