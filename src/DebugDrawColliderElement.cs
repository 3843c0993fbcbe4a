/*
 * Carries a collider, colour and thickness through the draw queue, but both lifecycle hooks are
 * empty, so creating or releasing it draws and frees nothing.
 */
using UnityEngine;
using Vectrosity;

public class DebugDrawColliderElement : DebugDrawElement {

    public UnityEngine.Collider collider;

    private VectorLine line;
    public Color color = Color.white;
    public float thickness = 1.0f;

    public static DebugDrawElementFactory<DebugDrawColliderElement> Factory = new DebugDrawElementFactory<DebugDrawColliderElement>();

    public override void OnCreated() {
    }

    public override void OnDestroyed() {
    }
}
