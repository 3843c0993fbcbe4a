using UnityEngine;

public static class TransformExtensions {
    /// <summary>Rotate the transform to directly point to the given normal.</summary>
    public static void RotateToNormal(this Transform transform, Vector3 normal) {
        // The negated cross product becomes the forward axis, so the transform's up ends up along
        // the normal. If the normal is parallel to transform.right, the cross product is zero and
        // there is no defined forward.
        Vector3 right = -Vector3.Cross(normal, transform.right);
        transform.rotation = Quaternion.LookRotation(right, normal);
    }

    /// <summary>Returns a direction in world space that points to the target world position</summary>
    public static Vector3 DirectionPointingTo(this Transform transform, Vector3 worldPosition) {
        // Unity returns Vector3.zero when the target sits at this position.
        return (worldPosition-transform.position).normalized;
    }

    /// <summary>Returns a direction in world space that points to the target transform's position</summary>
    public static Vector3 DirectionPointingTo(this Transform transform, Transform targetTransform) {
        return transform.DirectionPointingTo(targetTransform.position);
    }
}
