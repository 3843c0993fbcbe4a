/*
 * Gives a vector's angle in degrees from +Y toward +X, so (1,0) gives 90.
 */
using UnityEngine;

public static class Vector2Extensions {
    public static float Angle(this Vector2 vec) {
        return MathUtils.NormalizeAngle360(Mathf.Rad2Deg * Mathf.Atan2(vec.x, vec.y));
    }
}
