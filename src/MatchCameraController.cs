/*
 * Keeps the match cameras found among this object's children and shows one at a time by matching
 * each camera's GameObject name against cameraNames, indexed by CameraTypes. Awake makes the first
 * instance the shared singleton, sets every camera up, refits the overview camera's field of view
 * and starts on the TV camera. SetCameraBehaviour changes the gameplay view, NextDebugCamera
 * cycles a separate debug view, and the remaining methods pick named transforms under
 * CameraPositions from the signs of pitch coordinates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace cyberio{
public class MatchCameraController : MonoBehaviour 
{
	public enum cornerDir{
		NE,
		SE,
		SW,
		NW,
	};
	
	public enum goalDir{
		E,
		W,
	};

	public static MatchCameraController instance;
	private MatchCamera[] cameras;
	public MatchCamera currentCam;
	public Camera UICamera;
	public MatchCamera debugCam;
	public CameraTypes currentCamType;
	public CameraTypes debugCamType;
	public bool isInDebugCamMode = false;
	private int currentDebugCam = 0;
	public cornerDir corner;
	public goalDir goal;
	
	//corner debug stuff
	public float debugCamRotation;
	public v3d debugCamPosition = new v3d(0f,0f,0f);

	//camera behaviour stuff
	private CameraBehaviour lastBehaviour;
	private CameraTypes lastCamView;
	
	//overide arrays
	private string[] cameraNames = new string[]{"MainCamera", "OverheadCamera", "ReplayCamera", "IntroCamera", "ShotCamera", "GoalECamera", "GoalWCamera", "PitchPointCamera", "TVCamera", "OverviewCamera", "2DCamera"};
	private string[] overlayCanvasNames = new string[]{"OverlayCanvasMatch","ButtonControls", "Minimap"};

	void Awake()
	{
		// First we check if there are any other instances conflicting
        if(instance == null)
        {
            // If no other instance with conflicting tag, this this as global instance.
            instance = this; 
        }
        else if(instance != this)
        {
            // If there is already an instance and it's not `this` instance, destroy this.
            Destroy(gameObject);
        }
        
        //check inspector is correct
        if(cameraNames.Length != System.Enum.GetValues(typeof(CameraTypes)).Length)
        {
        	// cameraNames is indexed by (int)CameraTypes, so both must match in order as well as
        	// count; only the count is checked, and a mismatch is only logged.
        	Debug.LogError("CameraTypes **MUST** have the same number of entries as cameraNames!!!");
        }
       
        cameras = GetComponentsInChildren<MatchCamera>(true);
		UICamera = transform.Find("UICamera").GetComponent<Camera>();
		
		foreach(MatchCamera m in cameras)
		{
			m.SetupCamera();
		}

		//now work out the FOV of the overview camera

		float aspectRatio = 16f/9f;

		// With the 16:9 reference at about 1.778, this holds unless the screen is wider than about
		// 2.08:1; a 4:3 screen gives 1.333 - 0.3 = 1.033, so the overview camera is refitted.
		if(aspectRatio > (float)Screen.width / (float)Screen.height - 0.3f )
		{
			// Converts the overview's vertical FOV to its horizontal span at 16:9, then back to
			// vertical at the TV camera's aspect; 60 degrees with a 4:3 aspect becomes about 91.5
			// horizontal, then 75.2 vertical.
			float HorizontalFOV = GetHorizontalFOV(GetMatchCamera(CameraTypes.OVERVIEW).camera.fieldOfView, aspectRatio);
			float newVerticalFOV = GetVertivalFOV(HorizontalFOV, instance.GetMatchCamera(CameraTypes.TV_CAM).camera.aspect);

			GetMatchCamera(CameraTypes.OVERVIEW).camera.fieldOfView = newVerticalFOV;
		}

		SwitchToCamera(CameraTypes.TV_CAM);
	}

	void Update()
	{
		// Each frame the PitchPointCamera is placed at debugCamPosition, converted through the
		// shared transformHelper, and turned to debugCamRotation about the vertical axis.
		SeController.instance.transformHelper.transform.localPosition = SeController.pitchToScreen(debugCamPosition);

		foreach(MatchCamera m in cameras)
		{
			if(m.name == "PitchPointCamera")
			{
				m.transform.position = SeController.instance.transformHelper.transform.position;
				m.transform.localEulerAngles = new Vector3(0f, debugCamRotation, 0f);
			}
		}
	}

	/// <summary>
	/// Outside debug mode the matching camera is enabled and every other one disabled; if no name
	/// matches, all end up disabled. In debug mode a gameplay switch only records currentCam and
	/// currentCamType without touching enabled states, so the debug view stays on screen.
	/// </summary>
	public void SwitchToCamera(CameraTypes camView, bool isDebugCam = false)
	{
		foreach(MatchCamera m in cameras)
		{
			if(m.name == cameraNames[(int)camView])
			{
				if(!isDebugCam)
				{
					currentCam = m;
					currentCamType = camView;
				}
				else
				{
					debugCam = m;
				}

				if(isInDebugCamMode)
				{
					if(isDebugCam)
					{
						m.SetEnabled(true);
					}
				}
				else
				{
					m.SetEnabled(true);
				}
			}
			else
			{
				if(isInDebugCamMode)
				{
					if(isDebugCam)
					{
						m.SetEnabled(false);
					}
				}
				else
				{
					m.SetEnabled(false);
				}
			}
		}
	}

	public void SetSideCameraBehaviour(CameraBehaviour behaviour, Transform newTarget, bool snapTo = false)
    {
        SetCameraBehaviour(CameraTypes.SIDE_VIEW, behaviour, newTarget, snapTo);
    }
	
	public void SetTVCameraBehaviour(CameraBehaviour behaviour, Transform newTarget, bool snapTo = false)
	{
		SetCameraBehaviour(CameraTypes.TV_CAM ,behaviour, newTarget, snapTo);
	}

    public void SetCameraBehaviour(CameraTypes camView, CameraBehaviour behaviour, Transform newTarget, bool snapTo = false)
    {
        // Only reacts when target, behaviour or view differs from the previous call; lastBehaviour
        // and lastCamView are shared by all views, and snapTo alone never triggers a change.
        if (newTarget != GetMatchCamera(camView).target || lastBehaviour != behaviour || lastCamView != camView)
        {
            SwitchToCamera(camView);
            GetMatchCamera(camView).SetBehaviour(newTarget, behaviour, snapTo);
            lastBehaviour = behaviour;
            lastCamView = camView;
        }
    }
	
	/// <summary>
	/// Linear search by GameObject name; returns null when no child carries that name.
	/// </summary>
	public MatchCamera GetMatchCamera(CameraTypes camType)
	{
		foreach(MatchCamera m in cameras)
		{
			if(m.name == cameraNames[(int)camType])
			{
				return m;
			}
		}
		return null;
	}
	
	public void NextDebugCamera()
	{
		// Steps 1 GOAL_E, 2 GOAL_W, 3 CUSTOM_CAM; the fourth call reaches the default, wraps to 0,
		// leaves debug mode and restores the gameplay camera.
		currentDebugCam++;
		isInDebugCamMode = true;
		
		switch(currentDebugCam)
		{
			case 1:
				debugCamType = CameraTypes.GOAL_E;
			break;
			
			case 2:
				debugCamType = CameraTypes.GOAL_W;
			break;
			
			case 3:
				debugCamType = CameraTypes.CUSTOM_CAM;
			break;
			
			default:
				currentDebugCam = 0;
				isInDebugCamMode = false;
			break;
		}

		if(!isInDebugCamMode)
		{
			SwitchToCamera(currentCamType);
		}
		else
		{
			SwitchToCamera(debugCamType, true);
		}
	}

	/// <summary>
	/// Positive vx maps to the east side and positive vy to the south, so (10, -5) gives CornerNE;
	/// a coordinate of exactly zero counts as west or north.
	/// </summary>
	public Transform WorkOutCornerCam(v3d pitchPos)
	{
		// This bit is just for camera naming convention
		if(pitchPos.vx > 0)
		{
			if(pitchPos.vy > 0)
			{
				corner = cornerDir.SE;
			}else{
				corner = cornerDir.NE;
			}
		}else{
			if(pitchPos.vy > 0)
			{
				corner = cornerDir.SW;
			}else{
				corner = cornerDir.NW;
			}
		}

		return GetCornerCamTransform(corner);
	}

	public Transform GetCornerCamTransform(cornerDir cornerCam)
	{
		return transform.Find("CameraPositions/Corner"+cornerCam.ToString());
	}

	public Transform WorkOutPenCam(v3d pitchPos, bool yourTeamTaking)
	{
		if(pitchPos.vx > 0)
		{
			goal = goalDir.E;
		}else{
			goal = goalDir.W;
		}

		return GetPenCamTransform(goal, yourTeamTaking);
	}

	public Transform GetPenCamTransform(goalDir goalCam, bool yourTeamTaking)
	{
		string player = "";

		if(yourTeamTaking)
		{
			player = "Taker";
		}else{
			player = "GK";
		}

		// Builds names such as PenTakerE or PenGKW, with the side from the sign of vx.
		return transform.Find("CameraPositions/Pen"+player+goalCam.ToString());
	}

	/// <summary>
	/// The taking side gets a corner-based position such as GKNE, the watching side an end-based
	/// GKE or GKW, both under Goalkicks.
	/// </summary>
	public Transform WorkOutGKCam(v3d pitchPos, bool yourTeamTaking)
	{
		if(yourTeamTaking)
		{
			// This bit is just for camera naming convention
			if(pitchPos.vx > 0)
			{
				if(pitchPos.vy > 0)
				{
					corner = cornerDir.SE;
				}else{
					corner = cornerDir.NE;
				}
			}else{
				if(pitchPos.vy > 0)
				{
					corner = cornerDir.SW;
				}else{
					corner = cornerDir.NW;
				}
			}

			return GetGKTakerTransform(corner);
		}else{

			if(pitchPos.vx > 0)
			{
				goal = goalDir.E;
			}else{
				goal = goalDir.W;
			}

			return GetGKWatcherTransform(goal);
		}

	}

	public Transform GetGKTakerTransform(cornerDir cornerCam)
	{
		return transform.Find("CameraPositions/Goalkicks/GK"+cornerCam.ToString());

	}

	public Transform GetGKWatcherTransform(goalDir goalCam)
	{
		return transform.Find("CameraPositions/Goalkicks/GK"+goalCam.ToString());
	}

	/// <summary>
	/// The shared Freekick parent is moved to the kick spot and aimed at the target, so the
	/// returned child sits relative to that line. For the taking side, L is chosen when target
	/// local x &gt; 0 with kick z &lt; 0, or target x &lt;= 0 with kick z &gt; 0, otherwise R.
	/// </summary>
	public Transform SetupFKCamPosition(Transform fkPosition, Transform fkTarget, bool yourTeamTaking)
	{

		Transform mainTransform = transform.Find("CameraPositions/Freekick");
		Transform returnTransform = mainTransform.Find("CameraPosR");

		if(yourTeamTaking)
		{
			if(fkTarget.localPosition.x > 0)
			{
					if(fkPosition.position.z < 0f)
					{
						returnTransform = mainTransform.Find("CameraPosL");
					}
			}else{
					if(fkPosition.position.z > 0f)
					{
						returnTransform = mainTransform.Find("CameraPosL");
					}
			}
		}else{
			if(fkTarget.localPosition.x > 0)
			{
				returnTransform = mainTransform.Find("CameraPosE");
			}else{
				returnTransform = mainTransform.Find("CameraPosW");
			}
		}

		mainTransform.position = fkPosition.position;
		Vector3 lookPos = fkTarget.position - fkPosition.position;
		Quaternion rotation = Quaternion.LookRotation(lookPos);
		mainTransform.rotation = rotation;

		return returnTransform;
	}

	public Transform GetShotCamGimbal(v3d goalPos)
	{
		// This bit is just for camera naming convention
		if(goalPos.vx > 0)
		{
			goal = goalDir.E;
		}else{
			goal = goalDir.W;
		}

		return GetShotTransform(goal);
	}

	public Transform GetShotTransform(goalDir goalCam)
	{
		return transform.Find("CameraPositions/Shot"+goalCam.ToString());
	}

	public Transform SetupThrowCamPosition(v3d throwPosition)
	{
		Transform mainTransform = transform.Find("CameraPositions/ThrowIn");
		Transform returnTransform = mainTransform.Find("CameraPosN");

		// Throws from positive vy use the south child, all others the north one; the parent is
		// moved but not rotated.
		if (throwPosition.vy > 0)
		{
			returnTransform = mainTransform.Find("CameraPosS");
		}

		// Update also rewrites transformHelper every frame, so its world position is read straight
		// after being set.
		SeController.instance.transformHelper.transform.localPosition = SeController.pitchToScreen(throwPosition);
		mainTransform.position = SeController.instance.transformHelper.transform.position;
		
		return returnTransform;
	}
	
	public void SetCameraGimbal(Transform gimbalObject)
	{
		// The gimbal goes to currentCam, the last gameplay camera switched to, even while a debug
		// camera is showing.
		currentCam.SetGimbal(gimbalObject);
	}


	// Calculate  vertivalFOV from Horizontal FOV  
	public static float GetVertivalFOV(float HorizontalFOV, float aspectRatio)
	{
		// Uses V = 2 atan(tan(H / 2) / aspect); a 90 degree horizontal FOV at 16:9 gives about
		// 58.7 degrees vertical.
		float HFOVInRads = HorizontalFOV * Mathf.Deg2Rad;
		float VFOVInRads = 2f * Mathf.Atan( Mathf.Tan(HFOVInRads / 2f) / aspectRatio); 
		float VerticalFOV = VFOVInRads * Mathf.Rad2Deg;
		return VerticalFOV;
	}

	// Calculate HorizontalFOV from Vertical FOV  
	public static float GetHorizontalFOV(float verticalFOV, float aspectRatio)
	{
		float verticalFOVInRads = verticalFOV * Mathf.Deg2Rad;
		// The inverse of GetVertivalFOV, multiplying by the aspect instead of dividing; 58.7
		// vertical at 16:9 gives back about 90.
		float horizonalFOVInRads = 2f * Mathf.Atan( Mathf.Tan(verticalFOVInRads / 2f) * aspectRatio); 
		float horizontalFOVInDegrees = horizonalFOVInRads * Mathf.Rad2Deg;
		return horizontalFOVInDegrees;
	}
}
}
