/*
 * Drives a camera rig each frame in one of several behaviour modes, easing position, rotation and
 * field of view toward a target transform. SetupCamera or SetEnabled must run before Update. They
 * locate the child Camera and record its starting local position, rotation and field of view,
 * which FOLLOW mode and the FOV fallback return to. SetBehaviour picks the mode and target, and
 * SetGimbal supplies the pivot that SHOT mode uses. The SmoothDamp velocity fields are shared
 * between modes, so motion carries over when the mode changes, and a snap resets only some of
 * them.
 */
using UnityEngine;

namespace cyberio {

	public class MatchCamera : MonoBehaviour {

		public CameraBehaviour behaviour;
		private const float SMOOTHING = 12.0f;
		private const float ROTATION_SMOOTHING = 2.0f;
		private const float SHOT_SMOOTHING = 5f;
		private const float EASE_IN_TIME = 2f;

		public Transform target;
		public Transform gimbal;
		private float targetFOV = 55.0f;
		public Camera camera = null;
		private float defaultFOV;

		Vector3 smoothingVector;
		float smoothingFloat;
		Vector3 smoothingVectorZoom;
		Vector3 smoothingVectorLocal;
		Vector3 defaultCameraPos;

		Quaternion defaultRotation;
		bool defaultsRecorded = false;

		Transform gimbalCameraTarget;
		Vector3 viewportPoint;

		float easeInTime;
		float easeInAmount;


		//Debug
		float debugBallDist = 15f;
		bool debugFollowBall = false;

		public void SetupCamera(){
			AssignCamera ();
		}

		void Update() {
			if(camera.enabled) {
				easeInAmount = Mathf.Pow (easeInTime / EASE_IN_TIME,1f);
				switch (behaviour) {
				case CameraBehaviour.STATIC:
					break;
				case CameraBehaviour.FOLLOW:
					if (target != null) {
						// The smoothing time is SMOOTHING scaled by frame time: at 60 fps it is
						// about 12 × 0.0167 ≈ 0.2 s, and it shrinks as the frame rate rises. The
						// rig root chases the target while the camera settles back to the local
						// offset and rotation recorded by AssignCamera.
						transform.position = Vector3.SmoothDamp (transform.position, target.position, ref smoothingVector, SMOOTHING * Time.deltaTime);
						camera.transform.localPosition = Vector3.SmoothDamp (camera.transform.localPosition, defaultCameraPos, ref smoothingVectorLocal, SMOOTHING * Time.deltaTime);
						camera.transform.rotation = Quaternion.Lerp (camera.transform.rotation, defaultRotation, ROTATION_SMOOTHING * Time.deltaTime);
						camera.fieldOfView = Mathf.SmoothDamp (camera.fieldOfView, targetFOV, ref smoothingFloat, SMOOTHING * Time.deltaTime);
					}
					break;
				case CameraBehaviour.CORNER:
				case CameraBehaviour.GOAL_KICK: 
				case CameraBehaviour.FREE_KICK: 
				case CameraBehaviour.PENALTY: 
				case CameraBehaviour.THROW_IN:
					if (target != null) {
						// Set-piece modes move the camera itself onto the target in world space
						// and take the target's rotation as the view direction.
						camera.transform.position = Vector3.SmoothDamp (camera.transform.position, target.position, ref smoothingVector, SMOOTHING * Time.deltaTime);
						camera.transform.rotation = Quaternion.Lerp (camera.transform.rotation, target.rotation, ROTATION_SMOOTHING * Time.deltaTime);
						camera.fieldOfView = Mathf.SmoothDamp (camera.fieldOfView, targetFOV, ref smoothingFloat, SMOOTHING * Time.deltaTime);
					}
					break;
				case CameraBehaviour.SHOT:
					if(target != null){ 

						// SHOT mode needs SetGimbal to have run, because gimbalCameraTarget is the
						// gimbal's first child. The camera chases that child while the gimbal
						// chases the target.
						gimbal.position = Vector3.SmoothDamp (gimbal.position, target.position,ref smoothingVector, SHOT_SMOOTHING * Time.deltaTime);


						camera.transform.position = Vector3.SmoothDamp(camera.transform.position,gimbalCameraTarget.position,ref smoothingVectorLocal, SHOT_SMOOTHING * Time.deltaTime);
						camera.transform.rotation = Quaternion.Lerp (camera.transform.rotation, gimbalCameraTarget.rotation, SHOT_SMOOTHING * Time.deltaTime);

						// A child x scale above 10 is read as a field of view. A scale of 40 gives
						// 40 degrees, while a scale of 1 falls back to the recorded default.
						if (gimbalCameraTarget.localScale.x > 10f) {
							targetFOV = gimbalCameraTarget.localScale.x;
						} else {
							targetFOV = defaultFOV;
						}

						camera.fieldOfView = Mathf.SmoothDamp (camera.fieldOfView, targetFOV,ref smoothingFloat, SHOT_SMOOTHING * Time.deltaTime);
					}
					break;
				case CameraBehaviour.TV:
					if(target != null){ 
						// TV mode turns the camera's parent rather than the camera. It takes the
						// target's x scale as the field of view with no threshold, and dollies the
						// camera along local z to the target's z scale.
						camera.transform.parent.rotation = Quaternion.Lerp (camera.transform.parent.rotation, target.rotation, ROTATION_SMOOTHING * Time.deltaTime);
						camera.fieldOfView = Mathf.SmoothDamp (camera.fieldOfView, target.localScale.x,ref smoothingFloat, SMOOTHING * Time.deltaTime);
						camera.transform.localPosition = Vector3.SmoothDamp (camera.transform.localPosition, new Vector3 (0, 0, target.localScale.z), ref smoothingVectorZoom, SMOOTHING * Time.deltaTime);
					}
					break;
					
				default:
					break;
				}
				if (easeInTime < EASE_IN_TIME) {
					easeInTime += Time.deltaTime;
				}  else {
					easeInTime = EASE_IN_TIME;
				}
			}
		}

		public void SetGimbal(Transform gimbalObject){
			gimbal = gimbalObject;
			gimbalCameraTarget = gimbal.GetChild (0);
		}

		public void SetBehaviour(Transform camTarget, CameraBehaviour camBahaviour, bool snapTo = false){
			behaviour = camBahaviour;
			target = camTarget;

			if (gimbal != null && target != null) {
				gimbal.position = target.position;
			}
			if (camTarget != null) {
				if (target.localScale.x > 10f) {
					targetFOV = target.localScale.x;
				} else {
					targetFOV = defaultFOV;
				}
				// Snapping moves the rig root, not the camera, and sets the field of view at once.
				// FOV and zoom velocities are cleared so that no leftover easing follows.
				if (snapTo) {
					SnapTo(camTarget);
					camera.fieldOfView = targetFOV;
					smoothingFloat = 0.0f;
					smoothingVectorZoom = new Vector3(0.0f,0.0f,0.0f);
				}
			}
		}

		public void SnapTo(Transform obj){
			transform.position = obj.position;
			smoothingVector = new Vector3 (0.0f, 0.0f, 0.0f);
			transform.rotation = obj.rotation;
		}

		public void SetEnabled(bool enabled){
			AssignCamera ();
			camera.enabled = enabled;
		}

		private void AssignCamera(){
			// Defaults are recorded once, by the first call, whether the camera is found here
			// or was set beforehand.
			if (camera == null) {
				// The true argument lets an inactive child camera be found as well.
				camera = GetComponentInChildren<Camera> (true);
			}
			if (!defaultsRecorded) {
				defaultsRecorded = true;
				defaultCameraPos = camera.transform.localPosition;
				defaultRotation = camera.transform.rotation;
				defaultFOV = camera.fieldOfView;
				targetFOV = defaultFOV;
			}
		}
	}
}
