/*
 * Builds a player's attacking choices for a soccer match engine: a sideways standoff dribble
 * against a blocker, choosing a shot type from ball height, aiming a shot with random error,
 * scoring shoot and dribble options for the decision list, and rolling for injuries after a
 * challenge. Shot aiming runs in two stages: getShotAim picks the base target on the goal line,
 * shot type and power, then selectShotAim adds error scaled by pressure, time on the ball and
 * averaged skill attributes. oldselectShotAim does both stages in one method with its own scaling.
 * The score methods share a one-element highScore array, so later scorers can see the best score
 * so far.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace cyberio {
public partial class cPlayer {

	/// <summary>
	/// Expects info to hold "blocker" (cPlayer) and "pos" (v3d); a missing key or wrong type throws
	/// on the casts. The attacker dribbles diagonally, mostly sideways, while the blocker is sent
	/// to shadow that same offset.
	/// </summary>
	public cPlayResult standoff(Dictionary<string,object> info) {
		cPlayResult res=new cPlayResult();

		cPlayer blockerPlayer = (cPlayer)info["blocker"] ;
		float time = (float)info["time"] ;
		v3d blockPos = (v3d)info["pos"] ;
		float goalX = cSoccerEngine.pitchHalfLength ;
		v3d goalOnLine = new v3d(goalX * team.goalDirection,0,0) ;

		v3d vToGoal = v3d.normalize(v3d.sub(goalOnLine,getPosition(0),false),false) ;
		// Rotating the unit goal direction by 90 degrees in XY gives a sideways vector; the toss
		// result then scales it, which picks which side the dribble goes.
		v3d movePos = new v3d(-vToGoal.vy,vToGoal.vx,0) ;
		v3d.scale(movePos,soccerEngine.rand.Toss()) ;

		// movePos becomes sideways plus 1.75 units toward goal, so for a goal straight ahead along
		// +x and a toss of 1 it is (1.75, 1, 0) before normalizing.
		v3d.add(movePos,v3d.scale(vToGoal,1.75f,false),false);
		var actInfo = new Dictionary<string,object>{
			{"action",ACTION.DRIBBLE},
			{"standoff",true},
			{"direction",v3d.normalize(movePos,false)}
		};
		res = dribble(actInfo) ;

		// The blocker's target is its guarding spot for the given position, moved by the same
		// offset as the dribble, so it mirrors the attacker's sidestep.
		v3d attackPos = blockerPlayer.blockPos(blockPos) ;
		attackPos = v3d.add(attackPos,movePos,false) ;

		// Half the blocker's top speed, so the dribbler can gain some ground during the standoff.
		blockerPlayer.move(attackPos,cRun.ACTION_ATTACK,blockerPlayer.maxSpeed()*0.5f,0,blockerPlayer.maxAccel()*1) ;
		cRun.stopAtEnd(blockerPlayer.run,10) ;
		// After the run is set to stop, an extra section four steps past the stop holds the
		// blocker at attackPos with zero velocity.
		cRun.addSection(blockerPlayer.run,blockerPlayer.run.stop+4,attackPos,new v3d(0,0,0)) ;
		return res ;
	}

	/// <summary>
	/// Returns the point dist units from vPoint toward the centre of this player's own goal, in XY
	/// only. Example: goalDirection 1, half length L, vPoint (30,0,0): own goal is (-L,0,0), the
	/// vector to it is shortened to (-2.5,0,0), giving (27.5,0,0).
	/// </summary>
	public v3d blockPos(v3d vPoint,float dist=2.5f) {
		v3d vBlockPos = new v3d(cSoccerEngine.pitchHalfLength*-team.goalDirection,0,0) ;
		v3d vToPoint = v3d.sub(vBlockPos,vPoint,true) ;

		v3d.setLengthXY(vToPoint,dist,false) ;
		v3d.add(vToPoint,vPoint,false) ;

		return vToPoint ;
	}

	/// <summary>
	/// Chooses by ball height alone: at or below maxHeightKick a one-touch foot shot, up to
	/// maxHeightVolley a volley, above that a header. The middle band only exists when
	/// maxHeightVolley is greater than maxHeightKick.
	/// </summary>
	public int selectShotType() {

		cBall ball = soccerEngine.match.ball ;
		v3d ballPos = ball.getPosition(0.0f) ;
		int shotType = SHOT_TYPES.STRIKE ;
		SeFixtureInfo.SePlayerInfo curAttributes = getCurrentAttributes();
		float myHeight = curAttributes.height;
		var defs = cMatchSetup.aiDefines;
		if (ballPos.vz <= defs["maxHeightKick"])
			shotType = SHOT_TYPES.ONE_TOUCH_1F ;
		else if (ballPos.vz <= defs["maxHeightVolley"])
			shotType = SHOT_TYPES.VOLLEY_CEF ;
		else
			shotType = SHOT_TYPES.ONE_TOUCH_HEADER ;

		return shotType ;
	}

	/// <summary>
	/// True only when the match's previous action was a receive or a shield; the aim methods treat
	/// that as one extra unit of settle time.
	/// </summary>
	public bool inControl() {
		var ms = soccerEngine.match;
		if (ms.prevAction == MATCH_ACTION.RECEIVE || ms.prevAction == MATCH_ACTION.SHIELD)
			return true;
		return false;
	}

	// old shooting
	public cPlayer.cShotAimRes oldselectShotAim(v3d ballPos,v3d ballVel,int goalDirection,v3d vToGoal,float distToGoal,int shotType,int specialType,bool shootout=false) {
		// Computes both the base target and the error in one pass. Unlike selectShotAim, the
		// random modifier is folded into h and v here, the skill factor is scaled by 8, and the
		// returned errorH and errorV include randMod.
		var ms = soccerEngine.match;
		var dimensions = soccerEngine.matchSetup.dimensions;
		var kickStats = soccerEngine.matchSetup.kick;
		var bp = cMatchSetup.aiDefines;
		var dims=cMatchSetup.aiDefines;
		var oppTeam = team.getOtherTeam();
		var kickPower=kickStats.strike.min ;
		// Maps goalDirection -1 to index 0 and +1 to index 1 for the goal and post tables.
		var goalIndex = (int)Math.Floor((goalDirection+1)*0.5f) ;
		var goalHeight = dimensions.goal.vz ;
		var goalWidth = dimensions.goal.vy ;
		var places=soccerEngine.places;
		var goalPos = places.goal[goalIndex] ;

		float randMod = 0 ;
		const float longParam=4.5f;
		const float shortParam=4f;
		const float composureParam=2f;
		const float finishingParam=1.2f;
		const float aerialAbilityParam=1.5f;
		const float aerialAbilityParam2=0.9f;
		const float freekickParam=1.5f;
		const float freekickParam2=0.7f;
		
		var adjustParam=longParam;
		var adjustParam2=shortParam;

		var h=0.0f ;
		var v=0.0f ;
		float ch=0;
		var usePost = false ;

		var frontPost = places.frontPost[goalIndex];
		var backPost = places.backPost[goalIndex];
		float height = 1;
		float width =1;

		float goalError=0;
		float postDivision=0;
		// Swaps the posts when attacking the negative end so front and back are on the same sides
		// in the pitch frame used for the interceptor checks.
		if (goalDirection < 0) {
			var p = backPost ;
			backPost = frontPost ;
			frontPost = p;
		}
		List<cPlayer> players = new List<cPlayer>() ;
		// Opponents count as possible blockers only if, in the attacking pitch frame, they lie
		// between the ball and a fixed x limit and inside a y band that covers both the ball and a
		// fixed width around the centre line.
		v3d ballPitchPos = v3d.pitchPos(goalDirection,ballPos,true);
		float xStop = 52.5f;
		float xStart = ballPitchPos.vx;
		float minY = Math.Min(ballPitchPos.vy,-7.32f/2);
		float maxY = Math.Max(ballPitchPos.vy,7.32f/2);
		int numPlayers = oppTeam.players.Count;
		int bps=0;
		foreach (var kv in oppTeam.players) {
			var p = kv.Value;
			var pitchPos = v3d.pitchPos(goalDirection,p.getPosition(0),true);
			if (pitchPos.vx > xStart &&  pitchPos.vx < xStop &&  pitchPos.vy > minY &&  pitchPos.vy < maxY) {
				players.Add(p);
				if (v3d.dist(ballPitchPos,pitchPos) < 1) 
					bps++;
			}
		}
		// Integer division: zero or one opponent within one unit of the ball gives pressure 0, two
		// or more give 1.
		var pressure = Math.Min(bps/2,1);
		// Time since the last match state change; longer on the ball feeds a larger error term
		// below.
		var dset = ms.time - ms.prevStateTime;
		if (inControl())
			dset++;

		// Interceptor checks along lines to the goal centre and to each post feed selectShotSide,
		// which picks the target side.
		var res = oppTeam.getInterceptors(ballPitchPos,v3d.pitchPos(goalDirection,goalPos,true),players,1) ;
		var res2 = oppTeam.getInterceptors(ballPitchPos,v3d.pitchPos(goalDirection,frontPost,true),players) ;
		var res3 = oppTeam.getInterceptors(ballPitchPos,v3d.pitchPos(goalDirection,backPost,true),players) ;
		width = selectShotSide(res,res2,res3) ;

		//Shot placement
		if (shotType == SHOT_TYPES.ONE_TOUCH_1F || shotType == SHOT_TYPES.VOLLEY_CEF) {
			// Picks a height band used as a multiple of a third of goal height: very close shots
			// stay low (band 0), and beyond 20 units shots go low or high (bands 0 or 2) but never
			// middle.
			if (distToGoal < 4) {
				height = 0 ;
			}
			else if (distToGoal < 8) {
				height = soccerEngine.rand.list(new List<int>{0,1});
			}
			else if (distToGoal < 20) {
				height = soccerEngine.rand.list(new List<int>{0,1,2});
			}
			else {
				height = soccerEngine.rand.list(new List<int>{0,2});
			}

			var absX = Math.Abs(vToGoal.vx) ;
			// lineRatio blends a kick range from its min to its max; bellCurve(4) plus 0.5 feeds
			// that blend.
			float lineRatio = soccerEngine.rand.bellCurve(4)+0.5f ;
			// Tap-in check: only when the ball is within maxDistTapIn of the goal line along x.
			if (absX <= bp["maxDistTapIn"]) {
				var ys = ballPos.vy ;
				v3d fPos = places.frontPost[goalIndex] ;
				v3d bPos = places.backPost[goalIndex] ;
				// postDivision measures how far inside the near post the ball is along y (positive
				// inside, negative outside). These post positions come straight from places, not
				// from the swapped locals above.
				if (ballPos.vy < goalPos.vy) {
					postDivision = ys - fPos.vy;
				}
				else {
					postDivision = bPos.vy - ys;
				}
				bool margin=false;
				// Balls just outside the post, by less than outPostTapIn, are still treated as
				// tap-ins.
				if (postDivision < 0 && Math.Abs(postDivision) < bp["outPostTapIn"]) {
					margin=true;
				}
				if (postDivision >= 0 || margin) {
					usePost = true;
					// If the ball is closer to the post than inPostAimTapIn, aim that far inside
					// the near post; otherwise aim straight along the ball's own y.
					if (postDivision < bp["inPostAimTapIn"]) {
						if (ballPos.vy < goalPos.vy) {
							goalError = fPos.vy + bp["inPostAimTapIn"];
						}
						else {
							goalError = bPos.vy - bp["inPostAimTapIn"];
						}
					}
					else
						goalError=ballPos.vy;
					shotType = SHOT_TYPES.ONE_TOUCH_2F;
					kickPower = kickStats.strike.min + lineRatio*(kickStats.strike.max - kickStats.strike.min);
				}
			}

			// Non tap-in shots: within maxDistPlaced a placed strike using the strike power range,
			// farther out a driven shot using the drive range.
			if (!usePost) {
				if (distToGoal <= bp["maxDistPlaced"]) {
					shotType = SHOT_TYPES.ONE_TOUCH_2F ;
					kickPower = kickStats.strike.min + lineRatio*(kickStats.strike.max - kickStats.strike.min);
				}
				else {
					shotType = SHOT_TYPES.ONE_TOUCH_3F ;
					kickPower = kickStats.drive.min + lineRatio*(kickStats.drive.max - kickStats.drive.min);
				}
			}

			// Weighted error sum: settle time (weight 2), pressure (2), kick power (5), a term
			// with constant arguments (2) and a random term (3), then scaled by 0.01, so harder
			// kicks and more pressure widen the error.
			randMod = cGameutil.limitRange(dset,2,0,0,1)*2 ;
			randMod += cGameutil.limitRange(pressure,0,1,0,1)*2 ;
			randMod += cGameutil.limitRange(kickPower,15,40,0,1)*5 ;
			randMod += cGameutil.limitRange(1,1,0,0,1)*2 ;
			randMod += soccerEngine.rand.Float()*3 ;
			randMod *=0.01f;
			h =  bp["maxShotErrH"] * randMod ;
			v =  bp["maxShotErrV"] * randMod ;
		}
		else if (shotType == SHOT_TYPES.ONE_TOUCH_HEADER) {

			// Headers use equal weights with a smaller random term but a four times larger scale,
			// and their own vertical error limit.
			var ranf = soccerEngine.rand.Float();
			randMod = cGameutil.limitRange(dset,2,0,0,1)*2 ;
			randMod += cGameutil.limitRange(pressure,0,1,0,1)*2 ;
			randMod += cGameutil.limitRange(1,1,0,0,1)*2 ;
			randMod += soccerEngine.rand.Float()*2 ;
		
			randMod *= 0.04f;
			height = soccerEngine.rand.list(new List<int>{0,1,2});
			// Header power falls randomly between the head min and max; if the ball is already
			// moving toward goal, half its speed is added, with a cap of 30.
			kickPower = kickStats.head.max - (kickStats.head.max-kickStats.head.min)*soccerEngine.rand.Float() ;
			if (v3d.dot(ballVel,vToGoal) > 0) {
				float ballSpeed = v3d.length(ballVel) ;
				kickPower += ballSpeed * 0.5f ;
				if (kickPower > 30)
					kickPower = 30 ;
			}
			h  = bp["maxShotErrH"] * randMod ;
			v  = bp["maxHeadedShotErrV"] * randMod ;
		}

		ch = 0 ;

		// Random inset from the post for side shots, drawn from a range passed to limitRange with
		// bounds 0.5 and 1.5.
		var ranFloat = cGameutil.limitRange(soccerEngine.rand.Float(),0,1,0.5f,1.5f) ;
		// goalError is still 0 only when the tap-in branch did not set it; then the side choice
		// sets the y offset. Example: goal width 7, inset 1, left side gives 2.5, negated to -2.5
		// when goalDirection is positive.
		if (goalError == 0) {
			if (width == 0) {
				ch =  goalWidth/2 - ranFloat ;
			}
			else if (width == 2) {
				ch = -(goalWidth/2 - ranFloat) ;
			}

			if (goalDirection > 0)
				ch = -ch ;
			goalError = goalPos.vy + ch ;
		}
		// Aim height is the chosen band times a third of goal height plus a random amount within
		// one third; with goal height 3 and band 2 the aim z lands between 2 and 3.
		var maxZ = goalHeight/3;
		var minAimZ = maxZ*height+soccerEngine.rand.minMax(0,maxZ) ;
		var goalTarget = new v3d(goalPos.vx,goalError,minAimZ) ;
		var ballGoalV = v3d.sub(goalTarget,ballPos,true) ;
	
		var strL=0;var drvL=0;var pasL=0;var headL=0;var freeL=0;var compL=0 ;
		// Penalties and free kicks use their own skill attribute, tighter scaling constants and a
		// power boost; open play uses finishing plus heading, long shots or composure depending on
		// the situation.
		if (specialType == SHOT_SPECIALS.PENALTY) {
			if (shootout) {
				drvL = 1 ;
				adjustParam=composureParam ;
				adjustParam2=finishingParam ;
				kickPower *= 1.2f ;
			}
			else {
				drvL = 1 ;
				adjustParam=aerialAbilityParam ;
				adjustParam2=aerialAbilityParam2 ;
				kickPower *= 1.2f ;
			}
		}
		else if (specialType == SHOT_SPECIALS.FREE_KICK) {
			freeL = 1 ;
			adjustParam = freekickParam ;
			adjustParam2 = freekickParam2 ;
			kickPower *= 1.1f ;
		}
		else {
			strL=1 ;
			if (shotType == SHOT_TYPES.ONE_TOUCH_HEADER)
				headL = 1 ;
			else {
				if (distToGoal > 15)
					pasL=1 ;

				var bpos = ms.ball.getPosition(0) ;
				var blockerIndex = oppTeam.getClosePlayer(bpos) ;
				var blocker = oppTeam.players[blockerIndex] ;
				var dd = v3d.dist(ballPos,blocker.getPosition(0)) ;
				if (dd < 2) {
					compL = 1 ;
				}
			}
		}
		// ta averages only the selected attributes; the divisor is never zero because one of strL,
		// drvL or freeL is always set. Example: a foot shot from 18 units with a blocker within 2
		// averages finishing, longshots and composure.
		var ta = strL*attributes.finishing + headL*attributes.aerialAbility + pasL*attributes.longshots + drvL*attributes.penalties + freeL*attributes.freekicks + compL*attributes.composure ;
		ta /= headL+pasL+drvL+compL+strL+freeL ;
		// Blends from adjustParam at ta 0 toward adjustParam2 at ta 1, so higher skill gives a
		// smaller error multiplier. Example: 4.5 and 4 with ta 0.5 give 4.25.
		var adjustParam3 = adjustParam - (adjustParam-adjustParam2)*ta ;
		
		adjustParam3 *= 8;
		var errorH = h*adjustParam3 * (soccerEngine.rand.Float()) ;
		var errorV = v*adjustParam3 * (soccerEngine.rand.Float()) ;

		var errorHDeg = errorH * 180/Mathf.PI ;
		var errorVDeg = errorV * 180/Mathf.PI ;

		// Each error angle is capped at the same fixed maximum before the horizontal one is given
		// a random sign; the vertical error keeps its sign.
		if (errorH > 0.3490658504f)
			errorH = 0.3490658504f ;
		if (errorV > 0.3490658504f)
			errorV = 0.3490658504f ;

		if (soccerEngine.rand.Toss() == -1)
			errorH = -errorH ;

		// Rotates the ball-to-target vector by the horizontal error in XY, then by the vertical
		// error in XZ.
		goalTarget = v3d.rotateXY(ballGoalV,errorH,true) ;
		v3d.rotateXZ(goalTarget,errorV,false);

		// Forces at least 0.1 of forward x toward the goal so the scaling below never divides by
		// zero or projects backward.
		if (goalTarget.vx*goalDirection < 0.1f)
			goalTarget.vx = goalDirection*0.1f ;

		// Scales the vector so its x reaches the goal line, then adds the ball position. Example:
		// ball x 40, goal x 52.5, direction (10, 2, 1) scales by 1.25 to (12.5, 2.5, 1.25).
		v3d.scale(goalTarget,(goalPos.vx - ballPos.vx)/goalTarget.vx,false);
		v3d.add(goalTarget,ballPos,false) ;

		// Adding the ball back turns ballGoalV into the error-free target, returned as aimPos.
		v3d.add(ballGoalV,ballPos,false) ;

		// Penalty targets are pulled 20 percent toward y = 0 to keep them nearer the middle.
		if (specialType == SHOT_SPECIALS.PENALTY)
			goalTarget.vy *= 0.8f ;

		return new cPlayer.cShotAimRes {pos=goalTarget, speed=kickPower, shotType=shotType,aimPos=ballGoalV,errorH=h*adjustParam3,errorV=v*adjustParam3} ;
	}

	/// <summary>
	/// Stage one of the current aim: same opponent filter, side choice, height band, tap-in and
	/// power rules as oldselectShotAim, but without error. It fills pressure, aimPos, shotType and
	/// speed for selectShotAim.
	/// </summary>
	public cPlayer.cShotAimRes getShotAim(int goalDirection,v3d vToGoal, float distToGoal, int shotType) {
		var shootOutCheck = new cPlayer.cShotAimRes();
		var defines = cMatchSetup.aiDefines;
		var match=cMatch.instance ;
		var ballPos = match.ball.getPosition(0);
		var ballVec = match.ball.getVelocity(0);
		var kickStats = soccerEngine.matchSetup.kick;
		var bp = cMatchSetup.aiDefines;
		var oppTeam = team.getOtherTeam();
		var kickPower = kickStats.strike.min ;
		var goalIndex = (int)Math.Floor((goalDirection+1)*0.5f) ;
		
		var places = soccerEngine.places;		
		var frontPost = places.frontPost[goalIndex];
		var backPost = places.backPost[goalIndex];

		var height = 1;
		var width = 1;
		var error =0.0f;
		var postDivision = 0.0f;

		var usePost = false ;
		var dimensions = soccerEngine.matchSetup.dimensions;
		var goalHeight = dimensions.goal.vz;
		float goalWidth = dimensions.goal.vy;
		var goalPos = places.goal[goalIndex];
		if (goalDirection < 0) {
			var p = backPost;
			backPost = frontPost;
			frontPost = p ;
		}

		// Opponents between the ball and a fixed x limit, inside a y band covering the ball and a
		// fixed width around the centre line, become possible blockers.
		List<cPlayer> players = new List<cPlayer>() ;
		v3d ballPitchPos = v3d.pitchPos(goalDirection,ballPos,true) ;
		float xStart = ballPitchPos.vx;
		float halfPitchWidth = 3.66f;
		float xStop = 52.5f;
		float minY = Math.Min(ballPitchPos.vy,-halfPitchWidth);
		float maxY = Math.Max(ballPitchPos.vy,halfPitchWidth);
		int numPlayers = oppTeam.players.Count;
		int bps=0;
		foreach (var kv in oppTeam.players) {
			var p = kv.Value;
			var pitchPos = v3d.pitchPos(goalDirection,p.getPosition(0),true);
			if (pitchPos.vx > xStart &&  pitchPos.vx < xStop &&  pitchPos.vy > minY &&  pitchPos.vy < maxY) {
				players.Add(p);
				if (v3d.dist(ballPitchPos,pitchPos) < 1) 
					bps++;
			}
		}
		// Two or more opponents within one unit of the ball give pressure 1, otherwise 0, by
		// integer division.
		shootOutCheck.pressure = Math.Min(bps/2,1);
	
		var resultInterceptors = oppTeam.getInterceptors(ballPitchPos,v3d.pitchPos(goalDirection,goalPos,true),players) ;
		var postInterceptors = oppTeam.getInterceptors(ballPitchPos,v3d.pitchPos(goalDirection,frontPost,true),players) ;
		var inPostInterceptors = oppTeam.getInterceptors(ballPitchPos,v3d.pitchPos(goalDirection,backPost,true),players) ;
		width = selectShotSide(resultInterceptors,postInterceptors,inPostInterceptors) ;


		//Shot placement
		if (shotType == SHOT_TYPES.ONE_TOUCH_1F || shotType == SHOT_TYPES.VOLLEY_CEF) {
			if (distToGoal < 4) {
				height = 0;
			}
			else if (distToGoal < 8) {
				height = soccerEngine.rand.list(new List<int>{0,1});
			}
			else if (distToGoal < 20) {
				height = soccerEngine.rand.list(new List<int>{0,1,2}) ;
			}
			else {
				height = soccerEngine.rand.list(new List<int>{0,2}) ;
			}

			var absX = Math.Abs(vToGoal.vx) ;
			float lineRatio = soccerEngine.rand.bellCurve(4)+0.5f ;
			// Tap-in branch: reads the posts from places directly, so its post positions do not
			// follow the swap above.
			if (absX <= defines["maxDistTapIn"]) {
				var ys = ballPos.vy ;
				v3d fPos = places.frontPost[goalIndex] ;
				v3d bPos = places.backPost[goalIndex] ;
				if (ballPos.vy < goalPos.vy) {
					postDivision = ys - fPos.vy;
				}
				else {
					postDivision = bPos.vy - ys;
				}

				bool margin=false;
				if (postDivision < 0 && Math.Abs(postDivision) < defines["outPostTapIn"]) {
					margin=true;
				}
				if (postDivision >= 0 || margin) {
					usePost = true;
					if (postDivision < defines["inPostAimTapIn"]) {
						if (ballPos.vy < goalPos.vy) {
							error = fPos.vy + defines["inPostAimTapIn"];
						}
						else {
							error = bPos.vy - defines["inPostAimTapIn"];
						}
					}
					else
						error=ballPos.vy;
					shotType = SHOT_TYPES.ONE_TOUCH_2F;
					kickPower = kickStats.strike.min + lineRatio*(kickStats.strike.max - kickStats.strike.min);
				}
			}

			if (!usePost) {
				if (distToGoal <= defines["maxDistPlaced"]) {
					shotType = SHOT_TYPES.ONE_TOUCH_2F ;
					kickPower = kickStats.strike.min + lineRatio*(kickStats.strike.max - kickStats.strike.min);
				}
				else {
					shotType = SHOT_TYPES.ONE_TOUCH_3F ;
					kickPower = kickStats.drive.min + lineRatio*(kickStats.drive.max - kickStats.drive.min);
				}
			}

		}
		else if (shotType == SHOT_TYPES.ONE_TOUCH_HEADER) {
			var ranf = soccerEngine.rand.Float();

			height = soccerEngine.rand.list(new List<int>{0,1,2});
			kickPower = kickStats.head.max - (kickStats.head.max-kickStats.head.min)*soccerEngine.rand.Float() ;
			if (v3d.dot(ballVec,vToGoal) > 0) {
				float ballSpeed = v3d.length(ballVec) ;
				kickPower += ballSpeed * 0.5f ;
				if (kickPower > 30)
					kickPower = 30 ;
			}
		}
		var ranf2 = cGameutil.limitRange(soccerEngine.rand.Float(),0,1,0.5f,1.5f) ;
		// Unlike oldselectShotAim, the side offset here is not added to goalPos.vy, so error is
		// the target y itself.
		if (error == 0) {
			if (width == SIDES.LEFT) {
				error = goalWidth/2 - ranf2 ;
			}
			else if (width == SIDES.RIGHT) {
				error = -(goalWidth/2 - ranf2);
			}

			if (goalDirection > 0)
				error = -error ;
		}
		var maxZ = goalHeight/3;
		var minAimZ = maxZ*height+soccerEngine.rand.minMax(0,maxZ);
		// aimPos lies at the goal line x, with y from the tap-in or side choice and z from the
		// height band.
		var goalTarget = new v3d(goalPos.vx,error,minAimZ);
		shootOutCheck.aimPos = goalTarget;
		shootOutCheck.shotType = shotType;
		shootOutCheck.speed = kickPower;
		return shootOutCheck;
	}

	/// <summary>
	/// Stage two: takes getShotAim's base aim and adds random angular error from pressure, settle
	/// time, kick power and the shooter's skill, then projects the perturbed direction back onto
	/// the goal line.
	/// </summary>
	public cPlayer.cShotAimRes selectShotAim(int goalDirection,v3d vToGoal,float distToGoal,int shotType,int specialType,bool shootout=false) {
		var longParam=4.5f;
		var shortParam=4f;
		var composureParam=2f;
		var finishingParam=1.2f;
		var aerialAbilityParam=1.5f;
		var aerialAbilityParam2=0.9f;
		var freekickParam=1.5f;
		var freekickParam2=0.7f;
		float adjustParam=longParam;
		float adjustParam2=shortParam;
		var match=cMatch.instance ;
		var ballPos = match.ball.getPosition(0);
		var ballVec = match.ball.getVelocity(0);
		var kickStats = soccerEngine.matchSetup.kick;
		var bp = cMatchSetup.aiDefines;
		var dims=cMatchSetup.aiDefines;
		var oppTeam = team.getOtherTeam();
		var kickPower=kickStats.strike.min ;
		var goalIndex = (int)Math.Floor((goalDirection+1)*0.5f) ;
		var dimensions = soccerEngine.matchSetup.dimensions;
		var goalHeight = dimensions.goal.vz;
		var goalWidth = dimensions.goal.vy;
		var places=soccerEngine.places;
		var goalPos = places.goal[goalIndex];

		var strL=0;
		var drvL=0;
		var pasL=0;
		var headL=0;
		var freeL=0;
		var compL=0;
		float randMod = 0 ;
		
		float h=0 ;
		float v=0 ;
		// Base aim, shot type, power and pressure come from getShotAim; this method adds the random
		// error.
		cPlayer.cShotAimRes cc = getShotAim(goalDirection,vToGoal,distToGoal,shotType);
		// Power from getShotAim is the base that the penalty and free-kick boosts below multiply.
		kickPower = cc.speed;

		v3d ballPitchPos = v3d.pitchPos(goalDirection,ballPos,true);
		// Settle time since the last state change, plus one when the player received or shielded
		// the ball.
		var dset = match.time - match.prevStateTime;
		if (inControl())
			dset++;

		// Here h and v hold only the configured maximum errors; randMod is combined with the skill
		// factor below instead.
		if (cc.shotType != SHOT_TYPES.ONE_TOUCH_HEADER) {
			randMod = cGameutil.limitRange(dset,2,0,0,1)*2 ;
			randMod += cGameutil.limitRange(cc.pressure,0,1,0,1)*2 ;
			randMod += cGameutil.limitRange(kickPower,15,40,0,1)*5 ;
			randMod += cGameutil.limitRange(1,1,0,0,1)*2 ;
			randMod += soccerEngine.rand.Float()*3 ;
			randMod *= 0.01f;
			h = bp["maxShotErrH"];
			v = bp["maxShotErrV"] ;
		}
		else {
			randMod = cGameutil.limitRange(dset,2,0,0,1)*2 ;
			randMod += cGameutil.limitRange(cc.pressure,0,1,0,1)*2 ;
			randMod += cGameutil.limitRange(1,1,0,0,1)*2 ;
			randMod += soccerEngine.rand.Float()*2 ;
		
			randMod *= 0.04f;
			h  = bp["maxShotErrH"] ;
			v  = bp["maxHeadedShotErrV"] ;
		}

		if (specialType == SHOT_SPECIALS.PENALTY) {
			if (shootout) {
				drvL = 1 ;
				adjustParam=composureParam ;
				adjustParam2=finishingParam ;
				kickPower *= 1.2f ;
			}
			else {
				drvL = 1 ;
				adjustParam=aerialAbilityParam ;
				adjustParam2=aerialAbilityParam2 ;
				kickPower *= 1.2f ;
			}
		}
		else if (specialType == SHOT_SPECIALS.FREE_KICK) {
			freeL = 1 ;
			adjustParam = freekickParam ;
			adjustParam2 = freekickParam2 ;
			kickPower *= 1.1f ;
		}
		else {
			strL=1 ;
			if (cc.shotType == SHOT_TYPES.ONE_TOUCH_HEADER)
				headL = 1 ;
			else {
				if (distToGoal > 15)
					pasL=1 ;

				var bpos = match.ball.getPosition(0) ;
				var blockerIndex = oppTeam.getClosePlayer(bpos) ;
				var blocker = oppTeam.players[blockerIndex] ;
				var dd = v3d.dist(ballPos,blocker.getPosition(0)) ;
				if (dd < 2) {
					compL = 1 ;
				}
			}
		}
		// Averages the selected skill attributes; the divisor is at least 1 since strL, drvL or
		// freeL is always set.
		var ta = strL*attributes.finishing + headL*attributes.aerialAbility + pasL*attributes.longshots + drvL*attributes.penalties + freeL*attributes.freekicks + compL*attributes.composure ;
		ta /= headL+pasL+drvL+compL+strL+freeL ;
		var adjustParam3 = adjustParam - (adjustParam-adjustParam2)*ta ;
		
		// Skill factor is scaled by 10 and folded into randMod, so both error angles are max error
		// times randMod times the skill factor times a fresh random draw.
		adjustParam3 *= 10;
		randMod *= adjustParam3;
		var errorH = h*randMod * (soccerEngine.rand.Float()) ;
		var errorV = v*randMod * (soccerEngine.rand.Float()) ;

		var errorHDeg = errorH * 180/Mathf.PI ;
		var errorVDeg = errorV * 180/Mathf.PI ;

		if (errorH > 0.3490658504f)
			errorH = 0.3490658504f ;
		if (errorV > 0.3490658504f)
			errorV = 0.3490658504f ;

		if (soccerEngine.rand.Toss() == -1)
			errorH = -errorH ;

		// Direction from the ball to getShotAim's error-free target, before rotation by the error
		// angles.
		var bcrScore = v3d.sub(cc.aimPos,ballPos,true) ;
		var pitchPos = v3d.rotateXY(bcrScore,errorH,true);
		v3d.rotateXZ(pitchPos,errorV,false);

		// Keeps at least 0.1 of forward x toward the goal so the projection onto the goal line
		// stays finite and forward.
		if (pitchPos.vx*goalDirection < 0.1f)
			pitchPos.vx = goalDirection*0.1f ;

		// Stretches the direction until x reaches the goal line, then offsets by the ball, giving
		// the point where the shot crosses the line.
		v3d.scale(pitchPos,(goalPos.vx - ballPos.vx)/pitchPos.vx,false);
		v3d.add(pitchPos,ballPos,false) ;

		// Penalty targets are pulled 20 percent toward the centre line.
		if (specialType == SHOT_SPECIALS.PENALTY)
			pitchPos.vy *= 0.8f ;

		cc.pos = pitchPos;
		cc.speed=kickPower;
		// Reported error excludes randMod, unlike oldselectShotAim, which includes it.
		cc.errorH=h*adjustParam3;
		cc.errorV=v*adjustParam3;
		
		return cc;
	}

	/// <summary>
	/// Prefers a lane with no interceptors: an empty centre lane wins, then a random post if both
	/// posts are empty, then whichever post is empty. When every lane has interceptors, it compares
	/// bestRatio values with jitter.
	/// </summary>
	public int selectShotSide(cInterceptors centreBlockers, cInterceptors lPostBlockers, cInterceptors rPostBlockers) {
		//0=left,1=centre,2=right
		var ret = SIDES.CENTRE ;
		int c = centreBlockers.interceptors.Count ;
		int l = lPostBlockers.interceptors.Count ;
		int r = rPostBlockers.interceptors.Count ;
		cInterceptors bRes = null;
		if (c == 0 || l == 0 || r == 0) {
			if (c == 0) {
				ret = SIDES.CENTRE ;
			}
			else if (l == 0 && r == 0) {
				ret = soccerEngine.rand.list(new List<int>{SIDES.LEFT,SIDES.RIGHT});
			}
			else if (l == 0) {
				ret = SIDES.LEFT ;
			}
			else if (r == 0) {
				ret = SIDES.RIGHT;
			}
		}
		else {
			bRes = centreBlockers;
			ret=SIDES.CENTRE;
			// A post replaces the current pick only if its bestRatio is below the pick's by a
			// random margin between -0.1 and +0.1, so close cases vary from shot to shot; right is
			// compared against whichever of centre or left won.
			if (lPostBlockers.bestRatio < bRes.bestRatio - 0.1f + soccerEngine.rand.Float()*0.2f) {
				bRes = lPostBlockers;
				ret=SIDES.LEFT;
			}
			if (rPostBlockers.bestRatio < bRes.bestRatio - 0.1f + soccerEngine.rand.Float()*0.2f) {
				bRes = rPostBlockers;
				ret=SIDES.RIGHT;
			}
		}

		return ret ;
	}

	public SeFixtureInfo.SePlayerInfo getCurrentAttributes() {
		return attributes;
	}

	/// <summary>
	/// Adds a shoot decision scored by checkShoot and raises highScore[0] if it is the new best;
	/// the array lets the score methods share the running maximum.
	/// </summary>
	public void getShotScore(List<cDecisionScore> decisionScores,bool inRange,int specialShotType,float[] highScore) {

		float shotVal = checkShoot(specialShotType);
		var z =new Dictionary<string,object>{
			{"action",ACTION.SHOOT}
		};
		// Whenever the random draw exceeds 0.4 the shot score is multiplied by 10000, which makes
		// shooting dominate most other options on those draws.
		float rc=soccerEngine.rand.Float();
		if (rc > 0.4f)
			shotVal *= 10000;
		decisionScores.Add(new cDecisionScore(shotVal,z));

		if (shotVal >= highScore[0]) {
			highScore[0] = shotVal ;
		}
	}

	/// <summary>
	/// Adds a dribble decision and returns true only for a scored dribble with no blockers ahead.
	/// The player held in team.teamPos[1] returns at once with nothing added.
	/// </summary>
	public bool getDribbleScore(List<cDecisionScore> decisionScores,bool inRange,v3d vToGoal,float[] highScore) {
		var match = soccerEngine.match;
		var defaultPitchX = 52 ;
		var aim = team;
		var oppTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
		v3d myPos = getPosition(0);
		int goalDirection = team.goalDirection;
		
		v3d dribbleDirection = null ;
		float score = 0 ;
		if (this == aim.teamPos[1])  {
			return false ;
		}
		const float maxScore = 1800;
		var defaultPitchPos = new v3d(defaultPitchX*-team.goalDirection,0,0) ;
		var distFromGoal = v3d.dist(myPos,defaultPitchPos);
		// Scored dribbling only happens more than 16 units from this team's own goal point and
		// while the best score so far is below the dribble maximum of 1800.
		if (distFromGoal > 16 && highScore[0] < maxScore) {
			v3d frontOfPlayer = getPosition(0.4f);
			float dribbleRadius= 6.5f;
			// The look-ahead circle sits in front of the player's predicted position: 1.5 units
			// toward goal with radius 6.5 when out of range, or 3 units along vToGoal with radius
			// 3 when in range.
			if (!inRange) {
				v3d.add(frontOfPlayer,new v3d(goalDirection*1.5f,0,0),false);
			}
			else {
				var dribbleDir =v3d.normalize(vToGoal,true) ;
				v3d.add(frontOfPlayer,v3d.scale(dribbleDir,3),false) ;
				dribbleRadius = 3 ;
			}

			var blockers = oppTeam.GetPlayersInCircle(frontOfPlayer,dribbleRadius);
			score = 1 ;
			// Scores only deep in the opponent half (more than 45 units from the own goal point)
			// or when the circle is clear; otherwise falls through to the fallback below.
			if (distFromGoal > 45 || blockers.Count == 0) {
				if (blockers.Count > 0) {
					var num_blockers=blockers.Count;
					float minDist=100;
					float d=0;
					for (int i=0;i<num_blockers;++i) {
						d = v3d.dist(myPos,blockers[i].getPosition(0));
						if (d < minDist) {
							minDist = d;
						}
					}
					// Clamps the nearest blocker's distance to 2.5 to 4.5 and maps it to 0 to 1,
					// so the score runs from 0.05 to 0.3. Example: 3.5 units gives d 0.5 and score
					// 0.175.
					d = (Math.Max(2.5f,Math.Min(4.5f,minDist))-2.5f)/2;
					score = 0.05f + 0.25f*d;
				}

				// Players whose formation x is below 20 lose score as they advance: pitch x 14
				// halves it, and from x 29 on it is 0 after the clamp.
				if (aim.formationMetres[teamPos-1].x < 20) {
					var playerPitchX = myPos.vx*goalDirection ;
					score *= 1 - (playerPitchX+1)/30 ;
					score = Math.Min(Math.Max(0,score),1);
				}

				dribbleDirection = findBestDribble(false) ;
		
				var actInfo = new Dictionary<string,object>{
					{"action",ACTION.DRIBBLE},
					{"direction",dribbleDirection}
				};
				// The 0 to 1 score is stretched to 0 to 1800 and doubled when the team leads by
				// more than four goals.
				score *= maxScore;
				var t = team.getGoalDifference();
				if (t > 4)
					score *= 2;
				decisionScores.Add(new cDecisionScore(score,actInfo));
				if (score >= highScore[0])
					highScore[0] = score ;
				if (blockers.Count > 0)
					return false ;
				return true ;
			}
		}

		// Fallback: a minimal score of 1 for dribbling straight along the goal direction, so a
		// dribble option is always added past the early return.
		var actInfo2 = new Dictionary<string,object>{
			{"action",ACTION.DRIBBLE},
			{"direction",new v3d(goalDirection,0,0)}
		};
		decisionScores.Add(new cDecisionScore(1,actInfo2));

		return false ;
	}

	/// <summary>
	/// Rolls a severity from a random draw and injAttrs.danger, applies per-match, per-team and
	/// per-club limits, then picks a random matching injury from the table. It returns isInjured,
	/// injID and injLen, with zeros when no injury is chosen.
	/// </summary>
	public Dictionary<string,object> checkForInjury(cInjuryProps injAttrs,cPlayer tackledPlayer,cPlayer interceptPlayer) {

		var match = soccerEngine.match;

		bool isInjured = false ;
		int injID = 0;
		int injLen = 0;
		cInjuries.cInjuredPart injBody = null ;
		List<int> amatchInj = new List<int>() ;
		float matchInj = soccerEngine.rand.Float() ;

		// Reshapes the uniform draw with exponent 1 - danger/100: danger 0 leaves it as 1 - r, and
		// danger 100 makes the exponent 0, so matchInj is 0.
		matchInj = 1 - (float)Math.Pow(matchInj,1-injAttrs.danger/100f) ;

		// A positive debug setting replaces the roll with debug - 1: a setting of 1 gives 0, the
		// lowest severity, and 2 gives 1, which passes every threshold.
		int debug=soccerEngine.seController.debugForceInjuries;
		if (debug>0) {
			matchInj=debug-1;
		}

		// Competition type 5 forces the lowest severity.
		if (SeController.instance.g_matchday_nextfix.competitiontype == 5)
			matchInj = 0 ;
		float[] riskLevels = new float[]{0.025f,0.00125f,0.00015f,0.000030f,0} ;

		int i ;
		// Thresholds 1 - risk^1.1 rise toward 1 as risk falls, so larger matchInj values pass more
		// of them. The final risk of 0 gives a threshold of 1, so i reaches 5 only when matchInj
		// is at least 1.
		for (i=0;i<5;++i) {
			if (matchInj < 1-Mathf.Pow(riskLevels[i],1.1f))
				break ;
		}

		var injurySeverity = i ;
		var teamPlayers = soccerEngine.matchStats.teams[tackledPlayer.team.homeAway].injIDs;
		//Limit the number of injured players per team in a match
		if (teamPlayers.Count > 1)
			injurySeverity = 0 ;
		// The tackled player's team must have at most one injury recorded so far, while the club
		// count below comes from this player's own team.
		var clubInjCounter = Club.GetCurrentInjuryCount(team.teamInfo.clubDataID) ;

		// Injury needs severity above DIZZY, a player number other than 1, fewer than five current
		// club injuries, and contact below the player's height.
		if (injurySeverity > SEVERITY.DIZZY && injAttrs.playerNum != 1 && clubInjCounter < 5 && injAttrs.height < injAttrs.playerHeight) {
			var direction = soccerEngine.injuries.direction ;
			var cause = soccerEngine.injuries.causes ;
			var dirType = direction["BACK"] ;
			var severity = injurySeverity ;
			// Contact below half the player's height allows only injuries at or below HIGHLEG, and
			// higher contact only those above it. Both also require direction BACK or ANY, cause
			// CHALLENGE or ANY, and the exact severity.
			if (injAttrs.height < injAttrs.playerHeight/2) {
				foreach (var injury in soccerEngine.injuries.data) {
					var dbInjury = injury.Value ;
					if (dbInjury.height <= soccerEngine.injuries.height["HIGHLEG"]) {
						if (dbInjury.direction == dirType || dbInjury.direction == direction["ANY"]) {
							if (dbInjury.cause == cause["CHALLENGE"] || dbInjury.cause == cause["ANY"]) {
								if (dbInjury.severity == severity) {
									amatchInj.Add(injury.Key) ;
								}
							}
						}
					}
				}

				if (amatchInj.Count == 0) {
					foreach (var injury in soccerEngine.injuries.data) {
						var dbInjury = injury.Value ;
						if (dbInjury.height <= soccerEngine.injuries.height["HIGHLEG"]) {
							if (dbInjury.direction == dirType || dbInjury.direction == direction["ANY"]) {
								if (dbInjury.cause == cause["CHALLENGE"] || dbInjury.cause == cause["ANY"]) {
									if (dbInjury.severity == severity) {
										amatchInj.Add(injury.Key) ;
									}
								}
							}
						}
					}
				}
			}
			else {
				foreach (var injury in soccerEngine.injuries.data) {
					var dbInjury = injury.Value ;
					if (dbInjury.height > soccerEngine.injuries.height["HIGHLEG"]) {
						if (dbInjury.direction == dirType || dbInjury.direction == direction["ANY"]) {
							if (dbInjury.cause == cause["CHALLENGE"] || dbInjury.cause == cause["ANY"]) {
								if (dbInjury.severity == severity) {
									amatchInj.Add(injury.Key) ;
								}
							}
						}
					}
				}

				if (amatchInj.Count == 0) {
					foreach (var injury in soccerEngine.injuries.data) {
						var dbInjury = injury.Value ;
						if (dbInjury.height > soccerEngine.injuries.height["HIGHLEG"]) {
							if (dbInjury.direction == dirType || dbInjury.direction == direction["ANY"]) {
								if (dbInjury.cause == cause["CHALLENGE"] || dbInjury.cause == cause["ANY"]) {
									if (dbInjury.severity == severity) {
										amatchInj.Add(injury.Key) ;
									}
								}
							}
						}
					}
				}
			}

			if (amatchInj.Count > 0) {
				injID = soccerEngine.rand.list(amatchInj) ;
				// An ID of 0 leaves the player uninjured with zero length, even when a candidate
				// was picked.
				if (injID > 0) {
					injBody = soccerEngine.injuries.data[injID] ;
					injLen = soccerEngine.injuries.getDuration(injBody) ;
					isInjured = true ;
				
				}
			}
		}
		return new Dictionary<string,object>{
			{"isInjured",isInjured},
			{"injID",injID},
			{"injLen",injLen}
		};
	}
}
}
