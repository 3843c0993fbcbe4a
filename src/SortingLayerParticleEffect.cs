using UnityEngine;

/// <summary>
/// Sets the sorting layer for this particle effect.
/// </summary>
public class SortingLayerParticleEffect : MonoBehaviour {
    public string sortingLayerName;
    public int sortingLayerOrder;

    /// <summary>
    /// Needs a ParticleSystem on this object. The layer and order are set once, in Start, on this
    /// object's Renderer.
    /// </summary>
    void Start() {
        this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sortingLayerName;
        this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sortingLayerOrder;
    }
}
