/*
 * Draws a circle outline as a 3D Vectrosity line. MakeCircle places 32 segments around position at
 * radius, in the plane normal to upVector, and the line gets the given width and the DebugDraw
 * sorting layer; OnDestroyed destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class DebugDrawCircleElement : DebugDrawElement {

    private VectorLine line;

    public Vector3 position = Vector3.zero;
    public float radius = 1.0f;
    public Vector3 upVector = Vector3.up;
    public Color color = Color.white;
    public float thickness = 1.0f;

    public static DebugDrawElementFactory<DebugDrawCircleElement> Factory = new DebugDrawElementFactory<DebugDrawCircleElement>();

    public override void OnCreated() {
        List<Vector3> linePoints = new List<Vector3>();
        // Runs 0 to 32 inclusive, giving 33 points: a continuous line of 32 segments needs one
        // point more than it has segments.
        for(int i = 0; i <= 32; i++) {
            linePoints.Add(Vector3.zero);
        }
        this.line = VectorLine.SetLine3D(color, linePoints.ToArray());
        this.line.MakeCircle(position, upVector, radius, 32);
        this.line.lineWidth = thickness;
        this.line.vectorObject.GetComponent<UnityEngine.Renderer>().sortingLayerName = "DebugDraw";
    }

    public override void OnDestroyed() {
        VectorLine.Destroy(ref line);
    }
}
