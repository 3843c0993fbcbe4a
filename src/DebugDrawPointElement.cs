/*
 * Draws a single dot at position as a one-point Vectrosity VectorPoints object of the given colour
 * and size. OnCreated builds it and draws it on the DebugDraw sorting layer, and OnDestroyed
 * destroys it.
 */
using UnityEngine;
using Vectrosity;

public class DebugDrawPointElement : DebugDrawElement {

    private VectorPoints points;

    public Vector3 position = Vector3.zero;
    public Color color = Color.white;
    public float size = 4.0f;

    public static DebugDrawElementFactory<DebugDrawPointElement> Factory = new DebugDrawElementFactory<DebugDrawPointElement>();

    public override void OnCreated() {
        Vector3[] linePoints = {position};
        Color[] lineColors = {color};
        this.points = new VectorPoints("Dots", linePoints, lineColors, null, size);
        this.points.Draw();
        this.points.vectorObject.GetComponent<UnityEngine.Renderer>().sortingLayerName = "DebugDraw";
    }

    public override void OnDestroyed() {
        VectorLine.Destroy(ref points);
    }
}
