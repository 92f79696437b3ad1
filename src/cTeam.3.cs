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

        public cTeam getOtherTeam() {
            return soccerEngine.match.teams[soccerEngine.otherTeam(homeAway)];
        }

        // own score minus the opponents' score
        public int getGoalDifference() {
            return soccerEngine.matchStats.teams[homeAway].score - soccerEngine.matchStats.teams[soccerEngine.otherTeam(homeAway)].score;
        }

        // player numbers (keys of players) within radius of pos
        public List<int> getPlayersInCircle(v3d pos, float radius, List<int> ignorePlayers = null) {
            throw new NotImplementedException();
        }

        public List<cPlayer> GetPlayersInCircle(v3d pos, float radius) {
            return getPlayersInCircle(pos, radius).ConvertAll(n => players[n]);
        }

        // players behind the line x, in the pitch frame of direction td
        public List<cPlayer> GetPlayersBehindLine(float x, int td) {
            throw new NotImplementedException();
        }

        // player number of the closest player to pos
        public int getClosePlayer(v3d pos, float time = 0, List<int> ignorePlayers = null) {
            throw new NotImplementedException();
        }

        public cNearest getClosePlayer2(v3d pos, float time, List<int> ignorePlayers) {
            throw new NotImplementedException();
        }

        public List<int> getClosestPlayers(v3d pos) {
            throw new NotImplementedException();
        }

        public cClosestPlayer firstToPoint(v3d pos, List<int> ignorePlayers) {
            throw new NotImplementedException();
        }

        public cInterception checkInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int idx, float time, List<int> ignorePlayers = null) {
            throw new NotImplementedException();
        }

        public cPlayResult sliderCheckInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int idx) {
            throw new NotImplementedException();
        }

        public cInterceptors getInterceptors(v3d ballPos, v3d target, List<cPlayer> players, int mode = 0) {
            throw new NotImplementedException();
        }

        public cClosestPlayer checkBlock(v3d pos) {
            throw new NotImplementedException();
        }

        public cPlayer block(cPlayer player, float time) {
            throw new NotImplementedException();
        }

        public cPlayResult checkOffsideNew(cPlayer player, int playerOnBall, string teamInPlay, float t) {
            throw new NotImplementedException();
        }

        public float findOffsideLine() {
            throw new NotImplementedException();
        }

        public float findDestOffsideLine(v2d[] formation, v3d ballPos) {
            throw new NotImplementedException();
        }

        public Dictionary<string, object> longBallScore(cPlayer player, int shotType) {
            throw new NotImplementedException();
        }

        public List<cSpaceBallResult> spaceBallScore(cPlayer player, float highScore) {
            throw new NotImplementedException();
        }

        // mirrors a formation built for attacking toward +x
        public v2d[] formationFlip(v2d[] formation) {
            throw new NotImplementedException();
        }

        public bool tooCloseToDeadBall(float wallDist, v3d ballPos, v3d pos) {
            return v3d.dist(ballPos, pos) < wallDist;
        }
    }
}
