/*
 * Invisible UI Graphic that clears its mesh yet still takes raycast clicks.
 */
using UnityEngine.UI;


public class ClickableUIElement : Graphic
{
	public override void SetMaterialDirty() { return; }
	public override void SetVerticesDirty() { return; }

	protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}
