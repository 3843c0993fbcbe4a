/*
 * Holds a position, radius, colour and thickness, but its create and destroy hooks are empty, so
 * queueing it draws nothing.
 */
using UnityEngine;

public class DebugDrawSphereElement: DebugDrawElement {
    public Vector3 position = Vector3.zero;
    public float radius = 1.0f;

    public Color color = Color.white;
    public float thickness = 1.0f;

    public static DebugDrawElementFactory<DebugDrawSphereElement> Factory = new DebugDrawElementFactory<DebugDrawSphereElement>();

    public override void OnCreated() {
    }
    
    public override void OnDestroyed() {
    }
}
