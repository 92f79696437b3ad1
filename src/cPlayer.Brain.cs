/*
 * Per-player decision helpers: a shooting-range test against tuning values, the independent-run
 * flags, an occasional off-ball dribble run for attackers, the player's tactical role, the nearest
 * opponent and the choice of a keeper's save animation. The role lookup reads the newest tactics,
 * pending ones included, so a role set on the tactics screen applies before cMatch carries the
 * change out.
 */
using System;
using System.Collections.Generic;

namespace cyberio
{
	public partial class cPlayer
	{
		// METHODS
		public bool inShootingRange (v3d vPos, v3d vGoal)
		{
			// vGoal is read as an offset: its x and y sizes are checked against the narrow-angle
			// limits and its length against the maximum distance. Close in, a ball wider than
			// narrowShotAllowedWidth, or wider than half the goal within neverShootNarrowDist, is
			// never in range. Above maxHeightVolley the header limits replace the shot limits.
			cMatchSetup.cDimensions cDims = soccerEngine.matchSetup.dimensions;
			Dictionary<string, float> tweaks = cMatchSetup.aiDefines;
			float dist = v3d.length (vGoal);
			float maxDist = 000000.0f;
			float maxWidth = 000000.0f;
			float absX = Math.Abs (vGoal.vx);
			float absY = Math.Abs (vGoal.vy);
			bool isInRange = true;
			if (absX <= tweaks ["narrowShotDist"] && absY > tweaks ["narrowShotAllowedWidth"]) {
				isInRange = false;
			}
			if (absX <= tweaks ["neverShootNarrowDist"] && absY > cDims.goal.vy / 2) {
				isInRange = false;
			}
			if (isInRange) {
				if (vPos.vz > tweaks ["maxHeightVolley"]) {
					maxDist = tweaks ["maxHeaderDist"];
					maxWidth = tweaks ["maxHeaderWidth"];
				} else {
					maxDist = tweaks ["maxShotDist"];
					maxWidth = tweaks ["maxShotWidth"];
				}
				if (absY > maxWidth || dist > maxDist) {
					isInRange = false;
				}
			} 
			return isInRange;
		}

		public void setIndependent(indyTypes type)
		{
			this.indyType = type;
			independent = true;
			// indyTime marks the end of the run at the moment the player went independent, and
			// purifyIndependent cuts the run back to it.
			indyTime = run.stop;
		}

		public void clearIndependent (bool clearControlled = false, bool clearTutorial = false )
		{
			// CONTROLLED and TUTORIAL players stay independent unless the matching flag is passed.
			if ((this.indyType != indyTypes.CONTROLLED || clearControlled) &&
				(this.indyType != indyTypes.TUTORIAL || clearTutorial))
			{
				independent = false;
				frozen = false;
				frozenRefCount = 0;
			}
		}

		public void purifyIndependent()
		{
			cRun.chopEnd(run, indyTime);
			indyTime = run.stop;
		}

		public void updateBrain(float time)
		{			
			// Acts only for players of the side in play from teamPos 6 on, in open play and off
			// the ball.
			if (match.teamInPlay == team.homeAway && teamPos > 5 && (match.engineState == cMatch.enums.engineState.PLAY) && playerNum != match.playerOnBall)
			{
				float gd = team.goalDirection;
				List<float> dribChance = new List<float>(){ 0.0f, 0.03f, 0.06f };
				// The team's creativity instruction (1 to 3) indexes dribChance. For example,
				// creativity 3 gives a 6% chance per call, and creativity 1 gives none.
				int tacticCreatIndex = team.inst.creativity-1;
				if (soccerEngine.rand.Float() < dribChance[tacticCreatIndex])
				{
					// A run starts only when sx, the position along the attacking direction, is
					// under 40 and under the other side's offside line less 4. For example,
					// goalDirection -1 at x = -30 gives sx 30.
					float offsideLine = team.getOtherTeam().findOffsideLine() - 4;
					v3d startPos = getPosition(0.0f);
					float sx = startPos.vx * gd;
					//don't run with the ball in front of offside line!
					if (sx < 40 && sx < offsideLine)
					{
						v3d dribVec = findBestDribble(true);
						
						v3d.scale(dribVec, 15.0f);
						v3d endPos = v3d.add(getPosition(0.0f), dribVec);
						appendRun(endPos, 1, 9, 0, 0, 1.0f);
					}
				}
			}
		}

		public Tactics.PlayerRoles GetPlayerRole()
		{
			// Can't get roles for players that don't start.
			if(teamPos - 1 > 10)
			{
				return Tactics.PlayerRoles.EMPTY;
			}

			// latest = true takes the newest queued tactics, and each call gets a fresh copy.
			cTactics currentTeamTactics = this.soccerEngine.match.getTeamTactics(this.team.homeAway, true);

			// Get the tactical position for this player.
			Tactics.TacticalPos playerRow = Tactics.GetTacticalPosFromPosition(FormationData.g_formations[(int)currentTeamTactics.inst.formationid][this.teamPos - 1].pos);

			// Find the role the manager has selected for the player in this position.
			Tactics.PlayerRoles playerRole = Tactics.AvailableRoles[playerRow][currentTeamTactics.inst.playerRoles[this.teamPos - 1]];

			return playerRole;
		}

		public void GetClosestOppPlayerDistance()
		{
			float closest = float.MaxValue;
			cPlayer closestPlayer = null;

			foreach (cPlayer player in match.teams[this.team.homeAway == "home" ? "away" : "home"].playerCache.Values)
			{
				float distSq = v3d.distSquared(player.currentPitchPos, this.currentPitchPos);
				if(distSq < closest)
				{
					closestPlayer = player;
					closest = distSq;
				}
			}

			// The squared distance is stored. With no opponents it stays float.MaxValue and
			// closestOpposition stays null.
			closestOpposition = closestPlayer;
			distanceToClosestOppositon = closest;
		}
	
		//class to encapsulate a decision score and its options
		public class cDecisionScore
		{
			public float score;
			public Dictionary<string, object> options;
			public cDecisionScore ( float score, Dictionary<string, object> options )
			{
				this.score = score;
				this.options = options;
			}
		}

		//class to encapsulate opponent position and angle
		public class cOpponent
		{
			public v3d pos;
			public float angle;
			public int playerNum;
			
			public cOpponent ( v3d pos, float angle, int playerNum )
			{
				this.pos = pos;
				this.angle = angle;
				this.playerNum = playerNum;
			}
		}

		
		//class to encapsulate a tackle (win or lose)
		public class cTackleRes
		{
			public cPlayer winner;
			public cPlayer loser;
		}


		//class to encapsulate a shoot position
		public class cShotAimRes
		{
			public v3d pos;
			public float speed;
			public int shotType;
			public v3d aimPos;
			public float errorH;
			public float errorV;
			public float pressure;
		}

		// a save destination
		private void CalculateKeeperDiveAnimation(cPlayer keeper, v3d divePos, float diveStartTime, float interceptTime)
		{	
			PlayerAnimation anim = PlayerAnimation.CATCH_MID;
			bool mirror = false;
			
			v3d keeperPos = keeper.getPosition(diveStartTime);
			
			// More than 1 m from the target at dive start gives a dive, otherwise a catch, each
			// chosen by height. For example, a keeper at (51, 0) saving at (51, -2, 0.9) is 2.2 m
			// away and dives mid. He is in the +x half with the target at lower y, so the
			// animation is mirrored.
			if (v3d.dist(keeperPos, divePos) > 1.0) 
			{
				if (divePos.vz < 0.6) 
				{
					anim = PlayerAnimation.DIVE_LOW;
				} 
				else if (divePos.vz < 1.2) 
				{
					anim = PlayerAnimation.DIVE_MID;
				} 
				else 
				{
					anim = PlayerAnimation.DIVE_HIGH;
				}

			} 
			else 
			{
				if (divePos.vz < 0.7) 
				{
					anim = PlayerAnimation.CATCH_LOW;
				} 
				else if (divePos.vz < 1.8) 
				{
					anim = PlayerAnimation.CATCH_MID;
				} 
				else 
				{
					anim = PlayerAnimation.CATCH_HIGH;
				}
			}
			
			if (keeperPos.vx > 0.0) 
			{
				if (keeperPos.vy > divePos.vy) 
				{
					mirror = true;
				}
			} 
			else 
			{
				if (keeperPos.vy < divePos.vy) 
				{
					mirror = true;
				}
			}
			
			cPlayerAnimation diveAnim = new cPlayerAnimation(keeper, anim, interceptTime);
			diveAnim.mirror = mirror;
			match.AddPlayerAnimation(diveAnim);
		}
	}
}
