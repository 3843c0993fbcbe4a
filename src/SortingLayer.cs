using UnityEngine;

/// <summary>
/// Sets the sorting layer of this Renderer to the desired name and order.
/// </summary>
public class SortingLayer : MonoBehaviour {
    public string sortingLayerName;

    public int sortingLayerOrder;

    /// <summary>
    /// Applied once in Start, so later changes to the fields have no effect.
    /// </summary>
    void Start() {
        this.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
        this.GetComponent<Renderer>().sortingOrder = sortingLayerOrder;
    }
}
