/*
 * Unity property attribute that stores a fixed lower and upper limit for a field.
 */
using UnityEngine;

public class MinMaxRangeAttribute : PropertyAttribute {
    public float minLimit;
    public float maxLimit;

    public MinMaxRangeAttribute(float minLimit, float maxLimit) {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
    }
}
