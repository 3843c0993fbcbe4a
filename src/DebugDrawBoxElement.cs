/*
 * Draws a wireframe box as a Vectrosity line. OnCreated builds a 24-point discrete line, one point
 * pair per cube edge, and fills it as an axis-aligned cube around position. It then rotates each
 * point by orientation and draws the line on the DebugDraw sorting layer, and OnDestroyed destroys
 * the line.
 */
using UnityEngine;
using Vectrosity;

public class DebugDrawBoxElement : DebugDrawElement {
    
    private VectorLine line;

    public Vector3 position = Vector3.zero;
    public Vector3 size = Vector3.one;
    public Quaternion orientation = Quaternion.Euler(0.0f, 45.0f, 0.0f);
    public Color color = Color.white;
    public float thickness = 1.0f;

    public static DebugDrawElementFactory<DebugDrawBoxElement> Factory = new DebugDrawElementFactory<DebugDrawBoxElement>();

    public override void OnCreated() {
        line = new VectorLine("Box", new Vector3[24], color, null, thickness, LineType.Discrete);
        line.MakeCube(position, size.x, size.y, size.z);

        // Rotates about the box centre, not the world origin: with a 90° yaw, a corner offset
        // (1,0,0) from position becomes offset (0,0,-1).
        for (int index = 0; index < line.points3.Length; index ++) {
            line.points3[index] = (orientation * (line.points3[index] - position)) + position; 
        }

        line.Draw3D();
        line.vectorObject.GetComponent<UnityEngine.Renderer>().sortingLayerName = "DebugDraw";
    }

    public override void OnDestroyed() {
        VectorLine.Destroy(ref line);
    }
}
