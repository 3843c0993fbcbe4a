/*
 * Draws one straight segment from startPos to endPos as a two-point 3D Vectrosity line with the
 * given colour, width and DebugDraw sorting layer, and OnDestroyed destroys it. The fields are
 * read only in OnCreated, so changing them afterwards does not move the line.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class DebugDrawLineElement : DebugDrawElement {

    private VectorLine line;
    
    public Vector3 startPos = Vector3.zero;
    public Vector3 endPos = Vector3.zero;
    public Color color = Color.white;
    public float thickness = 1.0f;

    public static DebugDrawElementFactory<DebugDrawLineElement> Factory = new DebugDrawElementFactory<DebugDrawLineElement>();

    public override void OnCreated() {
        List<Vector3> linePoints = new List<Vector3>();
        linePoints.Add(startPos);
        linePoints.Add(endPos);
        line = VectorLine.SetLine3D(color, linePoints.ToArray());
        line.lineWidth = thickness;
        line.vectorObject.GetComponent<UnityEngine.Renderer>().sortingLayerName = "DebugDraw";
    }

    public override void OnDestroyed() {
        VectorLine.Destroy(ref line);
    }
}
