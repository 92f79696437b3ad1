// Part of the Unity engine stand-in (stubs/UnityEngine): canvas holders; nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingLayerID { get; set; }
		public Camera worldCamera { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	// The project's sorting layers are not here: every name maps to the id of "Default", as Unity does for an unknown name.
	public struct SortingLayer
	{
		public static int NameToID (string name) { return 0; }
	}
}
