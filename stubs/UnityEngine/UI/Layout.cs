// Part of the Unity engine stand-in (stubs/UnityEngine): UnityEngine.UI layout and scaling holders; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2 (800f, 600f);
		public float scaleFactor { get; set; } = 1f;
	}

	public class LayoutElement : UIBehaviour
	{
		public virtual float minHeight { get; set; } = -1f;
		public virtual float preferredHeight { get; set; } = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset ();
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class AspectRatioFitter : UIBehaviour { }
}
