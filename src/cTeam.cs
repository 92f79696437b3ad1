using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace cyberio
{
    public partial class cTeam
    {
		/// <summary>
		/// calculates and returns a teams formation edges relative to ball position
		/// </summary>
		/// <returns> an array of 5 floats representing the teams range, in metres relative to the pitch corner
		/// the first two elements in returned array refer to teams backmost edge and the farthest forward of the team
		/// the second two refer to the teams arrangement vertically, top and bottom edges
		///  also included is defensiveness Index at index 4
		/// pitch relative to team direction</returns>
		public float[] getFormationEdges(v3d vPos, String teamInPlay = "", float biasMod = 0)
		{
			// work out the formation edges
			cMatch match = soccerEngine.match;
			float xMetres = cSoccerEngine.pitchLength;
			float yMetres = cSoccerEngine.pitchWidth;
			// actual field extents rather than ball limits
			float halfX = xMetres / 2;
			float halfY = yMetres / 2;

			cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
			float penBox = dims.penaltyarea.x;
			float backLine = penBox + 4;
			
			// the horizontal space the formation needs
			float forwardMost = 0;
			//team defensive of ball position on spectrum from pressing high up pitch to parking the bus
			cTactics tactics = soccerEngine.match.getTeamTactics(match.teamInPlay, true);
			cInstructions inst = tactics.inst;
			float defensiveIndex = 0.6f;

			// Mentality 3 is neutral; mentality 5 adds 2 * PASS_ERROR_LOW to the defensive index
			// and mentality 1 subtracts the same.
			int attackLevel = (inst.mentality - 3);
            defensiveIndex += attackLevel * PASS_ERROR_LOW;
            defensiveIndex += biasMod;
            bool penReached = false;//so team knows when defence in attack and max progress reached

			// vPos is still centre-relative here, so this means the ball is more than 30 m past
			// halfway in open play (engineStates.PLAYER_IN_CONTROL).
			if (vPos.vx > 30f && match.engineState == engineStates.PLAYER_IN_CONTROL)
				penReached = true;
			float maxLead =25f;//added to ball position to find most forward teams edge used in attack
			float roam = (penReached == true) ? 25 : 5;//max movement forward and backwards allowed for defending team
			// Shift to corner-relative metres: a ball at the centre spot (0,0) becomes (52,39).
			v3d fPos = v3d.flattenZ(vPos, true);
			fPos.vx += halfX; // relative to the left
			fPos.vy += halfY;
			
			if (teamInPlay == homeAway)
			{// home team in attack
				forwardMost = fPos.vx + maxLead;
				if (forwardMost > xMetres)
					forwardMost = xMetres;

                // backmost is dependent on ball position
                backLine = fPos.vx * 0.7f;

                if (backLine > 53)
                    backLine = 53;
                else if (backLine < 30f && match.engineState != engineStates.THROW_IN_PREPARE && match.engineState != engineStates.THROW_IN_RETRIEVE && match.engineState != engineStates.THROW_IN)
                    backLine = 30f;
			}
			else
			{// away team in attack
				forwardMost = fPos.vx + roam;
                // A defending team pushed deep gets the most defensive bias, 0.1.
                if (forwardMost < 39f)
                {
                    defensiveIndex = 0.1f;
                    forwardMost = 39f;
                }
                else if (forwardMost > 62f && !penReached)
                    forwardMost = 62f;

                List<float> backlineOffsets = new List<float>() { 0.58f, 0.55f, 0.52f, 0.49f, 0.46f};
                // inst.backline must be 1 to 5, or the list lookup throws. Example: backline 3
                // with the ball at the centre gives 52 * 0.52 + 2 = 29.04.
                backLine = fPos.vx*backlineOffsets[tactics.inst.backline-1]+2.0f;
			}

			// The forward edge is never behind the halfway line (52 m).
			if (forwardMost < halfX)
				forwardMost = halfX;

			List<float> widthArray = new List<float>() { 20, 16, 12, 8, 4 };
			// inst.width must be 1 to 5; width 1 gives the widest shape (half width 20 m), width 5
			// the narrowest (4 m).
			float halfWidth = widthArray[tactics.inst.width-1];// half of total team width depending on tactics

			// The shape slides toward the ball's side by at most halfWidth. Example with halfWidth
			// 20: ball on the centre line gives edges 20 and 58; ball on the y = -39 touchline
			// clamps to -20, giving 0 and 38.
			float backmost = fPos.vy - halfY;
			if (backmost < (-halfWidth))
				backmost = -halfWidth;
			else if (backmost > halfWidth)
				backmost = halfWidth;
				
			float leftmost = backmost + halfWidth; // leftmost player position
			float rightmost = backmost + yMetres - halfWidth; // rightmost player position	

			// in each array, the first two elements are the backmost and forwardmost edges of the formation
            // the second two are the leftmost and rightmost edges
            // the next is a decimal that determins positioning bias towards defence or attack 0=attack 1=defend
			float[] edges = new float[] { backLine, forwardMost, leftmost, rightmost, defensiveIndex };
			return edges;
		}

		/// <summary>
		/// Takes a formation and relates it to the Ball Position
		/// </summary>
		/// <returns></returns>
		/// <param name="vPos">V position.</param>
		public v2d[] formationToPos(v3d vPos, String teamInPlay = "", float biasMod = 0)
		{
			// An empty teamInPlay means the team currently in play.
			if (teamInPlay == string.Empty)
				teamInPlay = soccerEngine.match.teamInPlay;
			// work out the formation edges
			float[] edges = getFormationEdges(vPos, teamInPlay, biasMod);
			// the formation compressed to relate to formation edges
            v2d[] f;
                 f = formationCompress(formationMetres,
                edges[0], edges[1], edges[2], edges[3],
                teamInPlay == this.homeAway, teamInPlay, edges[4]);
            return f;

		}


		// Used for setting up big kicks - places the team
		public float moveToFormation(v2d[] formation)
		{
			float time = 0;

			// Formations are built for a team attacking toward +x, so teams playing the other way
			// are mirrored first.
			if (goalDirection < 0)
				formation = formationFlip(formation);

			cPlayer p;
			foreach (KeyValuePair<int, cPlayer> kv in teamPos)
			{
				p = kv.Value;
				// The formation is indexed by teamPos - 1 and needs an entry for every slot in
				// teamPos.
				v2d pos = formation[p.teamPos - 1];
                v3d vPos = new v3d(pos.x, pos.y, 0);
				// Returns the longest arrival time so the caller can wait for the whole team.
				time = Mathf.Max(time, p.move(vPos, 1, mov.randSpeed("jog"), 0f, 0f, 1f));
			}

			return time;
		}
		
		/// <summary>
		/// Gets the nearest teammate to predicted intercept point
		/// </summary>
		/// <returns>the best teammate and his weighted time</returns>
		/// <param name="vPoint">direction of trajectory ball will be traveling</param>
		public cNearest firstToMark(v3d vPoint)
		{
			cPlayer best = null;
			float bestTime = 10000;
			float weight = 0.5f;
			
			foreach (KeyValuePair<int, cPlayer> kv in teamPos)
			{
				cPlayer p = kv.Value;
				// The goalkeeper and players on their own run are never chosen; if nobody
				// qualifies, the result holds a null player and 10000.
				if (p.teamPos == 1)
					continue; // goalkeeper stays in goal
				if (p.hasRun() && !p.runFromFormation)
					continue; // already on a run of his own
				
				float time = p.getInterceptPointTime(vPoint);
				float dist = v3d.dist(p.getPosition(0), vPoint);
				// Cost = intercept time + 0.5 s per metre from the point. Example: 2 s to
				// intercept from 6 m away costs 5.
				time += dist * weight;
				
				if (time < bestTime)
				{
					bestTime = time;
					best = p;
				}
			}
			
			return new cNearest(best, bestTime);
		}



		// This works out the best few markers for a particular player position
		// this function assumes the ball is at rest
		// we add some weighting for the distance to the attacker
		public List<cNearest> getMarkers(cPlayer attacker, v3d vPoint, bool freekick)
		{
			List<cNearest> list = new List<cNearest>();
			float goalWeight = SIDE_WEIGHT;

			if (freekick)
				goalWeight = 100f;

			float weight = 0.5f;
			v3d vAttacker = attacker.getPosition(0);

			foreach (KeyValuePair<int, cPlayer> kv in teamPos)
			{
				cPlayer p = kv.Value;
				if (p.teamPos == 1)
					continue; // goalkeeper stays in goal
				if (p.hasRun() && !p.runFromFormation)
					continue; // already on a run of his own
					
				float time = p.getInterceptPointTime(vPoint);
				// Unlike firstToMark, the distance term is to the attacker's current position, not
				// to the intercept point.
				float dist = v3d.dist(p.getPosition(0), vAttacker);
				time += dist * weight;
				list.Add(new cNearest(p, time));
			}

            list.Sort(delegate (cNearest x, cNearest y) { return x.dist.CompareTo(y.dist); });

			// The list is sorted cheapest first, and candidates costing more than goalWeight are
			// dropped from the end, always keeping at least two. On free kicks the limit is 100,
			// so almost nobody is dropped.
			while (list.Count > 2 && list[list.Count - 1].dist > goalWeight)
				list.RemoveAt(list.Count - 1);

			return list;
		}


		// method deals with marking all the players
		public void markPlayers(float time, bool freekick = false)
		{
            float[] nextPlayerDist = new float[] { 0f, 1f, 5f, 1f, SIDE_WEIGHT, 0.8f, 20f, 0.5f, 100f, 0f };
            float[] nextBallDist = new float[] { 0f, 1f, 15f, 1f, 20f, 0.8f, 30f, 0.4f, 100f, 0f };
			cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;

			// Mark speed = maxSpeed * (0.8 + 0.2 * marking); a marking of 0.5 runs at 90% of max
			// speed.
			float pressureRecipRoot = 0.8f;
			// Opponents scoring 0.92 or less are not marked at all.
			float priorityLimit = 0.92f;

			// Only opponents at least 10 m past halfway toward the goal at -53 * goalDirection are
			// considered.
			float goalVx = -10f;
			
			cMatch match = soccerEngine.match;
			String teamAttacking = match.nextTeamInPlay;
			cTeam oppTeam = match.teams[soccerEngine.otherTeam(homeAway)];
			Dictionary<int, float> priority = new Dictionary<int, float>();
			
			// Each opponent is scored by how much he needs marking
			// based on distance from the opponent's goal, then become distances from next player to receive,
			// and current ball leader of attack

			v3d goal = new v3d(-53 * goalDirection, 0, 0);
			cPlayer playerOnBall = null;
			// The ball's start position is used unless the next receiver is known, in which case
			// his position at `time` is used.
			v3d ballPos = v3d.clone(match.ball.startPosition);
			if (match.teams.ContainsKey(match.nextTeamInPlay))
				if (match.teams[match.nextTeamInPlay].players.ContainsKey(match.nextPlayerOnBall))
				{
					playerOnBall = match.teams[match.nextTeamInPlay].players[match.nextPlayerOnBall];
					ballPos = playerOnBall.getPosition(time);
				}

			v3d vBallPitchPos = v3d.pitchPos(goalDirection, ballPos, true);

			// Used only to hold type 2 markers at their formation depth.
			v2d[] tempFormation = formationToPos(vBallPitchPos, teamAttacking);

			foreach (KeyValuePair<int, cPlayer> kv in oppTeam.teamPos)
			{
				cPlayer p = kv.Value;
				if (p.teamPos == 1)
					continue; // goalkeeper stays in goal
				// The free-kick sidekick is skipped even when this is not a free kick.
				if ((freekick && p == playerOnBall) || p.playerNum == match.freeKickSidekick)
					continue; // don't mark kicker or player in the wall
               
				// find this player's position at this time step
				v3d pPos = p.getPosition(time);
				// if they're behind the ball, don't worry about them
				if (pPos.vx * goalDirection > goalVx)
					continue;
				
				// player's priority score, via distance from goal and ball
				float score = 0;
				
				// based on distance from the attacking goal
				// location of opponent's goal relative to this player
				v3d goalVec = v3d.sub(goal, pPos,true);
				// distance to opponent's goal
				float dist = v3d.length(goalVec);
				score += cGameutil.scoreFromArray(dist, nextPlayerDist);
				
				// exra score if this player isn't currently blocking anyone
				if (p.blockerNum == 0)
					score += 0.5f;
				
				// extra score for the player with the ball
				if (p == playerOnBall)
					score += 1;
				
				// if this team is in attack, use additional score
				// based on distance from current leader of the attack
                if (oppTeam.homeAway == teamAttacking)
				{
				// location of ball relative to this player
					v3d ballVec = v3d.sub(ballPos, pPos,true);
					// find distance from the ball
					float dist2 = v3d.length(ballVec);
					score += cGameutil.scoreFromArray(dist2, nextBallDist);
				}
				
				if (score > priorityLimit)
					priority.Add(p.playerNum, score);
			}

			// Ascending by score, so the loop below walks from the end to mark the most urgent
			// first.
			var items = from kv in priority orderby kv.Value select kv;
			// list now ranks opponents by how urgently they need marking, from lowest to highest
            List<KeyValuePair<int, float>> list = items.ToList<KeyValuePair<int, float>>();//convert to list of KeyValuePairs
																						// we mark them from highest to lowest
			int count = list.Count - 1;
			for (int i = count; i >= 0; i--)
			{
				cPlayer oppPlayer = oppTeam.players[list[i].Key];
				if (oppPlayer == null)
					continue;

				// 1 means the most urgent opponent.
				oppPlayer.debugMarkSort = count - i + 1;
				
				// we need to work out how close this opponent will be at the time of the mark
				v3d oppVelocity = oppPlayer.getVelocity(time);
				v3d oppPosition = oppPlayer.getPosition(time);
				// The opponent is projected half a second ahead along his velocity, in place.
				v3d.add(oppPosition, v3d.scale(oppVelocity, 0.5f,true),false);
				// now sort players by distance to positioned opponent, closest first
				List<cNearest> markers = getMarkers(oppPlayer, oppPosition, freekick);
				if (markers.Count > 0)
				{
					cPlayer bestMarker = markers[0].player;
					if (bestMarker != null)
					{
						// calculate the marker's run
                        
						if (bestMarker.type == 2 && !freekick)	
						oppPosition.vx = tempFormation[bestMarker.teamPos - 1].x * goalDirection;
						if (freekick && tooCloseToDeadBall(dims.wall, ballPos, oppPosition)) {
							// keep the mark the wall distance away from the dead ball so players don't run into the wall and interfere with the free kick
							v3d vNearest = v3d.normalize(v3d.sub(oppPosition, ballPos, true), false);
							oppPosition = v3d.add(ballPos, v3d.scale(vNearest, dims.wall, false), false);
						}
						float markSpeed = bestMarker.maxSpeed();
						markSpeed *= pressureRecipRoot + bestMarker.attributes.marking * (1 - pressureRecipRoot);
						// clear any previous run
						bestMarker.removeRun();
						float time2 = bestMarker.move(oppPosition, 1, markSpeed, 0f, 0f, 1f);

						// A run that would end before `time` is stretched by time / time2; 1 / 0.5
						// gives a factor of 2.
						if (time2 < time)
						{
							// we've overshot the 50% mark, scale the run to reduce it
							cRun.scale(bestMarker.run, time / time2);
						}
						
						// mark which opponent we're marking
						bestMarker.debugMarkee = oppPlayer.playerNum;
					}
				}
  				
			}
		}


		/// <summary>
		/// Marks the opponents close to a throw-in
		/// </summary>
		public void markThrowin(float time, v3d pos, int throwerNum)
		{
			cMatch match = soccerEngine.match;

			// now we find the opponents of this team and mark - if necessary - a little more agressively
			cTeam oppTeam = match.teams[soccerEngine.otherTeam(this.homeAway)];

			foreach (KeyValuePair<int, cPlayer> kv in oppTeam.players)
			{
				cPlayer player = kv.Value;
				v3d playerPos = player.getPosition(time);
				float d = v3d.dist(pos, playerPos);
				// Only opponents within 20 m of the throw, other than the thrower, are marked.
				if (d < 20 && player.playerNum != throwerNum)
				{
					v3d playerVel = player.getVelocity(time);
					v3d.add(playerPos, v3d.scale(playerVel, 0.5f,true),false);
					v3d normVec = v3d.normalize(v3d.sub(playerPos, pos, true),false);
					// The target is half a second of the opponent's motion ahead, then 1 m further
					// from the throw position.
					v3d.add(playerPos, v3d.scale(normVec, 1,false),false);

					cNearest closestTeamMate = firstToMark(playerPos);

					cPlayer bestMarker = closestTeamMate.player;
					if (bestMarker != null)
					{
						float markSpeed = 6;
						// clear any previous run
						bestMarker.removeRun();
						float time2 = bestMarker.move(playerPos, 1, markSpeed, 0f, 0f, 1f);

						if (time2 < time)
						{
							// we've overshot the 50% mark, scale the run to reduce it
							cRun.scale(bestMarker.run, time / time2);
						}
					}
				}
			}
		}

		/// <summary>
		///  is a Sneaky way of Making defenders stand infront of opposition advance players to keep them in the offside trap position
		///  especially good against defence splitting passes 
		/// </summary>
		public void offsideTrap()
		{
			
			cMatch match = soccerEngine.match;
			cTactics tactics = match.getTeamTactics(match.teamInPlay, true);
			cInstructions inst = tactics.inst;
			int directionMod = goalDirection;
			
			if (inst.playoffside)//flag set by player instructions
			{
				
				 cTeam attackTeam = match.teams[match.nextTeamInPlay];
				if (attackTeam != this)
				{
					v3d attPos = v3d.pitchPos(directionMod, match.ball.getPosition(0), false);
					// attPos is the ball position, relative to this team's goal.
					if (attPos.vx < 0)//attacker in own half
					{
						float tempTrapLine = -findOffsideLine() + 1.5f;
						// The trap is used only when the ball is more than 3 m in front of the
						// trap line and some defender behind the line is within 30 m of the ball
						// (900 = 30 squared).
						if (attPos.vx > tempTrapLine + 3)
						{
							foreach (KeyValuePair<int, cPlayer> kv in teamPos)
							{
								cPlayer p = kv.Value;
								v3d defPos = v3d.pitchPos(directionMod, p.getPosition(0), false);//pos relative to this teams goal
                                if (defPos.vx < tempTrapLine)
                                {
                                    float dist = v3d.distSquared(attPos, defPos);
                                    // The trap line is only ever raised, and the first qualifying
                                    // defender ends the search.
                                    if (dist < 900 && offsideTrapLine < tempTrapLine)
                                    {

                                        offsideTrapLine = tempTrapLine;
                                        return;
                                    }
                                 }
							}
						}
					}
				}
			}
		}
		// make all players who are not doing anything standstill, except for those whose numbers appear in playersToIgnore

		public float standstill(List<int> playersToIgnore = null, float randDist = 0f)
		{
			
			float time = 0.1f, maxTime = 0.1f;
			int numPlayers = this.totalPlayers;
			cPlayer p = null;
			
			foreach (KeyValuePair<int, cPlayer> kv in teamPos)
			{
				p = kv.Value;
				if (  playersToIgnore != null && playersToIgnore.IndexOf(p.playerNum) != -1)
					continue;
				
				if (!p.hasRun())
				{// player has no runs; command him to stop immediately
					v3d velocity = p.getVelocity(0);
					float speed = v3d.length(velocity);
					
					// position player along velocity vector so he's not all lined up in a column

					float stopTime = speed * speed / 6f + randDist;
					// Stopping distance = speed^2 / 6 + randDist; at 6 m/s the player stops 6 m
					// further along his velocity.
					v3d pos = v3d.add(p.getPosition(0), v3d.scale(velocity, speed > 0f ? stopTime / speed : 0f,false),false);
					soccerEngine.match.clampToPitch(pos, -2);

                    time = p.move(pos, 1, 0f, 0f, 0f, 1f);
                    
					// Marks the stop as a formation run, so marking and travel can still take
					// these players over.
					p.runFromFormation = true;
					
					if (time > maxTime)
						maxTime = time;
					
				}
			}
			// Never less than 0.1 s.
			return maxTime;
		}

		// pos goes in 'pitch' coordinates; i.e. pitchPos(goalDirection, this.getPosition())

		// the play() code knows that we're getting ready for kickoff if options.speed = 0
		// we should never get here if the a player isn't mid action - like moving towards a corner kick
		public void formationsToBallPos(float time, v3d ballPos, bool backpass = false,
		                                 float attackBiasMod = 0f, float defenceBiasMod = 0f)
		{
			cMatch match = soccerEngine.match;
			cTeam attackTeam = match.teams[match.nextTeamInPlay];
			cTeam defTeam = match.teams[soccerEngine.otherTeam(attackTeam.homeAway)];

			cFormationOptions options = new cFormationOptions();
			options.maxTime = time;
			options.biasMod = attackBiasMod;
			options.destOffside = true;

			// after a goalmouth dead ball the formations are set up as a special case
			if (match.afterGoalmouthDeadball != 0)
			{// this is how we hack it for now
				// afterGoalmouthDeadball is a signed end: the restart spot is x = 52 times it. The
				// special case ends once the ball is more than 25 m from that spot or a player has
				// it.
				v3d adBallPos = new v3d(cSoccerEngine.pitchHalfLength * match.afterGoalmouthDeadball, 0, 0);
				if (v3d.dist(adBallPos, ballPos) > 25f ||	match.ball.player != null	)
				{
					match.afterGoalmouthDeadball = 0;
					match.afterDirectFreekick = false;
				}
			}


			if (match.afterGoalmouthDeadball != 0)
			{// restart near the goal mouth; the attackers take up their positions, the defenders mark first
				attackTeam.formationToCornerBallPos(ballPos, homeAway, options);

                // Markers get their runs before the formation step; formationToCornerBallPos only
                // moves players with no run, so the marking runs are kept.
                defTeam.markPlayers(time);
				options.biasMod = defenceBiasMod;
				defTeam.formationToCornerBallPos(ballPos, homeAway, options);

				match.afterDirectFreekick = false;
			}
			else
			{// normal play
				// offsideTrap must run before formationToBallPos, which reads offsideTrapLine and
				// then resets it.
				attackTeam.offsideTrap();
				attackTeam.formationToBallPos(ballPos, homeAway, options);

				defTeam.offsideTrap();
				// Same order as the dead-ball case: mark first, so the formation pass leaves the
				// markers' runs alone.
				defTeam.markPlayers(time);
				options.biasMod = defenceBiasMod;
				defTeam.formationToBallPos(ballPos, homeAway, options);

				attackTeam.markPlayers(time);
			}

            defTeam.updateTravel(time);
            attackTeam.updateTravel(time);

			attackTeam.updateWorkdone(time);
			defTeam.updateWorkdone(time);
		}

		// travel is a suggestion of cell(s) to be at first opportunity
		public void updateTravel(float time)
		{
			cMatch match = soccerEngine.match;

			int state = match.engineState;
			// Travels are only kept in engine states PLAYER_IN_CONTROL, SLIDING_TACKLE and INTERCEPT; in
			// any other state all of them are cleared.
			if ((state != engineStates.PLAYER_IN_CONTROL && state != engineStates.SLIDING_TACKLE&&state != engineStates.INTERCEPT))
			{
				deleteTravels();
				return; // travel doesn't work with the ball in dead play
			}

			float timeAdvantage = match.time + time;
			cPlayer p = null;
			foreach (KeyValuePair<int, cPlayer> kv in teamPos)
			{
				p = kv.Value;
                if (p.travel != null)
				{
					cTravel t = p.travel;
					v3d currentPos = p.getPosition(0);
					// A travel ending within 2 m of the player is dropped.
					if (v3d.dist(currentPos, t.dest) < 2)
					{//meaningless travel
						p.travel = null;
						continue;
					}

					// Only formation-driven, non-independent players whose travel starts before
					// match.time + time are redirected.
					if (p.runFromFormation && !p.independent && t.startTime < timeAdvantage)
					{
						// player is heading for the travel destination
						if (t.startTime > match.time)
						{// trip longer than one frame, check destination and speed the same
							// Keep the current run up to the travel start, then append the leg to
							// the destination.
							cRun.chopEnd(p.run, t.startTime - match.time);
							p.run = cMovement.append(p, t.dest, t.speed, p.maxAccel(), 1,1);
						}
						else
						{// this frame - head there now
							p.removeRun();
							p.move(t.dest, 1, p.maxSpeed(), 0f, 0f, 1f);
						}

						// slow to a stop after the main run - to save straining
						cRun.slowToStop(p.run, 30);
					}
				}
            }
		}

		/// <summary>
		/// Sets each player travel to null
		/// </summary>
		public void deleteTravels()
		{
			cPlayer p = null;
			foreach (KeyValuePair<int, cPlayer> kv in teamPos)
			{
				p = kv.Value;
				p.travel = null;
			}
		}

		// maintain player statistics
		public void updateWorkdone(float time)
		{
			cPlayer p = null;
			foreach (KeyValuePair<int, cPlayer> kv in teamPos)
			{
				p = kv.Value;
				p.updateWorkdone(time);
			}
		}
		
		// send formation towards this position
		// WARNING: must return time
		public float formationToBallPos(v3d vBallLocation, string teamInPlay, cFormationOptions options = null)
		{
			if (options == null)
				options = new cFormationOptions();

			cMatch match = soccerEngine.match;
			int direction = this.goalDirection;
			float xMetres = cSoccerEngine.pitchLength, halfX = xMetres / 2;
			float yMetres = cSoccerEngine.pitchWidth, halfY = yMetres / 2;
			cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
			float penBox = dims.penaltyarea.x;
			float minimumMove = 0.1f;
			float maxTime = 0.1f;
			// This local int shadows the teamPos dictionary field, so the loop below must reach
			// the dictionary through this.teamPos.
			int teamPos = 0;
			cTeam oppTeam = match.teams[soccerEngine.otherTeam(this.homeAway)];

            v3d vKeeper = new v3d(0, 0, 0);
			float maxX = 0;

			// path of the ball carrier, if any
			v3d vBall = v3d.flattenZ(vBallLocation, true);
			
			// Is this a run back from a backpass?
			if (teamInPlay == homeAway && match.nextTeamInPlay == homeAway)
			{
			 float dist = vBallLocation.vx * direction;
			 float dist2 = match.prevBallPos.vx * direction;
			 // When possession is kept and the ball goes back from a point more than 15 m inside
			 // the own half, the formation stays keyed to the earlier ball x and does not fall
			 // back further.
			 if (dist < dist2 && dist2 < -15)
			  {// hack set the ball back to where it was
			  	vBall.vx = match.prevBallPos.vx;
    		  } 
			}
			
			v3d vPitchPos = v3d.pitchPos(direction, vBall,true);
			v3d vPlayerWithBallPos = null;

			if (match.teams[match.teamInPlay].players.ContainsKey(match.playerOnBall))
			{
				cPlayer playerOnBall = match.teams[match.teamInPlay].players[match.playerOnBall];
				v3d pVelocity = v3d.pitchPos(direction, playerOnBall.getVelocity(0),true);
				// The carrier is projected one second ahead.
				v3d paceAvantAndPos = v3d.add(vPitchPos, v3d.scale(pVelocity, 1, true),true);
				vPlayerWithBallPos = paceAvantAndPos;
			}

			// calculate the temporary edges of the formation based on the ball position

			float distLeft = v3d.dist(vPitchPos, new v3d(-halfX, 0, 0));
			float distRight = v3d.dist(vPitchPos, new v3d(halfX, 0, 0));
			// The forward limit is 4 m short of the opponents' offside line, predicted from their
			// coming formation or, failing that, taken as it stands now.
			if (options.destOffside)
			{// the player who has the ball has passed, so find end pos offside
				v3d vPitch1Pos = v3d.pitchPos(-1, vPitchPos,true);
				v2d[] ff = oppTeam.formationToPos(vPitch1Pos, teamInPlay);
				maxX = oppTeam.findDestOffsideLine(ff, vPitch1Pos) - 4;
			}
			else
			{// find offside at the moment pass is made
				maxX = oppTeam.findOffsideLine() - 4;
			}
			float targetTime = options.maxTime;
			
			// find relative position
			float xRelative = (vPitchPos.vx + cSoccerEngine.pitchHalfLength) / cSoccerEngine.pitchLength;
			float yRelative = vPitchPos.vy / cSoccerEngine.pitchWidth;

			v2d[] f = formationToPos(vPitchPos, teamInPlay, options.biasMod);
			cPlayer player = null;

			foreach (KeyValuePair<int, cPlayer> kv in this.teamPos)
			{
				player = kv.Value;
				int i = player.teamPos;
				float speed = options.speed;
				// Relies on this.teamPos being keyed by each player's teamPos.
				player = this.teamPos[i];
				if (player == null)
					continue;

				if (options.playersToIgnore != null && options.playersToIgnore.IndexOf(i) != -1)
					continue;

				Tactics.PlayerRoles role = player.GetPlayerRole();
				
				// Players already on a run, such as markers, keep it; only idle players are given
				// a formation run.
				if (!player.hasRun())
				{
					teamPos = player.teamPos;
					// Only slots 1 to 11 are positioned; any other slot is skipped.
					if (teamPos < 1 || teamPos > 11)
						continue;
					
					if (teamPos == 1)
					{ // goalkeeper always goes to the best place
						
						// we're aiming for keeper coverage of a composite target of the ball and the shooter
						
						bool gkDone = false;
						float dist = vPitchPos.vx + halfX;
						float yDist = UnityEngine.Mathf.Abs(vPitchPos.vy);
						// Half the goal width plus 0.5 m.
						float postPos = dims.goal.vy / 2 + 0.5f;

                        // The near-post case applies only when the ball is within 20 m of the goal
                        // centre line and within 25 m of the goal line.
                        if (yDist < 20 && dist < 25)
                        {
                            float scale = UnityEngine.Mathf.Atan2(yDist, dist) * 0.85f;
                            if (yDist < dims.penaltyarea.y * 0.5f && yDist > postPos && scale > 0.95993114f)
                            {
                                // push the keeper to get closer to the angle
                                vKeeper.vy = postPos;
                                if (vPitchPos.vy < 0)
                                    vKeeper.vy *= -1;
                                // Puts the keeper at post width on the line from the goal centre
                                // to the ball (similar triangles). Example: ball 5 m out and 15 m
                                // wide with postPos 4 puts him 5 * 4 / 15 = 1.33 m off the line.
                                vKeeper.vx = dist * postPos / yDist - halfX;
                            }
                            else
                            {// put the keeper in the middle of the goal - target 4m ahead of ball
                                // Otherwise he stands 6 m from a point 2 m behind the goal line,
                                // toward a spot 4 m in front of the ball.
                                vKeeper = new v3d(dist + 4, vPitchPos.vy, 0);
                                v3d.normalize(vKeeper, false);
                                v3d.scale(vKeeper, 6, false);
                                vKeeper.vx -= halfX + 2;
                            }

                            gkDone = true;

                            // check his speed
                            v3d gkPos = player.getPosition(0);
                            // gkPos becomes relative to the own goal centre; inside 7 m the keeper
                            // moves at 5.
                            gkPos.vx -= -direction * halfX;
                            if (v3d.lengthSquared(gkPos) < 7 * 7)
                                speed = 5;
                        }

                        if (!gkDone)
						{ // get into a general position relative to the field
                            if (role == Tactics.PlayerRoles.MODERN_KEEPER)
							{
                                // Example: the ball at the centre gives 0.525 * penBox, never past
                                // 5 m beyond the penalty spot; yRelative keeps him within half the
                                // goal width of centre.
                                vKeeper.vx = xRelative *penBox* 1.05f;
								if (vKeeper.vx > dims.penaltyspot + 5)
									vKeeper.vx = dims.penaltyspot + 5;
								vKeeper.vx -= halfX;
								vKeeper.vy = yRelative * dims.goal.vy;
							}
							else
							{ // old style keeper
								vKeeper.vx = xRelative* penBox;
								if (vKeeper.vx > dims.penaltyspot)
									vKeeper.vx = dims.penaltyspot;
								vKeeper.vx -= halfX;
								vKeeper.vy = yRelative * dims.goal.vy;
							}
						}
					}
					else
					{ // this is a normal player
						vKeeper.vx = f[teamPos - 1].x;
						vKeeper.vy = f[teamPos - 1].y;
						
						// first apply a constant tuning adjustment for the slot the player has been given
						if (teamInPlay == homeAway)	
						{
						    // anchor positions of attacking team
							if (role == Tactics.PlayerRoles.FULL_BACK)	vKeeper.vx += SIDE_WEIGHT;
                        	else if (role == Tactics.PlayerRoles.WING_BACK)	vKeeper.vx += 15;
							else if (role == Tactics.PlayerRoles.BOX_TO_BOX)	vKeeper.vx += SIDE_WEIGHT;
							else if (role == Tactics.PlayerRoles.FINISHER)	vKeeper.vx += 5;
							else if (role == Tactics.PlayerRoles.SUPPORT_STRIKER)	vKeeper.vx += 5;
							else if (role == Tactics.PlayerRoles.WIDE_FORWARD)	vKeeper.vy += 7 * UnityEngine.Mathf.Sign(vKeeper.vy);
							else if (role == Tactics.PlayerRoles.DEEP_LYING_FORWARD) vKeeper.vx -= 5;//makes for good spacing from positinal advance
						}
						else
						{ // anchor positions of defending team
						    if (role == Tactics.PlayerRoles.BALL_WINNING_MID)	vKeeper.vx -= 5;
						    if (role == Tactics.PlayerRoles.WING_BACK	)	vKeeper.vx -= SIDE_WEIGHT;
                            else if(role ==	Tactics.PlayerRoles.BOX_TO_BOX	)	vKeeper.vx -= SIDE_WEIGHT;
						}

						if (role == Tactics.PlayerRoles.WIDE_MID)	vKeeper.vy += 5 * UnityEngine.Mathf.Sign(vKeeper.vy); 

                        // check for a starting dance
						if (options.jiggleDist == 0 || v3d.dist(vPitchPos, vKeeper) < options.jiggleDist)
						{
							vKeeper.vx += soccerEngine.rand.minMax(-3, 3);
							vKeeper.vy += soccerEngine.rand.minMax(-2, 2);
						}

						// if the ball is in the defending half, bring the team a bit closer
                        // to prevent morons running from the penalty spot
						if (vPitchPos.vx < 0)
							vKeeper.vy *= (vKeeper.vx + halfX + 5) / halfX;
						
						// apply pulling to the ball pos
						v3d dvPull = v3d.sub(vKeeper, vPitchPos, false);
						float absPull = v3d.length(dvPull);

						// With pullScale 0, pullIndex is 1 and the distance to the ball is
						// unchanged.
						float pullIndex = (cGameutil.scoreFromArray(absPull, pullDist) - 1) * options.pullScale + 1;
						
						v3d.setLengthXY(dvPull, absPull * pullIndex, false);// departure from X position
                        vKeeper = v3d.add(dvPull, vPitchPos, false);// new position supposing no teamdefense or ballcarrier influence
						
						// bring up the offside trap
						if (vKeeper.vx < offsideTrapLine)
							vKeeper.vx = offsideTrapLine;
						
						// spread out away from the ball carrier
						if (teamInPlay == homeAway && vPlayerWithBallPos != null && options.throwin == false && distLeft > 20 && distRight > 20)
						{
                            v3d offsetToBall = v3d.sub(vKeeper, vPlayerWithBallPos, true);
							
							float dist = v3d.length(offsetToBall);
							// falls off with distance: 25 * e^(-d^2/32)
							float multiplier = 25 * UnityEngine.Mathf.Exp(-dist * dist / 32);

                           v3d wideDisp = v3d.scale(v3d.normalize(offsetToBall, false), multiplier, false);

                            // players at the back of the formation are not pushed back more than 4m
                            if (teamPosInfo[player.teamPos - 1].backRow && wideDisp.vx < -4)
								wideDisp.vx = -4;
			    
							// add this displacement onto the vKeeper pos
							vKeeper = v3d.add(vKeeper, wideDisp, false);
						}
					}
					
					// clamp x and y to maximum ball travel distances
					if (vKeeper.vx > maxX)
						vKeeper.vx = maxX;
					if (vKeeper.vx < -halfX)
						vKeeper.vx = -halfX;
					
					// Positions stay 2 m inside each touchline.
					if (vKeeper.vy < 2 - halfY)
						vKeeper.vy = 2 - halfY;
					else if (vKeeper.vy > halfY - 2)
						vKeeper.vy = halfY - 2;
					
					vKeeper = v3d.pitchPos(direction, vKeeper,false);
					
					float actionSpeed = 0f; // speed in run
					// Holding players move at full speed within 25 m (x counted at half) and slow
					// linearly to 2 at 40 m or more.
					if (speed == 0)
					{ // holding while a player runs; needs to be in 1 second so that
						// the other player's run is sync'ed
						float minSpeed = 2;
						actionSpeed = player.maxSpeed();
						// assume we don't want to hold up the ball carrier if he's moving
						v3d bVector = v3d.sub(vBall, vKeeper, true);
						bVector.vx *= 0.5f;
						float bDist = v3d.length(bVector);
						
						
						
						// scale back speed if it's further away
						if (bDist > 25)
							actionSpeed = UnityEngine.Mathf.Max(minSpeed, actionSpeed - (bDist - 25) / 15 * (actionSpeed - minSpeed));
					}
					else
					{//bulk of formation movement
						float oDist = v3d.dist(player.getPosition(0), vKeeper);
						// 15 m or less gives 4, 40 m gives 6, 65 m or more gives 8.
						actionSpeed = 4 + (oDist - 15) / 50 * 4;
						actionSpeed = UnityEngine.Mathf.Max(4, UnityEngine.Mathf.Min(8, actionSpeed));
					}
					
					if (options.pause != null)
					{// for when we want the team to hang behind
						// Stop first (deceleration 8), stand still for a random pause, then run to
						// the spot.
						player.run = cRun.runToStop(player.getPosition(0), player.getVelocity(0), 8f);
						float pauseTime = soccerEngine.rand.minMax(options.pause);
						cRun.addSection(player.run, player.run.stop, player.getPosition(player.run.stop), new v3d(0, 0, 0));
						player.run.stop += pauseTime;
						cRun seg = cMovement.append(player, vKeeper, actionSpeed, player.maxAccel(), 1, 1);
						minimumMove = seg.stop;
					}
					else
					{
						//Main Run bulk of movement
						minimumMove = player.appendRun(vKeeper, 1, actionSpeed, 0f, 0f, 1f);
					}
					
					// Runs ending before targetTime are stretched so they end at it; target 2 with
					// a 1 s run gives a factor of 2.
					if (targetTime > 0f && minimumMove > 0 && minimumMove < targetTime && player.run.stop > 0.0001f)
						cRun.scale(player.run, targetTime / player.run.stop);

					cRun.checkNaN(player.run);

					// MATHS errors can result in player.run.stop returning nan; check for this now
					if (player.run.stop == 0)
					{
						player.playerMoved = false;
						// A run of zero length falls back to a direct move with playerMoved
						// cleared.
						minimumMove = player.move(vKeeper, 1, actionSpeed, 0f, 0f, 1f);
					}
					
					// Marks the run as formation-driven, so travel and marking may replace it.
					player.runFromFormation = true;
					
					if (minimumMove > maxTime)
						maxTime = minimumMove;
				}
			}
			
			// Whatever offsideTrap raised applies to this one formation pass only; the line goes
			// back to the own goal line here, so offsideTrap has to run again before the next
			// call.
			offsideTrapLine = -halfX;
			return maxTime;
		}



		// send formation towards this position
		public float formationToCornerBallPos(v3d vBallLocation, string teamInPlay
		                                      , cFormationOptions options = null)
		{
			if (options == null)
				options = new cFormationOptions();

			cMatch match = soccerEngine.match;
			int direction = this.goalDirection;
            float xMetres = cSoccerEngine.pitchLength, halfX = xMetres / 2; //actual field extents
			float yMetres = cSoccerEngine.pitchWidth, halfY = yMetres / 2;
			cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
			float penBox = dims.penaltyarea.x;
			float minimumMove = 0.1f;
			float maxTime = 0.1f;
            int teamPos = 0;
            cTeam oppTeam = match.teams[soccerEngine.otherTeam(this.homeAway)];
			bool markGoalee = false;
			v3d vKeeper = new v3d(0, 0, 0);
			// No offside limit at these restarts; only the goal line caps x.
			float maxX = cSoccerEngine.pitchHalfLength;
								 // path of the ball carrier, if any
			v3d vBall = v3d.flattenZ(vBallLocation, true);

			// Is this a run back from a backpass?
			if (teamInPlay == homeAway && match.nextTeamInPlay == homeAway)
			{
				float dist = vBallLocation.vx * direction;
				float dist2 = match.prevBallPos.vx * direction;
				if (dist < dist2 && dist2 < -15)
				{// hack set the ball back to where it was
					vBall.vx = match.prevBallPos.vx;
				}
			}

			v3d vPitchPos = v3d.pitchPos(direction, vBall, true);
			v3d vPlayerWithBallPos = null;

			if (match.teams[match.teamInPlay].players.ContainsKey(match.playerOnBall))
			{
				cPlayer playerOnBall = match.teams[match.teamInPlay].players[match.playerOnBall];
				v3d pVelocity = v3d.pitchPos(direction, playerOnBall.getVelocity(0), true);
				v3d paceAvantAndPos = v3d.add(vPitchPos, v3d.scale(pVelocity, 1, true), true);
				vPlayerWithBallPos = paceAvantAndPos;
			}

			float distLeft = v3d.dist(vPitchPos, new v3d(-halfX, 0, 0));
			float distRight = v3d.dist(vPitchPos, new v3d(halfX, 0, 0));

			float targetTime = options.maxTime;
			
			// find relative position
			float xRelative = (vPitchPos.vx + cSoccerEngine.pitchHalfLength) / cSoccerEngine.pitchLength;
			float yRelative = vPitchPos.vy / cSoccerEngine.pitchWidth;

			v2d[] formationPos = formationToPos(vPitchPos, teamInPlay, options.biasMod);
			// The goal-mouth point at the end of this restart.
			v3d target = new v3d(halfX * match.afterGoalmouthDeadball, 0, 0);
			cPlayer player = null;

			foreach (KeyValuePair<int, cPlayer> kv in this.teamPos)
			{
				player = kv.Value;
				int n = player.teamPos;
				float speed = options.speed;
				player = this.teamPos[n];
				if (player == null)
					continue;
				if (options.playersToIgnore != null && options.playersToIgnore.IndexOf(n) != -1)
					continue;

				// Players with a run, such as markers set up just before, are left untouched.
				if (!player.hasRun())
				{
					teamPos = player.teamPos;
					if (teamPos < 1 || teamPos > 11)
						continue;//this is a subs

					if (teamPos == 1)
					{// goalkeeper always goes to the best place
					 // we're aiming for keeper coverage of a composite target of the ball and the shooter
						float dist = vPitchPos.vx + halfX;
						float yDist = UnityEngine.Mathf.Abs(vPitchPos.vy);
						// The keeper stands 0.5 m behind the goal line at the ball-side post.
						float postPos = dims.goal.vy / 2;

						if (yDist < 20 && dist < 25)
						{
							float scale = UnityEngine.Mathf.Atan2(yDist, dist) * 0.85f;
							if (yDist < dims.penaltyarea.y * 0.5f && yDist > postPos && scale > 0.95993114f)
							{
								// stand at the post on the ball's side
								vKeeper.vy = postPos;
								if (vPitchPos.vy < 0)
									vKeeper.vy *= -1;
								vKeeper.vx = -halfX - 0.5f;
							}
							else
							{
								// put the keeper in the middle of the goal- always 4m ahead of ball
								vKeeper = new v3d(dist + 4, vPitchPos.vy, 0);
								v3d.normalize(vKeeper, false);
								// Away from the near-post case he stays 1.5 m from a point 2 m
								// behind the line.
								v3d.scale(vKeeper, 1.5f, false);
								vKeeper.vx -= halfX + 2;
							}

							// check his speed
							v3d gkPos = player.getPosition(0);
							gkPos.vx -= -direction * halfX;
							if (v3d.lengthSquared(gkPos) < 7 * 7)
								speed = 5;
						}

					}
					else
					{
						// this is a normal player

						vKeeper.vx = player.startPosition.vx * direction;
						// Kick-off start positions, mirrored in both x and y by direction.
						vKeeper.vy = player.startPosition.vy * direction;

						if (match.afterDirectFreekick)
						{
							v3d p2 = v3d.sub(target, vKeeper, true);
							// After a direct free kick, players shift 6 m along the line to the
							// goal-mouth point, with the length signed by direction.
							v3d.setLengthXY(p2, 6 * direction,false);
							v3d.add(vKeeper, p2, false);
							vKeeper.vx += soccerEngine.rand.minMax(-3, 3);
							vKeeper.vy += soccerEngine.rand.minMax(-2, 2);
						}
						else
						{
							// small random offset
							vKeeper.vx += soccerEngine.rand.minMax(-3, 3);
							vKeeper.vy += soccerEngine.rand.minMax(-2, 2);
						}
					}

					// clamp x and y to maximum ball travel distances
					if (vKeeper.vx > halfX)
						vKeeper.vx = halfX;
					if (vKeeper.vx < -halfX)
						vKeeper.vx = -halfX;

					if (vKeeper.vy < 2 - halfY)
						vKeeper.vy = 2 - halfY;
					else if (vKeeper.vy > halfY - 2)
						vKeeper.vy = halfY - 2;

					vKeeper = v3d.pitchPos(direction, vKeeper, false);

					float actionSpeed = 0f; // speed in run
					if (speed == 0)
					{// holding while a player runs; needs to be in 1 second so that
					 // the other player's run is sync'ed
						float minSpeed = 2;
						actionSpeed = player.maxSpeed();
						// assume we don't want to hold up the ball carrier if he's moving
						v3d ballBackTeamMember = v3d.sub(vBall, vKeeper, true);
						ballBackTeamMember.vx *= 0.5f;
						float zBackAndBallDispFromMate = v3d.length(ballBackTeamMember);

						// scale back speed if it's further away
						if (zBackAndBallDispFromMate > 25)
							actionSpeed = UnityEngine.Mathf.Max(minSpeed, actionSpeed - (zBackAndBallDispFromMate - 25) / 15 * (actionSpeed - minSpeed));
					}
					else
					{
						float zPosAndDestDisplacement = v3d.dist(player.getPosition(0), vKeeper);
						actionSpeed = 4 + (zPosAndDestDisplacement - 15) / 50 * 4;
						actionSpeed = UnityEngine.Mathf.Max(4, UnityEngine.Mathf.Min(8, actionSpeed));
					}

					if (options.pause != null)
					{
						// for when we want the team to hang behind
						player.run = cRun.runToStop(player.getPosition(0), player.getVelocity(0), 8f);
						float pauseTime = soccerEngine.rand.minMax(options.pause);
						cRun.addSection(player.run, player.run.stop,
										 player.getPosition(player.run.stop), new v3d(0, 0, 0));
						player.run.stop += pauseTime;
                        cRun seg = cMovement.append(player, vKeeper, actionSpeed, player.maxAccel(), 1, 1);
						minimumMove = seg.stop;
					}
					else
					{
						minimumMove = player.appendRun(vKeeper, 1, actionSpeed, 0f, 0f, 1f);
					}

					if (targetTime > 0f && minimumMove > 0 && minimumMove < targetTime && player.run.stop > 0.0001f)
						cRun.scale(player.run, targetTime / player.run.stop);

					cRun.checkNaN(player.run);

					// MATHS errors can result in player.run.stop returning nan; check for this now
					if (player.run.stop == 0)
					{
						player.playerMoved = false;
						minimumMove = player.move(vKeeper, 1, actionSpeed, 0f, 0f, 1f);
					}

					player.runFromFormation = true;

					if (minimumMove > maxTime)
						maxTime = minimumMove;
				}
			}

			// we don't need this any more
			offsideTrapLine = -halfX;

			return maxTime;
		}
    }
}
