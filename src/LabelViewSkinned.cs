/*
 * A text label set in the inspector: an anchor in the scene and the skin to draw with. OnGUI
 * places the text where the given camera sees the anchor, and GUI coordinates count y from the
 * top of the screen.
 */
using UnityEngine;

[System.Serializable]
public class LabelViewSkinned
{
	public Transform anchor;
	public GUISkin skin;
	public Vector2 size = new Vector2(100, 30);

	public void OnGUI(Camera iCamera, string iText)
	{
		Vector3 screenPosition = iCamera.WorldToScreenPoint(anchor.position);
		GUI.Label(new Rect(screenPosition.x - size.x / 2, Screen.height - screenPosition.y - size.y / 2, size.x, size.y), iText, skin.label);
	}
}
