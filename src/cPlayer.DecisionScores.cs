/*
 * Scores the on-ball options a player can take, such as passes, back passes, throws, crosses,
 * clearances, long balls, space balls, holding, standoffs and catches. Each scorer that finds a
 * candidate adds a cDecisionScore to the caller's list, holding a weight and a dictionary of
 * action parameters. The one-element highScore array is a running best that the caller passes from
 * scorer to scorer. Some scorers read it before they run: getHoldBallScore bails out when it is
 * already higher, and getSpaceBallScore hands it to team.spaceBallScore. The order of calls
 * therefore changes the results. The file also builds dead-ball engine state, clamps points to the
 * penalty area, and resolves a keeper catch.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

#endregion

namespace cyberio
{
    public partial class cPlayer
    {
        /// <summary>
        /// Scores each teammate within 25 units on pass length, forward gain, flank preference and
        /// role bonus. Only a candidate scoring at least the current best (starting at 0) pays for
        /// the intercept simulation, so receivers with negative scores are never picked. The
        /// winner's score times 20 is added to the list and overwrites highScore[0] outright, even
        /// if the old value was larger.
        /// </summary>
        public void getBestPassScore(List<cDecisionScore> decisionScores, float[] highScore)
        {
            // Tuning constants; go by their use, not their names: protectTheBallForBelow is the
            // target-man bonus and keeperBoost the playmaker bonus added further down.
            var protectTheBallForBelow = 20f;
            var keeperBoost = 20f;
            var shortScore = 10f;
            var longScore = -10f;
            var shortScoreFlip = 10f;
            var longScoreFlip = -10f;
            var flankScale = 1f;
            var bestPassScale = 30f;
            var angleScale = 1 / 4f;

            var match = soccerEngine.match;
            var receiveDist = 25f;
            var otherTeam = team.getOtherTeam();
            var playerOnBallPos = getPosition();

            float score;
            float bestScore = 0;
            cPlayer bestKickReceiver = null;
            v3d bestPlacementPos = null;
            var passType = soccerEngine.matchSetup.kick.place;
            var tactics = soccerEngine.match.getTeamTactics(team.homeAway);
            var inst = tactics.inst;
            var passingStyle = inst.passingstyleid;
            var attackingStyle = inst.attackingstyle;
            var halfLength = cSoccerEngine.pitchHalfLength;
            var halfWidth = cSoccerEngine.pitchHalfWidth;
            var td = team.goalDirection;

            // localPos is in the frame where the team attacks towards +x; yScaled maps its vx from
            // [-halfLength, halfLength] to [0, 1], so a carrier on the halfway line gives 0.5 and
            // one on his own goal line gives 0.
            var localPos = v3d.pitchPos(td, playerOnBallPos);
            var yScaled = (localPos.vx + halfLength) / (halfLength * 2);

            var possibleKickReceivers = team.GetPlayersInCircle(playerOnBallPos, receiveDist);

            var n = possibleKickReceivers.Count;

            var timeGap = 1 / 15f;
            Boolean avoidProgression = false;
            var scoreDiff = team.getGoalDifference();
            // && binds tighter than ||: progression is suppressed when leading by more than 4, or
            // after 5100 seconds (85 minutes) when leading by more than 1.
            if (scoreDiff > 4 || match.time > 85 * 60 && scoreDiff > 1)
            {
                avoidProgression = true;
            }

            v3d receiveBallPos = null;
            for (var i = 0; i < n; i++)
            {
                var kickReciever = possibleKickReceivers[i];
                if (kickReciever == null || kickReciever.playerNum == playerNum) continue;

                // Each receiver's meeting point for the ball is estimated within the place kick's
                // min/max speed range; all later distances and angles use this point, not the
                // receiver's current position.
                receiveBallPos = kickReciever.receiveBallPos(playerOnBallPos,
                    passType.min, passType.max);

                score = 0;
                var passDist = v3d.dist(receiveBallPos, playerOnBallPos);

                var localReceivePos = v3d.pitchPos(td, receiveBallPos);
                float distScore = 0, directionScore = 0;

                // Forward gain in the attacking frame, times 0.75: a receive point 12 units ahead
                // of the carrier gives 9, and one 4 units behind gives -3.
                var angleScore = (localReceivePos.vx - localPos.vx) * 0.75f;
                // When protecting a lead, progression counts for nothing once the carrier is
                // beyond 25 units into his own half.
                if (avoidProgression && localPos.vx > -25f) angleScore = 0;

                // Styles 1 and 2 weight forward gain by an upfield curve and backward loss by a
                // downfield curve, both sampled at yScaled. Because angleScore is negative in the
                // else branch, "-=" adds |angleScore| times the downfield value. Styles 3 and 4
                // ignore field position.
                switch (passingStyle)
                {
                    case 1: //short
                        distScore = cGameutil.scoreFromArray(passDist, passDistShort); // target - short
                        if (angleScore > 0)
                            distScore += angleScore * cGameutil.scoreFromArray(yScaled, upfieldShort);
                        else
                            distScore -= angleScore * cGameutil.scoreFromArray(yScaled, downfieldShort);
                        break;
                    case 2: // mixed
                        distScore = cGameutil.scoreFromArray(passDist, passDistMixed);
                        if (angleScore > 0)
                            distScore += angleScore * cGameutil.scoreFromArray(yScaled, upfieldMixed);
                        else
                            distScore -= angleScore * cGameutil.scoreFromArray(yScaled, downfieldMixed);
                        break;
                    // With longScore = -10, a backward gain of -4 gives -4 * -10 = 40, so
                    // distScore drops by 40. A forward gain of 4 adds 40 via shortScoreFlip.
                    case 3: //direct
                        distScore = cGameutil.scoreFromArray(passDist, passDistDirect);
                        if (angleScore > 0)
                            distScore += angleScore * shortScoreFlip;
                        else
                            distScore -= angleScore * longScore;
                        break;
                    // longScoreFlip also equals -10, so with the current constants this branch
                    // scores exactly like case 3.
                    case 4: //direct long
                    default:
                        distScore = cGameutil.scoreFromArray(passDist, passDistDirect);
                        if (angleScore > 0)
                            distScore += angleScore * shortScoreFlip;
                        else
                            distScore -= angleScore * longScoreFlip;
                        break;
                }

                score += distScore * flankScale;

                // The flank preference applies only when the carrier is more than 15 units in from
                // his own goal line and more than 20 short of the opponent's.
                if (localPos.vx > -halfLength + 15 && localPos.vx < halfLength - 20) //not too close to back line
                {
                    // Maps the receive point's lateral position to [0, 1] across the pitch width,
                    // and the attacking-style curve is sampled there. Style 1 or any unknown style
                    // adds nothing.
                    var directionLocalScaled = (localReceivePos.vy + halfWidth) / (halfWidth * 2);
                    switch (attackingStyle)
                    {
                        case 2: //side both flanks
                            directionScore = cGameutil.scoreFromArray(directionLocalScaled, passSideBothFlanks);
                            break;
                        case 3: // left flank
                            directionScore = cGameutil.scoreFromArray(directionLocalScaled, passSideLeftFlank);
                            break;
                        case 4: //right flank
                            directionScore = cGameutil.scoreFromArray(directionLocalScaled, passSideRightFlank);
                            break;
                        case 5: // middle flank
                            directionScore = cGameutil.scoreFromArray(directionLocalScaled, passSideMiddle);
                            break;
                        case 1:
                        default:
                            directionScore = 0f;
                            break;
                    }

                    score += directionScore * bestPassScale;
                }

                // A player has one role, and TARGET_MAN is not in the playmaker list, so a
                // receiver gets at most one bonus of 20.
                var role = kickReciever.GetPlayerRole();
                if (role == Tactics.PlayerRoles.TARGET_MAN) score += protectTheBallForBelow;
                if (role == Tactics.PlayerRoles.ADV_PLAYMAKER ||
                    role == Tactics.PlayerRoles.DEEP_LYING_PLAYMAKER ||
                    role == Tactics.PlayerRoles.PLAYMAKER ||
                    role == Tactics.PlayerRoles.BALL_PLAYING_DEF) score += keeperBoost;

                // type here is the passer's. The random draw runs only when attmidfielders is not
                // 3 and attforwards is 1, and it is redrawn for each receiver. The x test uses raw
                // pitch coordinates, not the attacking frame. A negative score multiplied by 0.8
                // moves towards zero.
                if (type == Tactics.Position.Standard.MIDFIELDER)
                    if (tactics.inst.attmidfielders == 3 || tactics.inst.attforwards == 1 &&
                        soccerEngine.rand.Float() > 0.5f)
                        if (playerOnBallPos.vx < 15) score *= 0.8f;

                if (score >= bestScore)
                {
                    var kickVel = calcKick(receiveBallPos, passType, 0, null, 0.2f, 0f);

                    // Simulates the receiver meeting the kicked ball in steps of 1/15 s; null
                    // means no meeting point, so the candidate is dropped and the best is
                    // unchanged.
                    var interceptList = kickReciever.interceptPointGenSingle(kickVel, timeGap, 0, false);
                    if (interceptList == null)
                    {
                        continue;
                    }

                    var ballPoints = interceptList.ballPoints;
                    var idxList = interceptList.idxList;
                    // The last sampled index is passed on, so the interception check covers the
                    // ball's whole path up to the receiver.
                    var idx = idxList.Count - 1;
                    var interception = otherTeam.checkInterception(ballPoints, idxList, timeGap,
                        idx, 0.15f);
                    // Any opposing interception rejects the candidate, except in the case where
                    // the score is exactly 100000.
                    if (interception.index >= 0 && score != 100000f) continue;

                    // Uses raw vx: when the carrier is more than 25 short of the +x goal line, the
                    // score loses a quarter of interception.space. The penalised value also
                    // becomes the bar that later candidates must reach.
                    if (halfLength - playerOnBallPos.vx >
                        25) //more important to not give away possesion just before the box
                        score -= interception.space * angleScale;

                    bestScore = score;
                    bestKickReceiver = kickReciever;
                    bestPlacementPos = receiveBallPos;
                }
            }

            if (bestKickReceiver != null)
            {
                var bestList = new Dictionary<string, Object>
                {
                    {"action", cPlayResult.passTo},
                    {"kickReceiver", bestKickReceiver},
                    {"passPos", bestPlacementPos},
                    {"kickType", passType},
                    {"alongGround", true},
                    {"success", true}
                };
                // The raw pass score is multiplied by 20 so it can be compared with the other
                // action weights in the shared list.
                decisionScores.Add(new cDecisionScore(bestScore * 20, bestList));
                highScore[0] = bestScore * 20;
            }
        }

        /// <summary>
        /// Offers a back pass only in a narrow defensive band with few opponents pressing high.
        /// Each teammate within 40 units is first checked for an interception-free path. Survivors
        /// are scored on distance with a small random tie-breaker, and keepers are halved. The best
        /// score is then rescaled by score state, match time and how many back passes the team has
        /// already made.
        /// </summary>
        public void getBackPassScore(List<cDecisionScore> decisionScores, float[] highScore)
        {
            var kickToPlayerScale = 1f;

            var backDistGap = 3f;

            var match = soccerEngine.match;
            var receiveDist = 40f;
            var team = this.team;
            var otherTeam = team.getOtherTeam();
            // Distances here are measured from the ball, not from the player's own position as in
            // getBestPassScore.
            var playerOnBallPos = match.ball.getPosition();

            float score;
            float bestScore = 0;
            cPlayer bestKickReceiver = null;
            v3d bestPlacementPos = null;
            var passType = soccerEngine.matchSetup.kick.place;
            var td = team.goalDirection;
            var playerOnBallLoc = v3d.pitchPos(td, playerOnBallPos);
            var timeGap = 1 / 15f;

            // Needs the ball between 3 and 30 units into the own half in the attacking frame: vx =
            // -10 continues, while -2 or -35 returns.
            if (playerOnBallLoc.vx > -backDistGap || playerOnBallLoc.vx < -30) return;

            // The opponents are found from match.teamInPlay, not from this player's team.
            var opponent = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
            var opponentsBehind = opponent.GetPlayersBehindLine(playerOnBallLoc.vx - 7, td);
            if (opponentsBehind.Count > 2) return;
            opponentsBehind = opponent.GetPlayersBehindLine(-25, td);
            if (opponentsBehind.Count > 0) return;

            var possibleKickReceivers = team.GetPlayersInCircle(playerOnBallPos, receiveDist);
            var n = possibleKickReceivers.Count;
            for (var i = 0; i < n; i++)
            {
                var kickReciever = possibleKickReceivers[i];
                if (kickReciever == null || kickReciever.playerNum == playerNum) continue;

                var receiveBallPos = kickReciever.receiveBallPos(playerOnBallPos,
                    passType.min, passType.max);
                var kickVel = calcKick(receiveBallPos, passType, 0, null, 0.2f, 0.2f, true);

                var interceptList = kickReciever.interceptPointGenSingle(kickVel, timeGap, 0, false);
                if (interceptList == null) continue;

                var ballPoints = interceptList.ballPoints;
                var idxList = interceptList.idxList;
                var idx = idxList.Count - 1;
                // The interception tolerance is 0.05, tighter than the 0.15 used for forward
                // passes, and the check runs before any scoring.
                var interception = otherTeam.checkInterception(ballPoints, idxList, timeGap, idx, 0.05f);
                if (interception.index >= 0) continue;

                score = 0;
                var passDist = v3d.dist(receiveBallPos, playerOnBallPos);
                float distScore = 0;
                distScore = cGameutil.scoreFromArray(passDist, backpassDist);
                // The random term is below 0.1 and mainly splits receivers with similar distance
                // scores.
                score += distScore * kickToPlayerScale + soccerEngine.rand.Float() * 0.1f;

                if (kickReciever.teamPos == Tactics.Position.Standard.KEEPER)
                    score *= .5f;

                if (score >= bestScore)
                {
                    bestScore = score;
                    bestKickReceiver = kickReciever;
                    bestPlacementPos = receiveBallPos;
                }
            }

            if (bestKickReceiver != null)
            {
                var bestList = new Dictionary<string, Object>
                {
                    {"action", cPlayResult.passTo},
                    {"kickReceiver", bestKickReceiver},
                    {"passPos", bestPlacementPos},
                    {"kickType", passType},
                    {"alongGround", true},
                    {"minVelocity", false},
                    {"success", true},
                    {"backpass", true}
                };

                // Example: a raw 0.6 becomes 1380. Leading by 1 after 85 minutes adds 200 (1580),
                // and two earlier back passes take off 400 (1180). Trailing late subtracts 1000,
                // and a level score after 85 minutes changes nothing.
                bestScore = bestScore * 2300;
                var scorediff = team.getGoalDifference();
                if (scorediff > 4)
                    bestScore += 500;

                if (match.time > 85 * 60)
                {
                    if (scorediff > 0) bestScore += 200;
                    else if (scorediff < 0) bestScore -= 1000;
                }

                bestScore -= team.backpassCount * 200;

                decisionScores.Add(new cDecisionScore(bestScore, bestList));

                //if backward pass, make highscore this one
                if (bestScore >= highScore[0]) highScore[0] = bestScore;
            }
        }

        /// <summary>
        /// Picks the nearest teammate within 25 units whose lofted throw path he actually reaches
        /// (hit) and that no opponent intercepts. Ball ownership and a hand height of 1.2 are set
        /// on every call, even when no receiver is found and null is returned.
        /// </summary>
        public cPlayerPos getBestThrowScore()
        {
            var match = soccerEngine.match;
            var ball = match.ball;

            var receiveDist = 25;
            var team = this.team;
            var otherTeam = team.getOtherTeam();
            var playerOnBallPos = getPosition();

            cPlayer kickReceiver = null;
            v3d kickReceiverPos = null;
            var minDist = 1000f;

            var passType = soccerEngine.matchSetup.kick.place;
            var possibleKickReceivers = team.GetPlayersInCircle(playerOnBallPos, receiveDist);
            var n = possibleKickReceivers.Count;
            for (var i = 0; i < n; i++)
            {
                var kickReceiver1 = possibleKickReceivers[i];
                if (kickReceiver1 == null || kickReceiver1.playerNum == playerNum) continue;

                var receivePos = kickReceiver1.receiveBallPos(playerOnBallPos,
                    passType.min, passType.max);
                var dist = v3d.dist(playerOnBallPos, receivePos);
                // Launch angle grows by 30° per 40 units beyond 15 units and is clamped to
                // 15°–30°. Distance 35 gives 15°, 45 gives 22.5°, and 55 or more gives 30°.
                var ydiff = (dist - 15) / 40f * Mathf.PI / 6;
                if (ydiff < v3d.degToRad(15)) ydiff = v3d.degToRad(15);
                else if (ydiff > v3d.degToRad(30)) ydiff = v3d.degToRad(30);
                // The kick velocity for that launch angle is solved under gravity 9.81, so the
                // throw follows an arc rather than a ground pass.
                var kickVel = calcKickFromAngle(ydiff, playerOnBallPos, receivePos, 9.81f);

                // The path is sampled at 1/30 s here, twice as finely as the 1/15 s used for
                // ground passes.
                var interceptList = kickReceiver1.interceptPointGenSingle(kickVel, 1 / 30f);
                if (interceptList != null && interceptList.hit)
                {
                    var ballPoints = interceptList.ballPoints;
                    var idxList = interceptList.idxList;
                    var idx = idxList.Count - 1;
                    var interception = otherTeam.checkInterception(ballPoints, idxList, 1 / 30f,
                        idx, 0.05f);
                    if (interception.index >= 0) continue;

                    if (dist < minDist)
                    {
                        minDist = dist;
                        kickReceiver = kickReceiver1;
                        kickReceiverPos = receivePos;
                    }
                }
            }

            ball.player = this;
            ball.playerZPos0 = 1.2f;
            ball.playerZPos1 = 1.2f;
            if (kickReceiver != null)
            {
                return new cPlayerPos(kickReceiver, kickReceiverPos);
            }

            return null;
        }

        /// <summary>
        /// Returns teammates, including this player, whose positions in the goalDirection frame lie
        /// strictly inside the box. The box bounds are offset by pos, and points on an edge are
        /// excluded.
        /// </summary>
        public List<cPlayer> getPlayersInRect(int goalDirection, v3d pos, float lowX, float highX,
            float lowY, float highY)
        {
            var players = new List<cPlayer>();
            lowX += pos.vx;
            highX += pos.vx;
            lowY += pos.vy;
            highY += pos.vy;

            foreach (var playerPair in team.players)
            {
                var player = playerPair.Value;
                var playerPos = v3d.pitchPos(goalDirection, player.getPosition());
                if (playerPos.vx > lowX && playerPos.vx < highX && playerPos.vy > lowY &&
                    playerPos.vy < highY)
                    players.Add(player);
            }

            return players;
        }

        /// <summary>
        /// The sign of the z component of velocity × direction-to-target picks the curl's side, and
        /// the size is random in [0, 7). A player who is standing still, or who runs straight along
        /// the line to the target, gets Math.Sign(0) = 0 and so no curl. Only the x component of
        /// the returned vector is set.
        /// </summary>
        public v3d getCrossCurl(v3d passPos)
        {
            var playerVel = getVelocity();
            var dir = v3d.sub(passPos, getPosition(), true);
            var across = v3d.cross(playerVel, dir);
            // count vz also
            var vz = -across.vz;
            var sign = Math.Sign(vz);
            var curl = new v3d(soccerEngine.rand.Float() * 7 * sign, 0, 0);
            return curl;
        }


        /// <summary>
        /// Crosses towards the teammate in the zone from 20 units out to the goal line (|y| &lt;
        /// 15) whose position 0.7 s ahead is closest to a spot xoffset units from the goal line. It
        /// returns null when the zone is empty. The aim point is 4 units beyond that teammate along
        /// the crosser's line.
        /// </summary>
        public Dictionary<string, Object> crossBall(float xoffset = 13)
        {
            var weightLow = 3;
            var weightVarious = 8;

            var team = this.team;
            var td = team.goalDirection;

            var halfLength = cSoccerEngine.pitchHalfLength;
            var playerPos = getPosition();
            var players = getPlayersInRect(td, new v3d(), halfLength - 20, halfLength, -15,
                15);

            var n = players.Count;
            if (n > 0)
            {
                // Weight grows with box presence: three attackers give 1750 + 2·40 = 1830, plus
                // 100 for each other attacker within 8 units of the target.
                var weight = 1750f + (n - 1) * 40f;
                var passPos = new v3d((halfLength - xoffset) * td, 0, 0);
                var closestDist2 = 100000f;
                var targetPos = new v3d();
                cPlayer target = null;
                for (var i = 0; i < n; i++)
                {
                    var player = players[i];
                    var position = player.getPosition(0.7f);
                    var dist2 = v3d.distSquared(position, passPos);
                    if (dist2 < closestDist2)
                    {
                        closestDist2 = dist2;
                        targetPos = position;
                        target = player;
                    }
                }

                var dist = v3d.dist(playerPos, targetPos);
                // Error radius shrinks as crossing rises: crossing 0.5 over 30 units gives (8 −
                // 2.5)·30·0.1 = 16.5. Crossing 1 gives 3·0.1 per unit of distance.
                var radius = (weightVarious - (weightVarious - weightLow) * attributes.crossing) * dist * .1f;

                // A debug switch on the controller removes the aim error entirely.
                if (soccerEngine.match.seController.debugNoCrossError)
                {
                    radius = 0f;
                }

                var dirNorm = v3d.normalize(v3d.sub(targetPos, playerPos, true));
                var passPos1 = v3d.add(targetPos, v3d.scale(dirNorm, 4f, false), true);

                for (var i = 0; i < n; i++)
                {
                    var crosser = players[i];
                    // Positions here are sampled 0.1 s ahead, not the 0.7 s used to pick the
                    // target.
                    if (crosser != target && v3d.dist(targetPos, crosser.getPosition(.1f)) < 8)
                        weight += 100;
                }

                var ydiff = (dist - 15) / 40f * Mathf.PI / 6;
                // The 30% random pick of 10°–15° is then raised to the 15° floor by the clamp
                // below.
                if (soccerEngine.rand.Float() < 0.3f) ydiff = v3d.degToRad(10 + soccerEngine.rand.Float() * 5);
                if (ydiff < v3d.degToRad(15)) ydiff = v3d.degToRad(15);
                else if (ydiff > v3d.degToRad(30)) ydiff = v3d.degToRad(30);

                var curl = getCrossCurl(passPos1);
                var data = new Dictionary<string, Object>
                {
                    {"crossWeight", weight},
                    {"action", cPlayResult.crossToPos},
                    {"passPos", passPos1},
                    {"radius", radius},
                    {"angle", ydiff},
                    {"curl", curl},
                    {"subAction", cPlayResult.crossOppGoal}
                };
                return data;
            }

            return null;
        }

        /// <summary>
        /// Always adds a fixed 10000 weight, aimed at y = ±50 on the player's own side and up to 10
        /// units further along x in raw coordinates. highScore is left unchanged.
        /// </summary>
        public void kickIntoTouch(List<cDecisionScore> decisionScores)
        {
            var playerPos = getPosition();
            var passPos = new v3d(playerPos.vx + soccerEngine.rand.Float() * 10, 50, 0);
            if (playerPos.vy < 0) passPos.vy *= -1;

            var data = new Dictionary<string, Object>
            {
                {"action", cPlayResult.crossToPos},
                {"passPos", passPos},
                {"curl", getCrossCurl(passPos)},
                {"radius", 0}
            };
            decisionScores.Add(new cDecisionScore(10000, data));
        }

        /// <summary>
        /// Runs three stages. A wide, advanced carrier crosses, and that returns early. Near his
        /// own goal, unless the shot type is clean, he clears or kicks into touch; a kick into
        /// touch returns, but a plain clearance falls through. Last, the team's long-ball option is
        /// added if one exists.
        /// </summary>
        public void getLongBallScore(List<cDecisionScore> decisionScores, int shotType, float[] highScore)
        {
            var team = this.team;
            var match = soccerEngine.match;
            var tactics = soccerEngine.match.getTeamTactics(team.homeAway);
            var inst = tactics.inst;
            var passingStyle = inst.passingstyleid;
            var td = team.goalDirection;
            var halfLength = cSoccerEngine.pitchHalfLength;
            var halfWidth = cSoccerEngine.pitchHalfWidth;
            var playerOnBallPos = getPosition();
            var localPos = v3d.pitchPos(td, playerOnBallPos);

            // The wide zone normally starts 35 units from the opponent's goal line; two attacking
            // wingers, or one attacking forward on a coin flip, move it back to x = 25.
            var minXWing = halfLength - 35;
            if (inst.attwingers == 2 || tactics.inst.attforwards == 1 && soccerEngine.rand.Float() > 0.5f)
                minXWing = 25;
            // The width test uses raw |vy|, so both flanks qualify once the carrier is within 20
            // units of a touchline.
            if (localPos.vx > minXWing && Math.Abs(playerOnBallPos.vy) > halfWidth - 20)
            {
                var data = crossBall();
                if (data != null)
                {
                    var passPos = (v3d) data["passPos"];
                    // A 25% chance for crosses under 30 units: the angle drops to 70% and the
                    // target is pulled to 60% of the way from the carrier.
                    if (soccerEngine.rand.Float() < .25f && v3d.dist(passPos, playerOnBallPos) < 30)
                    {
                        data["angle"] = (float) data["angle"] * .7f;
                        passPos = v3d.add(playerOnBallPos,
                            v3d.scale(v3d.sub(passPos, playerOnBallPos, false), 0.6f, false), false);
                        data["passPos"] = passPos;
                    }

                    var crossWeight = (float) data["crossWeight"];
                    decisionScores.Add(new cDecisionScore(crossWeight, data));
                    if (crossWeight >= highScore[0]) highScore[0] = crossWeight;
                    return;
                }
            }

            // Triggers within 30 units of his own goal line; the clearance weight starts at 565.
            if (localPos.vx < -halfLength + 30 && shotType != cCalculation.ShotType.clean)
            {
                //near on his own goal
                var weight = 530f + 35f;

                //if defending, kick out
                //if opponent owns the ball near enough
                var otherTeam = team.getOtherTeam();
                var ball = match.ball;
                var ballPos = ball.getPosition();
                var otherId = otherTeam.getClosePlayer(ballPos);
                var otherPos1 = otherTeam.players[otherId];
                // With the nearest opponent within 2.5 units of the ball and a 30% roll, he kicks
                // into touch at the low weight of 65, or 97.5 when teamPos is 1.
                if (soccerEngine.rand.Float() < 0.3f && v3d.dist(ballPos, otherPos1.getPosition()) < 2.5f)
                {
                    weight = 65;
                    if (teamPos == 1) weight *= 1.5f;

                    // The touch target is 30–40 units back in the attacking frame and 40–50 units
                    // wide, mirrored to the carrier's side via the sign of vy·td.
                    var intoTouchPos = new v3d(-40 + soccerEngine.rand.Float() * 10,
                        40 + soccerEngine.rand.Float() * 10, 0);
                    if (playerOnBallPos.vy * td < 0) intoTouchPos.vy *= -1;
                    // For a carrier near the centre line and within 4 units of the opponent's goal
                    // line, the back range widens to 20–40.
                    if (Math.Abs(playerOnBallPos.vy) < 5 && localPos.vx > halfLength - 4)
                        intoTouchPos.vx = -40 + soccerEngine.rand.Float() * 20;
                    var passPos1 = v3d.pitchPos(td, intoTouchPos, false);
                    var data = new Dictionary<string, Object>
                    {
                        {"action", cPlayResult.crossToPos},
                        {"passPos", passPos1},
                        {"curl", getCrossCurl(passPos1)},
                        {"radius", 10f}
                    };
                    decisionScores.Add(new cDecisionScore(weight, data));
                    if (weight >= highScore[0]) highScore[0] = weight;
                    return;
                }

                // Direct passing styles (3 and 4) raise the clearance weight to 585.
                if (passingStyle == 3 || passingStyle == 4) weight += 20;

                // The direction angle is bellCurve(4) scaled by π, and the length is 25–40. The
                // vector is converted from the attacking frame to pitch coordinates with pitchPos.
                var theta = soccerEngine.rand.bellCurve(4) * Mathf.PI;
                var passPos = new v3d((float) Math.Cos(theta), (float) Math.Sin(theta), 0);
                passPos = v3d.scale(passPos, 25 + soccerEngine.rand.Float() * 15, false);
                var playerPos = v3d.add(passPos, localPos, false);
                var playerPosPitch = v3d.pitchPos(td, passPos, false);

                var curl = getCrossCurl(playerPosPitch);
                var dataOut = new Dictionary<string, Object>
                {
                    {"action", cPlayResult.crossToPos},
                    {"passPos", playerPosPitch},
                    {"radius", 10f},
                    {"curl", curl},
                    {"pruneUp", "both"},
                    {"debugClear", true}
                };
                decisionScores.Add(new cDecisionScore(weight, dataOut));
                if (weight >= highScore[0]) highScore[0] = weight;
            }

            // The team returns a target player, an error radius and a score, or null when there is
            // no long ball.
            var data1 = team.longBallScore(this, shotType);
            if (data1 != null)
            {
                var player1 = (cPlayer) data1["player"];
                var target = player1.getPosition(0.6f);
                // deadDist is how far the target's spot 0.6 s ahead is from the opponent's goal
                // line.
                var deadDist = halfLength - target.vx * td;
                if (deadDist < 50 && deadDist > 5)
                {
                    // The aim moves towards goal by 0.75 per unit beyond 5, capped at 10: deadDist
                    // 15 gives 7.5, and deadDist 30 gives 18.75, cut to 10.
                    var shove = (deadDist - 5) * 0.75f;
                    if (shove > 10) shove = 10;
                    target.vx += shove * td;
                }

                var curl = getCrossCurl(target);
                var dataOut = new Dictionary<string, Object>
                {
                    {"action", cPlayResult.crossToPos},
                    {"passPos", target},
                    {"curl", curl},
                    {"radius", (float) data1["errorRadius"]},
                    {"distLimit", 55f}
                };
                var score = (float) data1["score"];
                decisionScores.Add(new cDecisionScore(score, dataOut));
                if (score >= highScore[0]) highScore[0] = score;
            }
        }

        /// <summary>
        /// Adds every candidate from team.spaceBallScore, which receives the current best so far.
        /// Whether to look at all is random: sqrt(creativity) raises the chance, so creativity 0.64
        /// gives 0.75 + 0.8·0.25 = 0.95. A STOPPER has 0.2 less.
        /// </summary>
        public void getSpaceBallScore(List<cDecisionScore> decisionScores, float[] highScore)
        {
            var highestScore = highScore[0];
            var otherTeam = team.getOtherTeam();

            var useSpaceBall = 0.75f + (float) Math.Pow(attributes.creativity, 0.5f) * 0.25f;
            if (GetPlayerRole() == Tactics.PlayerRoles.STOPPER)
                useSpaceBall -= 0.2f;

            if (soccerEngine.rand.Float() < useSpaceBall)
            {
                var resultArray = team.spaceBallScore(this, highestScore);
                var n1 = resultArray.Count;
                for (var i = 0; i < n1; i++)
                {
                    var target = resultArray[i].target;
                    highestScore = resultArray[i].score;
                    var dataOut = new Dictionary<string, Object>
                    {
                        {"action", cPlayResult.spaceBall},
                        {"passPos", target},
                        {"alongGround", resultArray[i].alongGround},
                        {"curl", getCrossCurl(target)},
                        {"radius", resultArray[i].error}
                    };

                    // An angle of -1 is stored for targets under 25 units.
                    if (v3d.dist(getPosition(), target) < 25) dataOut.Add("angle", -1f);
                    var weight = resultArray[i].score;
                    decisionScores.Add(new cDecisionScore(weight, dataOut));
                    if (weight >= highScore[0]) highScore[0] = weight;
                }
            }
        }

        /// <summary>
        /// Offers to keep the ball with the fixed weight of 200000 at the spot where the player
        /// would stop. It returns false without adding anything when a higher score already exists,
        /// when the ball is in the air, or when the last action was a hold or a standoff, so that
        /// neither repeats. It also returns false when the player is deeper than 30 units into his
        /// own half, when he would stop off the pitch, or when an opponent block comes before the
        /// stop time plus 0.25 s.
        /// </summary>
        public bool getHoldBallScore(List<cDecisionScore> decisionScores, float[] highScore)
        {
            var tactics = soccerEngine.match.getTeamTactics(team.homeAway);
            var inst = tactics.inst;
            var tempoId = inst.tempoid;
            var td = team.goalDirection;
            var match = soccerEngine.match;
            var ball = match.ball;
            var ballPos = ball.getPosition();
            var score = 10f;
            if (score * 20000 < highScore[0]) return false;
            if (ballPos.vz > 0) return false;

            var localPos = v3d.pitchPos(td, getPosition(), false);
            if (soccerEngine.match.prevAction == cPlayResult.clean ||
                soccerEngine.match.prevAction == cPlayResult.autoRemoveBall)
                return false;
            if (localPos.vx < -30) return false;

            var scale = 0.4f;
            if (tempoId == 1) scale = 0.9f;
            else if (tempoId == 3) scale = 0.1f;

            var vel = getVelocity(0.0f);
            var accel = maxAccel();
            var speed = v3d.length(vel);
            // Time and distance to brake from speed at full deceleration, where travel = v²/(2a).
            // Speed 6 and accel 3 give t = 2 and travel = 12 − 6 = 6.
            var time = speed / accel;
            var travel = speed * time - 0.5 * accel * time * time;
            var pos1 = getPosition(0.0f);
            // Moves the position along the velocity by travel, normalised by speed; the guard
            // avoids dividing by zero when standing still.
            if (speed > 0) pos1 = v3d.add(pos1, v3d.scale(vel, (float) travel / speed, false), true);

            if (!soccerEngine.isOnPitch(pos1)) return false;

            var opp = team.getOtherTeam();
            var block = opp.checkBlock(pos1);
            if (block != null && block.time < time + 0.25f) return false;

            var data = new Dictionary<string, Object>
            {
                {"action", cPlayResult.clean},
                {"pos", pos1},
                {"time", time},
                {"block", block}
            };

            score = score * 20000;

            decisionScores.Add(new cDecisionScore(score, data));
            if (score >= highScore[0]) highScore[0] = score;
            return true;
        }

        /// <summary>
        /// Adds an autoRemoveBall option weighted 150000 when the carrier is unmarked but faced by
        /// an opponent in front. It needs the ball at or below 0.1 height, the carrier between -15
        /// and 24 short of the attacking goal line, and no repeat of a hold or standoff. The stop
        /// point must be on the pitch, with no opponent within 1.5 units but at least one within
        /// 4.5 units of a point towards goal.
        /// </summary>
        public void getStandoffScore(List<cDecisionScore> decisionScores, float[] highScore)
        {
            var tactics = soccerEngine.match.getTeamTactics(team.homeAway);
            var inst = tactics.inst;
            var tempoId = inst.tempoid;
            var halfLength = cSoccerEngine.pitchHalfLength;
            var td = team.goalDirection;
            var match = soccerEngine.match;
            var opp = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
            var ball = match.ball;
            var ballPos = ball.getPosition();
            var score = 10f;
            if (ballPos.vz > 0.1f) return;

            if (soccerEngine.match.prevAction == cPlayResult.clean ||
                soccerEngine.match.prevAction == cPlayResult.autoRemoveBall)
                return;

            var scale = 0.4f;
            if (tempoId == 1) scale = 0.7f;
            else if (tempoId == 3) scale = 0.1f;

            var localPos = v3d.pitchPos(td, getPosition(), false);

            if (localPos.vx < -15 || localPos.vx > halfLength - 24) return;

            var vel = getVelocity(0.0f);
            var accel = maxAccel();
            var speed = v3d.length(vel);
            var time = speed / accel;
            var travel = speed * time - 0.5 * accel * time * time;
            var pos1 = getPosition(0.0f);
            if (speed > 0) pos1 = v3d.add(pos1, v3d.scale(vel, (float) travel / speed, false), true);

            if (!soccerEngine.isOnPitch(pos1)) return;

            var goalPos = new v3d(halfLength * td, 0, 0);
            var pool = opp.GetPlayersInCircle(getPosition(), 1.5f);
            if (pool.Count > 0) return;
            var ballToGoal = v3d.sub(goalPos, getPosition(), true);
            // ballToGoal, set to length 4.5 in the xy plane and added to the player position,
            // becomes the centre of the 4.5-radius presence check.
            v3d.setLengthXY(ballToGoal, 4.5f, false);
            v3d.add(ballToGoal, getPosition(), false);
            pool = opp.GetPlayersInCircle(ballToGoal, 4.5f);
            if (pool.Count == 0) return;

            // Takes the block point of opponent teamPos[1] for the stop position, then asks which
            // other opponent, excluding that one, reaches it first.
            var blockPos = opp.teamPos[1].blockPos(pos1, 2.5f);
            var blockFinder = opp.firstToPoint(blockPos, new List<int> {opp.teamPos[1].playerNum});
            var blocker = blockFinder.player;

            // check goal -> our goal line behind blocker
            if (blocker != null)
            {
                var goalToBall = v3d.normalize(v3d.sub(new v3d(cSoccerEngine.pitchHalfLength * td, 0f, 0), pos1, true));
                var goalToBlocker = v3d.normalize(v3d.sub(blocker.startPosition, pos1, true));

                // -0.342 is cos 110°: a blocker whose start position lies more than 110° away from
                // the direction to goal is ignored.
                var angleDot = v3d.dot(goalToBall, goalToBlocker);
                if (angleDot < -0.342f)
                    // more than 110deg
                    blocker = null;
            }

            if (blocker != null)
            {
                var data = new Dictionary<string, Object>
                {
                    {"action", cPlayResult.autoRemoveBall},
                    {"pos", pos1},
                    {"time", time},
                    {"blocker", blocker}
                };

                score = score * 15000;

                decisionScores.Add(new cDecisionScore(score, data));
                if (score >= highScore[0]) highScore[0] = score;
            }
        }

        /// <summary>
        /// A catch always carries weight 1000000, the largest fixed weight here. It is skipped only
        /// when this team touched the ball last and prevPlayerOnBall does not equal the KEEPER
        /// constant. highScore is not updated.
        /// </summary>
        public void getCatchBallScore(List<cDecisionScore> decisionScores)
        {
            var match = soccerEngine.match;
            if (match.prevTeamInPlay == team.homeAway && match.prevPlayerOnBall != Tactics.Position.Standard.KEEPER)
                return;
            var score = 1;
            var max = 1000000;
            var data = new Dictionary<string, Object>
            {
                {"action", cPlayResult.catchBall}
            };

            decisionScores.Add(new cDecisionScore(score * max, data));
        }

        /// <summary>
        /// Turns a ball collision into the next dead-ball engine state. A boundary with
        /// boundaryInfo[0] of 2 gives a throw-in, and 0 or 1 gives autoGoal. Any other boundary
        /// value leaves the state at 0, and no boundary hit gives a corner.
        /// </summary>
        public Dictionary<string, Object> createDeadBallEngineStateInfo(cCollisionInfo collInfo)
        {
            var newEngineState = 0;
            var engineStateInfo = new Dictionary<string, Object>();

            var match = soccerEngine.match;
            if (collInfo.hitBoundary)
            {
                if (collInfo.boundaryInfo[0] == 2)
                    newEngineState = cResultType.throwin;
                else if (collInfo.boundaryInfo[0] == 0 || collInfo.boundaryInfo[0] == 1)
                    newEngineState = cResultType.autoGoal;
            }
            else
            {
                newEngineState = cResultType.corner;
            }

            var pos1 = v3d.clone(collInfo.pPos);

            engineStateInfo.Add("type", "deadBall");
            engineStateInfo.Add("pVel", collInfo.pVel);
            engineStateInfo.Add("pPos", pos1);
            engineStateInfo.Add("boundaryInfo", collInfo.boundaryInfo);
            engineStateInfo.Add("post", collInfo.postIndex);
            var otherTeam = "home";
            // The keeper recorded belongs to the team defending the end where the ball stopped:
            // with home's goalDirection positive and the ball at positive x, the away keeper.
            if (pos1.vx * match.teams["home"].goalDirection > 0) otherTeam = "away";
            engineStateInfo.Add("keeper", match.teams[otherTeam].teamPos[1].playerNum);

            // During a penalty or corner, the players of that state carry over (a shot has put its own
            // state info in their place: then as in open play).
            if ((match.engineState == cResultType.penaltyShot || match.engineState == cResultType.corner) && match.engineStateInfo.ContainsKey("players"))
            {
                engineStateInfo.Add("players", match.engineStateInfo["players"]);
            }
            else
            {
                // In open play the current and previous ball holders are recorded, in that order.
                var cPlayerIDs = new[]
                {
                    new cPlayerID(match.playerOnBall, match.teamInPlay),
                    new cPlayerID(match.prevPlayerOnBall, match.prevTeamInPlay)
                };
                engineStateInfo.Add("players", cPlayerIDs);
            }

            var result = new Dictionary<string, Object>
            {
                {"engineState", newEngineState},
                {"engineStateInfo", engineStateInfo}
            };

            return result;
        }

        /// <summary>
        /// Returns the larger of both teams' formation scores for the position, never less than
        /// 0.1.
        /// </summary>
        public float formationsToPos(v3d pos, string teamInPlay, cFormationOptions options)
        {
            var match = soccerEngine.match;
            var distScore = 0.1f;
            distScore = Math.Max(distScore, match.teams[teamInPlay].formationToBallPos(pos, teamInPlay, options));
            distScore = Math.Max(distScore, match.teams[soccerEngine.otherTeam(teamInPlay)].formationToBallPos(pos,
                teamInPlay, options));
            return distScore;
        }

        /// <summary>
        /// Works in the frame with the goal at -halfLength: x is capped at the penalty-area edge
        /// minus delta (with no lower bound), and |y| at half the area width minus delta. The point
        /// is changed in place.
        /// </summary>
        public void clampToPenaltyArea(v3d point, float delta)
        {
            var dims = soccerEngine.matchSetup.dimensions;
            var halfLength = cSoccerEngine.pitchHalfLength;
            var lowX = dims.penaltyarea.x - halfLength - delta;
            var halfWidthPenArea = dims.penaltyarea.y / 2 - delta;
            if (point.vx > lowX) point.vx = lowX;

            if (point.vy > halfWidthPenArea)
                point.vy = halfWidthPenArea;
            else if (point.vy < -halfWidthPenArea) point.vy = -halfWidthPenArea;
        }

        /// <summary>
        /// Gives the ball to the keeper, walks him towards a spot clamped inside his penalty area,
        /// and samples the ball's path over the walk time. If the path leaves the area box, he
        /// releases the ball and deflects it or picks another keeper action. Otherwise he returns a
        /// posTracking result with action 0.
        /// </summary>
        public cPlayResult keeperCatchBall(int goalDir = 0, Boolean deflect = false)
        {
            var halfLength = cSoccerEngine.pitchHalfLength;
            var halfWidth = cSoccerEngine.pitchHalfWidth;

            cPlayResult results = null;
            var match = soccerEngine.match;
            var ball = match.ball;
            var td = goalDir;
            // A goalDir of 0 means the team's own direction.
            if (goalDir == 0) td = team.goalDirection;

            var action = 0;
            var engineState = cResultType.posTracking;
            var stateInfo = new Dictionary<string, Object>();
            var teamId = team.homeAway;

            ball.player = this;
            ball.playerZPos0 = ball.getPosition().vz;
            ball.playerZPos1 = 1.2f;

            var pos1 = v3d.pitchPos(td, getPosition(), false);
            // The base point is 10 units in from the keeper's own goal line, in the frame given by
            // td.
            var dir = new v3d((halfLength - 10) * -td, 0, 0);
            v3d.scale(v3d.normalize(v3d.sub(dir, pos1, false), false), 2f, false);
            v3d.add(pos1, dir, false);
            clampToPenaltyArea(pos1, 1.0f);
            var t = move(v3d.pitchPos(td, pos1, false), 1, soccerEngine.movement.walkSpeed, 0, 0, 1f);
            // A zero walk time falls back to run.stop, so the ball sampling below still covers a
            // span.
            if (t == 0) t = run.stop;

            var dt = 1 / 30f;
            var posList = ball.posList;
            posList[0] = ball.getPosition();
            var n = 1;
            // Samples at 1/30 s from 1/30 up to t, keeping at most 598 points including the start.
            // Sampling stops early once the ball leaves the pitch rectangle.
            for (; dt <= t && n < 598; dt += 1 / 30f)
            {
                var pos2 = ball.getPosition(dt);
                posList[n++] = pos2;
                if (Math.Abs(pos2.vx) > halfLength || Math.Abs(pos2.vy) > halfWidth) break;
            }

            var dim = soccerEngine.matchSetup.dimensions;
            // v4 is the own goal line and u5 the penalty-area edge; Min/Max order them so the box
            // is valid for either td.
            var v4 = halfLength * -td;
            var u5 = (halfLength - dim.penaltyarea.x) * -td;

            v2d[] xy =
            {
                new v2d(Math.Min(v4, u5), -dim.penaltyarea.y / 2), new v2d(Math.Max(v4, u5), dim.penaltyarea.y / 2)
            };
            if (!p3d.stayInBox(posList, n, xy))
            {
                // A keeper who is not independent has his run removed before the ball is freed.
                if (!independent) removeRun();

                ball.player = null;
                if (deflect)
                    results = keeperDeflectBall(0);
                else
                    results = selectKeeperAction() ?? keeperDeflectBall(0);
            }
            else
            {
                updateForm((int)cSoccerEngine.formPlayerTypes.keeper);

                results = new cPlayResult
                {
                    t = t,
                    engineState = engineState,
                    engineStateInfo = stateInfo,
                    teamInPlay = teamId,
                    action = action,
                    playerOnBall = playerNum
                };
            }

            return results;
        }
    }
}
