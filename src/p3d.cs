/*
 * Predicts a ball's path as a list of curve sections. Each section holds a start time, position,
 * velocity and force, and motion is evaluated from it directly: height under constant force, and
 * horizontal travel with exponential drag, using the air rate in flight and the friction rate once
 * rolling. The constructor sets defaults, preCalcSections rebuilds the sections bounce by bounce,
 * and position, velocity and force look up the section for a time and evaluate it. genPoints
 * samples the path into a ball's buffer, which prunePoints, collidePoints and stayInBox scan,
 * while serialize and deserialize move the state to and from p3dState.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
namespace cyberio
{
	public class p3d
	{
		public v3d vInitPosition;
		public v3d vInitVelocity;
		public v3d vForce;
		public int maxBounces;
		public float[] bounceRatios;
		public float friction;
		public float airFriction;
		public float frictionHeight;
		public float mass;
		/// <summary>
		/// Static overrides shared by every p3d, filled by configureGlobal and read by
		/// createGlobals. Values are unboxed with exact casts, so maxBounces must be stored as an
		/// int and mass or friction as a float, or the cast throws InvalidCastException.
		/// </summary>
		public static Dictionary<string, object> globalProperties = new Dictionary<string, object>();
		public List<cCurveSection> curveSections;
		/// <summary>
		/// Count of valid entries in curveSections; a reused p3dState can keep older entries past
		/// this count, so readers loop to numSections rather than to the list's Count.
		/// </summary>
		public int numSections;
		public p3d (v3d pos, v3d vel)
		{
		  // A start below ground is lifted to z = 0 so the ground-bounce and rolling tests see a
		  // point on the ground.
		  if (pos.vz < 0f) {
		    pos.vz = 0f;
		  }
		  this.vInitPosition = cyberio.v3d.clone(pos);
		  this.vInitVelocity = cyberio.v3d.clone(vel);
		  // z is vertical, with gravity pulling toward negative z; preCalcSections needs vForce.vz
		  // below zero to compute any bounce.
		  this.vForce = new v3d(0f, 0f, -9.81f);
		  this.maxBounces = 5;
		  // Index 0 scales the vertical speed after a ground bounce and index 1 the horizontal
		  // speed, both here and in preCalcSections.
		  this.bounceRatios = new float[] {0.5f, 0.9f};
		  this.friction = 0.3f;
		  this.airFriction = 0.1f;
		  this.frictionHeight = 0.05f;
		  this.mass = 0.4f;
		  this.curveSections = new List<cCurveSection>();
		  this.numSections = 0;
		  // A ball that starts on the ground while moving down is bounced at once. The vertical
		  // part is saved and scaled by bounceRatios[0], vz is zeroed so the scale call touches
		  // only x and y, and then the saved value is put back. For example, a bounced vz of 4
		  // with horizontal (3, 4) becomes vz 2 with horizontal (2.7, 3.6).
		  if (vInitPosition.vz <= 0 && vInitVelocity.vz < 0) {
		    this.vInitVelocity = v3d.bounceZ(vInitVelocity);
		    float vz = this.vInitVelocity.vz * this.bounceRatios[0];
		    this.vInitVelocity.vz = 0f;	
		    v3d.scale(this.vInitVelocity, this.bounceRatios[1], false);
		    this.vInitVelocity.vz = vz;
		  }
		}
		/// <summary>
		/// Factory used by preCalcSections, deserialize and the time lookups.
		/// </summary>
		public cCurveSection createCurveSection (float t, v3d pos, v3d vel, v3d force)
		{
		    cCurveSection newSection = new cCurveSection(t, pos, vel, force);
		    return newSection;
		}
		/// <summary>
		/// Applies whichever keys are present in globalProperties over this instance's defaults;
		/// missing keys leave the current values. vForce goes through v3d.clone, and the other
		/// values are assigned directly.
		/// </summary>
		private void createGlobals() {
		  if (p3d.globalProperties.ContainsKey("maxBounces")) {
		    this.maxBounces = (int)p3d.globalProperties["maxBounces"];
		  }
		  if (p3d.globalProperties.ContainsKey("mass")) {
		    this.mass = (float)p3d.globalProperties["mass"];
		  }
		  if (p3d.globalProperties.ContainsKey("bounceRatios")) {
		    this.bounceRatios = (float[])p3d.globalProperties["bounceRatios"];
		  }
		  if (p3d.globalProperties.ContainsKey("friction")) {
		    this.friction = (float)p3d.globalProperties["friction"];
		  }
		  if (p3d.globalProperties.ContainsKey("vForce")) {
		    this.vForce = v3d.clone((v3d)p3d.globalProperties["vForce"]);
		  }
		}
		
		/// <summary>
		/// Rebuilds curveSections from the initial state. A working copy, pathStep, holds the
		/// current segment. Each pass solves the time to the next ground contact, may shorten it to
		/// the first goal-frame or side-plane crossing along the straight chord to that landing
		/// point, changes the velocity there, and appends a section starting at the cumulative
		/// time. The loop ends on zero time, after maxBounces + 1 passes, or once a rolling segment
		/// finishes without a hit.
		/// </summary>
		public void preCalcSections(bool checkGoal = false, bool checkSides = false) {
		  v3d goalPlaneNorm = new v3d(0,0,0);
		  float lowestRatio = 1f;
		  float goalBounceRatio = -1f;
		  float lastTime = 0f;
		  float halfPitchLength = cSoccerEngine.pitchHalfLength;
		  float halfPitchWidth = cSoccerEngine.pitchHalfWidth;
		  // check the side line, in case ball has an initial position near
		  // the sideline
		  if (Math.Abs(this.vInitPosition.vx) > (halfPitchLength - 0.25f) && this.vInitPosition.vx * this.vInitVelocity.vx > 0.0f
		    || Math.Abs(this.vInitPosition.vy) > (halfPitchWidth - 0.25f) && this.vInitPosition.vy * this.vInitVelocity.vy > 0.0f
		  ) {
		      // The start is within 0.25 of an end or side line and moving outward, because the
		      // position and velocity components share a sign; for example, x = 52.4 with vx = 3
		      // when the half length is 52.5. Such a ball gets both the goal and side checks,
		      // whatever the caller asked for.
		      checkGoal = true;
		      checkSides = true;
		  }
		  // Section 0 starts at t = 0 with the initial state, so the time lookups find a section
		  // for any t.
		  this.curveSections = new List<cCurveSection>();
		  this.curveSections.Add(this.createCurveSection(0f, this.vInitPosition, this.vInitVelocity, this.vForce));
		  this.numSections = 1;
		  // if the force is not pulling down, no point in further calculations
		  if (this.vForce.vz >= 0f) {
		    // Without a downward force no ground contact can be solved, so the path stays a single
		    // section.
		    return;
		  }
		  // clone copies the state but not the sections, so pathStep's position and velocity fall
		  // back to its own initial state and use segment-relative time. Advancing its
		  // vInitPosition and vInitVelocity each pass moves the evaluation to the next segment
		  // without touching this object's start.
		  p3d pathStep = this.clone();
		  
		  bool reachedEnd = false;
		  bool tookGoal = false;
		  
		  v3d vPos = null;
		  v3d vel = null;
		  v3d bounceVel = null;
		  v3d vForce = null;
		  float totalTime = 0f;
		  // Decay rates per unit mass: horizontal speed falls as exp(-rate * t), so friction 0.3
		  // and mass 0.4 give a rolling rate of 0.75 per second.
		  float tookGoalFriction = this.friction / this.mass;
		  float airGoalFriction = this.airFriction / this.mass;
		  float tmpAirGoalFriction = airGoalFriction;
		  
		  v3d hitPos = null;
		  // The roll is taken to end when the horizontal speed decays to this value.
		  float ballRadiusTollerance = 0.01f;
		  float halfGoalMouth = 3.66f;
		  float goalX = halfPitchLength;
		  float goalZ = 2.44f;
		  
		 /*
		  * Planes making up the goal
		  */
		  float postOffset = 0.03f;
		  // Each array lists pairs of a point on a plane and its normal, at indices 2k and 2k + 1.
		  // The Collide set is used only for the start test below. NoPost moves the post and side
		  // planes inward by postOffset, and Miss moves them outward with the normals reversed so
		  // they face away from the net. The x of index 0 is later mirrored to the end the ball is
		  // heading for.
		  v3d[] goalPlaneGuideV3DCollide = new v3d[] {
		    new v3d(goalX + 1.8f, 0f, 0f), new v3d(-1f, 0f, 0f),		// left post (+x)
		    new v3d(goalX, -3.66f, 0f), new v3d(0f, 1f, 0f),		// front plane (-y)
		    new v3d(goalX, 3.66f, 0f), new v3d(0f, -1f, 0f),		// back plane (+y)
		    new v3d(goalX, 3.66f, goalZ), new v3d(0f, 0f, -1f)	// top plane (-z)
		  };
		  v3d[] goalPlaneGuideV3DNoPost = new v3d[] {
		    new v3d(goalX + 1.8f - postOffset, 0f, 0f), new v3d(-1f, 0f, 0f),		// left post (+x)
		    new v3d(goalX, -3.66f + postOffset, 0f), new v3d(0f, 1f, 0f),		// front plane (-y)
		    new v3d(goalX, 3.66f - postOffset, 0f), new v3d(0f, -1f, 0f),		// back plane (+y)
		    new v3d(goalX, 3.66f, goalZ), new v3d(0f, 0f, -1f)	// top plane (-z)
		  };
		  v3d[] goalPlaneGuideV3DMiss = new v3d[] {
		    new v3d(goalX + 1.8f + postOffset, 0f, 0f), new v3d(1f, 0f, 0f),
		    new v3d(goalX, -3.66f - postOffset, 0f), new v3d(0f, -1f, 0f),
		    new v3d(goalX, 3.66f + postOffset, 0f), new v3d(0f, 1f, 0f),
		    new v3d(goalX, 3.66f, goalZ), new v3d(0f, 0f, 1f)	// top plane (+z)
		  };
		  v3d[] goalPlaneGuideV3D = goalPlaneGuideV3DCollide;
		  bool checkIn = true;
		  // A start lies behind plane k when dot(point, normal) exceeds dot(start, normal). With
		  // the Collide set this clears checkIn when x > goalX + 1.8, |y| > 3.66 or z > 2.44. A
		  // start of (0, 5, 0) fails the y test, so the outward Miss planes are used.
		  if (checkGoal) {
		    // check above and below goal
		    for (int goalIdx = 0; goalIdx < 4; goalIdx++) {
		      if (v3d.dot(goalPlaneGuideV3D[goalIdx * 2], goalPlaneGuideV3D[goalIdx * 2+1]) 
		      > v3d.dot(this.vInitPosition, goalPlaneGuideV3D[goalIdx * 2 + 1])
		      ) {
		        checkIn = false;
		        break;
		      }
		    }
		  }
		  if (checkIn) {
		     goalPlaneGuideV3D = goalPlaneGuideV3DNoPost;
		  }
		  else {
		    goalPlaneGuideV3D = goalPlaneGuideV3DMiss;
		  }
		  // if the launch is going down, extrapolate where it will hit the ground
		  for (int numBounces = 0; numBounces < this.maxBounces + 1; numBounces++) {
		    float thisForce = pathStep.vForce.vz;
		    float vz1 = pathStep.vInitVelocity.vz;
		    float vz0 = pathStep.vInitPosition.vz;
		    
		    //  a special case for a stationary object
		    if (vz0 <= 0f && vz1 == 0) {
		      // For a ball resting on the ground, the roll time solves v * exp(-k t) = 0.01. With
		      // v = 2 and k = 0.75, ln(0.005) = -5.298 gives t ≈ 7.06 s. If v is 0.01 or less, or
		      // zero so the ratio is infinite, the result is not positive and Max leaves 0, which
		      // ends the loop.
		      float fExp = ballRadiusTollerance / v3d.getLengthXY(pathStep.vInitVelocity);
		      float timeOut = -(float)Math.Log(fExp) /  (tookGoalFriction);                     
		      totalTime = Math.Max(0f, timeOut);
		    }
		    else {
		      if (vz0 < 0) {
		        vz0 = 0;
		      }
		      // Landing time comes from z0 + vz t + g t² / 2 = 0 with g < 0, taking the later
		      // root. For vz = 5, z0 = 0 and g = -9.81, both terms are about 0.51, so totalTime ≈
		      // 1.02 s, measured from this segment's start.
		      float timeBounce1 = (float)Math.Sqrt(vz1*vz1 -2*thisForce*(vz0)) / thisForce;
		      totalTime = -vz1 / thisForce - timeBounce1;
		    }
		    // A negative square-root argument yields NaN; treating it as zero stops the path at
		    // the zero-time check.
		    if (Single.IsNaN(totalTime)) {
		      totalTime = 0;
		    }
		    // lowestRatio is the fraction along the chord, from the segment start to the landing
		    // point, where the first obstacle lies; 1 means none.
		    lowestRatio = 1f;
		    
		    // check bounds, goal etc
		    if (checkGoal && totalTime > 0) {
		      v3d rayStart = pathStep.vInitPosition;
		      // Goal and side tests treat the segment as the straight chord between rayStart and
		      // this landing point, not as the curve.
		      vPos = pathStep.position(totalTime);
		      // Moves the back plane to the end whose x sign matches the landing point.
		      goalPlaneGuideV3D[0].vx = Math.Abs(goalPlaneGuideV3D[0].vx) * Math.Sign(vPos.vx);
		      // Once the ball is rolling, a segment that meets no obstacle ends the path; every
		      // hit found below clears reachedEnd again.
		      if (tookGoal) {
		        reachedEnd = true;
		      }
		      if (checkIn) {
		          // Turns the back-plane normal toward the pitch centre, so the inside of the net
		          // is met from the front.
		          goalPlaneGuideV3D[1].vx = - Math.Sign(vPos.vx);
		          // left goal post
		          for (int goalIdx = 0; goalIdx < 3; goalIdx++) {
		            v3d pPos = goalPlaneGuideV3D[goalIdx * 2];
		            v3d plNorm = goalPlaneGuideV3D[goalIdx * 2 + 1];
		            cVecFloat goalPlaneCollide = this.intersectGoalPlane(rayStart, vPos, pPos, plNorm);
		            // Keeps the earliest crossing that lies beyond the goal line, which is inside
		            // the net.
		            if (goalPlaneCollide != null && goalPlaneCollide.t < lowestRatio
		              && Math.Abs(goalPlaneCollide.pos.vx) > halfPitchLength) {
		              lowestRatio = goalPlaneCollide.t;
		              goalPlaneNorm = plNorm;
		              hitPos = goalPlaneCollide.pos;
		              goalBounceRatio = -1f;
		              reachedEnd = false;
		              // The velocity update after a hit sets v' = v + n (v·n) g for ratio g. A
		              // ratio of -1 only removes the normal component, while -1.05 sends back 5%
		              // of it. The stronger rebound applies to hits more than 2.66 from the centre
		              // in y, or above 2 m.
		              if (Mathf.Abs(hitPos.vy) > (halfGoalMouth - 1f)|| hitPos.vz > 2f * 1.0f) {
		                 goalBounceRatio = -1.05f;
		              }
		            }
		          }
		          // hit the top 
		          float barForce = pathStep.vForce.vz;
		          float barVz = pathStep.vInitVelocity.vz;
		          float plDist = goalPlaneGuideV3D[6].vz - pathStep.vInitPosition.vz;
		          // The crossbar is tested from below only while the ball rises. The earlier root
		          // of d = vz t + g t² / 2 gives when the ball reaches bar height, and dividing by
		          // totalTime makes it a chord fraction. A ball already above the bar uses d = 0,
		          // and one that never reaches it gets NaN, which fails every comparison and is
		          // skipped.
		          if (barVz > 0) {
		            if (plDist < 0) {
		              plDist = 0.0f;
		            }
		            float timeOut = (float)Math.Sqrt(barVz*barVz + 2*barForce*plDist) / barForce;
		            float crossBarTime = (-barVz / barForce + timeOut) / totalTime;
		            if (crossBarTime >= 0 && crossBarTime < lowestRatio) {
		              v3d crossBarPoint = v3d.add(rayStart, v3d.scale(v3d.sub(vPos, rayStart, true), crossBarTime, false), true);
		              // Counts only points past the goal line and within the mouth; the point is
		              // snapped to bar height and the normal points down.
		              if (Math.Abs(crossBarPoint.vx) > halfPitchLength && Math.Abs(crossBarPoint.vy) <= halfGoalMouth) {
		                crossBarPoint.vz = goalZ;
		                lowestRatio = crossBarTime;
		                goalPlaneNorm = new v3d(0,0,-1);
		                hitPos = crossBarPoint;
		                goalBounceRatio = -1f;
		                reachedEnd = false;
		              }
		            }
		          }
		      }
		      else {
		          // check miss post
		          lowestRatio = -1; // between 0 and 1 (nothing hit yet)
		          // Outside the net the planes act as slabs. Crossings made while moving with a
		          // plane's normal set lowestEnd, crossings made against it are entries, and the
		          // latest entry still before lowestEnd is taken as the hit; an entry found after
		          // the exit resets to no hit.
		          float lowestEnd = 1f;
		          goalPlaneGuideV3D[1].vx = Math.Sign(vPos.vx);
		          for (int goalIdx = 0; goalIdx < 3; goalIdx++) {
		            int byteGoalIdx = goalIdx * 2;
		            v3d pPos = goalPlaneGuideV3D[byteGoalIdx];
		            v3d plNorm = goalPlaneGuideV3D[byteGoalIdx + 1];
		            cVecFloat goalPlaneCollide = this.intersectGoalPlane(rayStart, vPos, pPos, plNorm);
		            if (goalPlaneCollide != null) {
		              if (v3d.dot(plNorm, pathStep.vInitVelocity) >= 0)  {
		                lowestEnd = goalPlaneCollide.t;
		                if (lowestRatio > lowestEnd) {
		                  lowestRatio = 1f;
		                }   
		              }
		              else {
		                if (goalPlaneCollide.t > lowestRatio && goalPlaneCollide.t < lowestEnd) {
		                  lowestRatio = goalPlaneCollide.t;
		                  goalPlaneNorm = plNorm;
		                  hitPos = goalPlaneCollide.pos;
		                  goalBounceRatio = -1f;
		                  reachedEnd = false;
		                 
		                  if (Mathf.Abs(hitPos.vy) > (halfGoalMouth - 1f) || hitPos.vz > 2f * 1.0f) {
		                     goalBounceRatio = -1.05f;
		                  }
		                }
		              }
		            }
		          }
		          // hit the top 
		          float barForce = pathStep.vForce.vz;
		          float barVz = pathStep.vInitVelocity.vz;
		          float plDist = goalPlaneGuideV3D[6].vz - pathStep.vInitPosition.vz;
		          // From outside, the later root is used: the moment the ball comes down past bar
		          // height onto the net's top. Here plDist is not clamped, so a ball that never
		          // reaches the bar yields NaN and is skipped.
		          float timeOut = (float)Math.Sqrt(barVz*barVz + 2*barForce*plDist) / barForce;
		          float crossBarTime = (-barVz / barForce - timeOut) / totalTime;
		          if (crossBarTime >= 0 && crossBarTime > lowestRatio && crossBarTime < lowestEnd ) {
		            v3d crossBarPoint = v3d.add(rayStart, v3d.scale(v3d.sub(vPos, rayStart, true), crossBarTime, false), true);
		            // The point must lie between the goal line and the outer post plane, and
		            // within the mouth.
		            if (Math.Abs(crossBarPoint.vx) > halfPitchLength && Math.Abs(crossBarPoint.vx) <  Math.Abs(goalPlaneGuideV3D[0].vx)
		              && Math.Abs(crossBarPoint.vy) <= halfGoalMouth) {
		              crossBarPoint.vz = goalZ;
		              lowestRatio = crossBarTime;
		              goalPlaneNorm = new v3d(0,0,1);
		              hitPos = crossBarPoint;
		              // The roof gives back 20% of the normal speed. A slow descent, with vz above
		              // -1, instead gets 50% and a normal tilted in x to the point's side. Since
		              // 0.1736² + 0.9848² is about 1, the tilted normal keeps unit length.
		              goalBounceRatio = -1.2f;
		              reachedEnd = false;
		              
		              v3d vel3d = pathStep.velocity(crossBarTime * totalTime);
		              if (vel3d.vz > -1f) {
		                goalBounceRatio = -1.5f;
		                goalPlaneNorm.vx = 0.1736f * Math.Sign(crossBarPoint.vx);
		                goalPlaneNorm.vz = 0.9848f;
		              }
		            }
		          }
		          // Results outside 0 to 1 mean nothing was entered within this chord.
		          if (lowestRatio < 0 || lowestRatio >1) {
		            lowestRatio = 1;
		          }
		      }
		    }
		    
		    // check to see if the ball goes out of bounds
		    if (checkSides && totalTime > 0 && lowestRatio == 1f) {
		      v3d end =  pathStep.position(totalTime);
		      if (Mathf.Abs(end.vx) > halfPitchLength || Mathf.Abs(end.vy) > halfPitchWidth) {
		        // Rows come in pairs, the point and then the normal, matching the 2k and 2k + 1
		        // indexing below.
		        float[,] sidePlanes = new float[,] {
		          {goalX + 3.7f, 0, 0}, { -1, 0, 0}, // right line -x
		          {-goalX - 3.7f, 0, 0}, { 1, 0, 0}, // left line +x
		          {0, -halfPitchWidth - 3.7f, 0}, { 0, 1, 0}, // bottom line +y
		          {0, halfPitchWidth + 3.7f, 0}, { 0, -1, 0} // top line -y
		        };
		        if (tookGoal) {
		          reachedEnd = true;
		        }
		        for (int lineIdx = 0; lineIdx < 4; lineIdx++) {
		          int byteIdx = lineIdx * 2;
		          v3d pPos = new v3d(sidePlanes[byteIdx, 0], sidePlanes[byteIdx, 1], sidePlanes[byteIdx, 2]);
		          byteIdx++;
		          v3d plNorm = new v3d(sidePlanes[byteIdx, 0], sidePlanes[byteIdx, 1], sidePlanes[byteIdx, 2]);
		          cVecFloat goalPlaneCollide = this.intersectSidePlane(pathStep.vInitPosition, end, pPos, plNorm);
		          if (goalPlaneCollide != null && goalPlaneCollide.t < lowestRatio) {
		            lowestRatio = goalPlaneCollide.t;
		            goalPlaneNorm = plNorm;
		            hitPos = goalPlaneCollide.pos;
		            goalBounceRatio = -1.2f;
		            reachedEnd = false;
		          }
		        }
		      }
		    }
		    
		    // if we're at the end of the path, stop
		    if (totalTime <= 0f) {
		      // Zero time means no motion is left, so no further section is added.
		      break;
		    }
		    
		    // Converts the chord hit into a time. Horizontal distance under drag is v (1 - exp(-k
		    // t)) / k, so t = -ln(1 - d k / v) / k; with v = 10, k = 0.25 and d = 8 that is
		    // -ln(0.8) / 0.25 ≈ 0.89 s. Once the ball rolls, the ground rate is used for the rest
		    // of the loop. A term at or below 1e-5 means drag stops the ball before the hit, so
		    // the hit is dropped.
		    if (lowestRatio < 1f) {
		      if (pathStep.vInitVelocity.vz == 0 && pathStep.vInitPosition.vz == 0) {
		        tmpAirGoalFriction = tookGoalFriction;
		      }
		      float totalTravel = v3d.getLengthXY(pathStep.vInitVelocity);
		      float hitTravel = v3d.getLengthXY(v3d.sub(pathStep.vInitPosition, hitPos, true));
		      float fExp = 1 - (hitTravel * tmpAirGoalFriction / totalTravel);
		      if (fExp > 0.00001f) {
		        totalTime = -(float)Math.Log(fExp) / tmpAirGoalFriction;
		        vel = pathStep.velocity(totalTime);
		        float vDotN = v3d.dot(goalPlaneNorm, vel);
		        bounceVel = v3d.add(vel, v3d.scale(goalPlaneNorm, vDotN * goalBounceRatio, true), true);
		      }
		      else {
		        lowestRatio = 1f;
		      }
		    }
		    
		    // With no obstacle, a rolling ball keeps its velocity and a flying one bounces off the
		    // ground with the same vertical and horizontal scaling as in the constructor.
		    if (lowestRatio >= 1f) {
		      if (tookGoal) {
		        bounceVel = pathStep.velocity(totalTime);
		      }
		      else {
		        vel = pathStep.velocity(totalTime);
		        bounceVel = v3d.bounceZ(vel);
		        float vz = bounceVel.vz * pathStep.bounceRatios[0];
		        bounceVel.vz = 0f;
		        v3d.scale(bounceVel, pathStep.bounceRatios[1], false);
		        bounceVel.vz = vz;
		      }
		    }
		    
		    // expand on the curve
		    vPos = pathStep.position(totalTime);
		    pathStep.vInitPosition = vPos;
		    pathStep.vInitVelocity = bounceVel;
		    // maxHeight is the next hop's apex. If this is the last allowed bounce, or the hop
		    // stays under frictionHeight near the ground, the ball is flattened to rolling; a
		    // bounce with vz = 0.9 rises 0.81 / 19.62 ≈ 0.041, below 0.05.
		    float pathMaxHeight = pathStep.maxHeight();
		    if (numBounces == this.maxBounces || (pathMaxHeight < this.frictionHeight && vPos.vz < 0.05f)) {
		      bounceVel.vz = 0f;
		      vPos.vz = 0f;
		      tmpAirGoalFriction = tookGoalFriction;
		      tookGoal = true;
		    }
		    // A ball on the ground with no upward speed loses gravity, so position, velocity and
		    // force take their rolling branch for this section.
		    vForce = new v3d(0f, 0f, pathStep.vForce.vz);
		    if (vPos.vz <= 0f && bounceVel.vz <= 0f) {
		      vForce.vz = 0f;
		    }
		    pathStep.vForce = vForce;
		    // Segment times are relative, so adding the previous start makes section times
		    // cumulative: a first landing at 1.02 s followed by a 0.6 s hop gives sections at 1.02
		    // and 1.62.
		    totalTime += lastTime;
		    if (Single.IsNaN(totalTime)) {
		      totalTime = 0;
		    }
		    this.curveSections.Add(this.createCurveSection(totalTime, vPos, bounceVel, vForce));
		    
		    lastTime = totalTime;
		    this.numSections++;
		    // The path ends after a rolling segment in which no obstacle was met.
		    if (tookGoal && reachedEnd) {
		      break;
		    }
		  }
		}
		/// <summary>
		/// Fills a p3dState. Passing the previous state reuses it, overwriting its first
		/// oldData.numSections entries in place and appending the rest, so oldData.curveSections
		/// must hold at least that many. Vectors go through v3d.clone, and bounceRatios is rebuilt
		/// from its first two values.
		/// </summary>
		public static p3dState serialize(p3d projectile, p3dState oldData)
		{
		    p3dState newData = oldData;
		    int oldLength = 0;
		    if (oldData == null) {
		      newData = new p3dState();
		      newData.curveSections = new List<cCurveSection>();
		    }
		    else {
		      oldLength = oldData.numSections;
		    }
		    newData.vInitPosition =  v3d.clone(projectile.vInitPosition);
		    newData.vInitVelocity =  v3d.clone(projectile.vInitVelocity);
		    newData.vForce =  v3d.clone(projectile.vForce);
		    newData.maxBounces = projectile.maxBounces;
		    newData.bounceRatios = new float[]{projectile.bounceRatios[0], projectile.bounceRatios[1]};
		    newData.friction = projectile.friction;
		    newData.airFriction = projectile.airFriction;
		    newData.frictionHeight = projectile.frictionHeight;
		    newData.mass = projectile.mass;
		    newData.numSections = projectile.numSections;
		    int length = projectile.numSections;
		    for (int i = 0; i < length; i++) {
		      cCurveSection section = projectile.curveSections[i];
		      if (i > oldLength - 1) {
		        newData.curveSections.Add(new cCurveSection(section.t,  v3d.clone(section.pos), v3d.clone(section.vel),  v3d.clone(section.force)));
		      }
		      else {
		        newData.curveSections[i].t = section.t;
		        newData.curveSections[i].pos =  v3d.clone(section.pos);
		        newData.curveSections[i].vel =  v3d.clone(section.vel);
		        newData.curveSections[i].force =  v3d.clone(section.force);
		      }
		    }		
		    
		    return newData;
		    
		}
		
		/// <summary>
		/// Passes the stored start through the constructor, which reapplies its ground clamp and
		/// start bounce. It then sets the parameters and appends numSections sections to the
		/// constructor's empty list. vForce is shared with data by reference.
		/// </summary>
		public static p3d deserialize(p3dState data) {
		      p3d newProjectile = new p3d(data.vInitPosition, data.vInitVelocity);
		      newProjectile.vForce = data.vForce;
		      newProjectile.setMaxBounces(data.maxBounces);
		      newProjectile.setBounceRatios(new float[]{data.bounceRatios[0], data.bounceRatios[1]});
		      newProjectile.setFriction(data.friction, data.frictionHeight);
		      newProjectile.setAirFriction(data.airFriction);
		      newProjectile.setMass(data.mass);
		      newProjectile.numSections = data.numSections;
		      int length = data.numSections;
		      for (int i = 0; i < length; i++) {
		        cCurveSection section = data.curveSections[i];
		        newProjectile.curveSections.Add(newProjectile.createCurveSection(section.t, section.pos, section.vel, section.force));
		      }
		      return newProjectile;
		}
		// globals
		
		public static void configureGlobal(String property, object value) {
		  // Inserts or replaces the value, which createGlobals reads later.
		  if (!globalProperties.ContainsKey(property)) {
		    globalProperties.Add(property, value);
		  }
		  else {
		    globalProperties[property] = value;
		  }
		}
		/// <summary>
		/// Copies the start state and parameters but no sections, and shares the vForce and
		/// bounceRatios references with this object; preCalcSections relies on the clone having no
		/// sections.
		/// </summary>
		public p3d clone() {
		  p3d item = new p3d(v3d.clone(this.vInitPosition), v3d.clone(this.vInitVelocity));
		  item.vForce = this.vForce;
		  item.setMaxBounces(this.maxBounces);
		  item.setBounceRatios(this.bounceRatios);
		  item.setFriction(this.friction, this.frictionHeight);
		  item.setAirFriction(this.airFriction);
		  item.setMass(this.mass);
		  return item;
		}
		public void setBounceRatios(float[] ratios) {
		  this.bounceRatios = ratios;
		}
		public void setInitPosition(v3d pos) {
		  this.vInitPosition = pos;
		}
		public void setInitVelocity(v3d vel) {
		  this.vInitVelocity = vel;
		}
		
		public void addForce(v3d force)
		{
		  v3d.add(this.vForce, force, false);
		}
		public void setForce(v3d force) {
		  this.vForce = force;
		}
		/// <summary>
		/// A height of 0 keeps the current frictionHeight.
		/// </summary>
		public void setFriction(float fric, float height = 0f) {
		  this.friction = fric;
		  if (height != 0) {
		    this.frictionHeight = height;
		  }
		}
		public void setAirFriction(float friction) {
		  this.airFriction = friction;
		}
		
		public void setMass(float m) {
		  this.mass = m;
		}
		public void setVelocity(v3d vel) {
		  this.vInitVelocity = vel;
		}
		public void setMaxBounces(int max) {
		  this.maxBounces = max;
		}
		/// <summary>
		/// A linear scan that returns the last section whose successor starts after t, or -1 when
		/// there are none. With starts 0, 1.02 and 1.62, t = 1.3 gives 1, and any t before 1.02,
		/// even a negative one, gives 0.
		/// </summary>
		public int getSectionIndexAtTime(float t)
		{
		  int idx = -1;
		  int length = this.numSections;
		  for (int i = 0; i < length; i++) {
		    idx = i;
		    if (i == length - 1 || t < this.curveSections[i + 1].t) {
		      break;
		    }
		  }
		  return idx;
		}
		public cCurveSection useSectionAtTime(float t)
		{
		  cCurveSection res = null;
		  int idx = this.getSectionIndexAtTime(t);
		  if (idx != -1) {
		    res = this.curveSections[idx];
		  }
		  return res;
		}
		static float xPos = 0f;
		static float yPos = 0f;
		static float zPos = 0f;
		static float posVZ;
		static float tSqrd;
		/// <summary>
		/// fexp and fexpSqrd are static, so every p3d shares them and each call to position
		/// overwrites them.
		/// </summary>
		static float fexp;
		static float fexpSqrd;
		static cCurveSection section;
		/// <summary>
		/// Writes into res when given, otherwise returns a new v3d. At t = 0 the result is the
		/// start with z clamped to the ground, whatever the sections hold.
		/// </summary>
		public v3d position(float t, v3d res = null)
		{
		  if (t == 0) {
		    float z = this.vInitPosition.vz;
		    if (z < 0) {
		      z = 0;
		    }
		    if (res == null) {
		      return new v3d(this.vInitPosition.vx, this.vInitPosition.vy, z);
		    }
		    return v3d.set(res, this.vInitPosition.vx, this.vInitPosition.vy, z);
		  }
		  cCurveSection section = this.useSectionAtTime(t);
		  float x = 0f;
		  float y = 0f;
		  float z2 = 0f;
		  // t becomes the time since the section's start. With no sections, as for the working
		  // copy in preCalcSections, the start state is used and t stays as passed.
		  if (section != null) {
		    t -= section.t;
		  } else {
		    section = this.createCurveSection(0f, this.vInitPosition, this.vInitVelocity, this.vForce);
		  }
		  // For a rolling section, horizontal travel is v (m / f)(1 - exp(-f t / m)), with Pow(e,
		  // x) being exp(x). With v = 4, m / f = 1.333 and t = 1, fexp ≈ 0.70 and the ball moves
		  // about 2.8; however large t grows, travel never passes v m / f ≈ 5.33.
		  if (section.pos.vz == 0 && section.vel.vz == 0 && section.force.vz <= 0)
		  {
		    fexp = mass / friction * (1 - (float)(System.Math.Pow(Mathf.Exp(1f), -(friction / mass) * t)));
		    fexpSqrd = fexp * fexp;
		    x = section.pos.vx + section.vel.vx * fexp + 0.5f * section.force.vx * fexpSqrd;
		    y = section.pos.vy + section.vel.vy * fexp + 0.5f * section.force.vy * fexpSqrd;
		    z2 = 0f;
		  }
		  else {
		    // In flight, x and y use the same decay with the air rate, while z follows z0 + vz t +
		    // g t² / 2 without drag.
		    float tSqrd = t * t;
		    fexp = mass / this.airFriction * (1 - (float)(System.Math.Pow(Mathf.Exp(1f), -(this.airFriction / mass) * t)));
		    fexpSqrd = fexp * fexp;
		    x = section.pos.vx + section.vel.vx * fexp + 0.5f * section.force.vx * fexpSqrd;
		    y = section.pos.vy + section.vel.vy * fexp + 0.5f * section.force.vy * fexpSqrd;
		    z2 = section.pos.vz + section.vel.vz * t + 0.5f * section.force.vz * tSqrd;
		  }
		  if (res == null) {
		    return new v3d(x, y, z2);
		  }
		  return v3d.set(res, x, y, z2);
		}
		/// <summary>
		/// Time derivative of position, using the same section and branch choice.
		/// </summary>
		public v3d velocity(float t)
		{
		  cCurveSection section = this.useSectionAtTime(t);
		  float x = 0f;
		  float y = 0f;
		  float z = 0f;
		  if (section != null) {
		    t -= section.t;
		  } else {
		    section = this.createCurveSection(0f, this.vInitPosition, this.vInitVelocity, this.vForce);
		  }
		  if (section.pos.vz == 0 && section.vel.vz == 0 && section.force.vz <= 0)
		  {
		    // Rolling speed falls by exp(-f t / m); with zero or negative friction or mass it
		    // stays constant.
		    if (friction > 0 && mass > 0)
		    {
		      float fExp = (float)(System.Math.Pow(Mathf.Exp(1f), -(friction / mass) * t));
		      x = fExp * section.vel.vx;
		      y = fExp * section.vel.vy;
		    }
		    else
		    {
		      x = section.vel.vx;
		      y = section.vel.vy;
		    }
		    z = 0f;
		  }
		  else {
		    // Derivative of the flight position: v exp(-k t) plus F (m / a)(exp(-k t) - exp(-2 k
		    // t)), with vz changing linearly under the constant vertical force.
		    float fExp = (float)System.Math.Pow(System.Math.Exp(1), -(this.airFriction / mass) * t);
		    float fExpSqrd = (float)System.Math.Pow(System.Math.Exp(1), -(this.airFriction / mass) * t * 2f);
		    x = section.vel.vx * fExp + section.force.vx * mass / this.airFriction * (fExp - fExpSqrd);
		    y = section.vel.vy * fExp + section.force.vy * mass / this.airFriction * (fExp - fExpSqrd);
		    z = section.vel.vz + section.force.vz * t;
		  }
		  return new v3d(x,y,z);
		}
		/// <summary>
		/// Second derivative of position. In flight it is F (2 exp(-2 k t) - exp(-k t))
		/// horizontally, which equals F at t = 0, plus the constant vertical force. Rolling
		/// sections return the stored horizontal force and zero vertical force, and both branches
		/// there give the same value.
		/// </summary>
		public v3d force(float t)
		{
		  cCurveSection section = this.useSectionAtTime(t);
		  float x = 0f;
		  float y = 0f;
		  float z = 0f;
		  if (section != null) {
		    t -= section.t;
		  } else {
		    section = new cCurveSection(0f, this.vInitPosition, this.vInitVelocity, this.vForce);
		  }
		  if (section.pos.vz == 0 && section.vel.vz == 0 && section.force.vz <= 0)
		  {
		    if (friction > 0 && mass > 0)
		    {
		      x = section.force.vx;
		      y = section.force.vy;
		    }
		    else
		    {
		      x = section.force.vx;
		      y = section.force.vy;
		    }
		  }
		  else {
		    float fExp = (float)System.Math.Pow(System.Math.Exp(1), this.airFriction / mass * t);
		    float fExpSqrd = (float)System.Math.Pow(System.Math.Exp(1), -(this.airFriction / mass) * t * 2);
		    x = -section.force.vx * fExpSqrd * (fExp - 2f);
		    y = -section.force.vy * fExpSqrd * (fExp - 2f);
		    z = section.force.vz;
		  }
		  return new v3d(x,y,z);
		}
		/// <summary>
		/// Apex height above the current start, vz² / (2 |g|), or 0 when the force is not downward;
		/// preCalcSections calls it on pathStep after advancing it.
		/// </summary>
		public float maxHeight()
		{
		  float vzSqrd = this.vInitVelocity.vz * this.vInitVelocity.vz;
		  float zDouble = 2f * -this.vForce.vz;
		  float z = 0;
		  if (zDouble > 0) {
		    z = vzSqrd / zDouble;
		  } 
		  return z;
		}
		
		/// <summary>
		/// Rescales the horizontal part of the start velocity.
		/// </summary>
		public void setVelocityXY(float speed) {
		  v3d.setLengthXY(vInitVelocity, speed, false);
		}
		public float p3d_getVelocityXY() {
		  return v3d.getLengthXY(this.vInitVelocity);
		}
		
		/// <summary>
		/// Fills the ball's preallocated posList: index 0 takes the start, and later entries take
		/// position samples every timeStep up to the passed time plus one step. With ignoreSideline
		/// false, the first sample off the pitch is written and ends the run. posListLength
		/// receives the count, and the list must hold about time / timeStep + 2 entries. For time 2
		/// and step 0.5, samples at 0.5 to 2.5 give six points, though float drift in t can lose
		/// the last one.
		/// </summary>
		public v3d[] genPoints(cBall ball, float time, float timeStep, bool ignoreSideline = false) {
		  time += timeStep;
		  float halfPitchLength = cSoccerEngine.pitchHalfLength;
		  float halfPitchWidth = cSoccerEngine.pitchHalfWidth;
		  float t = timeStep;
		  v3d[] points = ball.posList;
		  v3d vPos = new v3d(0f, 0f, 0f);
		  v3d.copy(this.vInitPosition, points[0]);
		  int idx = 1;
		  while (t <= time) {
		    vPos = this.position(t, vPos);
		    v3d.copy(vPos, points[idx++]);
		    if (ignoreSideline == false && (Math.Abs(vPos.vx) > halfPitchLength || Math.Abs(vPos.vy) > halfPitchWidth)) {
		      break;
		    }
		    t += timeStep;
		  }
		  ball.posListLength = idx;
		  return (points);
		}
		/// <summary>
		/// Returns indices from 1 up to steps - 1 whose height is under 2.2, stopping at the first
		/// point off the pitch unless ignoreSideline is set; an empty result becomes [0].
		/// </summary>
		public static List<int> prunePoints(v3d[] ballPoints, int steps, bool ignoreSideline = false) {
		  float halfPitchLength = cSoccerEngine.pitchHalfLength;
		  float halfPitchWidth = cSoccerEngine.pitchHalfWidth;
		  List<int> res = new List<int>();
		  float zDist = 2.2f;
		  for (int i = 1; i < steps; i++) {
		    v3d pos = ballPoints[i];
		    if (ignoreSideline == false && (Math.Abs(pos.vx) > halfPitchLength || Math.Abs(pos.vy) > halfPitchWidth)) {
		      break;
		    }
		    if (pos.vz < zDist) {
		      res.Add(i);
		    }
		  }
		  if (res.Count == 0) {
		    res.Add(0);
		  }
		  return res;
		}
		/// <summary>
		/// Walks consecutive point pairs and returns the first contact, or null. Optional checks
		/// sweep a ball of radius 0.15 against the crossbar and posts at both ends, and boundary
		/// checks find where the pair crosses a pitch line. Contacts are kept in info by lowest
		/// ratio, and the method returns as soon as a ratio below 1 is recorded.
		/// </summary>
		public static cCollisionInfo collidePoints(v3d[] ballPoints, cBall ball, int steps, bool checkPosts, float timeStep = 1.0f/30,  float baseTime = 0f) {
		  // dimensions of the goal
		  float halfPitchLength = cSoccerEngine.pitchHalfLength;
		  float halfPitchWidth = cSoccerEngine.pitchHalfWidth;
		  float halfGoalCrossZ = 2.44f;
		  float postRad = 3.66f;
		  float sphereRadiusTollerance = 0.15f; // toloerate smaller sphere so nothing gets through the cracks
		  float rad2 = sphereRadiusTollerance * sphereRadiusTollerance;
		  v3d vs0 = ballPoints[0];
		  cCollisionInfo res = new cCollisionInfo();
		  collideData info = new collideData();
		  int[] boundaryInfo = new int[2];
		  for (int i = 1; i < steps; i++) {
		    v3d vs1 = ballPoints[i];
		    // check the posts first
		    if (checkPosts) {
		       // postSide runs 1 and then -1, one pass for each end.
		       for (int postSide = 1; postSide > -2; postSide -= 2) {
		        float bottomX = halfPitchLength * postSide - sphereRadiusTollerance;
		        float topX = halfPitchLength * postSide + sphereRadiusTollerance;
		        // Skips this end when both points lie on the same outer side of the frame's box
		        // widened by the tolerance.
		        if (vs1.vx > topX && vs0.vx > topX) {
		          continue;
		        }
		        if (vs1.vx < bottomX && vs0.vx < bottomX) {
		          continue;
		        }
		        float bottomY = 0f - postRad - sphereRadiusTollerance;
		        float topY = postRad + sphereRadiusTollerance;
		        if (vs1.vy > topY && vs0.vy > topY) {
		          continue;
		        }
		        if (vs1.vy < bottomY && vs0.vy < bottomY) {
		          continue;
		        }
		        if (vs1.vz >= halfGoalCrossZ + sphereRadiusTollerance && vs0.vz >= halfGoalCrossZ + sphereRadiusTollerance) {
		          continue;
		        }
		        v3d cPost = new v3d(halfPitchLength * postSide, postRad, halfGoalCrossZ);
		        // The crossbar is swept as a cylinder along y only when a point comes within the
		        // tolerance of its height.
		        if (vs1.vz > halfGoalCrossZ - sphereRadiusTollerance || vs0.vz > halfGoalCrossZ - sphereRadiusTollerance) {
		          // check the crossbar
		          sweptSphereVAxis(vs0, vs1, cPost, 1, rad2, info, 2); // axis y = 1
		        }
		        // check the sides
		        for (int side = 1; side > -2; side -= 2) {
		           // cPost.vy flips sign on the second pass, giving 3.66 and then -3.66. Each post
		           // is swept as a cylinder along z, and the joint with the crossbar as a sphere;
		           // the posts get indices 1 and 0, and the crossbar and joint get 2.
		           cPost.vy = cPost.vy * side;
		           bottomY = cPost.vy - sphereRadiusTollerance * side;
		           if (vs1.vy * side > bottomY || vs0.vy * side > bottomY) {
		              sweptSphereVAxis(vs0, vs1, cPost, 2, rad2, info, (side + 1) / 2);
		              sweptSphereVSphere(vs0, vs1, cPost, rad2, info, 2);
		           }
		        }
		       
		      }
		    }
		    // check the bounderies
		    if (vs1.vx > halfPitchLength) {
		      float diff = vs1.vx - vs0.vx;
		      if (diff > 0) {
		        float ratio = (halfPitchLength - vs0.vx) / diff;
		        if (ratio < 0) {
		          ratio = 0;
		        }
		        if (ratio < info.ratio) {
		          info.ratio = ratio;
		          boundaryInfo = new int[] {0, 1};
		          info.postIndex = -1;
		          res.hitBoundary = true;
		        }
		      }
		    }
		    else if (vs1.vx < -halfPitchLength) {
		      float diff = vs1.vx - vs0.vx;
		      if (diff < 0) {
		        float ratio = (-halfPitchLength - vs0.vx) / diff;
		        if (ratio < 0) {
		          ratio = 0;
		        }
		        if (ratio < info.ratio) {
		          info.ratio = ratio;
		          boundaryInfo = new int[2];
		          info.postIndex = -1;
		          res.hitBoundary = true;
		        }
		      }
		    }
		    if (vs1.vy > halfPitchWidth) {
		      float diff = vs1.vy - vs0.vy;
		      if (diff > 0) {
		        float ratio = (halfPitchWidth - vs0.vy) / diff;
		        if (ratio < info.ratio) {
		          info.ratio = ratio;
		          boundaryInfo = new int[] {1, 1};
		          info.postIndex = -1;
		          res.hitBoundary = true;
		        }
		      }
		    }
		    else if (vs1.vy < -halfPitchWidth) {
		      float diff = vs1.vy - vs0.vy;
		      if (diff < 0) {
		        float ratio = (-halfPitchWidth - vs0.vy) / diff;
		        if (ratio < info.ratio) {
		          info.ratio = ratio;
		          boundaryInfo = new int[] {1, 0};
		          info.postIndex = -1;
		          res.hitBoundary = true;
		        }
		      }
		    }
		    
		    // Hit time is (i - 1 + ratio) * timeStep, so i = 3 and ratio 0.4 at 1/30 s give 0.08
		    // s. A value that is not positive is nudged to 0.01, and then baseTime is added.
		    if (info.ratio < 1f) {
		        float t = ((i - 1) + info.ratio) * timeStep;
		        if (t <= 0) {
		          t = 0.01f;
		        }
		        t += baseTime;
		        v3d pVel = ball.getVelocity(t);
		        if (info.postIndex > -1)
		        {
		          res.t = t;
		          res.pos = info.pos;
		          res.pPos = info.pos;
		          res.vel = pVel;
		          res.boundaryInfo = boundaryInfo;
		          // A post hit returns the contact and the velocity passed through v3d.bounce with
		          // the contact normal and scaled by 0.5, and it clears hitBoundary.
		          res.pVel = v3d.scale(v3d.bounce(pVel, info.normal), 0.5f, false);
		          res.postIndex = info.postIndex;
		          res.hitBoundary = false;
		        }
		        else {    
		          v3d pPos = v3d.add(vs0, v3d.scale(v3d.sub(vs1, vs0, true), info.ratio, false), true);
		          // A boundary hit within the mouth's width and below the bar sets boundaryInfo[0]
		          // to 2.
		          if (Math.Abs(pPos.vy) < postRad && pPos.vz < halfGoalCrossZ) {
		            boundaryInfo[0] = 2; // hit wall
		          }
		          res.t = t;
		          res.pPos = pPos;
		          res.pVel = pVel;
		          res.boundaryInfo = boundaryInfo;
		          res.p1 = vs0;
		          res.p2 = vs1;
		          res.hitBoundary = true;
		        }
		      return res;
		    }
		    vs0 = vs1;
		  }
		  return null;
		}
		/// <summary>
		/// True when each of the first steps points lies in the box, with box[0] as the minimum
		/// corner, box[1] as the maximum and the edges included.
		/// </summary>
		public static bool stayInBox(v3d[] ballPoints, int steps, v2d[] box) {
		  for (int i = 0; i < steps; i++) {
		    v3d pos = ballPoints[i];
		    if (pos.vx < box[0].x || pos.vx > box[1].x || pos.vy < box[0].y || pos.vy > box[1].y) {
		      return false;
		    }
		  }
		  return true;
		}
		
		/// <summary>
		/// Finds where a sphere of squared radius rad2 around the moving point first touches C. It
		/// projects C onto the unit direction, measures the perpendicular distance, and backs off
		/// along the path. The contact, its normal away from C and postIndex are recorded only if
		/// the contact comes before collide.ratio.
		/// </summary>
		public static void sweptSphereVSphere(v3d s0, v3d s1, v3d C, float rad2, collideData collide, int postIndex) {
		  v3d dir = v3d.sub(s1, s0, true);
		  float magnitude = v3d.length(dir);
		  if (magnitude == 0) {
		    // there is no movement, do not calculate
		    return ;
		  }
		  v3d mDir = v3d.scale(dir, 1.0f / magnitude, true);
		  v3d diff = v3d.sub(C, s0, true);
		  float inDot = v3d.dot(mDir, diff);
		  if (inDot <= 0) {
		    // we're moving away from the sphere
		    return ;
		  }
		  v3d proj = v3d.sub( diff, v3d.scale(mDir,inDot, true), true);
		  float projSqrd = v3d.dot(proj, proj);
		  if (projSqrd >= rad2) {
		    // the sphere is not in the line of fire
		    return ;
		  }
		  // For s0 = (0, 0, 0), s1 = (1, 0, 0), C = (0.5, 0.1, 0) and rad2 = 0.0225: inDot = 0.5,
		  // projSqrd = 0.01 and t = 0.5 - 0.112 ≈ 0.39. A start already inside the sphere clamps t
		  // to 0.
		  float t = inDot - (float)Math.Sqrt(rad2 - projSqrd);
		  if (t < 0) {
		    t = 0;
		  }
		  float ratio = t / magnitude;
		  v3d p = v3d.scale(v3d.sub(s1, s0, true), ratio, false);
		  p = v3d.add(p, s0, false);
		  if (ratio < collide.ratio) {
		    v3d norm = v3d.sub(p, C, true);
		    v3d.normalize(norm, false);
		    collide.ratio = ratio;
		    collide.pos = p;
		    collide.normal = norm;
		    collide.postIndex = postIndex;
		  }
		}
		
		
		/// <summary>
		/// Works like sweptSphereVSphere, but the axisIdx component is removed from both the motion
		/// and the offset to C, which turns C into a line along that axis. A contact counts only if
		/// its axisIdx component lies within plus or minus C's, and the normal ignores that axis.
		/// </summary>
		public static void sweptSphereVAxis(v3d s0, v3d s1, v3d C, int axisIdx, float rad2, collideData collide, int postIndex) {
		   // axisIdx is the axis being used
		   // check for movement
		  v3d dir = v3d.sub(s1, s0, true);
		  dir[axisIdx] = 0f; // we'll check this axis fully
		  float magnitude = v3d.length(dir);
		  if (magnitude == 0) {
		    // there is no movement, do not calculate
		    return ;
		  }
		  v3d mDir = v3d.scale(dir, 1.0f / magnitude, true);
		  v3d diff = v3d.sub(C, s0, true);
		  diff[axisIdx] = 0f; // we'll check this axis fully
		  float inDot = v3d.dot(mDir, diff);
		  if (inDot <= 0) {
		    // we're moving away from the sphere
		    return ;
		  }
		  v3d proj = v3d.sub(diff, v3d.scale(mDir,inDot, true), false);// no copy, used only to calculate length
		  float projSqrd = v3d.dot(proj, proj);
		  if (projSqrd >= rad2) {
		    // the sphere is not in the line of fire
		    return ;
		  }
		  float t = inDot - (float)Math.Sqrt(rad2 - projSqrd);
		  if (t < 0) {
		    t = 0;
		  }
		  float ratio = t / magnitude;
		  if (ratio > 1) {
		    // the movement was away from the point
		    return ;
		  }
		  v3d p = v3d.scale(v3d.sub(s1, s0, true), ratio, false);
		  p = v3d.add(p, s0, false);
		  if (p[axisIdx] > C[axisIdx] || p[axisIdx] < -C[axisIdx]) {
		    // the point is not infront of the plane in the swept path of the vector
		    return ;
		  }
		  if (ratio < collide.ratio) {
		    v3d norm = v3d.sub(p, C, true);
		    norm[axisIdx] = 0f; // exclude normal direction in the axis the point isn't far from
		    v3d.normalize(norm, false);
		    collide.ratio = ratio;
		    collide.pos = p;
		    collide.normal = norm;
		    collide.postIndex = postIndex;
		  }
		}
		/// <summary>
		/// Crossing fraction from the signed distances d0 and d1 to the plane, d0 / (d0 - d1), for
		/// a crossing in either direction; d0 = 2 and d1 = -1 give 2/3. Returns null when both
		/// points are on one side or either one touches the plane.
		/// </summary>
		public cVecFloat intersectGoalPlane(v3d p0, v3d p1, v3d planePos, v3d planeNorm) {
		   float planeDot = v3d.dot(planePos, planeNorm);
		   float p0dot = v3d.dot(p0, planeNorm) - planeDot;
		   float p1dot = v3d.dot(p1, planeNorm) - planeDot;
		   if (p0dot * p1dot < 0) { // both points on different sides of the plane
		     float ratio =  p0dot / (p0dot - p1dot);
		     // p = p0 + (p1 - p0) * ratio
		     v3d p = v3d.add(p0, v3d.scale(v3d.sub(p1, p0, true), ratio, false), true);
		     return new cVecFloat(ratio, p);
		   }
		   return null;
		}
		/// <summary>
		/// Works like intersectGoalPlane, but accepts only a crossing from the normal's side to
		/// behind the plane.
		/// </summary>
		public cVecFloat intersectSidePlane(v3d p0, v3d p1, v3d planePos, v3d planeNorm) {
		   float planeDot = v3d.dot(planePos, planeNorm);
		   float p0dot = v3d.dot(p0, planeNorm) - planeDot;
		   float p1dot = v3d.dot(p1, planeNorm) - planeDot;
		   if (p0dot > 0 && p1dot < 0) { // both points on different sides of the plane
		     float ratio =  p0dot / (p0dot - p1dot);
		     // p = p0 + (p1 - p0) * ratio
		     v3d p = v3d.add(p0, v3d.scale(v3d.sub(p1, p0, true), ratio, false), true);
		     return new cVecFloat(ratio, p);
		   }
		   return null;
		}
	  
	}
}
