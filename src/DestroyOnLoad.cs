using UnityEngine;

/// <summary>
/// Simple component to destroy the containing object on awake. Useful for setting up editor-only objects
/// </summary>
public class DestroyOnLoad : MonoBehaviour {
    /// <summary>
    /// Destroy takes effect at the end of the frame, not immediately.
    /// </summary>
    void Awake() {
        Destroy(gameObject);
    }
}
