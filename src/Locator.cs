using UnityEngine;

/// <summary>
/// Script to show locator gizmo in editor
/// </summary>
public class Locator : MonoBehaviour {
    void OnDrawGizmos() {
        // Draws a one-unit cross along world X and Y. It ignores the object's rotation.
        Gizmos.DrawLine(transform.position - (Vector3.right / 2), transform.position + (Vector3.right / 2));
        Gizmos.DrawLine(transform.position - (Vector3.up / 2), transform.position + (Vector3.up / 2));
    }
}
