/*
 * Provides a mutable 3D vector with static helpers for arithmetic, projection, reflection,
 * rotation and planar measures, plus small record classes that carry results such as the
 * closest-point data from minPathToLine. Many helpers take a makeNew flag: false writes the result
 * into the first argument and returns that same object, true allocates a fresh vector, so callers
 * sharing one v3d see in-place changes. Helpers build on one another (projectionOf feeds
 * rejectionOf and minPathToLine, flattenZ feeds the XY measures), and all angles are in radians.
 */
using System;
using UnityEngine;


namespace cyberio {
/// <summary>
/// Pairs a time value with a position; the position is held by reference, so later in-place v3d
/// operations on it show through.
/// </summary>
public class cVecFloat {
public float t;
public v3d pos;
public cVecFloat(float t, v3d pos) {
this.t = t;
this.pos = pos;
}
}

public class cRect {
public v3d topLeft;
public v3d bottomRight;
/// <summary>
/// Parameters come in bottomRight, topLeft order, the reverse of the field order; inVerticalRectX
/// reads topLeft as the low-x, high-z corner.
/// </summary>
public cRect(v3d bottomRight, v3d topLeft) {
this.bottomRight = bottomRight;
this.topLeft = topLeft;
}
}

public class cPlaces {
public v3d[] topCorner;
public v3d[] bottomCorner;
public v3d corner;
public v3d[] goal;
public v3d[] penaltySpot;
public v3d[] penaltyTargetDefault;
public cRect[] penaltyArea;
public v3d[] frontPost;
public v3d[] backPost;
public v3d tunnel;
// sub areas
public v3d[] subEntrance;
public v3d[] bench;
}

/// <summary>
/// Result of minPathToLine: vIntercept is the closest point on the segment, vPointToIntercept runs
/// from the query point to it, vStartToIntercept from the segment start to it, the two floats are
/// their lengths, and intType is "p", "s" or "e" for an interior, start-clamped or end-clamped hit.
/// </summary>
public class cMinPath {
public bool success;
public v3d vIntercept;
public v3d vPointToIntercept;
public v3d vStartToIntercept;
public float dPointToIntercept;
public float dStartToIntercept;
public string intType;
public cMinPath(bool success, v3d vIntercept, v3d vPointToIntercept, v3d vStartToIntercept, float dPointToIntercept, float dStartToIntercept, string intType) {
this.success = success;
this.vIntercept = vIntercept;
this.vPointToIntercept = vPointToIntercept;
this.vStartToIntercept = vStartToIntercept;
this.dPointToIntercept = dPointToIntercept;
this.dStartToIntercept = dStartToIntercept;
this.intType = intType;
}
}

public class v3d {
public float vx;
public float vy;
public float vz;
/// <summary>
/// Constructor
/// </summary>
public v3d(float x = 0, float y = 0, float z = 0) {
vx = x;
vy = y;
vz = z;
}
/// <summary>
/// Indexer
/// </summary>
public float this[int index] {
get {
if (index == 0) {
return vx;
} else if (index == 1) {
return vy;
} else {
return vz;
}
}
set {
if (index == 0) {
vx = value;
} else if (index == 1) {
vy = value;
} else {
vz = value;
}
}
}
/// <summary>
/// Add two vectors
/// </summary>
public static v3d add(v3d vec, v3d vec2, bool makeNew = false) {
if (makeNew) {
return new v3d(vec.vx + vec2.vx, vec.vy + vec2.vy, vec.vz + vec2.vz);
} else {
vec.vx = vec.vx + vec2.vx;
vec.vy = vec.vy + vec2.vy;
vec.vz = vec.vz + vec2.vz;
return vec;
}
}
/// <summary>
/// set vector x y z 
/// </summary>
public static v3d set(v3d vec, float x = 0, float y = 0, float z = 0) {
vec.vx = x;
vec.vy = y;
vec.vz = z;
return vec;
}
/// <summary>
/// Scale vector
/// </summary>
public static v3d scale(v3d vec, float scale, bool makeNew = false) {
if (makeNew) {
return new v3d(vec.vx * scale, vec.vy * scale, vec.vz * scale);
} else {
vec.vx *= scale;
vec.vy *= scale;
vec.vz *= scale;
return vec;
}
}
/// <summary>
/// Normalize & scale vector
/// </summary>
public static v3d normScale(v3d vec, float scale, bool makeNew = false) {
// With makeNew the normalize call already allocates and the scaled result is a second new vector;
// without it the input is normalized and then scaled in place.
v3d v = v3d.normalize(vec, makeNew);
if (makeNew) {
return new v3d(v.vx * scale, v.vy * scale, v.vz * scale);
} else {
v.vx *= scale;
v.vy *= scale;
v.vz *= scale;
return v;
}
}
/// <summary>
/// Subtract vec2 from vec
/// </summary>
public static v3d sub(v3d vec, v3d vec2, bool makeNew = false) {
if (makeNew) {
return new v3d(vec.vx - vec2.vx, vec.vy - vec2.vy, vec.vz - vec2.vz);
} else {
vec.vx = vec.vx - vec2.vx;
vec.vy = vec.vy - vec2.vy;
vec.vz = vec.vz - vec2.vz;
return vec;
}
}
/// <summary>
/// Writes vec minus vec2 into the caller's vMakeNewOverwrite when makeNew is true, reusing that
/// object instead of allocating; vec is copied into it before vec2 is subtracted.
/// </summary>
public static v3d sub(v3d vec, v3d vec2, bool makeNew, v3d vMakeNewOverwrite) {
if (makeNew) {
vMakeNewOverwrite.vx = vec.vx;
vMakeNewOverwrite.vy = vec.vy;
vMakeNewOverwrite.vz = vec.vz;
vMakeNewOverwrite.vx = vMakeNewOverwrite.vx - vec2.vx;
vMakeNewOverwrite.vy = vMakeNewOverwrite.vy - vec2.vy;
vMakeNewOverwrite.vz = vMakeNewOverwrite.vz - vec2.vz;
return vMakeNewOverwrite;
} else {
vec.vx = vec.vx - vec2.vx;
vec.vy = vec.vy - vec2.vy;
vec.vz = vec.vz - vec2.vz;
return vec;
}
}
/// <summary>
/// Project vector onto another vector.
/// </summary>
public static v3d projectionOf(v3d vec, v3d vVector) {
v3d n = v3d.normalize(vec, true);
v3d.scale(n, v3d.dot(vVector, n));
return n;
}
/// <summary>
/// Reject vector onto another vector.
/// </summary>
public static v3d rejectionOf(v3d vec, v3d vVector, v3d projection = null) {
if (projection == null) {
projection = v3d.projectionOf(vec, vVector);
}
v3d r = v3d.sub(vVector, projection, true);
return r;
}
/// <summary>
/// Reflects vec across the plane with the given normal by vec − 2(vec·n)n; the normal is normalized
/// into a copy so any length works, and vec is untouched. Example: vec (1,−1,0) with normal (0,2,0)
/// gives (1,1,0).
/// </summary>
public static v3d bounce(v3d vec, v3d normal) {
v3d n = v3d.normalize(normal, true);
v3d u = v3d.clone(vec);
v3d.scale(n, -2 * v3d.dot(u, n));
v3d.add(n, u);
return n;
}
/// <summary>
/// Returns a new vector with only z negated, the reflection off a plane of constant z.
/// </summary>
public static v3d bounceZ(v3d vec) {
v3d ret = v3d.clone(vec);
ret.vz = -ret.vz;
return ret;
}
/// <summary>
/// Negate vector
/// </summary>
public static v3d negate(v3d vec, bool makeNew = false) {
if (makeNew) {
return new v3d(-vec.vx, -vec.vy, -vec.vz);
} else {
vec.vx = -vec.vx;
vec.vy = -vec.vy;
vec.vz = -vec.vz;
return vec;
}
}
/// <summary>
/// Get length of vector.
/// </summary>
public static float length(v3d vec) {
return (float)Math.Sqrt((vec.vx * vec.vx) + (vec.vy * vec.vy) + (vec.vz * vec.vz));
}
public static float lengthSquared(v3d vec) {
return (vec.vx * vec.vx) + (vec.vy * vec.vy) + (vec.vz * vec.vz);
}
/// <summary>
/// Works on a temporary difference vector, so neither input changes.
/// </summary>
public static float distSquared(v3d v0, v3d v1) {
v3d c = v3d.sub(v0, v1, true);
return (c.vx * c.vx) + (c.vy * c.vy) + (c.vz * c.vz);
}
public static float dist(v3d v0, v3d v1) {
return (float)Math.Sqrt(v3d.distSquared(v0, v1));
}
/// <summary>
/// Normalize a vector.
/// </summary>
public static v3d normalize(v3d vec, bool makeNew = false) {
float length = (float)Math.Sqrt((vec.vx * vec.vx) + (vec.vy * vec.vy) + (vec.vz * vec.vz));
if (makeNew) {
if (length > 0) {
return new v3d(vec.vx / length, vec.vy / length, vec.vz / length);
} else {
return new v3d(0, 0, 0);
}
} else {
if (length > 0) {
vec.vx = vec.vx / length;
vec.vy = vec.vy / length;
vec.vz = vec.vz / length;
}
return vec;
}
}
/// <summary>
/// In place, the XY part of vec is rescaled to length val while vz is saved and restored, and vec
/// itself is returned, since every step mutates that one object. With makeNew the result is a new
/// vector whose z is 0.
/// </summary>
public static v3d setLengthXY(v3d vec, float val, bool makeNew = false) {
float oldVz = vec.vz;
if (makeNew) {
v3d v = v3d.flattenZ(vec, true);
v3d n = v3d.normalize(v);
v = v3d.scale(n, val);
return v;
} else {
v3d v = vec;
v3d v1 = v3d.flattenZ(v);
v3d n = v3d.normalize(v1);
v = v3d.scale(n, val);
v.vz = oldVz;
return vec;
}
}
public static float getLengthXY(v3d vec) {
v3d v = v3d.flattenZ(vec, true);
return v3d.length(v);
}
/// <summary>
/// Returns the XY heading in [0, 2π) by adding 2π to Atan2's negative results: for (0,−1,0) Atan2
/// gives −π/2 and the method returns 3π/2.
/// </summary>
public static float directionXY(v3d vec) {
if (vec.vy >= 0) {
return (float)Math.Atan2(vec.vy, vec.vx);
} else {
return (float)Math.PI + (float)Math.Atan2(vec.vy, vec.vx) + (float)Math.PI;
}
}
/// <summary>
/// Same scheme as directionXY in the XZ plane, with z in place of y.
/// </summary>
public static float v3d_directionXZ(v3d vec) {
if (vec.vz >= 0) {
return (float)Math.Atan2(vec.vz, vec.vx);
} else {
return (float)Math.PI + (float)Math.Atan2(vec.vz, vec.vx) + (float)Math.PI;
}
}
/// <summary>
/// x and y are copied before any write so the in-place path uses the original values for both
/// outputs; a positive angle turns +x toward +y and vz is kept.
/// </summary>
public static v3d rotateXY(v3d vec, float angle, bool makeNew = false) {
float x = vec.vx;
float y = vec.vy;
float cosAngle = (float)Math.Cos(angle);
float sinAngle = (float)Math.Sin(angle);
if (makeNew) {
return new v3d(x * cosAngle - y * sinAngle, x * sinAngle + y * cosAngle, vec.vz);
} else {
vec.vx = x * cosAngle - y * sinAngle;
vec.vy = x * sinAngle + y * cosAngle;
return vec;
}
}
/// <summary>
/// Same scheme in the XZ plane: a positive angle turns +x toward +z and vy is kept.
/// </summary>
public static v3d rotateXZ(v3d vec, float angle, bool makeNew = false) {
float x = vec.vx;
float z = vec.vz;
float cosAngle = (float)Math.Cos(angle);
float sinAngle = (float)Math.Sin(angle);
if (makeNew) {
return new v3d(x * cosAngle - z * sinAngle, vec.vy, x * sinAngle + z * cosAngle);
} else {
vec.vx = x * cosAngle - z * sinAngle;
vec.vz = x * sinAngle + z * cosAngle;
return vec;
}
}
public static v3d rotateYZ(v3d vec, float angle, bool makeNew) {
float y = vec.vy;
float z = vec.vz;
float cosAngle = (float)Math.Cos(angle);
float sinAngle = (float)Math.Sin(angle);
if (makeNew) {
return new v3d(vec.vx, y * cosAngle - z * sinAngle, y * sinAngle + z * cosAngle);
} else {
vec.vy = y * cosAngle - z * sinAngle;
vec.vz = y * sinAngle + z * cosAngle;
return vec;
}
}
public static void checkNaN(v3d vec) {
if (float.IsNaN(vec.vx) || float.IsNaN(vec.vy) || float.IsNaN(vec.vz)) {
float test = vec.vx;
}
}
/// <summary>
/// Returns the z component of vec × vVec, whose sign tells which side of vec vVec lies on in the XY
/// plane: vec (1,0,0) with vVec (0,1,0) gives +1, with (0,−1,0) gives −1. Its magnitude grows with
/// both lengths.
/// </summary>
public static float xyDirectionTo(v3d vec, v3d vVec) {
v3d n = new v3d(0, 0, 1);
v3d cross = v3d.cross(vec, vVec, true);
float dot = v3d.dot(cross, n);
return dot;
}
/// <summary>
/// Returns the y component of vec × vVec; vec (1,0,0) with vVec (0,0,1) gives −1, so a turn that
/// rotateXZ makes with a positive angle reads as negative here.
/// </summary>
public static float xzDirectionTo(v3d vec, v3d vVec) {
v3d n = new v3d(0, 1, 0);
v3d cross = v3d.cross(vec, vVec, true);
float dot = v3d.dot(cross, n);
return dot;
}
/// <summary>
/// Distance ignoring z, measured on flattened copies so the inputs keep their z.
/// </summary>
public static float xyDistanceTo(v3d vec, v3d vPoint) {
v3d pos = v3d.flattenZ(vec, true);
v3d target = v3d.flattenZ(vPoint, true);
v3d delta = v3d.sub(pos, target, true);
return v3d.length(delta);
}
public static float xzDistanceTo(v3d vec, v3d vPoint) {
v3d pos = v3d.flattenY(vec, true);
v3d target = v3d.flattenY(vPoint, true);
v3d delta = v3d.sub(pos, target, true);
return v3d.length(delta);
}
public static v3d flattenZ(v3d vec, bool makeNew = false) {
if (makeNew) {
return new v3d(vec.vx, vec.vy, 0);
} else {
vec.vz = 0;
return vec;
}
}
public static v3d flattenY(v3d vec, bool makeNew) {
if (makeNew) {
return new v3d(vec.vx, 0, vec.vz);
} else {
vec.vy = 0;
return vec;
}
}
/// <summary>
/// The cosine is clamped to [−1, 1] because rounding can push it just outside, where Acos returns
/// NaN; the result lies between 0 and π.
/// </summary>
public static float angleTo(v3d vec, v3d vVector) {
float cos = v3d.dot(vec, vVector) / (v3d.length(vec) * v3d.length(vVector));
float angle = (float)Math.Acos(Math.Max(Math.Min(cos, 1), -1));
return angle;
}
/// <summary>
/// Rebuilds the vector at its original length, tilted angle radians out of the XY plane along its
/// own XY heading: r starts as (l·cos, 0, l·sin) and is then turned to that heading. Example:
/// (0,2,0) with angle π/6 becomes (0, √3, 1). A null input returns a zero vector.
/// </summary>
public static v3d rotateZ(v3d vec, float angle, bool makeNew = false) {
if (vec == null) {
return new v3d(0f, 0f, 0f);
}
float l = v3d.length(vec);
float d = v3d.directionXY(vec);
float ry = l * (float)Math.Sin(angle);
float rx = l * (float)Math.Cos(angle);
float rz = 0f;
v3d r = new v3d(rx, rz, ry);
v3d.rotateXY(r, d);
if (makeNew) {
return r;
} else {
vec.vx = r.vx;
vec.vy = r.vy;
vec.vz = r.vz;
return vec;
}
}
public static float radToDeg(float angle) {
return (angle / (float)(2 * Math.PI)) * 360f;
}
public static float degToRad(float angle) {
return (angle / 360f) * (float)(2 * Math.PI);
}
public static float dot(v3d vec, v3d vec2) {
return vec.vx * vec2.vx + vec.vy * vec2.vy + vec.vz * vec2.vz;
}
public static v3d cross(v3d vec, v3d vec2, bool makeNew = false) {
float cx = vec.vy * vec2.vz - vec.vz * vec2.vy;
float cy = vec.vz * vec2.vx - vec.vx * vec2.vz;
float cz = vec.vx * vec2.vy - vec.vy * vec2.vx;
if (makeNew) {
return new v3d(cx, cy, cz);
} else {
vec.vx = cx;
vec.vy = cy;
vec.vz = cz;
return vec;
}
}
public static v3d clone(v3d vec = null) {
if (vec == null) {
vec = new v3d(0f, 0f, 0f);
}
return new v3d(vec.vx, vec.vy, vec.vz);
}
public static void copy(v3d vec0, v3d vec1) {
vec1.vx = vec0.vx;
vec1.vy = vec0.vy;
vec1.vz = vec0.vz;
}
/// <summary>
/// spdSq holds d divided by speed, the time t to cover d, and the result is
/// −2·d·tan(targetAngle)/t², the negated constant acceleration that gives a displacement of
/// d·tan(targetAngle) over t by s = ½at². Example: d 10, speed 5, angle π/4 gives t 2 and −5.
/// </summary>
public static float angleToAccel(v3d vVel, float d, float targetAngle) {
// calculate accelerate to acheive an angle
float spdSq = d / v3d.length(vVel);
return -(2f * d * (float)Math.Tan(targetAngle)) / (spdSq * spdSq);
}
/// <summary>
/// Points are shifted by vLocalOrigin before rotating while velocities are only rotated; rotating
/// by minus vLocalDirection's heading puts that direction on +x. Example: origin (1,1,0), direction
/// (0,1,0), point (1,3,0) gives about (2,0,0). Without makeNew, v is changed in place.
/// </summary>
public static v3d v3d_toLocalXY(v3d vLocalOrigin, v3d vLocalDirection, v3d v, bool isVelocity, bool makeNew) {
// shift globals to local
v3d vLocal = v;
if (makeNew) {
vLocal = v3d.clone(v);
}
if (!isVelocity) {
v3d.sub(vLocal, vLocalOrigin);
}
// rotate to local
float locDir = v3d.directionXY(vLocalDirection);
v3d.rotateXY(vLocal, -locDir);
return vLocal;
}
/// <summary>
/// Projects the start-to-point ray onto the segment direction to find the closest point; the
/// rejection is negated so vPointToIntercept runs from vPoint to the line. Example: start (0,0,0),
/// end (10,0,0), point (4,3,0) gives intercept (4,0,0), distances 3 and 4, type "p".
/// </summary>
public static cMinPath minPathToLine(v3d vPoint, v3d vStart, v3d vEnd, bool noEndCheck = false) {
v3d vGoalRay = v3d.sub(vEnd, vStart, true);
v3d vPassRay = v3d.sub(vPoint, vStart, true);
v3d vClosestPass = v3d.projectionOf(vGoalRay, vPassRay);
v3d vRejectPass = v3d.rejectionOf(vGoalRay, vPassRay, vClosestPass);
v3d.negate(vRejectPass);
v3d vClosestIntercept = v3d.add(vStart, vClosestPass, true);
float dPointToIntercept = v3d.length(vRejectPass);
float dStartToIntercept = v3d.length(vClosestPass);
float dGoalRay = v3d.length(vGoalRay);
string intType = "p";
bool success = true;
// A projection whose sign differs from the segment direction on any axis lies before vStart, so
// the hit is clamped to vStart; with noEndCheck the unclamped result is kept and success is false.
// Example: point (−2,1,0) on the segment above clamps to (0,0,0) with vPointToIntercept (2,−1,0).
if (vClosestPass.vx * vGoalRay.vx < 0 || vClosestPass.vy * vGoalRay.vy < 0 || vClosestPass.vz * vGoalRay.vz < 0) {
// intercept start
if (!noEndCheck) {
vClosestIntercept = v3d.clone(vStart);
vClosestPass = new v3d(0f, 0f, 0f);
vRejectPass = v3d.sub(vStart, vPoint, true);
intType = "s";
} else {
success = false;
}
} else if (dStartToIntercept > dGoalRay) {
// intercept end
if (!noEndCheck) {
vClosestIntercept = v3d.clone(vEnd);
vClosestPass = v3d.clone(vGoalRay);
vRejectPass = v3d.sub(vEnd, vPoint, true);
intType = "e";
} else {
success = false;
}
}
// Recomputed because the clamped branches replace both vectors.
dPointToIntercept = v3d.length(vRejectPass);
dStartToIntercept = v3d.length(vClosestPass);
return new cMinPath(success, vClosestIntercept, vRejectPass, vClosestPass, dPointToIntercept, dStartToIntercept, intType);
}
/// <summary>
/// For goalDirection above 0 the position is returned as it is; otherwise x and y are negated, a
/// half turn about the z axis, so (10,5,2) becomes (−10,−5,2). Zero counts as the mirrored side.
/// </summary>
public static v3d pitchPos(float goalDirection, v3d pos, bool makeNew = false) {
if (goalDirection > 0) {
if (makeNew) {
return v3d.clone(pos);
} else {
return pos;
}
} else {
v3d p = pos;
if (makeNew) {
p = v3d.clone(pos);
}
p.vx = -(pos.vx);
p.vy = -(pos.vy);
return p;
}
}
public override string ToString() {
if (this == null) {
return "null";
}
// Each component is rounded to one decimal place, so (1.26, 0, −3.04) prints as "1.3, 0, -3".
return Math.Round(vx, 1) + ", " + Math.Round(vy, 1) + ", " + Math.Round(vz, 1) + "";
}
/// <summary>
/// Returns start + (end − start)·time as a new vector, leaving both inputs unchanged; time is not
/// clamped, so values outside 0..1 extrapolate. Example: start (0,0,0), end (8,4,0), time 0.25
/// gives (2,1,0).
/// </summary>
public static v3d Lerp(v3d start, v3d end, float time) {
v3d delta = v3d.sub(end, start, true);
delta.vx *= time;
delta.vy *= time;
delta.vz *= time;
v3d lerpVec = v3d.add(start, delta, true);
return lerpVec;
}
}
}
