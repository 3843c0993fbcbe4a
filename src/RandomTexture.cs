using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks a texture from a list and applies it to the texture on the renderer.
/// </summary>
public class RandomTexture : MonoBehaviour {
    public List<Texture> textures = new List<Texture>();

    void Awake() {
        if (textures.Count > 0) {
            // The int overload of Random.Range excludes the upper bound, so any index from 0 to
            // Count-1 can be picked. Reading .material gives this renderer its own material
            // instance.
            GetComponent<Renderer>().material.mainTexture = textures[Random.Range(0, textures.Count)];
        }
    }
}
