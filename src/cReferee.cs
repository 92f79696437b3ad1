/*
 * The referee: his run on the pitch, a state code for his set-piece pose, the stoppage time owed
 * per period, the tackle foul roll and the per-frame drive of his animated model. cMatch.advance
 * calls prepareNextState, which stops him where the last state left him, and then runState once
 * the new engine state is set. cMatch calls recordStoppage for goals, cards and injuries, and
 * getStoppageTime decides when a period ends. checkForFoul is static and uses only the engine
 * passed in. UpdateSpeedAndRotation runs each frame and needs currentVisual set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	public class cRefState
	{
		public int refState;
		public cRun movement;
	}

	public class cFoulResult
	{
		/// <summary>
		/// isFoul holds the foul type from checkForFoul, 0 for clean up to 4 for a red.
		/// </summary>
		public int isFoul;
		public int cardState;
		public float dangerLevel;
		public int refState;
		
		public cFoulResult( int isFoul, int cardState, float dangerLevel, int refState ){
			this.isFoul = isFoul;
			this.cardState = cardState;
			this.dangerLevel = dangerLevel;
			this.refState = refState;
		}
	}

	/// <summary>
	/// A stoppage: the sim time it was recorded and how many seconds it adds.
	/// </summary>
	public class cStoppage
	{
		public float t;
		public float len;

		public cStoppage(float t, float len)
		{
			this.t = t;
			this.len = len;
		}
	}

	public class cReferee
	{
		public cSoccerEngine soccerEngine;
		private cMatch match;


		//CONSTRUCTOR
		public cReferee ( cSoccerEngine soccerEngine )
		{
			this.soccerEngine = soccerEngine;
			match = soccerEngine.match;
		} //end constructor

		public SeController.PlayerVisuals currentVisual;
		public int refState = 0;
		public float lastRot = 0;

		//SPEED AND ROTATION 					//VARIABLES FOR SPEED AND ROTATION
		public float speedThisFrame = 0.0f;		//SPEED THIS FRAME (SHOULD STOP OTHER CALCS TAPPING MATCH.speed)
		public float speed = 0.0f;				//SPEED THIS FRAME DAMPED BY smoothSpeed
		public float velocity = 0.0f;			//SpeedDamp (required as part of SmoothDamp)

		public float rotationThisFrame = 0.0f;		//ROTATION THIS FRAME (SHOULD STOP ALL OTHER CALCS TAPPING MATCH.rotation)
		public float rotation = 0.0f;				//ROTATION THIS FRAME DAMPED BY smoothRotation
		public float rotationChange = 0.0f;			//RotationDampAngle (required as part of SmoothDampAngle)

		public float strafeValue = 0.0f;			//VALUE FROM -5.0f to +5.0f BETWEEN TURN LEFT AND TURN RIGHT
		public float turnVelocity = 0.0f;
		private float smoothAmountRotation = 0.05f;	//STRAFE LAG (larger = slower)
		private float smoothAmountSpeed = 0.05f;		//SPEED LAG (larger = slower)

		private float rotationFromVelThisFrame;				//USED AS ROTATION TARGET
		private float rotationToBallThisFrame;				//USED AS ROTATION TARGET
		private float rotationDiff = 0.0f;					//DIRECTION (1 = FORWARD) (-1 = BACKWARD / TURN)
		private float turnAmountNormalised = 0.0f;			//TURNING FACTOR - LESS WHEN CLOSER TO 90 DEGREES
		private bool turnRight;

		/// <summary>
		/// The model's screen position before the last move, read by GetCurrentSpeed to measure how
		/// far it moved.
		/// </summary>
		public Vector3 posLastFrame = default(Vector3);


		//MOVING
		public cRun movement = new cRun(new v3d(0,0,0), new v3d(0,0,0), 0, null);
		public v3d currentPitchPos = new v3d(0,0,0);

		public void withdrawFromPos( float time ){
			// A run away from his spot that covers appDist (10 m) in time seconds; for example,
			// time 2 gives 5 m/s along the direction of the offset.
			v3d refPosition = getPretendRefPosition(getPosition(0));
			float appDist = 10;
			float appSpeed = (appDist/time);
			v3d appVec = v3d.normalize(refPosition,true);
			v3d.scale(appVec, appSpeed);
			movement = new cRun(getPosition(0), appVec, 0, null);
		}

		public v3d getPretendRefPosition( v3d foulPos ){
			cMatch match = soccerEngine.match;
			float distance = 10;
			v3d endPos = new v3d( distance, 0, 0 );
			string corner = match.getCorner( foulPos);
			if ( corner == "topRight" )
				endPos = new v3d(0,distance,0);
			if( corner ==  "bottomLeft" )
				endPos = new v3d(0,distance,0);
			if( corner ==  "bottomRight" )
				endPos = new v3d(-distance,0,0);
			if( corner == "bottomLeft" )
				endPos = new v3d(0,-distance,0);
			
			// The quarter of foulPos picks a 10 m offset along one axis, which is then turned by a
			// random fraction of π/2. The result is an offset, not a pitch position.
			float theta = soccerEngine.rand.Float()*Mathf.PI/2;
			v3d.rotateXY(endPos, theta, false);
			return endPos;
		}

		public void initState(){
			movement = new cRun(new v3d(0,0,0), new v3d(0,0,0), 0, null);
			refState = 0;
			// He starts standing at (0, 10), and the stoppages of every period are cleared.
			v3d startPos = new v3d(0,10,0);
			movement = new cRun(startPos, new v3d(0,0,0), 0, null);
			resetStoppage();
		}
	
		public cRefState saveState ( cRefState oldState = null ){
			// When oldState is given, it is filled in and returned, and its run is passed to
			// cRun.copy.
			cRefState ret = oldState;
			if ( oldState == null ){
				ret = new cRefState();
			}
			cRun runun = null;
			if ( oldState != null) {
				runun = oldState.movement;
			}
			ret.movement = cRun.copy(movement, runun);
			ret.refState = refState;
			
			return ret;

		}

		public void loadState ( cRefState state ){

			// A null state resets him as at kick-off.
			if ( state != null ){
				movement = cRun.copy(state.movement, null);
				refState = state.refState;
			}
			else{
				initState();
			}

		}
	
		public void prepareNextState( float nextStateInterval ){

			v3d pos = null;
			v3d velo = null;
			// He ends the state where his run puts him after the interval and starts the next one
			// from rest, so each state sets its own movement.
			pos =  cRun.position(movement, nextStateInterval);
			velo = new v3d(0,0,0);
			movement = new cRun(pos, velo,0, null);
		}

		/// <summary>
		/// One list per period: 0 and 1 are the halves, 2 and 3 the halves of extra time. Each list
		/// is appended in the order stoppages are recorded.
		/// </summary>
		List<cStoppage>[] stoppages = new List<cStoppage>[]{new List<cStoppage>(), new List<cStoppage>(), new List<cStoppage>(), new List<cStoppage>()};

		public void runState() {
			int currentState = soccerEngine.match.engineState;
			var currentStateInfo = soccerEngine.match.engineStateInfo;
			// Under FREEKICK_ADVANCE, the queued next state decides the pose.
			if (currentState == cMatch.enums.engineState.FREEKICK_ADVANCE)
			{
				currentState = soccerEngine.match.nextEngineState;
				currentStateInfo = soccerEngine.match.nextEngineStateInfo;
			}
			// FREE_KICK, CORNER, GOAL_KICK and PENALTY match here through their aliases
			// TAKE_FREEKICK, TAKE_CORNER, TAKE_GOALKICK and TAKE_PC, giving poses 1, 4, 5 and 6.
			// Every state not listed gives 0.
			switch ( currentState ) {
				case cMatch.enums.engineState.PC_CELEB:
				case cMatch.enums.engineState.CORNER_CELEB:
				case cMatch.enums.engineState.FREEKICK_CELEB:
				case cMatch.enums.engineState.DIVE_CELEB:
				case cMatch.enums.engineState.HEADER_CELEB:
				case cMatch.enums.engineState.PENALTY_CELEB:
				case cMatch.enums.engineState.OWNGOAL_CELEB:
					if ( currentStateInfo != null && currentStateInfo.ContainsKey("foulEsi") ){
						var fEsi = (Dictionary<string, object>)currentStateInfo["foulEsi"];
						if ( (string) fEsi["type"] == "card" ) {
							setRefState( 1 );
						}
					}
					break;
				case cMatch.enums.engineState.TAKE_FREEKICK:
					setRefState ( 1 );
					break;
				case cMatch.enums.engineState.TAKE_DROP:
					setRefState ( 3 );
					break;
				case cMatch.enums.engineState.TAKE_CORNER:
					setRefState( 4 );
					break;
				case cMatch.enums.engineState.TAKE_GOALKICK:
					setRefState( 5 );
					break;
				case cMatch.enums.engineState.TAKE_PC:
					setRefState( 6 );
					break;
				case cMatch.enums.engineState.CLEAR_PENALTY:
					setRefState( 7 );
					break;
				default:
					setRefState( 0 );
					break;
			}
		}

		public void resetStoppage()
		{
			stoppages = new List<cStoppage>[]{new List<cStoppage>(), new List<cStoppage>(), new List<cStoppage>(), new List<cStoppage>()};
		}

		public void recordStoppage(float t, float len, int period = 0)
		{
			// period indexes stoppages, so it must be 0 to 3.
			var list = stoppages[period];
			var eventObj = new cStoppage(t, len);
			list.Add(eventObj);
		}

		public float getStoppageTime(float t, int period = 0)
		{
			float totalLen = 0;
			var list = stoppages[period];

			// Sums the stoppages recorded at or before t and stops at the first later one, which
			// relies on time order. For example, a goal (30 s) at 600 and an injury (60 s) at 1200
			// give 90 at t = 1500, so cMatch ends that half at 2700 + 90 s.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].t <= t )
				{
					totalLen += list[i].len;
				}
				else
				{
					break;
				}
			} //end for i
			return totalLen;
		}

		public float getStoppageMinutes(float t, int period = 0)
		{
			float totalLen = getStoppageTime(t, period);

			// Rounds to whole minutes after adding half a minute, capped at 6. Mathf.Round sends
			// halves to the even number: 0 s gives 0.5 → 0, 60 s gives 1.5 → 2, 120 s gives 2.5 →
			// 2 and 150 s gives 3.
			float totalMin = Mathf.Round((totalLen + 30f) / 60f);
			if (totalMin > 6 )
			{
				totalMin = 6f;
			}
			return totalMin;
		}

		public void setRefState(int state)
		{
			this.refState = state;
		}

		public void runToFoulPos ( v3d foulPos, float time){
		
			//to success
			int successTime = 10;
			int successDist = 4;
			// The speed is (10 − 4) / time; for example, time 3 gives 2 m/s.
			float successSpeed = (successTime - successDist)/time;
			
			v3d refPos = getPretendRefPosition( foulPos );
			// refPos is an offset, so the run starts that far from foulPos and heads back along
			// its negation.
			v3d startPos = v3d.add(foulPos,refPos,true);

			v3d appVec = v3d.negate(refPos,true);
			v3d appUnitVec = v3d.normalize( appVec );
			v3d.scale (appUnitVec, successSpeed);
			
			movement = new cRun (startPos,appUnitVec,time,null);

		}

	
		//MOVEMENT AND SPEED
		
		public v3d getVelocity( float interval ){
			return cRun.velocity(movement, interval);
		}
	
		// This should only be used internally!!
		public void move( v3d vPoint, float speed ){
			v3d startPos = getPosition(0);
			v3d appVec = v3d.sub( vPoint, startPos, true);
			v3d appUnitVec = v3d.normalize( appVec );

			v3d appVecWSpeed = v3d.scale (appUnitVec, speed, true);
			movement = new cRun(startPos, appVecWSpeed, 0, null);	
		}
		
		public void setRun ( cRun run){
			movement = run;
		}

		/// <summary>
		/// The point 2 m from him toward the player.
		/// </summary>
		public v3d getPlayerApproachPos( v3d vPlayerPos ){
			v3d startPos = getPosition(0);
			v3d appVec = v3d.sub( vPlayerPos, startPos, true);
			v3d appUnitVec = v3d.normalize( appVec );
			v3d appNormScaled = v3d.scale(appUnitVec,2);
			v3d endPos = v3d.add(startPos, appNormScaled);
			return endPos;
		}

		public v3d getPosition( float interval ){
			v3d pos = cRun.position(movement, interval);
			return pos;
		}
	
		public void standStill(){
			movement = new cRun(getPosition(0),new v3d(0,0,0),0,null);
		}
	
		//STATIC
		
		/**
		 * checks if there has been a foul, and if so who is at fault
		 * @param	interceptPlayer
		 * @param	tackledPlayer
		 * @param	time
		 * @return
		 */

		public static cFoulResult checkForFoul(cSoccerEngine soccerEngine, tackleTypes tackleType, cPlayer tackledPlayer, cPlayer interceptPlayer, float time, List<float> tacklerYCs){
			
			cMatch match = soccerEngine.match;
			int cardState = cMatch.enums.tackleOutcome.FOUL;
			int dangerLevel = 0;	// danger level for crowd reaction.
			// Tackling style comes from the latest tactics of the side in play, pending ones
			// included. A tackler already booked drops two steps, but not below 1.
			cTactics tac = match.getTeamTactics(match.teamInPlay, true);
			cInstructions inst = tac.inst;
			int tackleStyle = inst.tacklingstyle;

			if (tacklerYCs.Count > 0)
				tackleStyle = Mathf.Max(1,tackleStyle-2);

			//get other things that should affect the likihood of a foul
			float speedAdd = v3d.dist(cRun.vel(interceptPlayer.run, time), cRun.vel(tackledPlayer.run, time)) ;
			float tackleChance = 0.0f;
			v3d midPos = interceptPlayer.getPosition(time);
			v3d ballPos = match.ball.getPosition(time);
			if ( ballPos.vz > 1.2 )
				tackleChance = interceptPlayer.attributes.aerialAbility;
			else
				tackleChance = interceptPlayer.attributes.tackling;
			
			// tackleChance becomes 0.5 plus half the attribute, so a better tackler lowers
			// groundedFactor.
			tackleChance = 0.5f + 0.5f*tackleChance;

			float[] tackleStyleAddons = new float[]{0,14,18,19,21,22};
			
			float[] foulThreshes = new float[]{0.84f,0.92f,0.981f,0.99997f};
			
			// Worked case: an attribute of 0.6 gives tackleChance 0.8, a speed gap of 4 adds 1.4
			// and style 2 adds 18, so groundedFactor = 10 + 2 + 1.4 + 18 = 31.4.
			float groundedFactor = 10.0f + (1-tackleChance)*10.0f + speedAdd*0.35f + tackleStyleAddons[tackleStyle]; //greater is more likely to foul!
			
			float baseRand = soccerEngine.rand.Float();
			// myRand = baseRand^(100 / groundedFactor), so a larger factor lowers the power and
			// pushes myRand toward 1. With 31.4 the power is about 3.18, and baseRand 0.95 gives
			// about 0.85.
			float myRand = Mathf.Pow( baseRand, 100.0f/groundedFactor );

			// Inside the area that inPenaltyArea tests for the tackled side's goal direction, the
			// power of 28 drives myRand toward 0 and makes fouls rarer. A slide's fourth root
			// pushes it toward 1 and makes them likelier.
			var inPenArea = soccerEngine.inPenaltyArea(midPos, tackledPlayer.team.goalDirection);

			if (inPenArea)
			{
				myRand = Mathf.Pow(myRand, 28);
			} 

			if(tackleType == tackleTypes.SLIDE){
				myRand = Mathf.Pow(myRand, 0.25f);
			}

			int foulType = 0;
			
			// foulType is the first threshold that myRand falls under, or 4 when it is under none.
			// Below 0.84 is clean, then come warning, dangerous foul and booking, and 0.99997 or
			// above is a red; 0.85 gives 1.
			for (foulType = 0; foulType < 4; foulType++)
			{
				if (myRand < foulThreshes[foulType])
				{
					break;
				}
			} //end for myType

			// Cap the foul severity in this competition type
			if (SeController.instance.g_matchday_nextfix.competitiontype == 5 && foulType > 2)
			{
				foulType = 2;
			}

			// A debug value above 0 for the tackler's side forces foulType to that value less 1.
			var debugForceFoul = soccerEngine.seController.debugForceFouls[interceptPlayer.team.index];
			if (debugForceFoul > 0)
			{
				foulType = debugForceFoul - 1;
			}

			// Limit the fouls to warnings once the tackling team has been sent off
			if (soccerEngine.matchStats.teams[interceptPlayer.team.homeAway].rc > 1 && foulType > 2)
			{
				foulType = 2;
				groundedFactor = 0; // Kill the danger also or a foul will be called anyway.
			}

			//0 = clean
			//1 = warning
			//2 = dangerous foul
			//3 = yellow (red if already booked)
			//4 = red
			
			// don't allow card fouls when a keeper is the intercept player
			if (interceptPlayer.teamPos == 1 && foulType > 1)
			{
				// This comes after the debug force, so even a forced card becomes a warning for a
				// keeper.
				foulType = 1; // changing to normal warning
			}

			switch ( foulType ) {
				case 0:
					break;
				case 1:
					cardState = cMatch.enums.tackleOutcome.FOUL;
					dangerLevel = 0;
					break;
				case 2:
					cardState = cMatch.enums.tackleOutcome.FOUL;
					dangerLevel = 3;
					break;
				case 3:
					// A booking for a player already booked becomes YC_RC, which cardDecision
					// turns into a sending off. Form is changed here, at the roll, not when the
					// card is shown.
					if (tacklerYCs.Count > 0)
					{
						cardState = cMatch.enums.tackleOutcome.YC_RC;
						dangerLevel = 5;
					interceptPlayer.updateFormAddons( (int)cSoccerEngine.formAddonTypes.RED_CARD );
					}
					else
					{
						cardState = cMatch.enums.tackleOutcome.YC;
						dangerLevel = 4;
						interceptPlayer.updateFormAddons( (int)cSoccerEngine.formAddonTypes.YELLOW_CARD );
					}
					break;
				case 4:
					cardState = cMatch.enums.tackleOutcome.RC;
					dangerLevel = 6;
					interceptPlayer.updateFormAddons( (int)cSoccerEngine.formAddonTypes.RED_CARD );
					break;
			}
			
			return new cFoulResult(foulType, cardState, groundedFactor, dangerLevel);
		}
	
		public float getRotation( float time, bool flip = false, bool overrideToFaceGoal = false )
		{
			cMatch match = soccerEngine.match;

			float ret = 0; 
			// In these states he turns to the player named in the state info; goalScored puts the
			// side and player number there for the goal celebration. Otherwise he faces the way he
			// moves.
			if ( match.engineState == cMatch.enums.engineState.GOAL_CELEB ||match.engineState == cMatch.enums.engineState.PC_CELEB ||match.engineState == cMatch.enums.engineState.CORNER_CELEB ||match.engineState == cMatch.enums.engineState.FREEKICK_CELEB ||match.engineState == cMatch.enums.engineState.TAKE_FREEKICK ||match.engineState == cMatch.enums.engineState.TAKE_CORNER ||match.engineState == cMatch.enums.engineState.TAKE_PC ||match.engineState == cMatch.enums.engineState.TAKE_GOALKICK ||match.engineState == cMatch.enums.engineState.TAKE_DROP)
			{
				string team = (string) match.engineStateInfo["team"];
				int playerNum = (int) match.engineStateInfo["playerNum"];
				ret = match.referee.getRotationToFacePlayer(match.teams [team].players [playerNum], time, true);
			}
			else
			{
				ret = getRotationFromVel( time, flip);
			}

			return ret;
		}
		
		public float getRotationFromVel( float time, bool flip = false ){
			float startRad = 0;
			if ( flip ){
				startRad = (float)Math.PI/2;
			}
			v3d vel = getVelocity(time);
			// A stopped referee keeps his last heading. flip adds a quarter turn, and lastRot is
			// shared with the face-ball and face-player methods.
			if ( vel.vy != 0 || vel.vx != 0 )
				lastRot = Mathf.Atan2(vel.vy, vel.vx);
			return lastRot + startRad;
		}

		public float getRotationToFaceBall( float time, bool flip = false ){
			cMatch match = soccerEngine.match;
			cBall ball = match.ball;
			float startRad = 0;
			if ( flip ){
				startRad = (float)Math.PI/2;
			}

			v3d refPos = currentPitchPos;
			v3d ballPos = v3d.clone( ball.currentPos);
			v3d appVec = v3d.sub( ballPos, refPos, false );
			lastRot = Mathf.Atan2(appVec.vy, appVec.vx);
			
			return lastRot + startRad;
		}
	
		public float getRotationToFacePlayer( cPlayer player, float time, bool flip = false ){
			float startRad = 0;
			if ( flip ){
				startRad = (float)Math.PI/2;
			}
			
			v3d refPos = getPosition(time);
			v3d playerPos = player.getPosition(time);
			v3d appVec = v3d.sub( playerPos, refPos, false );
			lastRot = Mathf.Atan2(appVec.vy, appVec.vx);
			
			return lastRot + startRad;
		}

		/// <summary>
		/// Speed comes from how far the model moved on screen, divided by the time scale to give
		/// the rate at normal speed. At scale 0 it is left undivided.
		/// </summary>
		public void UpdateSpeedAndRotation( float liveTime )
		{
			// SPEED
			if (SeController.instance.TimeScale == 0)
			{
				speedThisFrame = GetCurrentSpeed();
			}
			else
			{
				speedThisFrame = GetCurrentSpeed() / SeController.instance.TimeScale;
			}

			rotationThisFrame = getRotation( liveTime, true);

			
			// ROTATION
			rotationFromVelThisFrame = getRotationFromVel( liveTime, true );
			currentVisual.playerAnimator.SetLayerWeight(4, currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(4).IsTag("Off") ? 0f : 1f);

			rotationThisFrame = rotationThisFrame*Mathf.Rad2Deg;
			rotationFromVelThisFrame= rotationFromVelThisFrame*Mathf.Rad2Deg;
			
			
			float deltaAngle = 0.0f;
			
			// rotationDiff is -1 when heading and travel differ by more than 90°, so he walks
			// backwards with a negative speed.
			if ( Mathf.Abs(Mathf.DeltaAngle( rotationThisFrame, rotationFromVelThisFrame )) > 90.0f )
			{
				rotationDiff = -1.0f;
			}
			else
			{
				rotationDiff = 1.0f;
			}
			
			// Delta times are multiplied by the time scale, so with the scale at 0 no smoothing
			// moves on.
			speed = Mathf.SmoothDamp( speed, (speedThisFrame * rotationDiff), ref velocity, smoothAmountSpeed, 20.0f, SeController.UnityDeltaTime * SeController.instance.TimeScale);
			
			deltaAngle = Mathf.DeltaAngle( rotationThisFrame, rotationFromVelThisFrame );
			

			turnRight = deltaAngle > 0.0f;
				
			deltaAngle = Mathf.Abs(deltaAngle);
	
			// deltaAngle becomes 0 for straight on or straight back and 1 at a right angle: 30°
			// gives 0.33 and 120° gives 0.67. turnAmountNormalised is its complement and scales
			// the Speed parameter.
			if ( deltaAngle > 90.0f )
			{
				deltaAngle = 1.0f - ((deltaAngle/90.0f) - 1.0f) ;
			}
			else
			{
				deltaAngle = deltaAngle/90.0f;
			}

			turnAmountNormalised = 1.0f - deltaAngle;
		
			// The strafe target is the normalised angle times |speed|, clamped to ±5 and made
			// negative for a right turn.
			deltaAngle = deltaAngle * Mathf.Abs(speed);

			deltaAngle = Mathf.Min(5.0f, deltaAngle);
			deltaAngle = Mathf.Max(-5.0f, deltaAngle);
			
			if ( turnRight )
			{
				deltaAngle = deltaAngle * -1.0f;
			}
		
			//UPDATE ROTATION
			rotation = Mathf.SmoothDampAngle( rotation, rotationThisFrame, ref rotationChange, 0.1f, Mathf.Infinity, SeController.UnityDeltaTime * SeController.instance.TimeScale);

			if ( float.IsNaN(rotation))
			{
				rotation = 0;
			}

			// posLastFrame is taken before the model moves, so the next call's GetCurrentSpeed
			// measures this call's move.
			posLastFrame = currentVisual.playerObject.transform.position;
			
			Vector3 newPos = SeController.pitchToScreen(getPosition( liveTime));
			currentVisual.playerObject.transform.position = newPos;

			currentVisual.playerAnimator.speed = SeController.instance.TimeScale;
			Vector3 objectRotation = currentVisual.playerPivot.transform.localEulerAngles;
			currentVisual.playerPivot.transform.localEulerAngles = new Vector3(objectRotation.x, rotation, objectRotation.z);
			
			strafeValue = Mathf.SmoothDamp( strafeValue, deltaAngle, ref turnVelocity, smoothAmountRotation, Mathf.Infinity, SeController.UnityDeltaTime * SeController.instance.TimeScale);
			

			strafeValue = Mathf.Min(5.0f, strafeValue);
			strafeValue = Mathf.Max(-5.0f, strafeValue);
	
			// When he is nearly still, strafe follows the turning rate instead, so turning on the
			// spot still animates.
			if ( Mathf.Abs( speed ) < 0.2f)
			{
				strafeValue = rotationChange/180.0f;
				strafeValue = Mathf.Min(5.0f, strafeValue);
				strafeValue = Mathf.Max(-5.0f, strafeValue);
			}
			
			currentVisual.playerAnimator.SetFloat("Speed", speed*turnAmountNormalised);
			currentVisual.playerAnimator.SetFloat("Strafe", strafeValue);
		}

		private float GetCurrentSpeed()
		{
			speedNow = (currentVisual.playerObject.transform.position - posLastFrame).magnitude;
			// A fixed factor turns the screen displacement into the Speed value.
			speedNow = speedNow * 46.087f;
			return speedNow;
		}
		
		private float speedNow;
		
		public void MovePlayer( v3d newPos )
		{
			var pitchPos = SeController.pitchToScreen(newPos);
			currentVisual.playerObject.transform.localPosition = pitchPos;
		}
	}
}
