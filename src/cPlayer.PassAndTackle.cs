/*
 * Runs one match player's on-ball actions. orchestrate settles any foul or offside left in
 * match.engineStateInfo, asks selectAction for an open-play choice and hands its dictionary to
 * pass, longBall, spaceBallAlongGround, dribble, shoot, holdBall and others, with checkFacing
 * first turning a backward shot or long ball into a dribble. The kicking methods build a
 * projectile, give it to match.ball.kick and call interceptFreeBallNew. That method finds who
 * reaches the flight first, settles a contest through tackle, schedules runs and animations, and
 * returns a cPlayResult with the next engine state, team in play, player on the ball and time to
 * the event. checkFoul turns a close tackle into a free kick, penalty, card or injury state.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace cyberio
{
    public partial class cPlayer
    {
        public cPlayResult pass(Dictionary<string, object> info)
        {
            // These bounds set how far off target a pass may go per ten units of distance:
            // maxDifferential at a passing attribute of 0, minDifferential at 1, linear between.
            // For passing 0.8 over 20 units the radius is (6.5 - 5 × 0.8) × 20 × 0.1 = 5.
            float minDifferential = 1.5f;
            float maxDifferential = 6.5f;
            cMatch match = this.soccerEngine.match;
            // The kicker's own team tactics; only the passing style is read, and styles 3 and 4
            // widen the error below by half.
            cTactics tactics = this.soccerEngine.match.getTeamTactics(this.team.homeAway, true);
            cInstructions inst = tactics.inst;
            int passingstyleid = inst.passingstyleid;
            // kickReceiver must be in info; kickType, alongGround and backpass are optional and
            // fall back to null, false and false.
            cPlayer kickReceiver = (cPlayer)info["kickReceiver"];
            cRange kickType = null;
            if (info.ContainsKey("kickType"))
            {
                kickType = (cRange)info["kickType"];
            }
            bool alongGround = false;
            if (info.ContainsKey("alongGround"))
            {
                alongGround = (bool)info["alongGround"];
            }
            // setDelay starts at 0 and is only ever raised to kickType.min, so the minimum strike
            // of a ground pass is the larger of 0 and kickType.min.
            float setDelay = 0f;
            bool backpass = false;
            if (info.ContainsKey("backpass"))
            {
                backpass = (bool)info["backpass"];
            }
            // backpassCount grows for every back pass attempted, before it is known whether it
            // arrives.
            if (backpass)
            {
                team.backpassCount++;
            }
            bool debugNoPassError = match.seController.debugNoPassError;
            cMatchSetup.cKick matchSetupKick = this.soccerEngine.matchSetup.kick;
            int id;
            string kickerTeam;
            v3d ballPos = match.ball.getPosition(0f);
            p3d projectile = null;
            cPlayResult collInfo = null;
            float minStrike = 0f;
            float maxStrike = 0f;
            // Strike range: with a kickType and a ground pass, max(0, kickType.min) to
            // kickType.max; with a kickType and a lofted pass, both stay 0; without a kickType,
            // the match setup's strike range raised by 4 at the bottom and lowered by 2 at the
            // top.
            if (kickType != null)
            {
                if (alongGround)
                {
                    if (setDelay < kickType.min)
                    {
                        setDelay = kickType.min;
                    }
                    minStrike = setDelay;
                    maxStrike = kickType.max;
                }
            }
            else
            {
                minStrike = matchSetupKick.strike.min + 4f;
                maxStrike = matchSetupKick.strike.max - 2f;
            }
            // The receiver picks where he wants the ball for that strike range, and the point is
            // pulled inside the pitch with a 0.1 margin.
            v3d kickTargetPos = kickReceiver.receiveBallPos(ballPos, minStrike, maxStrike);
            match.clampToPitch(kickTargetPos, 0.1f);
            v3d vectorKick = v3d.sub(kickTargetPos, ballPos, true);
            float distKick = v3d.length(vectorKick);
            // A short pass from a ball below height 1 is switched to the ground: at 17 units it is
            // a ground pass, at 18 it keeps the caller's choice.
            if (distKick < 18f && ballPos.vz < 1f)
            {
                alongGround = true;
            }
            // The error is skipped by the debug switch, a freeKick entry or a backpass entry; the
            // test is on the key being present, so a backpass entry of false still skips it.
            if (!debugNoPassError && !info.ContainsKey("freeKick") && !info.ContainsKey("backpass"))
            {
                float unInt = (maxDifferential - (maxDifferential - minDifferential) * this.attributes.passing) * distKick * 0.1f;
                if (passingstyleid == 3)
                {
                    unInt *= 1.5f;
                }
                if (passingstyleid == 4)
                {
                    unInt *= 1.5f;
                }
                // randXY builds a random horizontal offset from a radius drawn between 0 and
                // unInt, and the offset is added to the target itself.
                v3d error = this.soccerEngine.rand.randXY(this.soccerEngine.rand.Float() * unInt);
                v3d.add(kickTargetPos, error, false);
            }
            // Direction and distance are measured again after the error, so the height choice
            // below uses the distance actually kicked.
            vectorKick = v3d.sub(kickTargetPos, ballPos, true);
            distKick = v3d.length(vectorKick);
            // A lofted pass gets a random arrival height: up to 1 beyond 40 units, up to 0.4
            // beyond 30 and up to 0.2 beyond 20. At 20 units or less it keeps the height the
            // receiver asked for.
            if (!alongGround)
            {
                if (distKick > 40f)
                {
                    kickTargetPos.vz = this.soccerEngine.rand.Float() * 1f;
                }
                else if (distKick > 30f)
                {
                    kickTargetPos.vz = this.soccerEngine.rand.Float() * 0.4f;
                }
                else if (distKick > 20f)
                {
                    kickTargetPos.vz = this.soccerEngine.rand.Float() * 0.2f;
                }
            }
            cRange range = new cRange(minStrike, maxStrike);
            // Only a ground pass with a kickType passes calcKick the two 0.2 drag arguments and
            // the ground flag. A pass switched to the ground without a kickType goes with zero
            // drag arguments and the flag off.
            if (kickType != null)
            {
                if (alongGround)
                {
                    projectile = this.calcKick(kickTargetPos, range, 0f, null, 0.2f, 0.2f, alongGround);
                }
                else
                {
                    projectile = this.calcKick(kickTargetPos, range, 0f, null, 0f, 0f, false);
                }
            }
            else
            {
                projectile = this.calcKick(kickTargetPos, range, 0f, null, 0f, 0f, false);
            }
            match.ball.kick(projectile, false, false);
            id = kickReceiver.playerNum;
            kickerTeam = this.team.homeAway;
            // The flight is sampled every 0.0666666 s, about fifteen points a second, with
            // challenges and blocks allowed. backpass is passed on so an unchallenged back pass is
            // met at the point of its path nearest the receiver.
            collInfo = this.interceptFreeBallNew(projectile, 0.0666666f, string.Empty, true, true, null, false, false, backpass);
            cPlayerAnimation anim = new cPlayerAnimation(this, PlayerAnimation.PASS, match.time);
            anim.power = 0f;
            anim.targetPos = v3d.clone(kickTargetPos);
            match.AddPlayerAnimation(anim);
            bool goodPass = false;
            // A pass is good only if it ends in action PASS with the kicking team still in play.
            if (collInfo.action == (int)cSoccerEngine.actions.PASS && collInfo.teamInPlay == this.team.homeAway)
            {
                goodPass = true;
            }
            // Form is updated for every pass, good or not, as a midfield action weighted 1, 0.3
            // and 0.3.
            this.updateForm((int)cSoccerEngine.formPlayerTypes.midfield, goodPass, 1f, 0.3f, 0.3f);
            if (goodPass)
            {
                // Offside is checked only for a completed pass, and a result from checkOffsideNew
                // replaces the pass result entirely.
                cPlayResult checkOffside = this.team.checkOffsideNew(this, collInfo.playerOnBall, collInfo.teamInPlay, collInfo.t);
                if (checkOffside != null)
                {
                    return checkOffside;
                }
            }
            if (goodPass && backpass)
            {
                collInfo.backpass = true;
            }
            return collInfo;
        }
        /// <summary>
        /// passPos from info is shifted by a random offset built from radius, added to the vector
        /// itself, so the caller's vector in info changes too.
        /// </summary>
        public cPlayResult spaceBallAlongGround(Dictionary<string, object> info)
        {
            cMatch match = cMatch.instance;
            v3d passPos = (v3d)info["passPos"];
            float radius = (float)info["radius"];
            v3d.add(passPos, this.soccerEngine.rand.randXY(radius), false);
            // The strike speed comes from the match setup's place range, and the flight is sampled
            // every 0.0333333 s, twice as finely as in pass.
            cRange range = this.soccerEngine.matchSetup.kick.place;
            p3d projectile = this.calcKick(passPos, range, 0f, null, 0.2f, 0.2f, true);
            match.ball.kick(projectile, false, false);
            cPlayResult collInfo = this.interceptFreeBallNew(projectile, 0.0333333f, string.Empty, true, true, null, false, false, false);
            bool goodPass = false;
            if (collInfo.action == (int)cSoccerEngine.actions.PASS && collInfo.teamInPlay == this.team.homeAway)
            {
                goodPass = true;
            }
            cPlayerAnimation anim = new cPlayerAnimation(this, PlayerAnimation.PASS, match.time);
            anim.power = 0f;
            anim.targetPos = v3d.clone(passPos);
            match.AddPlayerAnimation(anim);
            this.updateForm((int)cSoccerEngine.formPlayerTypes.midfield, goodPass, 1f, 0.5f, 0.5f);
            if (goodPass)
            {
                cPlayResult checkOffside = this.team.checkOffsideNew(this, collInfo.playerOnBall, collInfo.teamInPlay, collInfo.t);
                if (checkOffside != null)
                {
                    return checkOffside;
                }
            }
            // Every completed space ball carries the backpass flag on its result.
            if (goodPass)
            {
                collInfo.backpass = true;
            }
            return collInfo;
        }
        /// <summary>
        /// Decides who comes away with the ball when interceptPlayer and opposingPlayer reach the
        /// same point. tackBonusInt ends as opposingPlayer's score and interceptBonus as
        /// interceptPlayer's; interceptPlayer keeps the ball unless the draw goes against him.
        /// </summary>
        public cPlayer.cTackleRes tackle(cPlayer interceptPlayer, cPlayer opposingPlayer, v3d tacklePos)
        {
            // tackLower and tackUpper bound the factor 0.5 - 0.25 × tackling² that cuts the other
            // side's score near a goal: 0.5 at tackling 0 and 0.25 at 1. tackMargin is the radius
            // of that zone around the goal-line centre.
            float tackLower = 0.5f;
            float tackUpper = 0.25f;
            float tackMargin = 28f;
            float gkMargin = cSoccerEngine.pitchHalfLength;
            cPlayer.cTackleRes res = new cPlayer.cTackleRes{ winner = interceptPlayer, loser = opposingPlayer };
            // Indexed by tacklingstyle: styles 1 and 2 lower the score, 4 and 5 raise it, 0 and 3
            // add nothing. A player on a yellow card drops two styles but not below 1: style 5
            // becomes 3 (0), 4 becomes 2 (-0.07) and 2 becomes 1 (-0.13).
            float[] defAbilities = new float[]{0f, -0.13f, -0.07f, 0f, 0.07f, 0.13f};
            cTactics tacticsInt = this.soccerEngine.match.getTeamTactics(opposingPlayer.team.homeAway, true);
            cInstructions inInt = tacticsInt.inst;
            int tackAbilInt = inInt.tacklingstyle;
            // The style is read from opposingPlayer's team tactics, and the yellow cards are read
            // from opposingPlayer's squad.
            List<float> yellowsInt = opposingPlayer.team.squad.getYCs(opposingPlayer.playerNum - 1);
            if (yellowsInt.Count > 0)
            {
                tackAbilInt = Math.Max(1, tackAbilInt - 2);
            }
            float tackBonusInt = defAbilities[tackAbilInt];
            // The same lookup is repeated for interceptPlayer, reusing the variables, and its
            // result goes to interceptBonus.
            tacticsInt = this.soccerEngine.match.getTeamTactics(interceptPlayer.team.homeAway, true);
            inInt = tacticsInt.inst;
            tackAbilInt = inInt.tacklingstyle;
            yellowsInt = interceptPlayer.team.squad.getYCs(interceptPlayer.playerNum - 1);
            if (yellowsInt.Count > 0)
            {
                tackAbilInt = Math.Max(1, tackAbilInt - 2);
            }
            float interceptBonus = defAbilities[tackAbilInt];
            bool ballIsInKeeperHands = false;
            bool istackOnKeeper = false;
            // An outfield interceptor adds his aerial ability for a ball above 1.2 and his
            // tackling otherwise. His zone is within 28 of the goal-line centre on the side
            // opposite his team's goalDirection.
            if (interceptPlayer.teamPos != 1)
            {
                v3d interceptorsKeeper = new v3d(gkMargin * -interceptPlayer.team.goalDirection, 0f, 0f);
                if (v3d.dist(tacklePos, interceptorsKeeper) < tackMargin)
                {
                    istackOnKeeper = true;
                }
                if (tacklePos.vz > 1.2f)
                {
                    interceptBonus += interceptPlayer.attributes.aerialAbility;
                }
                else
                {
                    interceptBonus += interceptPlayer.attributes.tackling;
                }
            }
            else
            {
                // A keeper's score is replaced rather than added to: 0.2 plus his one-on-ones. The
                // ball counts as in his hands, which later cuts the opponent's score to 0.5%.
                interceptBonus = 0.2f + interceptPlayer.attributes.oneOnOnes;
                ballIsInKeeperHands = true;
            }
            if (opposingPlayer.teamPos != 1)
            {
                v3d opponentsKeeper = new v3d(gkMargin * -opposingPlayer.team.goalDirection, 0f, 0f);
                if (v3d.dist(tacklePos, opponentsKeeper) < tackMargin)
                {
                    // Near the opposing player's goal point, the interceptor's score is scaled by
                    // the opposing player's tackling. Tackling 0.6 gives 0.5 - 0.25 × 0.36 = 0.41.
                    float tckBst = tackLower + (tackUpper - tackLower) * (float)Math.Pow(opposingPlayer.attributes.tackling, 2.0);
                    interceptBonus *= tckBst;
                }
                if (tacklePos.vz > 1.2)
                {
                    tackBonusInt += opposingPlayer.attributes.aerialAbility;
                }
                else
                {
                    tackBonusInt += opposingPlayer.attributes.tackling;
                }
            }
            else
            {
                // Against a keeper, the opponent's score becomes 0.2 plus his one-on-ones and the
                // interceptor's drops to 0.5%. The keeper also wins the draw outright below.
                tackBonusInt = 0.2f + opposingPlayer.attributes.oneOnOnes;
                interceptBonus *= 0.005f;
            }
            if (ballIsInKeeperHands)
            {
                tackBonusInt *= 0.005f;
            }
            if (istackOnKeeper)
            {
                float intBst = tackLower + (tackUpper - tackLower) * (float)Math.Pow(interceptPlayer.attributes.tackling, 2.0);
                tackBonusInt *= intBst;
            }
            // The score difference is mapped from -1..1 onto a chance from 0 to 1 for the opposing
            // player. Scores of 0.7 against 0.5 give (0.2 + 1) × 0.5 = 0.6, and a difference
            // outside that span makes the outcome certain.
            float intercepterWinChance = tackBonusInt - interceptBonus;
            intercepterWinChance = (intercepterWinChance + 1f) * 0.5f;
            // An opposing keeper always takes the ball, whatever the draw.
            if (this.soccerEngine.rand.Float() < intercepterWinChance || opposingPlayer.teamPos == 1)
            {
                res.winner = opposingPlayer;
                res.loser = interceptPlayer;
            }
            return res;
        }
        /// <summary>
        /// Finds the first player to reach the ball's flight and builds the result: who takes it,
        /// when, with what animation, and whether it changes hands. When nobody reaches it, the
        /// ball's collision gives a dead-ball state instead.
        /// </summary>
        public cPlayResult interceptFreeBallNew(p3d projectile, float timeStep = 0.0333333f, string pruneUp = "", bool challenge = true, bool block = true, List<cPlayer> ignore = null, bool throwin = false, bool dive = false, bool backPass = false)
        {
            cPlayResult output = new cPlayResult();
            cMatch match = this.soccerEngine.match;
            int action = (int)cSoccerEngine.actions.PASS;
            cTeam myTeam = this.team;
            cTeam opponents = myTeam.getOtherTeam();
            // Candidates are the players at team positions 1 to 11 of both teams, taken in turn
            // from the kicker's team and the opponents. Only the first entry of ignore is ever
            // left out.
            List<cPlayer> validPlayers = new List<cPlayer>();
            for (int i = 1; i < 12; i++)
            {
                if (myTeam.teamPos.ContainsKey(i))
                {
                    cPlayer currPlayer = myTeam.teamPos[i];
                    if (ignore == null || currPlayer != ignore[0])
                    {
                        validPlayers.Add(currPlayer);
                    }
                }
                if (opponents.teamPos.ContainsKey(i))
                {
                    cPlayer currPlayer = opponents.teamPos[i];
                    if (ignore == null || currPlayer != ignore[0])
                    {
                        validPlayers.Add(currPlayer);
                    }
                }
            }
            // Both teams may head the ball. The array goes to interceptPointGen, and its entries
            // are read again by team index for the header animations.
            bool[] isPlayerAir = new bool[]{ true, true };
            cInterceptPointGenResult intercepts = this.interceptPointGen(projectile, validPlayers, timeStep, 0f, isPlayerAir, pruneUp);
            if (intercepts.player0 != null)
            {
                cPlayer player0 = intercepts.player0;
                cPlayer player1 = intercepts.player1;
                int index = intercepts.index0;
                v3d interceptPoint = intercepts.ballPoints[index];
                // With a challenger, tackle picks winner and loser, unless the first to arrive is
                // a keeper, who keeps the ball without a tackle.
                if (player1 != null)
                {
                    if (player0.teamPos != 1)
                    {
                        cPlayer.cTackleRes rCheck = this.tackle(player0, player1, interceptPoint);
                        player0 = rCheck.winner;
                        player1 = rCheck.loser;
                    }
                }
                else if (backPass)
                {
                    // An unchallenged back pass is met at the sampled point nearest the receiver's
                    // current position, searching points index0 through index1 - 2. When index1 is
                    // too close to index0 for any search, the first point stays.
                    int last = Math.Max(index, intercepts.index1 - 1);
                    int best = index;
                    float minDist = 1000f;
                    v3d pos = player0.getPosition(0f);
                    while (index < last)
                    {
                        float d2 = v3d.dist(intercepts.ballPoints[index], pos);
                        if (d2 < minDist)
                        {
                            minDist = d2;
                            best = index;
                        }
                        index++;
                    }
                    index = best;
                    interceptPoint = intercepts.ballPoints[index];
                }
                else if (player0.teamPos == 1)
                {
                    // A keeper uses the same nearest-point search, so he meets the ball as near to
                    // where he stands as its path allows.
                    int last = Math.Max(index, intercepts.index1 - 1);
                    int best = index;
                    float minDist = 1000f;
                    v3d pos = player0.getPosition(0f);
                    while (index < last)
                    {
                        float d2 = v3d.dist(intercepts.ballPoints[index], pos);
                        if (d2 < minDist)
                        {
                            minDist = d2;
                            best = index;
                        }
                        index++;
                    }
                    index = best;
                    interceptPoint = intercepts.ballPoints[index];
                }
                else if (throwin || player0.team.goalDirection * projectile.vInitVelocity.vx > 0f)
                {
                    // A throw-in, or a ball travelling the way the receiver's team attacks, is
                    // taken later along its path. The point moves on while the next gap between
                    // points is longer than six units a second covers in one step (0.4 at
                    // 0.0666666), and stops three points before index1.
                    int last = Math.Max(index, intercepts.index1 - 3);
                    int best = index;
                    float tCurr = best * timeStep;
                    bool better = true;
                    while (best < last && better)
                    {
                        float tRcvd = tCurr + timeStep;
                        float tRun = tCurr + v3d.dist(intercepts.ballPoints[best], intercepts.ballPoints[best + 1]) / 6f;
                        if (tRun > tRcvd)
                        {
                            best = best + 1;
                            tCurr = tRcvd;
                        }
                        else
                        {
                            better = false;
                        }
                    }
                    index = best;
                    interceptPoint = intercepts.ballPoints[index];
                }
                // The same dictionary goes to createFoulCheck when possession changes in a
                // contest.
                Dictionary<string, object> engineStateInfo = new Dictionary<string, object>{ { "type", "tackle" }, { "interceptVel", new v3d(0f, 0f, 0f) } };
                interceptPoint = intercepts.ballPoints[index];
                // The sample index times the step is the time until the ball is met. upVel is the
                // height change from the previous point, negative while the ball drops.
                float moveTime = index * timeStep;
                int lastIndex = Math.Max(0, index - 1);
                float upVel = interceptPoint.vz - intercepts.ballPoints[lastIndex].vz;
                // The animation depends on contact height: a header above the player's height when
                // his team may head, a chest control above 0.5 and a plain control below. Each
                // starts when the ball arrives.
                if (interceptPoint.vz > meConst.GetPlayerHeight(player0.currentVisual) && isPlayerAir[player0.team.index])
                {
                    match.AddPlayerAnimation(player0, PlayerAnimation.HEADER, match.time + moveTime);
                }
                else if (interceptPoint.vz > 0.5f)
                {
                    match.AddPlayerAnimation(player0, PlayerAnimation.CHEST, match.time + moveTime);
                }
                else
                {
                    match.AddPlayerAnimation(player0, PlayerAnimation.CONTROL, match.time + moveTime);
                }
                // The taker runs to the point at his top speed and arrives at moveTime.
                player0.appendRun(interceptPoint, 2, player0.maxSpeed(), moveTime, 0f, 1f);
                cTeam opponentTeam = player0.team.getOtherTeam();
                // Only an unchallenged ball met where interceptPoint.vx times the opponents'
                // goalDirection is negative calls the opponents' block.
                if (block && player1 == null && interceptPoint.vx * opponentTeam.goalDirection < 0f)
                {
                    cPlayer blocker = opponentTeam.block(player0, moveTime);
                }
                string teamInPlay = player0.team.homeAway;
                if (challenge && player1 != null)
                {
                    // The challenger heads only a dropping ball above his height less 0.2. He runs
                    // to the point at the taker's top speed, not his own.
                    if (interceptPoint.vz > meConst.GetPlayerHeight(player1.currentVisual) - 0.2f && upVel < 0f && isPlayerAir[player1.team.index])
                    {
                        match.AddPlayerAnimation(player1, PlayerAnimation.HEADER, match.time + moveTime);
                    }
                    player1.appendRun(interceptPoint, 2, player0.maxSpeed(), moveTime, 0f, 1f);
                }
                // Possession moving to the other team turns the action into INTERCEPT, and a
                // contested change triggers a fifty-fifty foul check.
                if (teamInPlay != this.team.homeAway)
                {
                    action = (int)cSoccerEngine.actions.INTERCEPT;
                    if (player1 != null)
                    {
                        this.createFoulCheck(player1, player0, tackleTypes.FIFTY_FIFTY, engineStateInfo);
                    }
                }
                // The taker holds the ball in PLAYER_IN_CONTROL from moveTime, and the action
                // stays PASS only when he is on the kicker's team.
                output.t = moveTime;
                output.engineState = engineStates.PLAYER_IN_CONTROL;
                output.engineStateInfo = engineStateInfo;
                output.teamInPlay = teamInPlay;
                output.action = action;
                output.playerOnBall = player0.playerNum;
                return output;
            }
            else
            {
                cCollisionInfo collInfo = intercepts.collInfo;
                Dictionary<string, object> result = this.createDeadBallEngineStateInfo(collInfo);
                // When boundaryInfo[0] is 2, the kicker is not a keeper and the collision lies on
                // the side opposite his goalDirection, the ball is sent up again as a free ball
                // with upward velocity 4. The search then repeats on the new flight without dive
                // or back-pass handling.
                if (collInfo.hitBoundary && collInfo.boundaryInfo[0] == 2 && this.teamPos != 1 && this.team.goalDirection * collInfo.pPos.vx < 0f)
                {
                    v3d upAdjust = new v3d(0f, 4f, 0f);
                    projectile = this.calcFreeBall(upAdjust, 9.81f, null);
                    match.ball.kick(projectile, false, false);
                    output = this.interceptFreeBallNew(projectile, timeStep, pruneUp, challenge, block, ignore, throwin, false, false);
                    return output;
                }
                else
                {
                    output.t = collInfo.t;
                    output.engineState = (int)result["engineState"];
                    output.engineStateInfo = (Dictionary<string, object>)result["engineStateInfo"];
                    output.teamInPlay = this.team.homeAway;
                    // Action NONE marks a dead ball, with the kicker recorded on the ball.
                    output.action = (int)cSoccerEngine.actions.NONE;
                    output.playerOnBall = this.playerNum;
                    return output;
                }
            }
        }
        /// <summary>
        /// Rules on a tackle that has happened, returning null when the players are more than 2
        /// apart or the referee sees no foul. Otherwise it stops both players, rebuilds play around
        /// the foul spot and returns a free-kick, penalty, card or injury state with action FOUL.
        /// </summary>
        public cPlayResult checkFoul(cPlayer interceptPlayer, cPlayer tackledPlayer, tackleTypes tackleType)
        {
            cMatch match = this.soccerEngine.match;
            float time = 0f;
            float dist = v3d.dist(tackledPlayer.getPosition(time), interceptPlayer.getPosition(time));
            if (dist > 2f)
            {
                return null;
            }
            cPlayResult output = new cPlayResult();
            int state = 0;
            v3d pos = interceptPlayer.getPosition(time);
            cTeam fouledTeam = tackledPlayer.team;
            cSquad intSquad = interceptPlayer.team.squad;
            // The interceptor's yellow cards go to the referee with the tackle type.
            cFoulResult result = cReferee.checkForFoul(this.soccerEngine, tackleType, tackledPlayer, interceptPlayer, time, intSquad.getYCs(interceptPlayer.playerNum - 1));
            if (match.seController.debugForcePenalty)
            {
                // A debug switch puts the foul 45 units from centre on the side opposite the
                // interceptor's goalDirection, and the penalty-area test below is taken there.
                pos = new v3d(-45f * interceptPlayer.team.goalDirection, 0f, 0f);
            }
            if (result.isFoul > 0)
            {
                output.t = 0.1f;
                output.engineState = engineStates.PLAYER_IN_CONTROL;
                output.engineStateInfo = new Dictionary<string, object>{{ "type", string.Empty }};
                output.teamInPlay = interceptPlayer.team.homeAway;
                output.action = (int)cSoccerEngine.actions.TACKLE;
                output.playerOnBall = interceptPlayer.playerNum;
                // The foul state is PENALTY_PREPARE inside the fouled team's penalty area and
                // FREE_KICK_PLAYER_SELECT elsewhere. The fields set above are replaced before the return.
                if (this.soccerEngine.inPenaltyArea(pos, tackledPlayer.team.goalDirection))
                {
                    state = engineStates.PENALTY_PREPARE;
                }
                else
                {
                    state = engineStates.FREE_KICK_PLAYER_SELECT;
                }
                output.teamInPlay = fouledTeam.homeAway;
                output.playerOnBall = match.prevPlayerOnBall;
                // The fouled player is pushed on: a unit vector from tackler to tackled, scaled to
                // 4, is added to his velocity. Both runs then restart from where the players stand
                // and slow to a stop at rate 10.
                v3d intPos = interceptPlayer.getPosition(0f);
                v3d tackPos = tackledPlayer.getPosition(0f);
                v3d intVel = interceptPlayer.getVelocity(0f);
                v3d tackVel = tackledPlayer.getVelocity(0f);
                float speed = v3d.dist(intVel, tackVel);
                v3d towards = v3d.sub(tackPos, intPos, true);
                v3d.normalize(towards, false);
                v3d.scale(towards, 4f, false);
                v3d.add(tackVel, towards, false);
                interceptPlayer.playerMoved = true;
                interceptPlayer.run = new cRun(intPos, intVel, 0f, null);
                cRun.slowToStop(interceptPlayer.run, 10f);
                tackledPlayer.playerMoved = true;
                tackledPlayer.run = new cRun(tackPos, tackVel, 0f, null);
                cRun.slowToStop(tackledPlayer.run, 10f);
                float moveTime = 3f;
                // The ball carries on from where it is at three quarters of its current speed.
                p3d p = new p3d(match.ball.getPosition(0f), v3d.scale(match.ball.getVelocity(time), 0.75f, false));
                match.ball.kick(p, false, true);
                v3d pos2 = match.ball.getPosition(moveTime);
                // The fouled team's player nearest where the ball will be after 3 s, other than
                // the fouled player, jogs there. The result's time is 3 s or his arrival,
                // whichever is later, and he is the player on the ball.
                int closest = fouledTeam.getClosePlayer(pos2, 0f, new List<int>{tackledPlayer.playerNum});
                cPlayer advantageCheck = fouledTeam.players[closest];
                moveTime = Math.Max(moveTime, advantageCheck.move(pos2, 1, this.soccerEngine.movement.jogSpeed, 0f, 0f, 1f));
                // Injury check inputs: the fouled player's team position and height, a contact
                // height of 0.1 and the danger the referee rated.
                cInjuryProps inj = new cInjuryProps{ playerNum = tackledPlayer.teamPos, playerHeight = tackledPlayer.attributes.height, height = 0.1f, danger = result.dangerLevel };
                int foulEs = 0;
                Dictionary<string, object> foulEsi = new Dictionary<string, object>();
                // A card (CARD_DECISION) wraps the free-kick state in kickState, and without a card the
                // foul state is used directly.
                if (result.refState != 0)
                {
                    foulEs = engineStates.CARD_DECISION;
                    foulEsi = new Dictionary<string, object>{ { "type", "card" }, { "t", match.time }, { "foulPos", pos }, { "kickState", state }, { "cardState", result.cardState }, { "team", interceptPlayer.team.homeAway }, { "playerNum", interceptPlayer.playerNum }, { "fouledNum", tackledPlayer.playerNum } };
                    match.referee.runToFoulPos(pos, moveTime);
                }
                else
                {
                    foulEs = state;
                    foulEsi.Add("type", "foul");
                    foulEsi.Add("t", match.time);
                    foulEsi.Add("foulPos", pos);
                }
                Dictionary<string, object> injury = interceptPlayer.checkForInjury(inj, tackledPlayer, interceptPlayer);
                // An injury (INJURY_ASSESS) carries the foul state inside foulEs and foulEsi, so the foul
                // is resolved after the injury.
                if ((bool)injury["isInjured"])
                {
                    // injuryFreshness gets a random amount from 0.05 to 0.1 for the injured
                    // player.
                    tackledPlayer.injuryFreshness(0.05f + this.soccerEngine.rand.Float() * 0.05f);
                    output.engineState = engineStates.INJURY_ASSESS;
                    output.engineStateInfo = new Dictionary<string, object>{ { "type", "inj" }, { "injID", (int)injury["injID"] }, { "injLen", (int)injury["injLen"] }, { "foulPos", pos }, { "team", fouledTeam.homeAway }, { "playerNum", tackledPlayer.playerNum }, { "foulEs", foulEs }, { "foulEsi", foulEsi } };
                    match.AddPlayerAnimation(tackledPlayer, PlayerAnimation.FOULED, match.time);
                }
                else
                {
                    output.engineState = foulEs;
                    output.engineStateInfo = foulEsi;
                    match.AddPlayerAnimation(tackledPlayer, PlayerAnimation.FALL_OVER, match.time);
                }
                cFormationOptions options = new cFormationOptions();
                options.speed = 4f;
                interceptPlayer.formationsToPos(pos, fouledTeam.homeAway, options);
                output.t = moveTime;
                output.action = (int)cSoccerEngine.actions.FOUL;
                output.teamInPlay = fouledTeam.homeAway;
                output.playerOnBall = closest;
                return output;
            }
            return null;
        }
        /// <summary>
        /// Returns the player nearest the point from either team first and the nearest of the other
        /// team second, leaving out player number 1 on each side. On equal distances the home
        /// player comes first.
        /// </summary>
        public cPlayer[] findNearestPlayer(v3d point)
        {
            cMatch match = this.soccerEngine.match;
            List<int> exclude = new List<int>{1};
            cNearest my = match.teams["home"].getClosePlayer2(point, 0f, exclude);
            cNearest opp = match.teams["away"].getClosePlayer2(point, 0f, exclude);
            if (my.dist > opp.dist)
            {
                cNearest swap = my;
                my = opp;
                opp = swap;
            }
            return new cPlayer[]{ my.player, opp.player };
        }
        /// <summary>
        /// Settles a foul or offside left in match.engineStateInfo before play goes on. Returns
        /// null when there is none or the foul check finds nothing.
        /// </summary>
        public cPlayResult checkDelayedEvents()
        {
            cMatch match = this.soccerEngine.match;
            Dictionary<string, object> engineStateInfo = match.engineStateInfo;
            cPlayResult output = null;
            if (engineStateInfo != null)
            {
                if (engineStateInfo.ContainsKey("tackleLoser"))
                {
                    cPlayer player1 = (cPlayer)engineStateInfo["tackleLoser"];
                }
                if (engineStateInfo.ContainsKey("checkFoul"))
                {
                    // The tackler comes from the team other than fouledTeam and the tackled player
                    // from fouledTeam, by stored player numbers. With checkFoul set, the offside
                    // branch is never reached, even when checkFoul returns null.
                    cPlayer tackler = match.teams[this.soccerEngine.otherTeam((string)engineStateInfo["fouledTeam"])].players[(int)engineStateInfo["foulTackler"]];
                    cPlayer tackled = match.teams[(string)engineStateInfo["fouledTeam"]].players[(int)engineStateInfo["foulTackled"]];
                    tackleTypes tackleType = (tackleTypes)engineStateInfo["tackleType"];
                    if (tackler != null && tackled != null)
                    {
                        cPlayResult foul = this.checkFoul(tackler, tackled, tackleType);
                        if (foul != null)
                        {
                            return foul;
                        }
                    }
                }
                else if (engineStateInfo.ContainsKey("type") && (string)engineStateInfo["type"] == "offside")
                {
                    // Offside: the team other than this player's takes a free kick 0.01 s later,
                    // with its team position 1 on the ball.
                    output = new cPlayResult();
                    output.t = 0.01f;
                    output.engineState = engineStates.FREE_KICK_PLAYER_SELECT;
                    output.engineStateInfo = engineStateInfo;
                    output.teamInPlay = this.soccerEngine.otherTeam(this.team.homeAway);
                    output.playerOnBall = this.team.getOtherTeam().teamPos[1].playerNum;
                    output.action = (int)cSoccerEngine.actions.OFFSIDE;
                    return output;
                }
            }
            return null;
        }
        public cPlayResult checkFacing(int action, v3d passPos)
        {
            cMatch match = cMatch.instance;
            cPlayResult output = null;
            // A player moving slower than 2 can turn and kick in any direction, so null is
            // returned.
            if (v3d.length(this.startVelocity) < 2f)
            {
                return null;
            }
            v3d vec = v3d.sub(passPos, this.startPosition, true);
            float angle1 = Mathf.Atan2(vec.vy, vec.vx);
            float angle2 = Mathf.Atan2(this.startVelocity.vy, this.startVelocity.vx);
            // The angle between the way to the target and the way he runs is wrapped into -π..π. A
            // target at 170° while he runs at -170° gives -20°, not 340°. Beyond a right angle
            // either way, the target counts as behind him.
            float angle = angle1 - angle2;
            if (angle > 3.1415927f)
            {
                angle -= 6.2831855f;
            }
            else if (angle < -3.1415927f)
            {
                angle += 6.2831855f;
            }
            if (Mathf.Abs(angle) > 1.5707964f)
            {
                match.debugAction = "DRIBBLE";
                Dictionary<string, object> info = new Dictionary<string, object>{ { "action", (int)cSoccerEngine.actions.DRIBBLE }, { "direction", v3d.normalize(vec, false) } };
                output = this.dribble(info);
                // If the dribble loses the ball within 20 of the goal-line centre on the side
                // opposite his goalDirection, a long ball is played instead and its result
                // replaces the dribble's.
                if (output.teamInPlay != this.team.homeAway)
                {
                    v3d pos = this.getPosition(0f);
                    if (v3d.dist(pos, new v3d(-cSoccerEngine.pitchHalfLength * this.team.goalDirection, 0f, 0f)) < 20f)
                    {
                        // The target before pitchPos: x from -40 to -30 and y from 40 to 50, with
                        // y mirrored by the sign of his y times goalDirection. With |y| below 5
                        // and x times goalDirection above 48, x spreads from -40 to -20. The long
                        // ball gets a 10-unit scatter and crossing curl.
                        v3d corner = new v3d(-40f + this.soccerEngine.rand.Float() * 10f, 40f + this.soccerEngine.rand.Float() * 10f, 0f);
                        if (pos.vy * this.team.goalDirection < 0f)
                        {
                            corner.vy *= -1f;
                        }
                        if (Math.Abs(pos.vy) < 5f && pos.vx * this.team.goalDirection > 48f)
                        {
                            corner.vx = -40f + this.soccerEngine.rand.Float() * 20f;
                        }
                        corner = v3d.pitchPos(this.team.goalDirection, corner, false);
                        info = new Dictionary<string, object>{ { "action", (int)cSoccerEngine.actions.LONG_BALL }, { "passPos", corner }, { "curl", this.getCrossCurl(corner) }, { "radius", 10f } };
                        output = this.longBall(info);
                    }
                }
            }
            return output;
        }
        public void pause(float time)
        {
            // He stops with a slowing of 8, then a still section holds him at the stop point for
            // time more seconds. playerMoved marks the new run.
            this.run = cRun.runToStop(this.getPosition(0f), this.getVelocity(0f), 8f);
            cRun.addSection(this.run, this.run.stop, this.getPosition(this.run.stop), new v3d(0f, 0f, 0f), null);
            this.run.stop += time;
            this.playerMoved = true;
        }
        /// <summary>
        /// One decision for the player on the ball: the opponents first try a slide tackle, pending
        /// fouls and offsides are settled, then selectAction chooses an open-play action. An action
        /// with no branch returns an empty cPlayResult.
        /// </summary>
        public cPlayResult orchestrate()
        {
            cMatch match = this.soccerEngine.match;
            Dictionary<string, object> engineStateInfo = match.engineStateInfo;
            cPlayResult output = new cPlayResult();
            this.team.getOtherTeam().botSlideTackle();
            this.standOff = false;
            if (engineStateInfo != null)
            {
                if (engineStateInfo.ContainsKey("checkFoul"))
                {
                    cPlayer tackler = match.teams[this.soccerEngine.otherTeam((string)engineStateInfo["fouledTeam"])].players[(int)engineStateInfo["foulTackler"]];
                    cPlayer tackled = match.teams[(string)engineStateInfo["fouledTeam"]].players[(int)engineStateInfo["foulTackled"]];
                    tackleTypes tackleType = (tackleTypes)engineStateInfo["tackleType"];
                    if (tackler != null && tackled != null)
                    {
                        cPlayResult foul = this.checkFoul(tackler, tackled, tackleType);
                        if (foul != null)
                        {
                            return foul;
                        }
                    }
                }
                else if (engineStateInfo.ContainsKey("type") && (string)engineStateInfo["type"] == "offside")
                {
                    output.t = 0.01f;
                    output.engineState = engineStates.FREE_KICK_PLAYER_SELECT;
                    output.engineStateInfo = engineStateInfo;
                    output.teamInPlay = this.soccerEngine.otherTeam(this.team.homeAway);
                    output.playerOnBall = this.team.getOtherTeam().teamPos[1].playerNum;
                    output.action = (int)cSoccerEngine.actions.OFFSIDE;
                    return output;
                }
            }
            // selectAction's dictionary is passed whole to the chosen action as its info.
            Dictionary<string, object> sa = this.selectAction((int)cSoccerEngine.specialShotTypes.OPEN_PLAY, null);
            int action = (int)sa["action"];
            if (action == (int)cSoccerEngine.actions.SHOOT)
            {
                // A shot is facing-checked toward the centre of the goal he attacks. After a shot
                // or long ball, a player left with no run is held still for 2 s.
                output = this.checkFacing((int)cSoccerEngine.actions.SHOOT, new v3d(cSoccerEngine.pitchHalfLength * this.team.goalDirection, 0f, 0f));
                if (output == null)
                {
                    match.debugAction = "SHOOT";
                    output = this.shoot(new Dictionary<string, object>());
                    if (!this.hasRun())
                    {
                        this.pause(2f);
                    }
                }
            }
            else if (action == (int)cSoccerEngine.actions.DRIBBLE)
            {
                match.debugAction = "DRIBBLE";
                output = this.dribble(sa);
            }
            else if (action == (int)cSoccerEngine.actions.CONTROL)
            {
                match.debugAction = "CONTROL";
                output = this.control(sa);
            }
            else if (action == (int)cSoccerEngine.actions.PASS)
            {
                match.debugAction = "PASS";
                output = this.pass(sa);
            }
            else if (action == (int)cSoccerEngine.actions.LONG_BALL)
            {
                output = this.checkFacing((int)cSoccerEngine.actions.LONG_BALL, (v3d)sa["passPos"]);
                if (output == null)
                {
                    match.debugAction = "LONG_BALL";
                    if (!sa.ContainsKey("pruneUp"))
                    {
                        // A long ball without a pruneUp gets the kicker's own side.
                        sa.Add("pruneUp", this.team.homeAway);
                    }
                    output = this.longBall(sa);
                    if (!this.hasRun())
                    {
                        this.pause(2f);
                    }
                }
            }
            else if (action == (int)cSoccerEngine.actions.SPACE_BALL)
            {
                // A space ball is facing-checked as a long ball. A ground one goes to
                // spaceBallAlongGround and a lofted one to longBall.
                output = this.checkFacing((int)cSoccerEngine.actions.LONG_BALL, (v3d)sa["passPos"]);
                if (output == null)
                {
                    match.debugAction = "SPACE_BALL";
                    sa.Add("pruneUp", this.team.homeAway);
                    if ((bool)sa["alongGround"])
                    {
                        output = this.spaceBallAlongGround(sa);
                    }
                    else
                    {
                        output = this.longBall(sa);
                        if (!this.hasRun())
                        {
                            this.pause(2f);
                        }
                    }
                }
            }
            else if (action == (int)cSoccerEngine.actions.HOLD_BALL)
            {
                match.debugAction = "HOLD_BALL";
                output = this.holdBall(sa);
            }
            else if (action == (int)cSoccerEngine.actions.STANDOFF)
            {
                match.debugAction = "STANDOFF";
                output = this.standoff(sa);
            }
            else if (action == (int)cSoccerEngine.actions.CATCH_BALL)
            {
                match.debugAction = "CATCH_BALL";
                output = this.keeperCatchBall(0, false);
            }
            return output;
        }
        /// <summary>
        /// Kicks a lofted ball toward info's passPos through longKick, with an optional distance
        /// limit, pruning side, launch angle and curl. passPos and radius must be in info.
        /// </summary>
        public cPlayResult longBall(Dictionary<string, object> info)
        {
            float distLimit = 1000f;
            if (info.ContainsKey("distLimit"))
            {
                distLimit = (float)info["distLimit"];
            }
            string pruneUp = string.Empty;
            if (info.ContainsKey("pruneUp"))
            {
                pruneUp = (string)info["pruneUp"];
            }
            // 0.5235988 rad is 30°, so longKick works the angle out from distance only when info
            // gives a negative angle.
            float angle = 0.5235988f;
            if (info.ContainsKey("angle"))
            {
                angle = (float)info["angle"];
            }
            v3d curl = null;
            if (info.ContainsKey("curl"))
            {
                curl = (v3d)info["curl"];
            }
            cPlayResult output = this.longKick((v3d)info["passPos"], angle, (float)info["radius"], pruneUp, null, curl, false, distLimit, false);
            bool goodPass = false;
            if (output.action == (int)cSoccerEngine.actions.PASS && output.teamInPlay == this.team.homeAway)
            {
                goodPass = true;
            }
            cPlayerAnimation anim = new cPlayerAnimation(this, PlayerAnimation.PASS, this.soccerEngine.match.time);
            anim.power = 1f;
            anim.targetPos = v3d.clone((v3d)info["passPos"]);
            this.soccerEngine.match.AddPlayerAnimation(anim);
            this.updateForm((int)cSoccerEngine.formPlayerTypes.midfield, goodPass, 1f, 0.5f, 0.5f);
            // Unlike pass, offside is checked whether or not the ball was kept. A subAction in
            // info relabels the action only when there is no offside.
            cPlayResult checkOffside = this.team.checkOffsideNew(this, output.playerOnBall, output.teamInPlay, output.t);
            if (checkOffside != null)
            {
                return checkOffside;
            }
            if (info.ContainsKey("subAction"))
            {
                output.action = (int)info["subAction"];
            }
            return output;
        }
        /// <summary>
        /// Scatters the target, picks the launch angle, caps the distance, kicks and then searches
        /// for whoever meets the ball.
        /// </summary>
        public cPlayResult longKick(v3d vTarget, float angle = -1f, float radius = 0f, string pruneUp = "", List<cPlayer> ignorePlayers = null, v3d curl = null, bool clampWidth = false, float distLimit = 1000f, bool throwin = false)
        {
            cMatch match = this.soccerEngine.match;
            cBall ball = match.ball;
            v3d kickAt = ball.getPosition(0f);
            cPlayResult output = null;
            v3d vTargEr = v3d.add(vTarget, this.soccerEngine.rand.randXY(this.soccerEngine.rand.Float() * radius), true);
            // A scattered x beyond the goal line is mirrored about the aimed x: aimed 50 and
            // scattered 54 becomes 46.
            if (Math.Abs(vTargEr.vx) > cSoccerEngine.pitchHalfLength)
            {
                vTargEr.vx -= 2f * (vTargEr.vx - vTarget.vx);
            }
            // clampWidth pulls a scattered y past the touchline back to 1 unit inside it.
            if (clampWidth)
            {
                float maxW = cSoccerEngine.pitchHalfWidth;
                if (vTargEr.vy > maxW)
                {
                    vTargEr.vy = maxW - 1f;
                }
                else if (vTargEr.vy < -maxW)
                {
                    vTargEr.vy = 1f - maxW;
                }
            }
            float dist = v3d.dist(kickAt, vTargEr);
            // A negative angle is taken from distance as (dist - 15) / 40 × π/6, held between 15°
            // and 30°. At 35 units it is 15°, at 45 units 22.5°, and from 55 units on 30°.
            if (angle < 0f)
            {
                angle = (dist - 15f) / 40f * 3.1415927f / 6f;
                if (angle < v3d.degToRad(15f))
                {
                    angle = v3d.degToRad(15f);
                }
                else if (angle > 0.5235988f)
                {
                    angle = 0.5235988f;
                }
            }
            // Beyond distLimit the target is pulled back along the same line to distLimit from the
            // ball. The angle above was worked out from the uncut distance.
            if (dist > distLimit)
            {
                vTargEr = v3d.scale(v3d.sub(vTargEr, kickAt, false), distLimit / dist, false);
                v3d.add(vTargEr, kickAt, false);
            }
            p3d projectile = this.calcKickFromAngle(angle, kickAt, vTargEr, 9.81f, curl);
            ball.kick(projectile, false, false);
            output = this.interceptFreeBallNew(projectile, 0.0666666f, pruneUp, true, true, ignorePlayers, throwin, false, false);
            return output;
        }
        /// <summary>
        /// Knocks the ball along the ground to info's pos so it arrives after info's time, and
        /// sends the player there. Returns HOLD_BALL with him in control, or a dead-ball state when
        /// the ball's path collides.
        /// </summary>
        public cPlayResult holdBall(Dictionary<string, object> info)
        {
            cPlayResult output = new cPlayResult();
            cMatch match = this.soccerEngine.match;
            cBall ball = match.ball;
            v3d pos = (v3d)info["pos"];
            float initMoveTime = (float)info["time"];
            cClosestPlayer block = (cClosestPlayer)info["block"];
            this.move(pos, 1, 0f, 0f, 0f, 1f);
            v3d kickAt = ball.getPosition(0f);
            float drag = 0.8f;
            float timeStep = 0.0666666f;
            if (initMoveTime < 0.1f)
            {
                initMoveTime = 0.1f;
            }
            float kStep = drag / ball.movement.mass;
            // With k = drag / mass, a rolling ball at speed v covers v × (1 - e^(-k t)) / k in t
            // seconds. initSpeed is the distance per unit of speed, so initMoveSpeed covers
            // targetDist in exactly initMoveTime. With k = 2 and t = 0.5, each unit of speed gives
            // 0.316, and 3 units need about 9.5.
            float initSpeed = (1f - (float)(Math.Pow((float)Math.Exp(1.0), (double)(-kStep * initMoveTime)))) / kStep;
            v3d origVec = v3d.sub(pos, kickAt, true);
            float targetDist = v3d.length(origVec);
            float initMoveSpeed = targetDist / initSpeed;
            if (initMoveSpeed < 0.1f)
            {
                initMoveSpeed = 0.1f;
            }
            p3d kick = this.calcKick(pos, new cRange(initMoveSpeed, initMoveSpeed), 0f, null, drag, drag, true);
            ball.kick(kick, false, false);
            float endSpeed = v3d.length(ball.getVelocity(initMoveTime));
            // If the ball has nearly stopped by then, the player gets a further 0.5 to 1.5 s on
            // it.
            if (endSpeed < 1f)
            {
                initMoveTime += 0.5f + this.soccerEngine.rand.Float();
            }
            // A blocker runs to the same spot at top speed. The hold time is cut to 0.2 s before
            // he arrives, but never below 0.1.
            if (block != null)
            {
                cPlayer blockPlayer = block.player;
                blockPlayer.move(pos, 1, blockPlayer.maxSpeed(), 0f, 0f, 1f);
                if (blockPlayer != null)
                {
                    if (initMoveTime > blockPlayer.run.stop - 0.2f)
                    {
                        initMoveTime = blockPlayer.run.stop - 0.2f;
                    }
                    if (initMoveTime < 0.1f)
                    {
                        initMoveTime = 0.1f;
                    }
                }
            }
            float runTime = initMoveTime;
            // The path is sampled every 0.0666666 s for the hold time. Any collision on it turns
            // the hold into a dead-ball state from that collision.
            v3d[] pattern = kick.genPoints(ball, runTime, timeStep, false);
            cCollisionInfo collInfo = p3d.collidePoints(pattern, ball, ball.posListLength, true, timeStep, 0f);
            if (collInfo != null)
            {
                Dictionary<string, object> result = this.createDeadBallEngineStateInfo(collInfo);
                output.t = collInfo.t;
                output.engineState = (int)result["engineState"];
                output.engineStateInfo = (Dictionary<string, object>)result["engineStateInfo"];
                output.teamInPlay = this.team.homeAway;
                output.action = (int)cSoccerEngine.actions.HOLD_BALL;
                output.playerOnBall = this.playerNum;
                return output;
            }
            else
            {
                output.t = initMoveTime;
                output.engineState = engineStates.PLAYER_IN_CONTROL;
                output.engineStateInfo = null;
                output.teamInPlay = this.team.homeAway;
                output.action = (int)cSoccerEngine.actions.HOLD_BALL;
                output.playerOnBall = this.playerNum;
                return output;
            }
        }
    }
}
