using UnityEngine;
using UnityEngine.UI;

// Make a transparent, but clickable UI element.
public class UITouchable: Graphic {
	/// <summary>
	/// Emits no vertices, so nothing is drawn, but the Graphic still takes raycasts and so receives
	/// clicks.
	/// </summary>
	protected override void OnPopulateMesh(VertexHelper vh){
		vh.Clear();
	}
	public override bool Raycast (Vector2 sp, Camera eventCamera) {
		return base.Raycast (sp, eventCamera);
	}
}
