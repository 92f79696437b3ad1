// Part of the Unity engine stand-in (stubs/UnityEngine): UnityEngine.UI. Components keep what the code sets; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	// Holds no vertices: nothing builds meshes in the stand-in.
	public class VertexHelper
	{
		public void Clear () { }
	}

	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetAllDirty () { SetVerticesDirty (); SetMaterialDirty (); }
		/// <summary>
		/// This body is empty, so nothing is marked for rebuild; Unity registers the graphic with
		/// the canvas update for a rebuild here.
		/// </summary>
		public virtual void SetVerticesDirty () { }
		public virtual void SetMaterialDirty () { }
		protected virtual void OnPopulateMesh (VertexHelper vh) { vh.Clear (); }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		float m_FillAmount = 1f;

		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01 (value); } }
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;

		public static ColorBlock defaultColorBlock {
			get {
				return new ColorBlock {
					normalColor = new Color32 (255, 255, 255, 255),
					highlightedColor = new Color32 (245, 245, 245, 255),
					pressedColor = new Color32 (200, 200, 200, 255),
					disabledColor = new Color32 (200, 200, 200, 128),
					colorMultiplier = 1f,
					fadeDuration = 0.1f
				};
			}
		}
	}
}
