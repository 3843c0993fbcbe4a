/*
 * Serializable float interval. range is max minus min, so (2, 5) gives 3 and a reversed pair gives
 * a negative value.
 */
using System;
using UnityEngine;

[Serializable]
public class Range {
    public float min;
    public float max;
    public Range(float min, float max) {
        this.min = min;
        this.max = max;
    }

    public float range { get { return max - min; } }

    public override string ToString() {
        return string.Format("(min: {0}, max: {1})", min, max);
    }
}
