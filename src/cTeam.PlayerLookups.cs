using System;
using System.Collections.Generic;

namespace cyberio {
    public partial class cTeam {

        public int index;                   // 0 home, 1 away (indexes per-team arrays)
        public int dirIndex;                // index into per-goal arrays (places.goal)
        public SeFixtureInfo.SeFixtureInfoTeamData teamInfo;
        public cSquad squad;
        public Dictionary<int, cPlayer> playerCache;
        public v2d[] formationMetres;       // starting formation in metres
        public cTeamPosInfo[] teamPosInfo;  // per formation slot (teamPos - 1)
        public float[] pullDist;            // score curve for pulling players toward the ball
        public float offsideTrapLine;
        public int backpassCount;
        public cMovement mov;

        // Step of the defensive index per mentality step from neutral (getFormationEdges keeps it
        // within 0.4-0.8 about 0.6, above the 0.1 of a team pushed deep).
        public const float PASS_ERROR_LOW = 0.1f;
        // Metres a role moves its anchor (between the 5 of a finisher and the 15 of a wing back),
        // and the distance point of the marking curve between 5 and 20.
        public const float SIDE_WEIGHT = 10f;

        public class cTeamPosInfo {
            public bool backRow;
        }

        // match.action values
        public static class actionType {
            public const int SKILL_DRIBBLE = (int)cSoccerEngine.actions.DRIBBLE;
        }

        public cTeam(cSoccerEngine soccerEngine, string homeAway, SeFixtureInfo.SeFixtureInfoTeamData teamInfo, int index, int goalDirection, int numStarting) {
            this.soccerEngine = soccerEngine;
            this.homeAway = homeAway;
            this.teamInfo = teamInfo;
            this.index = index;
            this.goalDirection = goalDirection;
            // the goal a team defends: places.goal[0] is at -x
            dirIndex = goalDirection > 0 ? 0 : 1;
            this.numStarting = numStarting;
            inst = new cInstructions();
            if (teamInfo.inst != null)
                inst.copy(teamInfo.inst);
            formationID = teamInfo.formationID;
            inst.formationid = teamInfo.formationID;
            mov = soccerEngine.movement;
            chargeRules = new List<cChargeRule>();
            offsideTrapLine = -cSoccerEngine.pitchHalfLength;
            // Formation players within 20 m of the ball keep their distance; farther ones are
            // drawn in by up to a fifth.
            pullDist = new float[] { 0f, 1f, 20f, 1f, 60f, 0.8f, 200f, 0.8f };

            // Slots 1..numStarting start, the rest are on the bench (slot 0 is empty).
            players = new Dictionary<int, cPlayer>();
            teamPos = new Dictionary<int, cPlayer>();
            for (int i = 1; i < teamInfo.players.Length; i++) {
                if (teamInfo.players[i] == null)
                    continue;
                cPlayer p = new cPlayer(this, teamInfo, i, soccerEngine);
                players[i] = p;
                if (i <= numStarting)
                    teamPos[i] = p;
            }
            playerCache = players;
            totalPlayers = players.Count;
            squad = new cSquad(teamInfo.players.Length - 1);

            // The formation's grid cells (FormationData) as percentages of the pitch, attacking
            // +x: rows from the keeper (y 0) to the forwards (y 8) along it, columns from the
            // right touchline (x 0) across.
            FormationPosData[] cells = FormationData.g_formations[formationID];
            v2d[] percent = new v2d[cells.Length];
            teamPosInfo = new cTeamPosInfo[cells.Length];
            for (int i = 0; i < cells.Length; i++) {
                percent[i] = new v2d(4f + 96f * cells[i].pos[1] / (FormationData.GRID_HEIGHT - 1), 10f + 80f * cells[i].pos[0] / (FormationData.GRID_WIDTH - 1));
                teamPosInfo[i] = new cTeamPosInfo { backRow = cells[i].pos[1] >= 1 && cells[i].pos[1] <= 3 };
            }
            formationMetres = formationToMetres(percent);
            formation = formationMetres;
        }

        // Half time: the ends change.
        public void changeEnds() {
            goalDirection = -goalDirection;
            dirIndex = goalDirection > 0 ? 0 : 1;
        }

        // A player sent off leaves the pitch for the tunnel and his place stays empty.
        public void sendOff(cPlayer player) {
            foreach (KeyValuePair<int, cPlayer> kv in new List<KeyValuePair<int, cPlayer>>(teamPos)) {
                if (kv.Value == player)
                    teamPos.Remove(kv.Key);
            }
            player.removeRun();
            player.clearIndependent(true, true);
            player.leavePitch("tunnel");
        }

        // on comes on in off's place, where off stands; off goes to the bench.
        public void substitute(cPlayer off, cPlayer on, float time) {
            int pos = 0;
            foreach (KeyValuePair<int, cPlayer> kv in teamPos)
                if (kv.Value == off)
                    pos = kv.Key;
            if (pos == 0 || teamPos.ContainsValue(on))
                return;
            v3d where = off.getPosition(0);
            off.clearIndependent(true, true);
            int offPos = on.teamPos;
            teamPos[pos] = on;
            on.setTeamPos(pos);
            off.setTeamPos(offPos);
            on.clearIndependent(true, true);
            on.run = new cRun(where, new v3d(0, 0, 0), 0, null);
            on.startPosition = v3d.clone(where);
            on.startVelocity = new v3d(0, 0, 0);
            on.startTime = time;
            on.playerMoved = false;
            off.removeRun();
            off.run = cMovement.standStill(soccerEngine.places.bench[dirIndex], 0);
            off.startPosition = v3d.clone(soccerEngine.places.bench[dirIndex]);
            squad.players[off.playerNum - 1].subbedOffTime = time;
            squad.players[on.playerNum - 1].subbedOnTime = time;
            squad.subsMade++;
            soccerEngine.matchStats.teams[homeAway].sub.Add(new cTeamStats.cSubInfo { playerOn = on.playerNum, playerOff = off.playerNum, time = (float)soccerEngine.match.simTimeToMatchTime(time) });
        }

        // The computer's choice for a player who must come off: the bench player of the same
        // kind (keeper or outfield) with the best rating.
        public void autoSub(cPlayer off, float time) {
            cPlayer best = null;
            foreach (cPlayer p in players.Values) {
                if (teamPos.ContainsValue(p) || squad.players[p.playerNum - 1].subbedOffTime >= 0 || squad.players[p.playerNum - 1].sentOffTime >= 0)
                    continue;
                if ((p.playerSetup.pos == 1) != (off.teamPos == 1))
                    continue;
                if (best == null || p.playerSetup.rating > best.playerSetup.rating)
                    best = p;
            }
            if (best != null)
                substitute(off, best, time);
        }

        public cTeam getOtherTeam() {
            return soccerEngine.match.teams[soccerEngine.otherTeam(homeAway)];
        }

        // own score minus the opponents' score
        public int getGoalDifference() {
            return soccerEngine.matchStats.teams[homeAway].score - soccerEngine.matchStats.teams[soccerEngine.otherTeam(homeAway)].score;
        }

        // player numbers (keys of players) within radius of pos
        public List<int> getPlayersInCircle(v3d pos, float radius, List<int> ignorePlayers = null) {
            List<int> ret = new List<int>();
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                cPlayer p = kv.Value;
                if (ignorePlayers != null && ignorePlayers.Contains(p.playerNum))
                    continue;
                v3d d = v3d.sub(p.getPosition(0), pos, true);
                d.vz = 0;
                if (v3d.length(d) < radius)
                    ret.Add(p.playerNum);
            }
            return ret;
        }

        public List<cPlayer> GetPlayersInCircle(v3d pos, float radius) {
            return getPlayersInCircle(pos, radius).ConvertAll(n => players[n]);
        }

        // players behind the line x, in the pitch frame of direction td
        public List<cPlayer> GetPlayersBehindLine(float x, int td) {
            List<cPlayer> ret = new List<cPlayer>();
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                if (v3d.pitchPos(td, kv.Value.getPosition(0), true).vx < x)
                    ret.Add(kv.Value);
            }
            return ret;
        }

        // player number of the closest player to pos
        public int getClosePlayer(v3d pos, float time = 0, List<int> ignorePlayers = null) {
            cNearest n = getClosePlayer2(pos, time, ignorePlayers);
            return n.player == null ? 0 : n.player.playerNum;
        }

        public cNearest getClosePlayer2(v3d pos, float time, List<int> ignorePlayers) {
            cPlayer best = null;
            float bestDist = float.MaxValue;
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                cPlayer p = kv.Value;
                if (ignorePlayers != null && ignorePlayers.Contains(p.playerNum))
                    continue;
                v3d d = v3d.sub(p.getPosition(time), pos, true);
                d.vz = 0;
                float dist = v3d.length(d);
                if (dist < bestDist) {
                    bestDist = dist;
                    best = p;
                }
            }
            return new cNearest(best, bestDist);
        }

        public List<int> getClosestPlayers(v3d pos) {
            List<cPlayer> list = new List<cPlayer>(teamPos.Values);
            list.Sort((a, b) => v3d.dist(v3d.flattenZ(a.getPosition(0), true), v3d.flattenZ(pos, true)).CompareTo(v3d.dist(v3d.flattenZ(b.getPosition(0), true), v3d.flattenZ(pos, true))));
            return list.ConvertAll(p => p.playerNum);
        }

        public cClosestPlayer firstToPoint(v3d pos, List<int> ignorePlayers) {
            cClosestPlayer ret = new cClosestPlayer();
            ret.time = float.MaxValue;
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                cPlayer p = kv.Value;
                if (ignorePlayers != null && ignorePlayers.Contains(p.playerNum))
                    continue;
                float t = p.getInterceptPointTime(v3d.flattenZ(pos, true));
                if (t < ret.time) {
                    ret.time = t;
                    ret.player = p;
                }
            }
            return ret;
        }

        public cInterception checkInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int idx, float time, List<int> ignorePlayers = null) {
            // The earliest sample (position in idxList) that one of the players can reach, with time
            // as the reach tolerance; index -1 when nobody can. space is how near the closest miss
            // came, 1 at the ball's path to 0 from 10 m away.
            cInterception ret = new cInterception(null, -1);
            float nearestMiss = float.MaxValue;
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                cPlayer p = kv.Value;
                if (ignorePlayers != null && ignorePlayers.Contains(p.playerNum))
                    continue;
                float r = p.interceptPointList(idxList, ballPoints, idx, timeStep, time);
                if (r >= 0) {
                    if (ret.index < 0 || r < ret.index) {
                        ret.index = (int)r;
                        ret.player = p;
                    }
                } else if (r > -1000 && -r < nearestMiss) {
                    nearestMiss = -r;
                }
            }
            ret.space = ret.index >= 0 ? 1f : Math.Max(0f, 10f - nearestMiss) / 10f;
            return ret;
        }

        public cPlayResult sliderCheckInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int idx) {
            // A sliding player whose slide meets the ball's path (within 1 m) wins it; the earliest.
            cPlayResult ret = null;
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                cPlayer p = kv.Value;
                if (!p.independent || p.indyType != indyTypes.SLIDING)
                    continue;
                cPlayResult r = p.sliderInterceptPointList(idxList, ballPoints, idx, timeStep, 1f);
                if (r != null && (ret == null || r.t < ret.t))
                    ret = r;
            }
            return ret;
        }

        public cInterceptors getInterceptors(v3d ballPos, v3d target, List<cPlayer> players, int mode = 0) {
            // The players within 1 m of the line from the ball to target (pitch positions of the
            // shooter's frame); bestRatio is the smallest of their distances along the line as a
            // fraction of its length (an early block is the hardest to beat). Mode 1 widens the
            // lane to 1.5 m.
            cInterceptors ret = new cInterceptors();
            ret.interceptors = new List<cPlayer>();
            ret.bestRatio = 1f;
            float lane = mode == 1 ? 1.5f : 1f;
            v3d line = v3d.sub(target, ballPos, true);
            line.vz = 0;
            float len = v3d.length(line);
            if (len <= 0)
                return ret;
            v3d dir = v3d.scale(line, 1f / len, true);
            foreach (cPlayer p in players) {
                v3d rel = v3d.sub(v3d.pitchPos(-goalDirection, p.getPosition(0), true), ballPos, true);
                rel.vz = 0;
                float along = v3d.dot(rel, dir);
                if (along <= 0 || along >= len)
                    continue;
                float across = Math.Abs(rel.vx * dir.vy - rel.vy * dir.vx);
                if (across < lane) {
                    ret.interceptors.Add(p);
                    ret.bestRatio = Math.Min(ret.bestRatio, along / len);
                }
            }
            return ret;
        }

        public cClosestPlayer checkBlock(v3d pos) {
            // the outfield player first to the point, or null when there is none
            cClosestPlayer c = firstToPoint(pos, new List<int> { teamPos[1].playerNum });
            return c.player == null ? null : c;
        }

        public cPlayer block(cPlayer player, float time) {
            // The outfield player first to the attacker steps between him and this team's goal.
            v3d pos = player.getPosition(time);
            cClosestPlayer c = firstToPoint(pos, new List<int> { teamPos[1].playerNum });
            cPlayer blocker = c.player;
            if (blocker == null)
                return null;
            v3d target = blocker.blockPos(pos);
            blocker.move(target, cRun.ACTION_ATTACK, blocker.maxSpeed(), 0, 0, 1);
            blocker.blockerNum = player.playerNum;
            return blocker;
        }

        public cPlayResult checkOffsideNew(cPlayer player, int playerOnBall, string teamInPlay, float t) {
            // A ball played to a team-mate of this team (playerOnBall of teamInPlay) who, when it
            // was played, stood beyond the opponents' offside line in their half and ahead of the
            // ball: he gets it at t, and the state then carries "offside", which orchestrate and
            // checkDelayedEvents turn into a free kick to the opponents. player is the passer.
            if (teamInPlay != homeAway || playerOnBall == player.playerNum || player.team != this)
                return null;
            if (soccerEngine.seController != null && soccerEngine.seController.debugNoOffsides)
                return null;
            if (!players.ContainsKey(playerOnBall))
                return null;
            cPlayer receiver = players[playerOnBall];
            float recX = v3d.pitchPos(goalDirection, receiver.getPosition(0), true).vx;
            float ballX = v3d.pitchPos(goalDirection, soccerEngine.match.ball.getPosition(0), true).vx;
            float line = getOtherTeam().findOffsideLine();
            if (recX <= 0 || recX <= line || recX <= ballX)
                return null;
            Dictionary<string, object> info = new Dictionary<string, object>();
            info["type"] = "offside";
            info["pos"] = receiver.getPosition(0);
            cPlayResult res = new cPlayResult();
            res.t = t;
            res.engineState = engineStates.PLAYER_IN_CONTROL;
            res.engineStateInfo = info;
            res.teamInPlay = teamInPlay;
            res.playerOnBall = playerOnBall;
            res.action = (int)cSoccerEngine.actions.PASS;
            return res;
        }

        public float findOffsideLine() {
            // The second-last player of this team, in the opponents' frame (they attack +x),
            // and never short of halfway.
            List<float> xs = new List<float>();
            foreach (KeyValuePair<int, cPlayer> kv in teamPos)
                xs.Add(v3d.pitchPos(goalDirection, kv.Value.getPosition(0), true).vx);
            return offsideLineOf(xs);
        }

        float offsideLineOf(List<float> ownXs) {
            if (ownXs.Count < 2)
                return 0;
            ownXs.Sort();
            return Math.Max(0, -ownXs[1]);
        }

        public float findDestOffsideLine(v2d[] formation, v3d ballPos) {
            // As findOffsideLine, for the formation this team is heading to (its own frame).
            List<float> xs = new List<float>();
            foreach (v2d f in formation)
                if (f != null)
                    xs.Add(f.x);
            return offsideLineOf(xs);
        }

        public Dictionary<string, object> longBallScore(cPlayer player, int shotType) {
            // The team-mate 25-55 m away and at least 10 m further up who has the most room; the
            // score grows with his room (up to 10 m) and the ground gained, and the error radius
            // with the length and the passer's long passing. Null when there is none.
            v3d ballPos = player.getPosition(0);
            float ballX = v3d.pitchPos(goalDirection, ballPos, true).vx;
            cTeam opp = getOtherTeam();
            cPlayer best = null;
            float bestScore = 0, bestDist = 0;
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                cPlayer p = kv.Value;
                if (p == player || p.teamPos == 1)
                    continue;
                v3d pos = p.getPosition(0);
                float dist = v3d.dist(v3d.flattenZ(pos, true), v3d.flattenZ(ballPos, true));
                float gain = v3d.pitchPos(goalDirection, pos, true).vx - ballX;
                if (dist < 25 || dist > 55 || gain < 10)
                    continue;
                float room = Math.Min(10f, opp.getClosePlayer2(pos, 0, null).dist);
                float score = room / 10f * (0.5f + gain / 100f);
                if (room > 3 && score > bestScore) {
                    bestScore = score;
                    best = p;
                    bestDist = dist;
                }
            }
            if (best == null)
                return null;
            return new Dictionary<string, object> {
                { "player", best },
                { "score", bestScore },
                { "errorRadius", 1f + bestDist / 10f * (1.5f - player.attributes.longPassing) }
            };
        }

        public List<cSpaceBallResult> spaceBallScore(cPlayer player, float highScore) {
            // Balls into the space 8 m ahead of a forward-running team-mate who gets there before
            // any opponent; better than highScore only by the time he has in hand (up to 1 s).
            List<cSpaceBallResult> ret = new List<cSpaceBallResult>();
            cTeam opp = getOtherTeam();
            v3d ballPos = player.getPosition(0);
            foreach (KeyValuePair<int, cPlayer> kv in teamPos) {
                cPlayer p = kv.Value;
                if (p == player || p.teamPos == 1)
                    continue;
                v3d target = v3d.add(p.getPosition(0), new v3d(8 * goalDirection, 0, 0), true);
                if (!soccerEngine.isOnPitch(target, 2))
                    continue;
                float dist = v3d.dist(v3d.flattenZ(target, true), v3d.flattenZ(ballPos, true));
                if (dist < 10 || dist > 50)
                    continue;
                float mine = p.getInterceptPointTime(target);
                cClosestPlayer o = opp.firstToPoint(target, null);
                float lead = (o.player == null ? 1f : o.time) - mine;
                if (lead <= 0)
                    continue;
                cSpaceBallResult r = new cSpaceBallResult();
                r.target = target;
                r.score = highScore + Math.Min(1f, lead) * 0.5f;
                r.alongGround = dist < 25;
                r.error = 1f + dist / 15f * (1.5f - player.attributes.passing);
                ret.Add(r);
            }
            return ret;
        }

        // mirrors a formation built for attacking toward +x
        public v2d[] formationFlip(v2d[] formation) {
            v2d[] ret = new v2d[formation.Length];
            for (int i = 0; i < formation.Length; i++)
                ret[i] = formation[i] == null ? null : new v2d(-formation[i].x, -formation[i].y);
            return ret;
        }

        public bool tooCloseToDeadBall(float wallDist, v3d ballPos, v3d pos) {
            return v3d.dist(ballPos, pos) < wallDist;
        }
    }
}
