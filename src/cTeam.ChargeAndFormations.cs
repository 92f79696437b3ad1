/*
 * Team-level match logic for one side: it evaluates and fires scripted charge rules, moves both
 * teams into formation around the ball and stretches their runs so they arrive together, maps
 * percentage formations into centred pitch coordinates, and chooses and carries out bot sliding
 * tackles. Charge rules are checked against the ball position mapped through this team's
 * goalDirection, and a rule's actions run only when every one of its filters passes. Formation
 * moves call formationToBallPos on each team, keep the longest time and hand it to the match's
 * adjustRunSpeeds. Sliding tackles depend on state kept elsewhere: setDribbleCount feeds the
 * opponent's slideDribbleCount, updatePace restores paceScale, and slideSeekTime sets how far
 * ahead the ball carrier is predicted.
 */
using System.Collections.Generic;
using UnityEngine;

namespace cyberio {
    public partial class cTeam {

        /// <summary>
        /// Counts consecutive SKILL_DRIBBLE actions via setDribbleCount; the opposing team's
        /// botSlideTackle considers a slide only when this is at least 1.
        /// </summary>
        public int slideDribbleCount;

        static List<cSpaceBallResult> spaceBallPlayers = new List<cSpaceBallResult>();
        private cSoccerEngine soccerEngine;

        public string homeAway;             // home/away
        public int goalDirection;           // -1 for left

        public cInstructions inst;          // team instructions
        public int formationID;             // id of initial formation
        public v2d[] formation;             // current formation (vs. ball)
        /// <summary>
        /// Limits how many formation entries formationCompress transforms; entries past this stay
        /// null in its result.
        /// </summary>
        public int numStarting;             // number of starting players

        public int totalPlayers;
        public Dictionary<int, cPlayer> players;        // all players
        /// <summary>
        /// Keyed by team position number, while checkCharge indexes players by player number;
        /// adjustRunSpeeds, getIndependent and updateBrains iterate only this dictionary.
        /// </summary>
        public Dictionary<int, cPlayer> teamPos;     // dict of team pos numbers
        /// <summary>
        /// Each rule carries filters, all of which must pass, and actions that checkCharge runs
        /// when they do.
        /// </summary>
        public List<cChargeRule> chargeRules;         // charge rules
        /// <summary>
        /// How far ahead the ball carrier's position is predicted when choosing and aiming a slide;
        /// it also scales the slide score.
        /// </summary>
        private float slideSeekTime;
 
        /// <summary>
        /// Each filter is a List&lt;object&gt; whose element 0 is a type code and whose other
        /// elements depend on that code; the first failing filter returns false, a rule with no
        /// filters returns true, and codes not handled below are skipped.
        /// </summary>
        public bool checkChargeRules(int idx) {
            cMatch match = soccerEngine.match;

            List<int> pennum = null;
            // Ball position at time offset 0, passed through v3d.pitchPos with goalDirection so
            // filter coordinates are compared in that mapped frame.
            v3d matchPos = v3d.pitchPos(goalDirection, match.ball.getPosition(0));

            // all conditions must be true (AND)

            cChargeRule cr = chargeRules[idx];

            foreach (List<object> fd in cr.filters) {
                switch ((int)fd[0]) {
                case chargeTypes.REL_POSITION:
                    // fd[1] is the reference point and fd[2] the radius; the ball must lie
                    // strictly inside it.
                    float dist = v3d.dist((v3d)fd[1], matchPos);
                    if (!(dist < (float)fd[2])) return false;
                    break;
                case 4:     // absolute position
                    v2d tl = (v2d)fd[1];
                    v2d br = (v2d)fd[2];
                    // fd[1] and fd[2] are opposite corners in either order; Min and Max normalise
                    // them, and a ball exactly on an edge still passes.
                    if (matchPos.vx < Mathf.Min(tl.x, br.x) || matchPos.vy < Mathf.Min(tl.y, br.y) ||
                            matchPos.vx > Mathf.Max(tl.x, br.x) || matchPos.vy > Mathf.Max(tl.y, br.y)
                       ) return false;
                    break;
                case 0:     // random
                    // The filter fails whenever the draw is below fd[1], so a larger fd[1] makes
                    // the rule fire less often.
                    if (soccerEngine.rand.Float() < (float)fd[1]) return false;
                    break;
                case 3:     // formation
                    pennum = (List<int>)fd[1];
                    // fd[1] lists the formation ids for which the rule may fire.
                    if (!(pennum.Contains(formationID))) return false;
                    break;
                case 1:     // player on ball
                    // fd[1] of 0 selects this team and any other value the opponent; fd[2] says
                    // whether fd[3] holds team position numbers, resolved through that team's
                    // teamPos, or raw player numbers compared directly with playerOnBall.
                    cTeam team = (int)fd[1] == 0 ? this : getOtherTeam();

                    bool isPos = (bool)fd[2];
                    pennum = (List<int>)fd[3];

                    bool ok = false;

                    for (int pi = 0; pi < pennum.Count; pi++) {
                        if (!isPos) {
                            if (match.playerOnBall == pennum[pi]) ok = true;
                        }
                        else {
                            int tp = pennum[pi];
                            if (team.teamPos.ContainsKey(tp))
                            {
                                cPlayer p = team.teamPos[tp];
                                if (match.playerOnBall == p.playerNum) ok = true;
                            }
                        }
                    }

                    // Even with a matching number, the selected team must also be the one in play,
                    // so a same-numbered player on the other side does not match.
                    if (!ok || match.teamInPlay != team.homeAway) return false;
                    break;
                }
            }

            return true;
        }

        // check charge rules for this team to see if any should be triggered
        public void checkCharge() {
            // Rules are tried in list order and every passing rule fires, so several can act in
            // one call.
            for (int cri = 0; cri < chargeRules.Count; cri++) {
                if (checkChargeRules(cri)) {

                    foreach (List<object> action in chargeRules[cri].actions) {
                        // Only action code 0 is handled; any other code is ignored.
                        switch ((int)action[0]) {
                        case 0:     // player move
                            cPlayer p = null;
                            int tgt = (int)action[2];

                            // action[1] chooses lookup by team position number or by player
                            // number; a target missing from the chosen dictionary is skipped
                            // without error.
                            if ((bool)action[1]) {
                                if (teamPos.ContainsKey(tgt)) p = teamPos[tgt];
                            }
                            else {
                                if (players.ContainsKey(tgt)) p = players[tgt];
                            }

                            if (p != null) {
                                v3d newpos = v3d.pitchPos(goalDirection, (v3d)action[4]);

                                // When action[3] is false, v3d.add is applied to the mapped
                                // destination with the player's current position.
                                if (!((bool)action[3])) {
                                    v3d.add(newpos, p.getPosition(0), false);
                                }

                                // Replaces the player's travel target outright with the new
                                // position.
                                p.travel = new cTravel(-1, newpos, 0);
                            }
                            break;
                        }
                    }
                }
            }
        }

        // offset scale function - defense
        public float scaleFormations(v3d pos, string teamInPlay, cFormationOptions options1, cFormationOptions options2, float maxTime) {
            // The incoming maxTime acts as a floor: the result is the largest of it and both
            // teams' formationToBallPos times, and that single value is used to adjust everyone's
            // runs.
            float time = formationToBallPos(pos, teamInPlay, options1);
            maxTime = Mathf.Max(maxTime, time);

            time = getOtherTeam().formationToBallPos(pos, teamInPlay, options2);
            maxTime = Mathf.Max(maxTime, time);

            soccerEngine.match.adjustRunSpeeds(maxTime);

            return maxTime;
        }

        // offset scale for throwins
        public float scaleThrowFormations(v3d pos, string teamInPlay, int throwerNum, float maxTime, bool mark) {
            // The thrower's side moves with full pull and a wide jiggle; the same options object
            // is then altered and reused for the opponents.
            cFormationOptions options1 = new cFormationOptions();
            options1.speed = 4;
            options1.pullScale = 1.0f;
            options1.jiggleDist = 30;
            options1.throwin = true;

            // Only this team's time counts toward maxTime; the opponents' later time is discarded.
            float time = formationToBallPos(pos, teamInPlay, options1);
            maxTime = Mathf.Max(maxTime, time);

            // Marking runs before the opponents' formation move and receives the time taken so
            // far.
            if (mark) getOtherTeam().markThrowin(maxTime, pos, throwerNum);

            options1.pullScale = 0.5f;
            options1.jiggleDist = 1.0f;

            getOtherTeam().formationToBallPos(pos, teamInPlay, options1);

            soccerEngine.match.adjustRunSpeeds(maxTime);

            return maxTime;
        }

        // adjust running speeds to the time taken
        public void adjustRunSpeeds(float timeTaken) {
            // Runs that would end before timeTaken are stretched by timeTaken / stop so every
            // formation runner finishes at the same moment; for example stop 2 with timeTaken 5
            // scales by 2.5. Runs that already last as long are not scaled.
            int numPlayers = totalPlayers;
            cPlayer pp = null;

            foreach (KeyValuePair<int, cPlayer> kvp in teamPos) {
                pp = kvp.Value;
                if (pp.runFromFormation) {        // skip keepers in case we're throwing/gk kicking
                    if (pp.run.stop < timeTaken) {
                        // A zero stop would divide by zero; 0.1 gives a finite factor, for example
                        // timeTaken 3 scales by 30.
                        if (pp.run.stop == 0) pp.run.stop = 0.1f;
                        cRun.scale(pp.run, timeTaken / pp.run.stop);
                    }
                    // Checked for every formation runner, scaled or not.
                    cRun.checkNaN(pp.run);
                }
            }
        }

        // calc formation for opponents with attacking direction based on goalDirection
        public v2d[] formationToOwnHalf(v2d[] formation) {
            cMatch match = soccerEngine.match;

            float pitchLength = cSoccerEngine.pitchLength;
            float pitchWidth = cSoccerEngine.pitchWidth;

            // opponent in this half of field
            cMatchSetup.cDimensions d = soccerEngine.matchSetup.dimensions;

            // Own-half region: x from 4 past the penalty area's x to halfway, y 2 inside each
            // sideline, with the default bias so the mapping along x is linear.
            float fromX = d.penaltyarea.x + 4;    // half way to middle of pitch
            float toX = pitchLength / 2;
            float fromY = 2;      // sideline
            float toY = pitchWidth - 2;     // far sideline

            return formationCompress(formation, fromX, toX, fromY, toY);
        }

        // convert between units
        public v2d convertCoord(v2d coord, string from, string to) {

            // x: 104m y: 78m
            if ((from == "percent") && (to == "metres")) {
                // Each axis is scaled by its own pitch dimension, so (50, 50) becomes half the
                // length and half the width; any other from/to pair returns null.
                return new v2d(coord.x / (float)100 * cSoccerEngine.pitchLength, coord.y / (float)100 * cSoccerEngine.pitchWidth);
            }

            return null;
        }

        // calc formation of starters to half way pitch
        public v2d[] formationToMetres(v2d[] formation) {
            // Sized for 11 starters: a longer formation cannot fit, and a shorter one leaves
            // trailing nulls.
            v2d[] newFormation = new v2d[11];

            for (int i = 0, numForm = formation.Length; i < numForm; i++) {
                newFormation[i] = convertCoord(formation[i], "percent", "metres");
            }

            return newFormation;
        }

        // calc formation with attacking direction based on goalDirection
        // To < From for attack in the other direction
        public v2d[] formationCompress(v2d[] formation, float fromX, float toX, float fromY, float toY, bool thisTeamAttacking = false, 
                                        string teamInPlay = "", float bias = 0.5f) {
           
            // Mentality comes from this team's own tactics, looked up by homeAway.
            cTactics tactics = soccerEngine.match.getTeamTactics(homeAway, true);
            cInstructions inst = tactics.inst;

            int mentality = inst.mentality;

            float pitchLength = cSoccerEngine.pitchLength;
            float pitchWidth = cSoccerEngine.pitchWidth;

            float halfLength = pitchLength / 2;
            float halfWidth = pitchWidth / 2;

            float rangeX = toX - fromX;
            float rangeY = toY - fromY;

            // Fraction of the full width that the target band covers, used to squeeze y.
            float width = rangeY / pitchWidth;

            float b = bias;
            // Bezier control point. Bias 0.5 puts it midway between fromX and toX, which reduces
            // the curve to plain linear interpolation; other biases bend players toward one end.
            b = (fromX + (b * rangeX));

            v2d[] newFormation = new v2d[formation.Length];

            // Only the first numStarting entries are converted; null entries and everything beyond
            // stay null.
            for (int i = 0; i < numStarting; i++) {
                if (formation[i] != null) {
                    // Entry 0 is only shifted to centre-origin coordinates, not compressed.
                    if (i == 0) newFormation[i] = new v2d(formation[i].x - halfLength, formation[i].y - halfWidth);
                    else {
                        float p = 1.0f;
                        float vdFixScale = 0;

                        // Mentality 1 and 2 pull players back, 4 and 5 push them up, and 3 or any
                        // other value leaves p at 1.
                        switch (mentality) {
                            case 1: {
                                vdFixScale = -0.075f;
                            } break;
                            case 2: {
                                vdFixScale = -0.05f;
                            } break;
                            case 4: {
                                vdFixScale = 0.025f;
                            } break;
                            case 5: {
                                vdFixScale = 0.05f;
                            } break;
                        }

                        // When attacking, deeper players get a small boost and those further up
                        // larger ones, with an extra push for wide players outside y 28 to 50. For
                        // example x 30, y 60 under mentality 5 gives p = 1 + 0.1 + 0.05 + 0.05 =
                        // 1.2.
                        if (thisTeamAttacking) {
                            if (formation[i].x < 20) p += 0.025f;
                            else if (formation[i].x < 40) p += 0.1f;
                            else if (formation[i].x < 80) p += 0.15f;

                            if (formation[i].y > 50 || formation[i].y < 28) {
                                if (formation[i].x < 40) p += 0.05f;
                                else if (formation[i].x < 80) p += 0.15f;
                            }
                        }

                        p += vdFixScale;

                        // apply bezier quadratic
                        float t = formation[i].x * p / pitchLength;
                        // t is not clamped, so p above 1 can carry a player past toX. For example
                        // x at half pitchLength with p 1 gives t 0.5 and, at bias 0.5, the
                        // midpoint of fromX and toX.
                        float invT = 1 - t;

                        // Both axes subtract half the pitch, so results are measured from the
                        // pitch centre.
                        newFormation[i] = new v2d(
                                                invT * invT * fromX + 2 * invT * t * b + t * t * toX - halfLength,
                                                (formation[i].y * width) + fromY - halfWidth
                                                );
                    }
                }

            }

            return newFormation;
        }

        /// <summary>
        /// Returns false as soon as any player in players is on the pitch; a team with no players
        /// counts as all off.
        /// </summary>
        public bool allPlayersOffPitch() {
            foreach (KeyValuePair<int, cPlayer> kvp in players) {
                cPlayer p = kvp.Value;

                if (soccerEngine.isOnPitch(p.getPosition(0))) return false;
            }

            return true;
        }

        // Get Best player to do pitch slide tackle
        public cPlayer getBestSlider() {
            return null;
        }

        // bot slides
        public void botSlideTackle() {
            cMatch match = soccerEngine.match;

            cTeam otherTeam = getOtherTeam();

            // The debug switches suppress slides only for the away side.
            if (homeAway == "away") {
                if (match.seController.debugNoBotSlide) return;
                if (match.seController.debugKnobbleBots) return;
            }

            // Halves how often a slide is considered, before any other test.
            if (soccerEngine.rand.Float() < 0.5f) return;   // global scale

            // checker for consecutive dribble channel events
            if (otherTeam.slideDribbleCount >= 1 && match.teamInPlay != homeAway && match.playerOnBall > 1 && match.prevTeamInPlay != homeAway) {
                // Reached only when the opponent has dribbled at least once in a row, held the
                // ball now and in the previous possession, and playerOnBall is above 1; the
                // carrier is projected slideSeekTime ahead as the target.
                cPlayer onBall = match.teams[match.teamInPlay].players[match.playerOnBall];
                v3d seekDest = onBall.getPosition(slideSeekTime);

                List<int> independent = getIndependent(false); 

                // get sliders that are attracted
                cPlayer chaPlayer = null;
                // Starts at -1 and a score must be strictly greater, so candidates scoring -1 or
                // less are never chosen.
                float chaPower = -1;

                v3d ballVel = onBall.getVelocity(0);
                v3d normBallVel = v3d.normalize(ballVel);
                float ballSpeed = v3d.length(ballVel);
                
                foreach (KeyValuePair<int, cPlayer> kvp in players) {
                    cPlayer player = kvp.Value;

                    // Excludes players with paceScale at or below 0.5, independent players
                    // (compared by player number) and team position 1.
                    if (player.paceScale > 0.5f && !independent.Contains(player.playerNum) && player.teamPos != 1) {

                        float tack = player.attributes.tackling;
                        v3d pp = player.getPosition(0);

                        v3d toBall = v3d.sub(seekDest, pp);
                        v3d normToBall = v3d.normalize(toBall);

                        // Closing speed toward the target plus 5, clamped to 7 to 11. For example
                        // closing at 4 with tackling 0.5 gives speed 9, minDist (9+1)*0.7 = 7 and
                        // buildDist (9+2+2.5)*0.7 = 9.45.
                        float speed = v3d.dot(normToBall, player.getVelocity(0)) + 5;
                        speed = Mathf.Max(7, Mathf.Min(11, speed));

                        float minDist = (speed + (2 * tack)) * .7f;
                        float buildDist = (speed + 2 + (5 * tack)) * .7f;

                        float pdist = v3d.length(toBall);
                        if (pdist < buildDist) {
                            // Among players within buildDist, nearer ones and those with a larger
                            // minDist score higher; the best score wins.
                            float score = (minDist * slideSeekTime) - pdist;
                            if (score > chaPower) {
                                chaPower = score;
                                chaPlayer = player;
                            }
                        }
                    }
                }

                if (chaPlayer != null) {
                    // At most one player slides per call.
                    slidingTackleAction(chaPlayer, 0);
                }
            }
        }

        // move players for pitchSlideTackle
        public void slidingTackleAction(cPlayer player, int inputPower) {
            // Repeats botSlideTackle's speed and distance formulas for the chosen player, so the
            // two must change together. The player runs toward the predicted carrier position, no
            // further than buildDist, then stops and holds.
            cMatch match = soccerEngine.match;

            cPlayer onBall = match.teams[match.teamInPlay].players[match.playerOnBall];
            v3d seekDest = onBall.getPosition(slideSeekTime);

            float tack = player.attributes.tackling;
            v3d pp = player.getPosition(0);

            //  toBall is 3d vector from slider to predicted player destination
            v3d toBall = v3d.sub(seekDest, pp, false);
            v3d normToBall = v3d.normalize(toBall);

            // calc speed
            float speed = v3d.dot(normToBall, player.getVelocity(0)) + 5;
            speed = Mathf.Max(7, Mathf.Min(11, speed));

            float minDist = (speed + (2 * tack)) * .7f;
            float buildDist = (speed + 2 + (5 * tack)) * .7f;

            float plen = v3d.length(toBall);
            // Caps the slide length; a nearer target is reached exactly.
            if (plen > buildDist) plen = buildDist;
            
            toBall = v3d.scale(v3d.normalize(toBall, false), plen, false);

            float multiple = 0.3f; 

            // Turned back into a pitch position and clamped so the slide ends on the pitch.
            toBall = v3d.add(toBall, pp, false);
            toBall = match.clampToPitch(toBall);

            // The existing run is cleared before the new move, so only the slide's sections
            // remain.
            player.removeRun();
            player.move(toBall, 1, minDist);
            cRun.slowToStop(player.run, 30);    // speed is measured in 10yds/s

            // player stays there until slowToStop finishes
            v3d stopPos = player.getPosition(player.run.stop);
            // Adds a zero-velocity section at the stop time and position, then pushes stop back by
            // 0.3 so the player stays still that long after stopping.
            cRun.addSection(player.run, player.run.stop, stopPos, new v3d(0, 0, 0));

            player.run.stop += multiple;

            player.setIndependent(indyTypes.SLIDING);      // don't reset AI
            match.AddPlayerAnimation(player, PlayerAnimation.SLIDE_TACKLE, match.time);
        }

        // returns independent player numbers (either player or teamPos numbers)
        public List<int> getIndependent(bool useTeamPos = false) {
            // useTeamPos picks which number goes in the list; botSlideTackle compares player
            // numbers, so it passes false. Only players in teamPos are scanned.
            List<int> pIndependent = new List<int>();

            foreach (KeyValuePair<int, cPlayer> kvp in teamPos) {
                cPlayer player = kvp.Value;
                if (player.independent) {
                    if (useTeamPos) pIndependent.Add(player.teamPos);
                    else pIndependent.Add(player.playerNum);
                }
            }

            return pIndependent;
        }

        // update pace scale every timestep
        public void updatePace(float interval) {
            // Counts paceTime down by interval and resets paceScale to 1 once it reaches zero or
            // below. paceScale is restored only here, so a player at 0.5 or lower stays out of
            // botSlideTackle until paceTime runs out.
            foreach (KeyValuePair<int, cPlayer> kvp in players) {
                cPlayer player = kvp.Value;
                if (player.paceTime > 0) {
                    player.paceTime -= interval;
                    if (player.paceTime <= 0) player.paceScale = 1.0f;
                }
            }
        }

        /// <summary>
        /// Any action other than SKILL_DRIBBLE resets the streak, so the count is the number of
        /// consecutive dribbles seen at each call.
        /// </summary>
        public void setDribbleCount() {
            if (soccerEngine.match.action == actionType.SKILL_DRIBBLE) slideDribbleCount++;
            else slideDribbleCount = 0;
        }

        // update brains
        public void updateBrains(float time) {
            cPlayer player = null;

            // Brains are updated only for players registered in teamPos.
            foreach (KeyValuePair<int, cPlayer> kvp in teamPos) {
                player = kvp.Value;
                player.updateBrain(time);
            }
        }

        public void teamFormAddons(float chance, float score) {
            foreach (KeyValuePair<int, cPlayer> kvp in players) {
                cPlayer player = kvp.Value;

                // Each player gets an independent draw; those drawing below chance have score
                // added to formAddons.
                if (soccerEngine.rand.Float() < chance) {
                    player.formAddons += score;
                }
            }

        }
    } // cTeam

}
