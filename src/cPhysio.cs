using UnityEngine;

namespace cyberio
{
	public class cPhysioState {
		public int physioState;			//0=no intervention, 1=move to foul pos, 2=walk back to right pos
		public cRun movement;
	};

	public class cPhysio
	{
		public cRun movement;						//object representing current direction and speed, and when it happened (in the coming pass)
		public int physioState;
		public cSoccerEngine soccerEngine;		//reference to the structure representing the whole game
		private cMatch match;							//reference to the match object within the global structure

		public SeController.PlayerVisuals currentVisual;				//reference to the player model for the ball carrier
		public float lastRot;

		public float speedThisFrame;
		public float speed;				// current forward speed of the player
		public float velocity;
	
		public float rotationThisFrame;
		public float rotation;			// model rotation
		public float rotationChange;
	
		public float strafeValue;		// sideways speed of the player
		public float turnVelocity;
	
		public v3d currentPitchPos = new v3d(0f,0f,0f);		// where the player currently is on the pitch
		public Vector3 posLastFrame = new Vector3();			// where the player was in the last frame, used to calculate speed
		private float smoothAmountRotation = 0.05f;					// number of seconds to rotate 180 degrees when the player turns
		private float smoothAmountSpeed = 0.05f;						// number of seconds to accelerate/decelerate a player
		private float rotationFromVelThisFrame;
		private float rotationToBallThisFrame;
		private float rotationDiff;
		private float turnAmountNormalised;
		private bool turnRight;
	
		public cPhysio(cSoccerEngine soccerEngine) {
			this.soccerEngine = soccerEngine;
			this.match = soccerEngine.match;
			movement = new cRun (new v3d(0f, 0f, 0f), new v3d(0f, 0f, 0f), 0, null);
			physioState = 0;
		} // cPhysio
		
		public void initState() {
			movement = new cRun (new v3d(0f, 0f, 0f), new v3d(0f, 0f, 0f), 0, null);
			physioState = 0;
		} // initState
		
		/// <summary>
		/// Reuses oldState and its movement object when given, so repeated snapshots overwrite one
		/// cPhysioState instead of allocating; pass null to get a fresh copy.
		/// </summary>
		public cPhysioState saveState(cPhysioState oldState = null) {
			var newState = oldState;
			if (newState == null) { newState = new cPhysioState(); }
			cRun oldmovement = null;
			if (oldState != null) { oldmovement = oldState.movement; }
			newState.movement = cRun.copy(movement, oldmovement);
			newState.physioState = physioState;
			return newState;
		} // savestate
		
		/// <summary>
		/// A null state resets the medic to idle with no movement rather than leaving the previous
		/// run in place.
		/// </summary>
		public void loadState(cPhysioState state) {
			if (state != null) {
				movement = cRun.copy(state.movement, null);
				physioState = state.physioState;
			} else {
				initState();
			}
		} //loadstate
		
		/// <summary>
		/// The medic counts as active during 402, 403 and 404, during a 405 reset that directly
		/// follows one of those, and during 406 or 407; a 405 after any other state does not count.
		/// </summary>
		public bool physioInPlay() {
			//the play just finished currently
			int engineState1 = this.soccerEngine.match.engineState;
			int prevEngineState1 = this.soccerEngine.match.prevEngineState;
			bool inPlay 		= ((engineState1 == 403) 		|| (engineState1 == 404) 	|| (engineState1 == 402));
			bool prevInPlay 	= ((prevEngineState1 == 403) 	|| (prevEngineState1 == 404) || (prevEngineState1 == 402));
			bool resetting 		= (engineState1 == 405);
			bool substitution 	= ((engineState1 == 406) || (engineState1 == 407));
			return (inPlay || (prevInPlay && resetting) || substitution);
		} // physioInPlay
		
		public void setPhysioState(int physioState) {
			this.physioState = physioState;
		} //setPhysioState
		
		/// <summary>
		/// Role is only ever 0 or 1 here, so this never sets state 2 from cPhysioState.
		/// </summary>
		public void runState() {
			//work out the role required
			int engineState1 = this.soccerEngine.match.engineState;
			int prevEngineState1 = this.soccerEngine.match.prevEngineState;
			int role = 0;
			if (physioInPlay()) {
				role = 1;
			} else {
				role = 0;
			}
			setPhysioState(role);
		} // runState
		
		/// <summary>
		/// Collapses the current run to a stationary run at the position reached after
		/// nextStateInterval, so the next state starts from rest there.
		/// </summary>
		public void prepareNextState(float nextStateInterval) {
			//return the expected position in the next state and the expected run in the next state
			v3d newPos = null;
			v3d newVel = null;
			newPos = cRun.position(movement, nextStateInterval);
			newVel = new v3d(0f, 0f, 0f);
			movement = new cRun(newPos, newVel, 0.0f, null);
		}
		
		public v3d getPosition(float interval) {
			var pos = cRun.position(movement, interval);
			return pos;
		} // getPosition
		
		public v3d getVelocity(float interval) {
			return cRun.velocity(movement, interval);
		} // getVelocity
		
		/// <summary>
		/// Speed is drawn between jog and sprint; walkBackSpeed is drawn but not used in this
		/// method. Returns the seconds to reach foulPos, e.g. 30 units at 6 units per second gives
		/// 5.
		/// </summary>
		public float runToFoulPos(v3d foulPos, float time) {
			//run off to a point just off the pitch
			var movements = cMatchSetup.movements;
			var fastMin = movements ["jog"];
			var fastMax = movements ["sprint"];
			var slowMin = movements ["walk"];
			var slowMax = movements ["jog"];
			var jogSpeed = this.soccerEngine.rand.minMax(fastMin, fastMax);
			var walkBackSpeed = this.soccerEngine.rand.minMax(slowMin, slowMax);
			var places = this.soccerEngine.places;
			var foulToTunnel = v3d.sub(foulPos, places.tunnel, true);			//get the vector between target and foul
			var foulDistance = v3d.length(foulToTunnel);								//distance between foul and target
			var foulTime = foulDistance/jogSpeed;									//time taken to cover distances
			var foulVel = v3d.clone(foulToTunnel);												//make velocity from vector between the 2 points
			v3d.normalize(foulVel);
			v3d.scale(foulVel, jogSpeed);
			movement = new cRun(places.tunnel, foulVel, 0, null);
			// The second section starts at foulTime, so the medic stops exactly at foulPos rather
			// than overshooting along foulVel.
			cRun.addSection(movement, foulTime, foulPos, new v3d(0f,0f,0f), null);	// when he gets to the foul, he stands still
			return foulTime;
		} // runToFoulPos
		
		/// <summary>
		/// The run has no stopping section, so the medic keeps moving past the tunnel unless the
		/// caller replaces the movement after the returned time; speed must be non-zero or the time
		/// divides by zero.
		/// </summary>
		public float withdrawFromPos(float speed) {
			//jog from where we are now to the position for the state we are about to switch to
			var places = soccerEngine.places;
			var now = getPosition(0);
			var nowToPos = v3d.sub(places.tunnel, now, true);
			var nowToPosDist = v3d.length(nowToPos);
			var walkTime = nowToPosDist/speed;
			v3d.normalize(nowToPos);
			v3d.scale(nowToPos, speed);
			movement = new cRun(now, nowToPos, 0, null);
			return walkTime;
		} // withdrawFromPos

		/// <summary>
		/// Takes a copy of vPoint, so the caller's point is never changed by the vector helpers.
		/// </summary>
		public void move(v3d vPoint, float speed) {
			//change the direction we are running in now, to target vPoint
			vPoint = v3d.clone(vPoint);
			var currPos = this.getPosition(0f);
			var displacement = v3d.sub(vPoint, currPos, true);
			v3d.normalize(displacement);
			var velocity = v3d.scale(displacement, speed, true);
			movement = new cRun(currPos, velocity, 0, null);
		} // move
		
		public void setRun(cRun run) {
			this.movement = run;
		} //setRun
	
		public void standStill() {
			// stand still facing the same way
			movement = new cRun(this.getPosition(0), new v3d(0f, 0f, 0f), 0, null);
		} // standStill

		/// <summary>
		/// During 401 and 403 the medic faces the player named in engineStateInfo, which must then
		/// hold a "team" string and a "playerNum" int; the flip flag is always true for that case.
		/// </summary>
		public float getRotation(float time, bool flip=false, bool overrideToFaceGoal = false) {
			var match = this.soccerEngine.match;
			float rotate = 0f;
			if (match.engineState == engineStates.INJURY_PHYSIO_RUN_ON) {
				rotate = this.getRotationFromVel(time, flip);											// run in the direction of velocity
			} else if ((match.engineState == engineStates.INJURY_PHYSIO_ASSESS) || (match.engineState == engineStates.INJURY_ASSESS)) {
				var team = (string)match.engineStateInfo["team"];
				var playerNum = (int)match.engineStateInfo["playerNum"];
				rotate = match.physio.getRotationToFacePlayer(match.teams[team].players[playerNum], time, true);					// face the player named in the engine state
			} else {
				rotate = this.getRotationFromVel(time, flip);											// else, run in the direction of velocity
			}
			return rotate;
		} // getRotation

		public float getRotationFromVel(float time, bool flip=false) {
			//run along in the direction of our velocity
			float addRotation = 0f;
			if (flip) {																				// add 90 degs because of the flip
				addRotation = Mathf.PI/2;
			}
			var vel = getVelocity(time);
			// A zero velocity keeps the last angle, so a standing medic keeps his facing instead
			// of snapping to 0.
			if ((vel.vy != 0f) || (vel.vx != 0f)) {
				lastRot = Mathf.Atan2(vel.vy, vel.vx);		// use velovelity to determine the rotation
			}
			return lastRot+addRotation;
		} // getRotationFromVel

		public float getRotationToFaceBall(float time, bool flip=false) {
			var match = this.soccerEngine.match;
			var ball = match.ball;
			float addRotation = 0f;
			if (flip) {																				// add 90 degs because of the flip
				addRotation = Mathf.PI/2;
			}
			// Uses currentPitchPos, not getPosition(time), so time has no effect on this angle.
			var worldPos = this.currentPitchPos;												// get current position of this player
			var delta = v3d.clone(ball.currentPos);
			worldPos = v3d.sub(delta, worldPos, false);																		// find the vector to the ball
			lastRot = Mathf.Atan2(worldPos.vy, worldPos.vx);				// point in that direction
			return lastRot + addRotation;
		} // getRotationToFaceBall

		public float getRotationToFacePlayer(cPlayer player, float time, bool flip=false) {
			var match = this.soccerEngine.match;
			var ball = match.ball;
			float addRotation = 0f;
			if (flip) {																				// add 90 degs because of the flip
				addRotation = Mathf.PI/2;
			}
			var worldPos = this.getPosition(time);													// get current position of this player
			var delta = player.getPosition(time);
			worldPos = v3d.sub(delta, worldPos, false);																		// find the vector to the other player
			lastRot = Mathf.Atan2(worldPos.vy, worldPos.vx);				// point in that direction
			return lastRot + addRotation;
		} // getRotationToFacePlayer

		public void UpdateSpeedAndRotation(float liveTime) {
			// this method applies [unity] animations to make the player model move in a realistic way, decoupling 
			// the logical player positions from the graphical model position and running animations 
			
			// SM18 MAGIC VALUE: 24.375 * 1.89f (feet to pitch co-ords * visual model scale)
			// this allows a player in the model running at full speed to look like he's moving at full speed
			// without this, his feet move faster than expected

			// update the player's current speed (player co-ords per frame, where a frame is 1/25 of a second)
			if (SeController.instance.TimeScale == 0f) {
				this.speedThisFrame = GetCurrentSpeed();									
			} else {
				this.speedThisFrame = GetCurrentSpeed() / SeController.instance.TimeScale;
			}
			this.rotationThisFrame = this.getRotation(liveTime, true);						// get the Unity-ready (radians) rotation of the model based on player velocity and engine state
			this.rotationFromVelThisFrame = this.getRotationFromVel(liveTime, true);
			currentVisual.playerAnimator.SetLayerWeight(5, (currentVisual.playerAnimator.GetCurrentAnimatorStateInfo(5).IsTag("Off"))?0f:1f); // HACK: pitch crowd guys fail to rotate because the active layer is an old, looping animation


			this.rotationThisFrame *= Mathf.Rad2Deg;										// Unity also uses degrees
			this.rotationFromVelThisFrame *= Mathf.Rad2Deg;
			
				// speed up the visuals when the player is running backwards   
				if (Mathf.Abs(Mathf.DeltaAngle(rotationThisFrame, rotationFromVelThisFrame)) > 90f) {
					rotationDiff = -1f;
				} else {
					rotationDiff = 1f;
				}
		
			// 'accelerate' model to current speed
			speed = Mathf.SmoothDamp(speed, speedThisFrame * rotationDiff, ref velocity, smoothAmountSpeed, 20f, SeController.UnityDeltaTime * SeController.instance.TimeScale);

			var delta2 = Mathf.DeltaAngle(rotationThisFrame, rotationFromVelThisFrame);
			turnRight = (delta2 > 0f);
			float rotateValue = Mathf.Abs(delta2);
			
			// work out how much of a full turn the player is making (e.g. a player running 90 degrees to the model would be 'turning' 0.5 of a full 180 degree turn)
			if (rotateValue > 90) {
				rotateValue = 1f - ((rotateValue/90f)-1f);
			} else {
				rotateValue /= 90f;
			}
			
			// Forward animation speed is scaled by this, so running fully sideways gives zero
			// forward speed and pure strafe.
			turnAmountNormalised = 1f - rotateValue;
			rotateValue *= Mathf.Abs(speed) * 1f;										// make a player running sideways to a turn turn at the same speed as running forwards
		
			rotateValue = Mathf.Min(5, rotateValue);										// limit turn value
			rotateValue = Mathf.Max(-5, rotateValue);
		
			if (turnRight) {
				rotateValue *= -1f;
			}
			
			// update the player's current rotation value, smoothed over time
			rotation = Mathf.SmoothDampAngle(rotation, rotationThisFrame, ref rotationChange, 0.1f, Mathf.Infinity, SeController.UnityDeltaTime * SeController.instance.TimeScale);
			// A NaN angle would corrupt the transform and stay NaN through later smoothing, so it
			// is reset to 0.
			if(float.IsNaN(rotation)) {
				rotation = 0;
			}
			
			// Must be read before the new position is written, or next frame's GetCurrentSpeed
			// would measure zero distance.
			posLastFrame = currentVisual.playerObject.transform.position;					// store the player's current position for use in calculating speed next frame
			
			Vector3 nextPos = SeController.pitchToScreen(this.getPosition(liveTime));				// update the player's position in the model
			
			currentVisual.playerObject.transform.position = nextPos;
			currentVisual.playerAnimator.speed = SeController.instance.TimeScale;			// HACK: this should really be handled in one place somewhere (TimeFactorChanged())
			
			Vector3 currentRot = currentVisual.playerPivot.transform.localEulerAngles;		// apply the player's rotation values to the running animations
			currentVisual.playerPivot.transform.localEulerAngles = new Vector3(currentRot.x, rotation, currentRot.z);
			
			strafeValue = Mathf.SmoothDamp(strafeValue, rotateValue, ref turnVelocity, smoothAmountRotation, Mathf.Infinity, SeController.UnityDeltaTime * SeController.instance.TimeScale);
			strafeValue = Mathf.Min(5, strafeValue);										// limit turn value
			strafeValue = Mathf.Max(-5, strafeValue);

			// Below 0.2 the strafe follows the angular speed of the turn itself, so a standing
			// medic still turns on the spot.
			if (Mathf.Abs(speed) < 0.2f) {												// if the player's standing still, make him turn gradually
				strafeValue = rotationChange / 180f;										// rotationChange is the angular speed of the rotation itself
				strafeValue = Mathf.Min(5, strafeValue);								// limit turn value
				strafeValue = Mathf.Max(-5, strafeValue);
			}

			currentVisual.playerAnimator.SetFloat("Speed", speed * turnAmountNormalised);	// apply final speed and strafe values to the running animations
			currentVisual.playerAnimator.SetFloat("Strafe", strafeValue);
		} // UpdateSpeedAndRotation

		private float speedNow;

		private float GetCurrentSpeed() {
			//This works out how far a player has travelled since they were last sent a position. Because it's sent in 'metres', it needs factoring accordingly
			speedNow = (currentVisual.playerObject.transform.position - posLastFrame).magnitude;
			// Converts screen distance per frame back to engine units; 46.087 is the 24.375 * 1.89
			// factor described above.
			speedNow *= 46.087f;
			return speedNow;
		}  // GetCurrentSpeed

		/// <summary>
		/// Writes localPosition, whereas UpdateSpeedAndRotation writes world position.
		/// </summary>
		public void MovePlayer(v3d newPos) {
			Vector3 nextPos = SeController.pitchToScreen(newPos);
			currentVisual.playerObject.transform.localPosition = nextPos;
		}
	};
}
