using UnityEngine;

public class SpriteScroller : MonoBehaviour {
	float speed=0.02f;
	 
	// Update is called once per frame
	void Update() {
		// Offset grows with Time.time, so the texture scrolls at a constant 0.02 UV units per
		// second.
		Vector2 offset = new Vector2(Time.time * speed, 0);
		// Reading .material instantiates a per-renderer material copy.
		GetComponent<Renderer>().material.mainTextureOffset = offset;
	}
}
