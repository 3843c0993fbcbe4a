/*
 * Shrinks a tk2d text mesh step by step until the estimated bounds of a new string fit inside a
 * tk2d UI layout, but never below a minimum scale. Each SetText starts again from the scale
 * captured in Awake.
 */
using UnityEngine;

public class FitTk2dTextLayout : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh textMesh;
	[SerializeField]
	private tk2dUILayout layout;

	public tk2dTextMesh TextMesh { get { return textMesh; } }

	private Vector3 originalScale;
	[SerializeField]
	private Vector3 scaleStep = new Vector3(0.1f, 0.1f, 0);
	[SerializeField]
	private Vector3 minScale = new Vector3(0.3f,0.3f,0f);
	

	void Awake()
	{
		originalScale = textMesh.scale;
	}

	public string text {
		get { return textMesh.text; }
		set { SetText(value); }
	}

	public void SetText(string value) {
		textMesh.scale = originalScale;

		Bounds stringBound = textMesh.GetEstimatedMeshBoundsForString(value);
		Bounds layoutBound = new Bounds() {
			min = layout.bMin,
			max = layout.bMax
		};

		// With the default step, a scale of 1 goes to about 0.9, 0.8 and so on toward the 0.3
		// minimum. Once the next step would fall below the minimum, the loop stops and the text is
		// set even though it still overflows.
		while (stringBound.size.x > layoutBound.size.x || stringBound.size.y > layoutBound.size.y) {
			Vector3 newScale = textMesh.scale - scaleStep;
			if (newScale.x < minScale.x || newScale.y < minScale.y) {
				break;
			}
			textMesh.scale = newScale;
			stringBound = textMesh.GetEstimatedMeshBoundsForString(value);
		}
		textMesh.text = value;
	}
}
