/*
 * Theme-linked marker that shows a distance in whole metres; for example, 12.7 becomes "12m". It
 * does nothing when no text mesh is assigned.
 */
using UnityEngine;

public class PortalDistanceMarker : MonoBehaviour {

	[SerializeField]
	private MeshRenderer imageRenderer;
	[SerializeField]
	private Theme theme;
	[SerializeField]
	private tk2dTextMesh textDistance;

	public Theme Theme { get { return theme; } }
	public MeshRenderer ImageRenderer { get { return imageRenderer; } }

	public void SetDistance(float distance) {
		if (textDistance == null) {
			return;
		}
		textDistance.text = string.Format("{0}m", Mathf.FloorToInt(distance));
	}
}
