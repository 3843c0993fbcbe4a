using UnityEngine;

/// <summary>
/// A 2D segment given by its two end points p1 and p2.
/// </summary>
public class LineSegment {
    /// <summary>
    /// One end of the line segment.
    /// </summary>
    public Vector2 p1;
    /// <summary>
    /// The other end of the line segment.
    /// </summary>
    public Vector2 p2;

    public bool Intersects(LineSegment segment) {
        return false;
    }
}
