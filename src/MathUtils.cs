using UnityEngine;

public static class MathUtils {
    /// <summary>
    /// Ensures that the given angle is normalized to the nearest value between 0 and 360.
    /// </summary>
    /// <param name="angleInDegrees">The angle to normalize as a value in degrees.</param>
    /// <returns>The normalized angle as a value in degrees.</returns>
    public static float NormalizeAngle360(float angleInDegrees) {
        // C# % keeps the sign of the dividend, so -30 stays -30 here and becomes 330 below. The
        // result lies in [0, 360).
        angleInDegrees %= 360;
        if(angleInDegrees < 0) {
            angleInDegrees += 360;
        }
        return angleInDegrees;
    }

    /// <summary>
    /// https://stackoverflow.com/questions/14066933/direct-way-of-computing-clockwise-angle-between-2-vectors
    /// </summary>
    public static float SignedAngle(Vector2 from, Vector2 to) {
        // The cross product gives the sine part and the dot product the cosine part. Atan2 returns
        // radians in (-π, π], positive when to is counterclockwise of from.
        float crossProduct = from.x * to.y - from.y * to.x;// calculate determinant
        return Mathf.Atan2(crossProduct, Vector2.Dot(from, to));// atan2(y,x) or atan2(sin,cos)
        
    }

    /// <summary>
    /// Finds the index of the wedge that the given angle intersects with if we were to divide a circle
    /// into a given number of equal segments. Always returns a valid index (except for the case where numWedgeSegments is < 3).
    /// </summary>
    /// <param name="angle">Angle to find the wedge index for as a value between 0 and 360.</param>
    /// <param name="numWedgeSegments">The number of segments to divide the circle into.</param>
    /// <returns>The wedge index that the given angle intersects with.</returns>
    public static int GetAngleWedgeIndex(float angle, int numWedgeSegments) {
        return GetAngleWedgeIndex(angle, numWedgeSegments, 0.0f);
    }    

    /// <summary>
    /// Finds the index of the wedge that the given angle intersects with if we were to divide a circle
    /// into a given number of equal segments. Always returns a valid index (except for the case where numWedgeSegments is < 3).
    /// </summary>
    /// <param name="angle">Angle to find the wedge index for as a value between 0 and 360.</param>
    /// <param name="numWedgeSegments">The number of segments to divide the circle into.</param>
    /// <param name="angleOffset">The offset to apply to the wedge boundaries. A value of 10 means that the boundaries of the wedges will be shifted by 10 degrees in the clockwise direction.</param>
    /// <returns>The wedge index that the given angle intersects with.</returns>
    public static int GetAngleWedgeIndex(float angle, int numWedgeSegments, float angleOffset) {
        return GetAngleWedgeIndex(angle, numWedgeSegments, angleOffset, 1.0f);
    }

    /// <summary>
    /// Finds the index of the wedge that the given angle intersects with if we were to divide a circle
    /// into a given number of equal segments. Always returns a valid index (except for the case where numWedgeSegments is < 3).
    /// </summary>
    /// <param name="angle">Angle to find the wedge index for as a value between 0 and 360.</param>
    /// <param name="numWedgeSegments">The number of segments to divide the circle into.</param>
    /// <param name="angleOffset">The offset to apply to the wedge boundaries. A value of 10 means that the boundaries of the wedges will be shifted by 10 degrees in the clockwise direction.</param>
    /// <param name="tolerance">Use this parameter to have this method return -1 if the angle doesn't deviate a lot from the wedge connection lines, less is +. 0-1 range</param>
    /// <returns>The wedge index that the given angle intersects with.</returns>
    public static int GetAngleWedgeIndex(float angle, int numWedgeSegments, float angleOffset, float tolerance) {
        float deviation;
        return GetAngleWedgeIndex(angle, numWedgeSegments, angleOffset, tolerance, out deviation);
    }

    /// <summary>
    /// Finds the index of the wedge that the given angle intersects with if we were to divide a circle
    /// into a given number of equal segments. Always returns a valid index (except for the case where numWedgeSegments is < 3).
    /// </summary>
    /// <param name="angle">Angle to find the wedge index for as a value between 0 and 360.</param>
    /// <param name="numWedgeSegments">The number of segments to divide the circle into.</param>
    /// <param name="angleOffset">The offset to apply to the wedge boundaries. A value of 10 means that the boundaries of the wedges will be shifted by 10 degrees in the clockwise direction.</param>
    /// <param name="tolerance">Use this parameter to have this method return -1 if the angle doesn't deviate a lot from the wedge connection lines, less is +. 0-1 range</param>
    /// <param name="deviation">How far away the angle was from the "wedge" line ... if you need that. returns 1f if -1 is returned</param>
    /// <returns>The wedge index that the given angle intersects with.</returns>
    public static int GetAngleWedgeIndex(float angle, int numWedgeSegments, float angleOffset, float tolerance, out float deviation) {

        // The offset is removed before normalizing, so the wedge boundaries move rather than the
        // angle.
        angle -= angleOffset;
        angle = NormalizeAngle360(angle);

        float segmentSize = 360f / numWedgeSegments;
        float halfSegmentSize = segmentSize / 2;

        // Both bounds are inclusive, so an angle exactly on a boundary goes to the lower index. If
        // numWedgeSegments is 0 the loop never runs and -1 is returned.
        for (int i = 0; i < numWedgeSegments; i++) {
            float angleMin = segmentSize * i;
            if(angle >= angleMin && angle <= angleMin + segmentSize) {

                float nearestEdge = angleMin;
                float wedgeCenter = angleMin + halfSegmentSize;
                if (angle > wedgeCenter) {
                    nearestEdge = wedgeCenter + halfSegmentSize;
                }
   
                // deviation is 1 on a wedge edge and 0 at its center. Example: 4 wedges, angle 80
                // is in wedge 0 with center 45 and nearest edge 90. InverseLerp(90, 45, 80) ≈
                // 0.22, so deviation ≈ 0.78. A tolerance of 0.5 then gives -1, and a tolerance of
                // 1 accepts every angle.
                deviation = 1 - Mathf.InverseLerp(nearestEdge, wedgeCenter, angle);
                if (tolerance-deviation >= 0) {
                    return i;
                }
                else {
                    // An angle lies in at most one wedge, so a rejected match ends the search.
                    break;
                }
            }
        }
        // deviation is always 1 when -1 is returned.
        deviation = 1f;
        return -1;
    }
}
