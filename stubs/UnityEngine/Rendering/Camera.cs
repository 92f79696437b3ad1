// Part of the Unity engine stand-in (stubs/UnityEngine): camera and light holders; nothing is rendered.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float? m_Aspect;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;

		// Screen width over height unless the code sets it, as in Unity.
		public float aspect { get { return m_Aspect ?? (float)Screen.width / Screen.height; } set { m_Aspect = value; } }

		// The first enabled camera tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Camera c in Engine.FindObjects (typeof (Camera), false))
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// position.z is the distance in front of the camera; the view fills the screen.
		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float nx = 2f * position.x / Screen.width - 1f, ny = 2f * position.y / Screen.height - 1f;
			float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3 (nx * halfHeight * aspect, ny * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// The inverse of ScreenToWorldPoint: z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 local = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			float halfHeight = orthographic ? orthographicSize : local.z * Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3 ((local.x / (halfHeight * aspect) + 1f) * Screen.width / 2f, (local.y / halfHeight + 1f) * Screen.height / 2f, local.z);
		}
	}

	public sealed class Light : Behaviour { }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static float fogDensity { get; set; } = 0.01f;
	}
}
